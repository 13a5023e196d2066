/*
 * Lists and adds the categories offered for expenses. A name is unique among all categories, so
 * adding one that exists is refused.
 */
using Dapper;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class ExpenseCategoryService
    {
        /// <summary>The active categories, by name.</summary>
        public static List<ExpenseCategory> GetActiveCategories()
        {
            using var connection = Database.GetConnection();

            return connection.Query<ExpenseCategory>(
                "SELECT Id, Name FROM ExpenseCategories WHERE IsActive = 1 ORDER BY Name").ToList();
        }

        /// <summary>Adds a category; false when the name exists.</summary>
        public static bool AddCategory(string name)
        {
            using var connection = Database.GetConnection();

            return connection.Execute(
                @"INSERT OR IGNORE INTO ExpenseCategories (Name, IsActive, CreatedAt)
                  VALUES (@Name, 1, @CreatedAt)",
                new { Name = name.Trim(), CreatedAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }) > 0;
        }
    }
}
