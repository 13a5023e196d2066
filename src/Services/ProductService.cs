/*
 * Manages the product catalogue in the SQLite database: adding, listing, searching, editing,
 * activating, adjusting stock, deleting and issuing new barcodes. Each public method opens its own
 * connection from Database.GetConnection and disposes it on return, so calls share no state beyond
 * the database itself. Deletion is the only multi-step operation; it runs its checks, any stock
 * reversal through StockMovementService and the delete in one transaction. Adding is limited to
 * users whose Role is exactly "Admin", while the other methods take no user and perform no role
 * check.
 */
using DalriZo.Data;
using Microsoft.Data.Sqlite;
using Dapper;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class ProductService
    {

        /// <summary>
        /// Inserts every column except Id, IsActive and LastSupplierId from the matching Product
        /// properties. A SQLite constraint failure (error code 19) returns false instead of
        /// throwing; any other database error propagates.
        /// </summary>
        public static bool AddProduct(User currentUser, Product product)
        {
            if (currentUser.Role != "Admin")
            {
                throw new UnauthorizedAccessException(
                    "Only administrators can add products."
                );
            }

            using var c = Database.GetConnection();

            try
            {


                string sql = @"INSERT INTO Products
        (Name, Barcode, BuyingPrice, Price, Stock, CategoryId, UnitOfMeasure)
      VALUES
        (@Name, @Barcode, @BuyingPrice, @Price, @Stock, @CategoryId, @UnitOfMeasure)";

                c.Execute(sql, product);

                return true;
            }
            catch (SqliteException ex) when (ex.SqliteErrorCode == SQLitePCL.raw.SQLITE_CONSTRAINT)

            {
                return false;
            }

        }





        /// <summary>
        /// Behaves like AddProduct but returns the new row's Id, or 0 when a constraint fails.
        /// </summary>
        public static int AddProductAndGetId(User currentUser, Product product)
        {
            if (currentUser.Role != "Admin")
            {
                throw new UnauthorizedAccessException(
                    "Only administrators can add products."
                );
            }

            using var c = Database.GetConnection();

            try
            {
                // Both statements run as one command on the same connection, so last_insert_rowid
                // reports the row this INSERT just created.
                var sql = @"INSERT INTO Products
                (Name, Barcode, BuyingPrice, Price, Stock, CategoryId, UnitOfMeasure)
              VALUES
                (@Name, @Barcode, @BuyingPrice, @Price, @Stock, @CategoryId, @UnitOfMeasure);

              SELECT last_insert_rowid();";

                return c.ExecuteScalar<int>(sql, product);
            }
            catch (SqliteException ex) when (ex.SqliteErrorCode == SQLitePCL.raw.SQLITE_CONSTRAINT)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns dynamic rows rather than Product objects so the category's name can travel
        /// alongside as Category. The LEFT JOIN keeps products whose CategoryId is null or matches
        /// no category; their Category is null.
        /// </summary>
        public static List<object> GetAllProductsWithCategory()
        {
            using var c = Database.GetConnection();

            var sql = @"SELECT 
                        p.Id,
                        p.Name,
                        p.Barcode,
                        p.BuyingPrice,
                        p.Price,
                        p.Stock,
                        p.IsActive,
                        p.CategoryId,
                        p.UnitOfMeasure,
                        c.Name AS Category
                  FROM Products p
                  LEFT JOIN Categories c ON p.CategoryId = c.Id
                  ORDER BY p.Name";

            return c.Query(sql).ToList();
        }

        /// <summary>
        /// Deletes a product only if no sale or unpaid sale line refers to it and its only stock
        /// movements are imports. Every read, the reversal and the delete share one transaction, so
        /// a refusal or failure at any step leaves nothing changed. userId is used only to record
        /// the reversal movement.
        /// </summary>
        public static void DeleteProduct(int productId, int userId)
        {
            using var conn = Database.GetConnection();

            using var transaction = conn.BeginTransaction();

            try
            {

                var historyCount = conn.ExecuteScalar<int>(@"
SELECT COUNT(1)
FROM SaleItems
WHERE ProductId = @Id;
", new { Id = productId }, transaction: transaction);

                var unpaidHistoryCount = conn.ExecuteScalar<int>(@"
SELECT COUNT(1)
FROM UnpaidSaleItems
WHERE ProductId = @Id;
", new { Id = productId }, transaction: transaction);

                if (historyCount > 0 || unpaidHistoryCount > 0)
                {
                    throw new InvalidOperationException(
                        "Cannot delete this product because it exists in sales history."
                    );
                }

                var movementTypes = conn.Query<string>(@"
SELECT DISTINCT MovementType
FROM StockMovements
WHERE ProductId = @ProductId;
", new { ProductId = productId }, transaction: transaction).ToList();

                // With no movement history the row is deleted without reading it first, so an Id
                // that matches no product commits without error.
                if (movementTypes.Count == 0)
                {
                    conn.Execute(@"
DELETE FROM Products
WHERE Id = @Id;
", new { Id = productId }, transaction: transaction);

                    transaction.Commit();
                    return;
                }

                // Type names are compared case-insensitively, so "Import" and "import" also count
                // as imports.
                bool hasOnlyImports = movementTypes.All(type =>
                    string.Equals(type, "IMPORT", StringComparison.OrdinalIgnoreCase)
                );

                if (!hasOnlyImports)
                {
                    throw new InvalidOperationException(
                        "Cannot delete this product because it has stock movement history other than Import."
                    );
                }

                // Read as int? so a missing product (null) can be told apart from a stock of 0.
                var currentStock = conn.ExecuteScalar<int?>(@"
SELECT Stock
FROM Products
WHERE Id = @ProductId;
", new { ProductId = productId }, transaction: transaction);

                if (currentStock == null)
                {
                    throw new InvalidOperationException(
                        "The selected product could not be found."
                    );
                }

                if (currentStock < 0)
                {
                    throw new InvalidOperationException(
                        "Cannot delete this product because its stock is invalid."
                    );
                }

                // Import deletion automatically reverses imported stock first.
                if (currentStock > 0)
                {
                    // The movement runs on this connection and transaction, so it rolls back with
                    // the delete if a later step fails. The amount is the negated stock: a stock
                    // of 12 is passed as -12.
                    StockMovementService.ApplyMovement(
                        conn,
                        transaction,
                        productId,
                        -currentStock.Value,
                        "IMPORT_REVERSAL",
                        userId,
                        null,
                        null,
                        null,
                        null,
                        "Imported product deletion reversal"
                    );
                }

                conn.Execute(@"
DELETE FROM Products
WHERE Id = @Id;
", new { Id = productId }, transaction: transaction);

                transaction.Commit();
            }
            catch
            {
                // Rollback is attempted on its own so that an error while rolling back cannot
                // replace the exception that caused it.
                try
                {
                    transaction.Rollback();
                }
                catch
                {
                    // Preserve original exception.
                }

                throw;
            }
        }

        /// <summary>
        /// Adds quantity, which may be negative, to the current stock. With stock 5, -5 gives 0
        /// and is stored, while -7 gives -2 and throws before anything is written.
        /// </summary>
        public static void AdjustStock(int productId, int quantity)
        {
            using var c = Database.GetConnection();

            int current = c.ExecuteScalar<int>(
                "SELECT Stock FROM Products WHERE Id = @Id",
                new { Id = productId }
            );

            int newStock = current + quantity;

            if (newStock < 0)
                throw new InvalidOperationException("Stock cannot be negative.");

            // The quantity is added to the stored stock, so an adjustment written meanwhile is
            // kept.
            c.Execute(
                "UPDATE Products SET Stock = Stock + @Quantity WHERE Id = @Id",
                new { Quantity = quantity, Id = productId }
            );
        }

        /// <summary>
        /// Subtracts quantity only when enough stock exists. With stock 2, a quantity of 3 returns
        /// false and leaves the row untouched, while 2 brings it to 0 and returns true.
        /// </summary>
        public static bool ReduceStock(int productId, int quantity)
        {
            using var c = Database.GetConnection();

            int current = c.ExecuteScalar<int>(
                "SELECT Stock FROM Products WHERE Id = @Id",
                new { Id = productId }
            );

            if (current < quantity)
                return false;

            // The write checks the stock again, so a sale that took the units meanwhile leaves
            // the row untouched.
            return c.Execute(
                "UPDATE Products SET Stock = Stock - @Qty WHERE Id = @Id AND Stock >= @Qty",
                new { Qty = quantity, Id = productId }
            ) > 0;
        }

        /// <summary>
        /// Stock, IsActive and LastSupplierId are left out of the SET list, so editing a product
        /// never changes them; stock and active state change only through their own methods. No row
        /// count is checked, so an unknown Id updates nothing and reports nothing.
        /// </summary>
        public static void UpdateProduct(Product product)
        {
            using var c = Database.GetConnection();

            string sql = @"UPDATE Products
                SET Name = @Name,
                Barcode = @Barcode,
                BuyingPrice = @BuyingPrice,
                Price = @Price,
                CategoryId = @CategoryId,
                UnitOfMeasure = @UnitOfMeasure
                WHERE Id = @Id";

            c.Execute(sql, product);
        }

        public static void SetProductActiveState(int productId, bool isActive)
        {
            using var c = Database.GetConnection();

            // The flag is stored as 1 or 0. A result of zero affected rows means no product has
            // that Id.
            int rows = c.Execute(
                @"UPDATE Products
          SET IsActive = @IsActive
          WHERE Id = @Id",
                new
                {
                    Id = productId,
                    IsActive = isActive ? 1 : 0
                }
            );

            if (rows == 0)
            {
                throw new InvalidOperationException(
                    "The selected product could not be found."
                );
            }
        }

        /// <summary>
        /// Matches the text anywhere in the name or barcode. Trimming comes first, so "  cola "
        /// searches for "%cola%". Blank input becomes "%%", which returns every product. Percent or
        /// underscore characters typed by the user act as LIKE wildcards. A null searchText throws
        /// at Trim.
        /// </summary>
        public static List<object> SearchProducts(string searchText)
        {
            using var c = Database.GetConnection();

            searchText = "%" + searchText.Trim() + "%";

            var sql = @"
SELECT
    p.Id,
    p.Name,
    p.Barcode,
    p.BuyingPrice,
    p.Price,
    p.Stock,
    p.IsActive,
    p.CategoryId,
    p.UnitOfMeasure,
    p.LastSupplierId,
    c.Name AS Category
FROM Products p
LEFT JOIN Categories c
    ON c.Id = p.CategoryId
WHERE
    p.Name LIKE @Search
    OR IFNULL(p.Barcode,'') LIKE @Search
ORDER BY p.Name;
";

            return c.Query(sql, new { Search = searchText }).ToList();
        }
        /// <summary>
        /// Dapper fills Product by matching column names to properties. No category name is joined
        /// here.
        /// </summary>
        public static List<Product> GetAllProducts()
        {
            using var c = Database.GetConnection();

            string sql = @"SELECT
                Id,
                Name,
                Barcode,
                BuyingPrice,
                Price,
                Stock,
                IsActive,
                CategoryId,
                LastSupplierId,
                UnitOfMeasure
                FROM Products
                ORDER BY Name";

            return c.Query<Product>(sql).ToList();
        }
        /// <summary>
        /// Builds a 13-digit code of the form "20" plus ten random digits plus a check digit, and
        /// draws again until no product already uses it.
        /// </summary>
        public static string GenerateUniqueBarcode()
        {
            using var c = Database.GetConnection();

            string barcode;

            do
            {
                // Use long instead of int to avoid overflow
                long random = Random.Shared.NextInt64(0L, 10_000_000_000L);

                // Format with prefix and check digit
                var baseCode = $"20{random:D10}";

                int sum = 0;

                for (int i = 0; i < baseCode.Length; i++)
                {
                    int digit = baseCode[i] - '0';
                    // Digits at even positions count once and digits at odd positions count three
                    // times. For "200000000001" that is 2 from position 0 plus 1×3 from position
                    // 11, a sum of 5.
                    sum += (i % 2 == 0) ? digit : digit * 3;
                }

                // The check digit raises the weighted sum to a multiple of 10. With a sum of 5 it
                // is 5, giving "2000000000015". The outer % 10 turns a sum already divisible by 10
                // into a check digit of 0 rather than 10.
                int checkDigit = (10 - (sum % 10)) % 10;

                barcode = baseCode + checkDigit;

            }
            while (c.ExecuteScalar<int>(
                    @"
                SELECT COUNT(1)
                FROM Products
                WHERE Barcode = @Barcode;
                ",
                    new { Barcode = barcode }
                ) != 0);

            return barcode;
        }
    }
}
