/*
 * Keeps the ServiceCategories table at one row per category name, refusing duplicates and refusing
 * to delete a category that is still in use. Each method opens its own connection through
 * Database.GetConnection and trims the incoming name before any lookup or write. SaleItems hold
 * the category as text while Services link to it by Id, so RenameCategory rewrites the SaleItems
 * text and DeleteCategory checks only Services by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class ServiceCategoryService
    {
        public static bool AddCategory(string name)
        {
            using var conn = Database.GetConnection();

            // The duplicate check and the insert are separate statements; a match on the trimmed
            // name returns false and writes nothing.
            int exists = conn.ExecuteScalar<int>(@"
                SELECT COUNT(1)
                FROM ServiceCategories
                WHERE Name = @Name",
                new { Name = name.Trim() });

            if (exists > 0)
            {
                return false;
            }

            conn.Execute(@"
                INSERT INTO ServiceCategories (Name)
                VALUES (@Name)",
                new { Name = name.Trim() });

            return true;
        }

        public static List<string> GetAllCategories()
        {
            using var conn = Database.GetConnection();

            // Returns names only, sorted; use GetAllCategoryRecords when the Id is needed, because
            // Services reference categories by Id.
            return conn.Query<string>(@"
                SELECT Name
                FROM ServiceCategories
                ORDER BY Name
            ").ToList();
        }

        public static List<ServiceCategory> GetAllCategoryRecords()
        {
            using var conn = Database.GetConnection();

            var sql = @"
        SELECT
            Id,
            Name
        FROM ServiceCategories
        ORDER BY Name";

            return conn.Query<ServiceCategory>(sql).ToList();
        }

        // rename category safely (also updates SaleItems)
        public static bool RenameCategory(string oldName, string newName)
        {
            using var conn = Database.GetConnection();

            oldName = oldName.Trim();
            newName = newName.Trim();

            // A change that differs only in letter case, such as Nails to NAILS, returns true here
            // without writing, so the stored name keeps its old case.
            if (oldName.Equals(newName, StringComparison.OrdinalIgnoreCase))
                return true;

            // block if new name already exists
            var exists = conn.ExecuteScalar<int>(@"
        SELECT COUNT(1)
        FROM ServiceCategories
        WHERE Name = @Name", new { Name = newName });

            if (exists > 0) return false;

            // update category name
            conn.Execute(@"
        UPDATE ServiceCategories
        SET Name = @NewName
        WHERE Name = @OldName", new { OldName = oldName, NewName = newName });

            // update existing sales/service categories
            conn.Execute(@"
        UPDATE SaleItems
        SET ServiceCategory = @NewName
        WHERE ServiceCategory = @OldName", new { OldName = oldName, NewName = newName });

            // Returns true even when no category was named oldName, because neither update checks
            // its row count.
            return true;
        }

        // delete category safely (block if used)
        public static bool DeleteCategory(string name)
        {
            using var conn = Database.GetConnection();

            name = name.Trim();

            // get category id
            var categoryId = conn.ExecuteScalar<int?>(@"
        SELECT Id
        FROM ServiceCategories
        WHERE Name = @Name
        LIMIT 1",
                new { Name = name });

            // A missing name returns false while a category in use throws, so callers must handle
            // both outcomes.
            if (categoryId == null)
                return false;

            // block if category is used by current services
            var used = conn.ExecuteScalar<int>(@"
        SELECT COUNT(1)
        FROM Services
        WHERE CategoryId = @CategoryId",
                new { CategoryId = categoryId.Value });

            if (used > 0)
            {
                // The message is pluralised by count: used 1 gives "1 current service" and used 3
                // gives "3 current services".
                throw new InvalidOperationException(
                    "This category cannot be deleted because it still has " +
                    $"{used} current service" + (used == 1 ? "" : "s") + " assigned to it.");
            }

            // delete category
            var affected = conn.Execute(@"
        DELETE FROM ServiceCategories
        WHERE Id = @CategoryId",
                new { CategoryId = categoryId.Value });

            // This is false only if no row with that Id remained between the lookup and the
            // delete.
            return affected > 0;
        }


    }
}
