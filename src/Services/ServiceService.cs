/*
 * Reads and writes priced services, each tied to a category by CategoryId. All three queries
 * inner-join ServiceCategories to fill CategoryName, so a service whose CategoryId matches no
 * category row is left out of both lists, and GetById returns null for it. AddService and
 * UpdateService run the same checks in the same order: trim the name, reject blank names and
 * negative prices, then reject a name already used in the same category. Services are never
 * deleted here; SetActiveStatus hides them from GetActiveServices, while GetAllServices still
 * lists them.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Microsoft.Data.Sqlite;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class ServiceService
    {
        public static List<Service> GetAllServices()
        {
            using var conn = Database.GetConnection();

            string sql = @"
                SELECT
                    s.Id,
                    s.Name,
                    s.CategoryId,
                    c.Name AS CategoryName,
                    s.Price,
                    s.IsActive
                FROM Services s
                INNER JOIN ServiceCategories c
                    ON c.Id = s.CategoryId
                ORDER BY s.Name;
                ";

            // Dapper maps columns to Service by name, which is why the category column is aliased
            // CategoryName.
            return conn.Query<Service>(sql).ToList();
        }

        public static List<Service> GetActiveServices()
        {
            using var conn = Database.GetConnection();

            string sql = @"
                SELECT
                    s.Id,
                    s.Name,
                    s.CategoryId,
                    c.Name AS CategoryName,
                    s.Price,
                    s.IsActive
                FROM Services s
                INNER JOIN ServiceCategories c
                    ON c.Id = s.CategoryId
                WHERE s.IsActive = 1
                ORDER BY s.Name;
                ";

            return conn.Query<Service>(sql).ToList();
        }

        public static Service GetById(int id)
        {
            using var conn = Database.GetConnection();

            string sql = @"
                SELECT
                    s.Id,
                    s.Name,
                    s.CategoryId,
                    c.Name AS CategoryName,
                    s.Price,
                    s.IsActive
                FROM Services s
                INNER JOIN ServiceCategories c
                    ON c.Id = s.CategoryId
                WHERE s.Id = @Id;
                ";

            return conn.QueryFirstOrDefault<Service>(sql, new { Id = id });
        }

        public static bool AddService(string name, int categoryId, decimal price)
        {
            using var conn = Database.GetConnection();

            // Trim runs before the blank check, so a name made only of spaces becomes empty and is
            // rejected; a null name throws here.
            name = name.Trim();

            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }

            // Zero is accepted, so a free service can be added; only negative prices are refused.
            if (price < 0)
            {
                return false;
            }

            // Uniqueness is per category, so the same name may exist under two categories;
            // categoryId itself is not checked against ServiceCategories.
            string checkSql = @"
                SELECT COUNT(1)
                FROM Services
                WHERE Name = @Name
                  AND CategoryId = @CategoryId;
                ";

            int exists = conn.ExecuteScalar<int>(checkSql, new
            {
                Name = name,
                CategoryId = categoryId
            });

            if (exists > 0)
            {
                return false;
            }

            // New services always start active, with IsActive set to 1.
            string insertSql = @"
                INSERT INTO Services
                (
                    Name,
                    CategoryId,
                    Price,
                    IsActive
                )
                VALUES
                (
                    @Name,
                    @CategoryId,
                    @Price,
                    1
                );
                ";

            conn.Execute(insertSql, new
            {
                Name = name,
                CategoryId = categoryId,
                Price = price
            });

            return true;
        }

        public static bool UpdateService(int id, string name, int categoryId, decimal price)
        {
            using var conn = Database.GetConnection();

            name = name.Trim();

            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }

            if (price < 0)
            {
                return false;
            }

            // Id <> @Id excludes the row being edited, so saving a service with its own unchanged
            // name and category is not counted as a duplicate.
            string checkSql = @"
                SELECT COUNT(1)
                FROM Services
                WHERE Name = @Name
                  AND CategoryId = @CategoryId
                  AND Id <> @Id;
                ";

            int exists = conn.ExecuteScalar<int>(checkSql, new
            {
                Id = id,
                Name = name,
                CategoryId = categoryId
            });

            if (exists > 0)
            {
                return false;
            }

            // IsActive is left as it is; SetActiveStatus is the only method here that changes it.
            string sql = @"
                UPDATE Services
                SET
                    Name = @Name,
                    CategoryId = @CategoryId,
                    Price = @Price
                WHERE Id = @Id;
                ";

            int rows = conn.Execute(sql, new
            {
                Id = id,
                Name = name,
                CategoryId = categoryId,
                Price = price
            });

            // Returns false when no service has this id.
            return rows > 0;
        }

        public static bool SetActiveStatus(int id, bool isActive)
        {
            using var conn = Database.GetConnection();

            string sql = @"
                UPDATE Services
                SET IsActive = @IsActive
                WHERE Id = @Id;
                ";

            // The flag is stored as integer 1 or 0 to match the IsActive = 1 filter in
            // GetActiveServices.
            int rows = conn.Execute(sql, new
            {
                Id = id,
                IsActive = isActive ? 1 : 0
            });

            return rows > 0;
        }

    }
}
