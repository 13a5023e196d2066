/*
 * Lists and adds the product categories of the Categories table. A name is unique, so adding one
 * that exists throws.
 */
using Dapper;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class CategoryService
    {
        /// <summary>Every category, by name.</summary>
        public static List<ServiceCategory> GetAllCategories()
        {
            using var connection = Database.GetConnection();

            return connection.Query<ServiceCategory>("SELECT Id, Name FROM Categories ORDER BY Name").ToList();
        }

        /// <summary>Adds a category; throws when the name exists.</summary>
        public static void AddCategory(string name)
        {
            using var connection = Database.GetConnection();

            connection.Execute("INSERT INTO Categories (Name) VALUES (@Name)", new { Name = name });
        }
    }
}
