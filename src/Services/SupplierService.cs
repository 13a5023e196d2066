/*
 * Manages the supplier records in the SQLite database, each call opening its own connection
 * through Database.GetConnection. Add, update, enable and disable throw
 * UnauthorizedAccessException unless the caller's Role is exactly "Admin". Add and update first
 * reject a name that matches another active supplier, ignoring case and outer spaces. Both also
 * pass the phone through NormalizePhone, which stores Kenyan numbers as 254 followed by nine
 * digits. Suppliers are soft-deleted by clearing IsActive, and searches and the active list hide
 * them.
 */
using Dapper;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class SupplierService
    {
        /// <summary>
        /// Builds the next code from the highest Id plus one, zero-padded to six digits: an empty
        /// table gives a null MAX, so 0 and "SUP-000001"; a MAX of 41 gives "SUP-000042". It opens
        /// its own connection, separate from the caller's.
        /// </summary>
        private static string GenerateSupplierCode()
        {
            using var connection = Database.GetConnection();

            int lastId = connection.ExecuteScalar<int?>(
                "SELECT MAX(Id) FROM Suppliers"
            ) ?? 0;

            return $"SUP-{(lastId + 1):D6}";
        }

        /// <summary>
        /// Returns the new row's Id. Disabled suppliers are left out of the name check, so a
        /// disabled supplier's name can be used again.
        /// </summary>
        public static int AddSupplier(User currentUser, Supplier supplier)
        {
            if (currentUser.Role != "Admin")
            {
                throw new UnauthorizedAccessException("Only administrators can add suppliers.");
            }

            using var connection = Database.GetConnection();

            int existing = connection.ExecuteScalar<int>(
                @"SELECT COUNT(1)
                  FROM Suppliers
                  WHERE LOWER(TRIM(Name)) = LOWER(TRIM(@Name))
                    AND IsActive = 1",
                new { supplier.Name }
            );

            if (existing > 0)
            {
                throw new InvalidOperationException("A supplier with the same name already exists.");
            }

            // These fields are set here and any values the caller put on the supplier are
            // overwritten; NormalizePhone can still throw at this point, before anything is
            // inserted.
            supplier.SupplierCode = GenerateSupplierCode();
            supplier.CreatedBy = currentUser.Id;
            supplier.CreatedAt = DateTime.Now;
            supplier.IsActive = true;
            supplier.Phone = NormalizePhone(supplier.Phone);

            connection.Execute(
                @"INSERT INTO Suppliers
                (
                    SupplierCode,
                    Name,
                    ContactPerson,
                    Phone,
                    Email,
                    Address,
                    Notes,
                    IsActive,
                    CreatedBy,
                    CreatedAt
                )
                VALUES
                (
                    @SupplierCode,
                    @Name,
                    @ContactPerson,
                    @Phone,
                    @Email,
                    @Address,
                    @Notes,
                    @IsActive,
                    @CreatedBy,
                    @CreatedAt
                )",
                new
                {
                    supplier.SupplierCode,
                    supplier.Name,
                    supplier.ContactPerson,
                    supplier.Phone,
                    supplier.Email,
                    supplier.Address,
                    supplier.Notes,
                    IsActive = supplier.IsActive ? 1 : 0,
                    supplier.CreatedBy,
                    CreatedAt = supplier.CreatedAt.ToString("yyyy-MM-dd HH:mm:ss")
                }
            );

            // last_insert_rowid is tracked per SQLite connection, so it has to be read on the same
            // connection that ran the INSERT.
            return connection.ExecuteScalar<int>(
                "SELECT last_insert_rowid();"
            );
        }

        public static void UpdateSupplier(User currentUser, Supplier supplier)
        {
            if (currentUser.Role != "Admin")
            {
                throw new UnauthorizedAccessException("Only administrators can update suppliers.");
            }

            // The phone is normalised before any database work, so an invalid number throws and
            // nothing is queried or written.
            supplier.Phone = NormalizePhone(supplier.Phone);

            using var connection = Database.GetConnection();

            // Leaving out the supplier's own Id lets a save go through when the name is unchanged.
            int duplicate = connection.ExecuteScalar<int>(
                @"SELECT COUNT(1)
          FROM Suppliers
          WHERE LOWER(TRIM(Name)) = LOWER(TRIM(@Name))
            AND Id <> @Id
            AND IsActive = 1",
                new
                {
                    supplier.Name,
                    supplier.Id
                }
            );

            if (duplicate > 0)
            {
                throw new InvalidOperationException("A supplier with the same name already exists.");
            }

            // Only the editable columns are written; SupplierCode, IsActive, CreatedBy and
            // CreatedAt keep their stored values. Dapper reads the parameters from the supplier's
            // matching properties.
            connection.Execute(
                @"UPDATE Suppliers
          SET
              Name = @Name,
              ContactPerson = @ContactPerson,
              Phone = @Phone,
              Email = @Email,
              Address = @Address,
              Notes = @Notes
          WHERE Id = @Id",
                supplier
            );
        }
        /// <summary>
        /// Soft delete: the row stays and IsActive becomes 0. An Id with no row changes nothing and
        /// raises no error.
        /// </summary>
        public static void DisableSupplier(User currentUser, int supplierId)
        {
            if (currentUser.Role != "Admin")
            {
                throw new UnauthorizedAccessException("Only administrators can disable suppliers.");
            }

            using var connection = Database.GetConnection();

            connection.Execute(
                @"UPDATE Suppliers
          SET IsActive = 0
          WHERE Id = @Id",
                new { Id = supplierId }
            );
        }
        /// <summary>
        /// Sets IsActive back to 1. An Id with no row changes nothing and raises no error. Refused
        /// while another active supplier has the same name, as add and update refuse it.
        /// </summary>
        public static void EnableSupplier(User currentUser, int supplierId)
        {
            if (currentUser.Role != "Admin")
            {
                throw new UnauthorizedAccessException("Only administrators can enable suppliers.");
            }

            using var connection = Database.GetConnection();

            int duplicate = connection.ExecuteScalar<int>(
                @"SELECT COUNT(1)
          FROM Suppliers s
          JOIN Suppliers old ON old.Id = @Id
          WHERE LOWER(TRIM(s.Name)) = LOWER(TRIM(old.Name))
            AND s.Id <> @Id
            AND s.IsActive = 1",
                new { Id = supplierId }
            );

            if (duplicate > 0)
            {
                throw new InvalidOperationException("A supplier with the same name already exists.");
            }

            connection.Execute(
                @"UPDATE Suppliers
                SET IsActive = 1
                WHERE Id = @Id",
                new { Id = supplierId }
            );
        }

        /// <summary>
        /// Returns null when no supplier has this Id.
        /// </summary>
        public static Supplier GetSupplierById(int supplierId)
        {
            using var connection = Database.GetConnection();

            return connection.QueryFirstOrDefault<Supplier>(
                @"SELECT *
          FROM Suppliers
          WHERE Id = @Id",
                new { Id = supplierId }
            );
        }

        public static List<Supplier> GetAllSuppliers()
        {
            using var connection = Database.GetConnection();

            // Active suppliers come first, then disabled ones, each group ordered by name.
            return connection.Query<Supplier>(
                @"SELECT *
          FROM Suppliers
          ORDER BY IsActive DESC, Name"
            ).ToList();
        }

        public static List<Supplier> GetActiveSuppliers()
        {
            using var connection = Database.GetConnection();

            return connection.Query<Supplier>(
                @"SELECT *
          FROM Suppliers
          WHERE IsActive = 1
          ORDER BY Name"
            ).ToList();
        }

        public static List<Supplier> SearchSuppliers(string searchText)
        {
            using var connection = Database.GetConnection();

            // Wraps the trimmed text in wildcards, so "ace" becomes "%ace%". Empty text gives
            // "%%", which matches every active supplier. The text is matched as typed and is not
            // passed through NormalizePhone.
            searchText = "%" + searchText.Trim() + "%";

            return connection.Query<Supplier>(
                @"SELECT *
          FROM Suppliers
          WHERE IsActive = 1
            AND
            (
                Name LIKE @Search
                OR SupplierCode LIKE @Search
                OR IFNULL(ContactPerson, '') LIKE @Search
                OR IFNULL(Phone, '') LIKE @Search
            )
          ORDER BY Name",
                new { Search = searchText }
            ).ToList();
        }
        /// <summary>
        /// Rewrites each stored phone into normalised form. Only Id and Phone are loaded. Numbers
        /// that are blank, already normalised or that NormalizePhone rejects are left as they are,
        /// and each change is written with its own UPDATE.
        /// </summary>
        public static void NormalizeStoredPhoneNumbers()
        {
            using var connection = Database.GetConnection();

            var suppliers = connection.Query<Supplier>(
                @"SELECT Id, Phone
          FROM Suppliers"
            ).ToList();

            foreach (var supplier in suppliers)
            {
                if (string.IsNullOrWhiteSpace(supplier.Phone))
                    continue;

                string normalized;

                try
                {
                    normalized = NormalizePhone(supplier.Phone);
                }
                catch
                {
                    continue;
                }

                if (normalized == supplier.Phone)
                    continue;

                connection.Execute(
                    @"UPDATE Suppliers
              SET Phone = @Phone
              WHERE Id = @Id",
                    new
                    {
                        Phone = normalized,
                        supplier.Id
                    }
                );
            }
        }
        /// <summary>
        /// Keeps only the digits, then accepts three lengths. For example, "0712 345 678" becomes
        /// "0712345678" and then "254712345678". Any 9 digits get 254 put in front, and "+254 712
        /// 345678" is already 12 digits starting with 254, so it is kept. Every other length
        /// throws. Input that is blank or has no digits gives null.
        /// </summary>
        internal static string NormalizePhone(string phone)
        {
            if (string.IsNullOrWhiteSpace(phone)) return null;

            string cleaned = new string(phone.Where(char.IsDigit).ToArray());

            if (cleaned.Length == 0) return null;

            // 07XXXXXXXX -> 2547XXXXXXXX
            if (cleaned.StartsWith("0") && cleaned.Length == 10)
                return "254" + cleaned.Substring(1);

            // 7XXXXXXXX -> 2547XXXXXXXX
            if (cleaned.Length == 9)
                return "254" + cleaned;

            // already 254...
            if (cleaned.StartsWith("254") && cleaned.Length == 12)
                return cleaned;

            throw new InvalidOperationException("Invalid Kenyan phone number. Use 07XXXXXXXX or 2547XXXXXXXX.");
        }
    }
}
