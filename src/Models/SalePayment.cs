/*
 * One payment towards a sale, from the SalePayments table, with the cashier's name.
 */
namespace DalriZo.Models
{
    public class SalePayment
    {
        /// <summary>SalePayments.Id.</summary>
        public int Id { get; set; }

        /// <summary>The sale paid for.</summary>
        public int SaleId { get; set; }

        /// <summary>When the payment was taken.</summary>
        public DateTime PaymentDate { get; set; }

        /// <summary>"Cash", "Mpesa" or "Split".</summary>
        public string? PaymentMethod { get; set; }

        /// <summary>The cash part.</summary>
        public decimal CashAmount { get; set; }

        /// <summary>The M-Pesa part.</summary>
        public decimal MpesaAmount { get; set; }

        /// <summary>The M-Pesa transaction code.</summary>
        public string? MpesaCode { get; set; }

        /// <summary>The amount paid.</summary>
        public decimal AmountPaid { get; set; }

        /// <summary>The cashier who took it.</summary>
        public int UserId { get; set; }

        /// <summary>The cashier's user name.</summary>
        public string? CashierName { get; set; }

        /// <summary>Notes on the payment.</summary>
        public string? Remarks { get; set; }
    }
}
