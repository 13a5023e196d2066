/*
 * Keeps each product's Products.Stock in step with an append-only StockMovements ledger.
 * ApplyMovement checks a movement's type and its links to a purchase or sale, then reads, changes
 * and writes the stock and adds a ledger row inside the caller's transaction.
 * CreateOpeningBalanceSnapshot runs once: it seeds the ledger with every product's positive stock
 * and stores the activation timestamp in Settings, all in one transaction. EnsureActivated
 * triggers that snapshot when no activation date exists yet. ReconcileStock compares each
 * product's stock with the sum of ledger rows dated at or after the activation date.
 */
using Microsoft.Data.Sqlite;
using DalriZo.Data;
using Dapper;
namespace DalriZo.Services
{
    public static class StockMovementService
    {
        /// <summary>
        /// These strings are stored as they are in StockMovements.MovementType. ReconcileStock adds
        /// up QuantityChange across every type, so the sign of the quantity sets the direction and
        /// the type does not.
        /// </summary>
        public const string Purchase = "PURCHASE";
        public const string Sale = "SALE";

        public const string Import = "IMPORT";
        public const string ImportAdjustment = "IMPORT_ADJUSTMENT";
        public const string ImportReversal = "IMPORT_REVERSAL";

        /// <summary>
        /// Only CreateOpeningBalanceSnapshot writes this type, and it inserts the row directly.
        /// IsValidMovementType leaves it out, so ApplyMovement rejects it.
        /// </summary>
        public const string OpeningBalance = "OPENING_BALANCE";
        public const string SaleReversal = "SALE_REVERSAL";
        public const string PurchaseReversal = "PURCHASE_REVERSAL";
        public const string PurchaseAdjustment = "PURCHASE_ADJUSTMENT";
        public const string AdjustmentIn = "ADJUSTMENT_IN";
        public const string AdjustmentOut = "ADJUSTMENT_OUT";

        /// <summary>
        /// The constant pattern compares strings ordinally, so casing must match exactly. A null
        /// string matches no pattern and returns false.
        /// </summary>
        private static bool IsValidMovementType(string movementType)
        {
            return movementType is
                Purchase
                or Sale
                or Import
                or ImportAdjustment
                or ImportReversal
                or SaleReversal
                or PurchaseReversal
                or PurchaseAdjustment
                or AdjustmentIn
                or AdjustmentOut;
        }

        /// <summary>
        /// Each movement must link to the right kind of source document. The purchase types need a
        /// purchaseId and no sale ids. The sale types need at least one sale id and no purchaseId.
        /// Import and adjustment types may reference nothing. Any other type passes unchecked, but
        /// only valid types reach this method.
        /// </summary>
        private static void ValidateMovementReference(
            string movementType,
            int? purchaseId,
            int? saleId,
            int? unpaidSaleId)
        {
            switch (movementType)
            {
                case Purchase:
                case PurchaseReversal:
                case PurchaseAdjustment:
                    if (purchaseId is null)
                    {
                        throw new ArgumentException(
                            $"A {movementType} movement must reference a purchase.");
                    }

                    if (saleId is not null || unpaidSaleId is not null)
                    {
                        throw new ArgumentException(
                            $"A {movementType} movement cannot reference a sale or unpaid sale.");
                    }

                    break;

                case Sale:
                case SaleReversal:
                    // Either id is enough, and supplying both saleId and unpaidSaleId is not
                    // rejected.
                    if (saleId is null && unpaidSaleId is null)
                    {
                        throw new ArgumentException(
                            $"{movementType} movement must reference a sale or unpaid sale.");
                    }

                    if (purchaseId is not null)
                    {
                        throw new ArgumentException(
                            $"{movementType} movement cannot reference a purchase.");
                    }
                    break;

                case Import:
                case ImportReversal:
                case ImportAdjustment:
                case AdjustmentIn:
                case AdjustmentOut:
                    if (purchaseId is not null ||
                        saleId is not null ||
                        unpaidSaleId is not null)
                    {
                        throw new ArgumentException(
                            $"{movementType} movement cannot reference a purchase, sale, or unpaid sale.");
                    }
                    break;
            }
        }

        /// <summary>
        /// The method uses the caller's connection and transaction and never commits. The stock
        /// update and ledger insert therefore commit or roll back together with the caller's other
        /// work. A positive quantityChange adds stock and a negative one removes it.
        /// </summary>
        public static void ApplyMovement(
            SqliteConnection connection,
            SqliteTransaction transaction,
            int productId,
            int quantityChange,
            string movementType,
            int userId,
            int? purchaseId = null,
            int? saleId = null,
            int? unpaidSaleId = null,
            string? referenceNumber = null,
            string? remarks = null)
        {
            // Every argument check throws ArgumentException before any database access, so a
            // rejected call leaves no trace.
            if (productId <= 0)
            {
                throw new ArgumentException(
                    "A valid product is required.",
                    nameof(productId));
            }

            if (quantityChange == 0)
            {
                throw new ArgumentException(
                    "Stock movement quantity cannot be zero.",
                    nameof(quantityChange));
            }

            if (string.IsNullOrWhiteSpace(movementType))
            {
                throw new ArgumentException(
                    "Stock movement type is required.",
                    nameof(movementType));
            }

            if (!IsValidMovementType(movementType))
            {
                throw new ArgumentException(
                    $"Unsupported stock movement type: {movementType}",
                    nameof(movementType));
            }

            ValidateMovementReference(
                movementType,
                purchaseId,
                saleId,
                unpaidSaleId);

            if (userId <= 0)
            {
                throw new ArgumentException(
                    "A valid user is required.",
                    nameof(userId));
            }

            // The read goes through the same transaction so the write below works from the value
            // this transaction sees. The result is null when no product has this id, or when its
            // Stock is NULL.
            int? currentStock =
                connection.ExecuteScalar<int?>(
                    @"
                    SELECT Stock
                    FROM Products
                    WHERE Id = @ProductId;
                    ",
                    new
                    {
                        ProductId = productId
                    },
                    transaction);

            if (!currentStock.HasValue)
            {
                throw new InvalidOperationException(
                    "The selected product could not be found.");
            }

            // For example, stock 5 with a change of -3 gives 2, which is written. A change of -6
            // gives -1, which throws here before anything is updated or inserted.
            int newStock = currentStock.Value + quantityChange;

            if (newStock < 0)
            {
                throw new InvalidOperationException(
                    "This stock movement cannot be completed because it would result in negative stock.");
            }

            connection.Execute(
                @"
                UPDATE Products
                SET Stock = @Stock
                WHERE Id = @ProductId;
                ",
                new
                {
                    Stock = newStock,
                    ProductId = productId
                },
                transaction);

            // MovementDate is local time in the fixed-width "yyyy-MM-dd HH:mm:ss" text form.
            // ReconcileStock filters on this column by comparing text, and that comparison orders
            // correctly only while every writer uses this same form.
            connection.Execute(
                @"
                INSERT INTO StockMovements
                (
                    ProductId,
                    QuantityChange,
                    MovementType,
                    PurchaseId,
                    SaleId,
                    UnpaidSaleId,
                    ReferenceNumber,
                    UserId,
                    MovementDate,
                    Remarks
                )
                VALUES
                (
                    @ProductId,
                    @QuantityChange,
                    @MovementType,
                    @PurchaseId,
                    @SaleId,
                    @UnpaidSaleId,
                    @ReferenceNumber,
                    @UserId,
                    @MovementDate,
                    @Remarks
                );
                ",
                new
                {
                    ProductId = productId,
                    QuantityChange = quantityChange,
                    MovementType = movementType,
                    PurchaseId = purchaseId,
                    SaleId = saleId,
                    UnpaidSaleId = unpaidSaleId,
                    ReferenceNumber = referenceNumber,
                    UserId = userId,
                    MovementDate =
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    Remarks = remarks
                },
                transaction);
        }

        /// <summary>
        /// The method opens its own connection and transaction and returns the activation timestamp
        /// it recorded. The ledger rows it inserts bypass ApplyMovement, so Products.Stock is left
        /// unchanged. Each row records existing stock and does not add to it.
        /// </summary>
        public static DateTime CreateOpeningBalanceSnapshot(int userId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException(
                    "A valid user is required.",
                    nameof(userId));
            }

            using var connection =
                Database.GetConnection();

            using var transaction =
                connection.BeginTransaction();

            try
            {
                // This check runs inside the transaction, so a second call finds the key and
                // throws without inserting duplicate opening rows.
                string? existingActivation =
                    connection.ExecuteScalar<string?>(
                        @"
                        SELECT Value
                        FROM Settings
                        WHERE Key = @Key;
                        ",
                        new
                        {
                            Key = "StockMovement.ActivationDate"
                        },
                        transaction);

                if (!string.IsNullOrWhiteSpace(existingActivation))
                {
                    throw new InvalidOperationException(
                        "Stock Movement Opening Balance has already been created.");
                }

                // A single timestamp serves as every row's MovementDate, the reference number and
                // the stored setting. The opening rows therefore sit exactly at the activation
                // time and pass ReconcileStock's >= filter.
                DateTime activationDate = DateTime.Now;

                string activationDateText =
                    activationDate.ToString(
                        "yyyy-MM-dd HH:mm:ss");

                // Every opening row shares this reference, built from the same timestamp as
                // "OPEN-" followed by yyyyMMdd-HHmmss.
                string referenceNumber =
                    $"OPEN-{activationDate:yyyyMMdd-HHmmss}";

                var products = connection.Query<dynamic>(
                    @"
                    SELECT
                        Id,
                        Stock
                    FROM Products
                    ORDER BY Id;
                    ",
                    transaction: transaction).ToList();

                foreach (var product in products)
                {
                    int stock =
                        Convert.ToInt32(product.Stock);

                    // A product with zero or less stock gets no opening row, so its expected stock
                    // starts at 0.
                    if (stock <= 0)
                    {
                        continue;
                    }

                    connection.Execute(
                        @"
                        INSERT INTO StockMovements
                        (
                            ProductId,
                            QuantityChange,
                            MovementType,
                            PurchaseId,
                            SaleId,
                            UnpaidSaleId,
                            ReferenceNumber,
                            UserId,
                            MovementDate,
                            Remarks
                        )
                        VALUES
                        (
                            @ProductId,
                            @QuantityChange,
                            @MovementType,
                            NULL,
                            NULL,
                            NULL,
                            @ReferenceNumber,
                            @UserId,
                            @MovementDate,
                            @Remarks
                        );
                        ",
                        new
                        {
                            ProductId = (int)product.Id,
                            QuantityChange = stock,
                            MovementType = StockMovementService.OpeningBalance,
                            ReferenceNumber = referenceNumber,
                            UserId = userId,
                            MovementDate = activationDateText,
                            Remarks =
                                "Stock Movement Engine opening balance"
                        },
                        transaction);
                }

                // The activation setting is written last, after all opening rows. Any failure
                // before the commit rolls it back too, so a later call can try again from a clean
                // state.
                connection.Execute(
                    @"
                    INSERT INTO Settings
                    (
                        Key,
                        Value
                    )
                    VALUES
                    (
                        @Key,
                        @Value
                    );
                    ",
                    new
                    {
                        Key = "StockMovement.ActivationDate",
                        Value = activationDateText
                    },
                    transaction);

                transaction.Commit();

                return activationDate;
            }
            catch
            {
                // The bare throw rethrows the original exception with its stack trace after the
                // partial snapshot is undone.
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// If an activation date is already stored, the method returns without touching anything.
        /// Otherwise it creates the snapshot under the active user with the lowest Id. If no user
        /// is active it quietly does nothing, and ReconcileStock keeps throwing until activation
        /// happens.
        /// </summary>
        public static void EnsureActivated()
        {
            using var connection =
                Database.GetConnection();

            string? activationDate =
                connection.ExecuteScalar<string?>(
                    @"
                    SELECT Value
                    FROM Settings
                    WHERE Key = @Key;
                    ",
                    new
                    {
                        Key = "StockMovement.ActivationDate"
                    });

            if (!string.IsNullOrWhiteSpace(activationDate))
            {
                return;
            }

            int? userId =
                connection.ExecuteScalar<int?>(
                    @"
                    SELECT Id
                    FROM Users
                    WHERE IsActive = 1
                    ORDER BY Id
                    LIMIT 1;
                    ");

            if (!userId.HasValue)
            {
                return;
            }

            CreateOpeningBalanceSnapshot(userId.Value);
        }
        /// <summary>
        /// The method returns one anonymous object per product, sorted by name. ExpectedStock is
        /// the ledger total since activation, ActualStock is Products.Stock, and Difference is
        /// actual minus expected. For example, an opening of 10, a sale of -3 and a purchase of +5
        /// give an expected 12. A stored stock of 11 then shows a Difference of -1.
        /// </summary>
        public static List<dynamic> ReconcileStock()
        {
            using var connection =
                Database.GetConnection();

            string? activationDateText =
                connection.ExecuteScalar<string?>(
                    @"
                    SELECT Value
                    FROM Settings
                    WHERE Key = @Key;
                    ",
                    new
                    {
                        Key = "StockMovement.ActivationDate"
                    });

            if (string.IsNullOrWhiteSpace(activationDateText))
            {
                throw new InvalidOperationException(
                    "Stock Movement Engine has not been activated.");
            }

            // The stored text is parsed and then formatted back into the same pattern below. A
            // value that cannot be parsed stops the whole reconciliation instead of yielding a
            // partial result.
            if (!DateTime.TryParse(
                    activationDateText,
                    out DateTime activationDate))
            {
                throw new InvalidOperationException(
                    "The Stock Movement Engine activation date is invalid.");
            }

            var products = connection.Query(
                @"
                SELECT
                    Id,
                    Name,
                    Stock
                FROM Products
                ORDER BY Name;
                ").ToList();

            var results = new List<dynamic>();

            foreach (var product in products)
            {
                int productId =
                    Convert.ToInt32(product.Id);

                int currentStock =
                    Convert.ToInt32(product.Stock);

                // One query runs per product. Rows dated before activation are left out, and
                // COALESCE turns a product with no rows into 0 instead of NULL.
                int? movementTotal =
                    connection.ExecuteScalar<int?>(
                        @"
                        SELECT COALESCE(
                            SUM(QuantityChange),
                            0
                        )
                        FROM StockMovements
                        WHERE
                            ProductId = @ProductId
                            AND MovementDate >= @ActivationDate;
                        ",
                        new
                        {
                            ProductId = productId,
                            ActivationDate =
                                activationDate.ToString(
                                    "yyyy-MM-dd HH:mm:ss")
                        });

                int movementNet =
                    movementTotal ?? 0;

                int variance =
                    currentStock - movementNet;

                results.Add(new
                {
                    ProductId = productId,
                    ProductName =
                        (string)product.Name,
                    ExpectedStock = movementNet,
                    ActualStock = currentStock,
                    Difference = variance
                });
            }

            return results;
        }
    }
}
