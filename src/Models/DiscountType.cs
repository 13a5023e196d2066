/*
 * Two discount kinds, 0 and 1; FixedAmount is the default.
 */
namespace DalriZo.Models
{
    public enum DiscountType
    {
        FixedAmount,
        Percentage
    }
}
