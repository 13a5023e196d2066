/*
 * Stores and looks up customers in the Customers table. Phone numbers are kept in the 254 form
 * that SupplierService.NormalizePhone gives, and each phone belongs to one customer, so saving a
 * known phone returns the customer already stored.
 */
using Dapper;
using DalriZo.Data;
using DalriZo.Models;
using Microsoft.Data.Sqlite;

namespace DalriZo.Services
{
    public static class CustomerService
    {
        /// <summary>Every customer, newest first.</summary>
        public static List<Customer> GetAllCustomers()
        {
            using var connection = Database.GetConnection();

            return connection.Query<Customer>(
                "SELECT Id, Name, Phone, CreatedAt FROM Customers ORDER BY CreatedAt DESC").ToList();
        }

        /// <summary>
        /// Returns the customer stored with this phone, or saves a new one. Throws for a blank or
        /// invalid phone.
        /// </summary>
        public static Customer SaveOrGetCustomer(string? name, string? phone)
        {
            string normalized = NormalizeRequired(phone);

            using var connection = Database.GetConnection();

            var existing = connection.QueryFirstOrDefault<Customer>(
                "SELECT Id, Name, Phone, CreatedAt FROM Customers WHERE Phone = @Phone",
                new { Phone = normalized });

            if (existing != null)
                return existing;

            var customer = new Customer { Name = name?.Trim(), Phone = normalized, CreatedAt = DateTime.Now };

            customer.Id = connection.ExecuteScalar<int>(
                @"INSERT INTO Customers (Name, Phone, CreatedAt) VALUES (@Name, @Phone, @CreatedAt);
                  SELECT last_insert_rowid();",
                new { customer.Name, customer.Phone, CreatedAt = customer.CreatedAt.ToString("yyyy-MM-dd HH:mm:ss") });

            return customer;
        }

        /// <summary>Adds a customer; throws when the phone is invalid or already used.</summary>
        public static void AddCustomer(string name, string phone)
        {
            Save(
                "INSERT INTO Customers (Name, Phone, CreatedAt) VALUES (@Name, @Phone, @CreatedAt)",
                new { Name = name, Phone = NormalizeRequired(phone), CreatedAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
        }

        /// <summary>Changes a customer's name and phone; throws when the phone is invalid or used by another.</summary>
        public static void UpdateCustomer(int id, string name, string phone)
        {
            Save(
                "UPDATE Customers SET Name = @Name, Phone = @Phone WHERE Id = @Id",
                new { Id = id, Name = name, Phone = NormalizeRequired(phone) });
        }

        /// <summary>Deletes a customer; refuses one that has sales or credit sales.</summary>
        public static void DeleteCustomer(int id)
        {
            using var connection = Database.GetConnection();

            int sales = connection.ExecuteScalar<int>(
                @"SELECT (SELECT COUNT(*) FROM Sales WHERE CustomerId = @Id)
                       + (SELECT COUNT(*) FROM UnpaidSales WHERE CustomerId = @Id)",
                new { Id = id });

            if (sales > 0)
                throw new InvalidOperationException("This customer has sales and cannot be deleted.");

            connection.Execute("DELETE FROM Customers WHERE Id = @Id", new { Id = id });
        }

        /// <summary>
        /// Rewrites each stored phone into the 254 form. Blank, invalid and already normalised
        /// numbers are left as they are, and so is a number whose normal form another customer
        /// already has.
        /// </summary>
        public static void NormalizeStoredPhoneNumbers()
        {
            using var connection = Database.GetConnection();

            foreach (var customer in connection.Query<Customer>("SELECT Id, Phone FROM Customers").ToList())
            {
                string? normalized;

                try
                {
                    normalized = SupplierService.NormalizePhone(customer.Phone);
                }
                catch (InvalidOperationException)
                {
                    continue;
                }

                if (normalized == null || normalized == customer.Phone)
                    continue;

                connection.Execute(
                    "UPDATE OR IGNORE Customers SET Phone = @Phone WHERE Id = @Id",
                    new { Phone = normalized, customer.Id });
            }
        }

        /// <summary>The phone in the 254 form; throws when it is blank or invalid.</summary>
        private static string NormalizeRequired(string? phone)
        {
            return SupplierService.NormalizePhone(phone)
                ?? throw new InvalidOperationException("Please enter the customer's phone number.");
        }

        /// <summary>Runs an insert or update, turning a phone clash into a readable message.</summary>
        private static void Save(string sql, object parameters)
        {
            using var connection = Database.GetConnection();

            try
            {
                connection.Execute(sql, parameters);
            }
            catch (SqliteException ex) when (ex.SqliteErrorCode == SQLitePCL.raw.SQLITE_CONSTRAINT)
            {
                throw new InvalidOperationException("Another customer already has this phone number.");
            }
        }
    }
}
