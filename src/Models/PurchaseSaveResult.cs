/*
 * The outcome of saving or deleting a supplier purchase: success, a message for the user, and the
 * purchase's id and number.
 */
namespace DalriZo.Models
{
    public class PurchaseSaveResult
    {
        /// <summary>True when the purchase was saved or deleted.</summary>
        public bool Success { get; set; }

        /// <summary>The message for the user.</summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>The purchase's id.</summary>
        public int PurchaseId { get; set; }

        /// <summary>The purchase number, set on success.</summary>
        public string? PurchaseNumber { get; set; }
    }
}
