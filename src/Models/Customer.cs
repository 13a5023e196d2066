/*
 * A customer from the Customers table. The phone is stored in the 254 form and is unique.
 */
namespace DalriZo.Models
{
    public class Customer
    {
        /// <summary>Customers.Id.</summary>
        public int Id { get; set; }

        /// <summary>The customer's name.</summary>
        public string? Name { get; set; }

        /// <summary>The phone number in the 2547XXXXXXXX form.</summary>
        public string? Phone { get; set; }

        /// <summary>When the customer was first saved.</summary>
        public DateTime CreatedAt { get; set; }
    }
}
