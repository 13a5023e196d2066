/*
 * A supplier from the Suppliers table, with its generated code, contacts and active flag.
 */
namespace DalriZo.Models
{
    public class Supplier
    {
        /// <summary>Suppliers.Id.</summary>
        public int Id { get; set; }

        /// <summary>The code the service generates.</summary>
        public string SupplierCode { get; set; } = string.Empty;

        /// <summary>The supplier name.</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>The person to contact.</summary>
        public string? ContactPerson { get; set; }

        /// <summary>The phone number in the 254 form.</summary>
        public string? Phone { get; set; }

        /// <summary>The e-mail address.</summary>
        public string? Email { get; set; }

        /// <summary>The postal or physical address.</summary>
        public string? Address { get; set; }

        /// <summary>Free notes.</summary>
        public string? Notes { get; set; }

        /// <summary>False for a disabled supplier.</summary>
        public bool IsActive { get; set; } = true;

        /// <summary>The id of the user who added the supplier.</summary>
        public int CreatedBy { get; set; }

        /// <summary>When the supplier was added.</summary>
        public DateTime CreatedAt { get; set; }
    }
}
