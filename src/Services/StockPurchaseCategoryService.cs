/*
 * Manages the categories offered for stock purchases, using soft deletes. AddCategory trims the
 * name and inserts a row only when no active category already has that exact name, returning false
 * for a duplicate. GetActiveCategories lists the active rows by name. DeleteCategory only sets the
 * IsActive flag to 0, so a deactivated name can later be added again as a new row.
 */
using System;
using Dapper;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class StockPurchaseCategoryService
    {
        public static bool AddCategory(string name)
        {
            using var connection = Database.GetConnection();

            // Only active rows count as duplicates, and the trimmed name is used both here and in
            // the insert. For example, " Tools " is checked and stored as "Tools".
            int exists = connection.ExecuteScalar<int>(
                @"SELECT COUNT(1)
                  FROM StockPurchaseCategories
                  WHERE Name = @Name AND IsActive = 1",
                new { Name = name.Trim() });

            if (exists > 0)
                return false;

            connection.Execute(
                @"INSERT INTO StockPurchaseCategories
                  (Name, IsActive, CreatedAt)
                  VALUES
                  (@Name, 1, @CreatedAt)",
                new
                {
                    Name = name.Trim(),
                    CreatedAt = DateTime.Now.ToString(
                        "yyyy-MM-dd HH:mm:ss"
                    )
                });

            return true;
        }

        public static List<StockPurchaseCategory>
        GetActiveCategories()
        {
            using var connection = Database.GetConnection();

            return connection.Query<StockPurchaseCategory>(
                @"SELECT
                    Id,
                    Name,
                    IsActive,
                    CreatedAt
                  FROM StockPurchaseCategories
                  WHERE IsActive = 1
                  ORDER BY Name"
            ).ToList();
        }

        /// <summary>
        /// An id that matches no row updates nothing and raises no error.
        /// </summary>
        public static void DeleteCategory(int id)
        {
            using var connection = Database.GetConnection();

            connection.Execute(
                @"UPDATE StockPurchaseCategories
                  SET IsActive = 0
                  WHERE Id = @Id",
                new { Id = id });
        }
    }
}
