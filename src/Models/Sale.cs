/*
 * A sale from the Sales table with its totals, payment state and the names of its cashier and
 * customer.
 */
namespace DalriZo.Models
{
    public class Sale
    {
        /// <summary>Sales.Id.</summary>
        public int Id { get; set; }

        /// <summary>When the sale was made.</summary>
        public DateTime SaleDate { get; set; }

        /// <summary>The sum of the lines.</summary>
        public decimal SubTotal { get; set; }

        /// <summary>The discount given.</summary>
        public decimal Discount { get; set; }

        /// <summary>What the customer owes in all.</summary>
        public decimal Total { get; set; }

        /// <summary>What has been paid so far.</summary>
        public decimal AmountPaid { get; set; }

        /// <summary>What is still owed.</summary>
        public decimal Balance { get; set; }

        /// <summary>"Paid" or "Partial".</summary>
        public string Status { get; set; } = string.Empty;

        /// <summary>When a partial sale's balance is due.</summary>
        public DateTime? DueDate { get; set; }

        /// <summary>Notes taken at checkout.</summary>
        public string? Notes { get; set; }

        /// <summary>The cashier.</summary>
        public int UserId { get; set; }

        /// <summary>The customer, if any.</summary>
        public int? CustomerId { get; set; }

        /// <summary>The cashier's user name.</summary>
        public string? CashierName { get; set; }

        /// <summary>The customer's name.</summary>
        public string? CustomerName { get; set; }

        /// <summary>The customer's phone.</summary>
        public string? CustomerPhone { get; set; }

        /// <summary>"Cash", "Mpesa" or "Split".</summary>
        public string? PaymentMethod { get; set; }

        /// <summary>The cash part of the payments.</summary>
        public decimal CashAmount { get; set; }

        /// <summary>The M-Pesa part of the payments.</summary>
        public decimal MpesaAmount { get; set; }
    }
}
