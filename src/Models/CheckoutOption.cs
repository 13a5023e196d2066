/*
 * Explicit values fix each option's number; None is the zero default.
 */
namespace DalriZo.Models
{
    public enum CheckoutOption
    {
        None = 0,
        FullPayment = 1,
        PartialPayment = 2,
        CreditSale = 3,
        Cancel = 4
    }
}
