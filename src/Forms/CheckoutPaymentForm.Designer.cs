/*
 * The designer part of CheckoutPaymentForm: the result the form hands back.
 */
namespace DalriZo.Forms
{
    public partial class CheckoutPaymentForm
    {
        /// <summary>How the checkout ended.</summary>
        public enum CheckoutResult
        {
            Cancelled,
            Paid,
            Partial,
            Unpaid
        }
    }
}
