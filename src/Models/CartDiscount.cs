/*
 * The discount on the till's cart: a fixed amount or a percentage of the subtotal. The amount is
 * worked out when the discount is applied and stays fixed afterwards.
 */
namespace DalriZo.Models
{
    public class CartDiscount
    {
        /// <summary>Fixed amount or percentage.</summary>
        public DiscountType Type { get; set; } = DiscountType.FixedAmount;

        /// <summary>The amount in KES, or the percentage.</summary>
        public decimal Value { get; set; }

        /// <summary>The discount in KES worked out by the last Calculate.</summary>
        public decimal CalculatedAmount { get; private set; }

        /// <summary>Works out CalculatedAmount for the given subtotal.</summary>
        public void Calculate(decimal subtotal)
        {
            CalculatedAmount = Type == DiscountType.Percentage
                ? Math.Round(subtotal * Value / 100m, 2)
                : Value;
        }

        /// <summary>Removes the discount.</summary>
        public void Clear()
        {
            Type = DiscountType.FixedAmount;
            Value = 0;
            CalculatedAmount = 0;
        }
    }
}
