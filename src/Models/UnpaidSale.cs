/*
 * A credit sale (invoice) from the UnpaidSales table, with its cashier's and customer's names.
 */
namespace DalriZo.Models
{
    public class UnpaidSale
    {
        /// <summary>UnpaidSales.Id, the invoice number.</summary>
        public int Id { get; set; }

        /// <summary>The customer who owes.</summary>
        public int? CustomerId { get; set; }

        /// <summary>The cashier.</summary>
        public int UserId { get; set; }

        /// <summary>The invoice date.</summary>
        public DateTime InvoiceDate { get; set; }

        /// <summary>The sum of the lines.</summary>
        public decimal SubTotal { get; set; }

        /// <summary>The discount given.</summary>
        public decimal Discount { get; set; }

        /// <summary>What the customer owes.</summary>
        public decimal Total { get; set; }

        /// <summary>True once the invoice is paid.</summary>
        public bool IsPaid { get; set; }

        /// <summary>When the invoice was saved.</summary>
        public DateTime CreatedAt { get; set; }

        /// <summary>When the invoice was paid.</summary>
        public DateTime? PaidAt { get; set; }

        /// <summary>The cashier's user name.</summary>
        public string? CashierName { get; set; }

        /// <summary>The customer's name.</summary>
        public string? CustomerName { get; set; }

        /// <summary>The customer's phone.</summary>
        public string? CustomerPhone { get; set; }
    }
}
