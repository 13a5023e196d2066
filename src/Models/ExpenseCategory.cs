/*
 * A category of expenses.
 */
namespace DalriZo.Models
{
    public class ExpenseCategory
    {
        /// <summary>ExpenseCategories.Id.</summary>
        public int Id { get; set; }

        /// <summary>The category name.</summary>
        public string Name { get; set; } = string.Empty;
    }
}
