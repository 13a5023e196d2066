/*
 * Builds and upgrades the SQLite database of the point-of-sale system in one pass, and copies the
 * database file as a backup. Initialize opens one connection to a file in the machine-wide
 * application-data folder and creates every table with CREATE TABLE IF NOT EXISTS. It then brings
 * older layouts forward in two ways. Missing columns are added with ALTER steps that are ignored
 * when the column already exists. Tables whose constraints must change are rebuilt by copy, drop
 * and rename. Several rebuilds depend on earlier ones, so their order matters. CreateBackup reads
 * the same DatabasePath that Initialize writes.
 */
using Microsoft.Data.Sqlite;
using System.Security.Cryptography;
using System.Text;

namespace DalriZo.Data
{
    /// <summary>
    /// Holds no state apart from the fixed folder and file path. Every call of Initialize reruns
    /// all steps, so each step must do nothing harmful when its change is already in place.
    /// </summary>
    public static class DatabaseInitializer
    {
        /// <summary>
        /// CommonApplicationData is a machine-wide folder, not a per-user one, so every Windows
        /// account on the machine opens the same database and the same Backups folder.
        /// </summary>
        private static readonly string DataDirectory =
            Path.Combine(
                Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData),
                "DalriZo");

        /// <summary>
        /// Recomputed from DataDirectory on each read. Initialize and CreateBackup both go through
        /// it, so they always address the same file.
        /// </summary>
        public static string DatabasePath =>
            Path.Combine(DataDirectory, "dalrizo.db");

        public static void Initialize()
        {
            // SQLite creates a missing database file but not a missing folder, so the folder must
            // exist before Open. CreateDirectory does nothing when the folder is already there.
            Directory.CreateDirectory(DataDirectory);
            // With only Data Source set, Microsoft.Data.Sqlite opens in read-write-create mode, so
            // the first call creates an empty dalrizo.db, which the following steps then fill
            // with tables.
            using var connection = new SqliteConnection($"Data Source={DatabasePath}");
            connection.Open();

            // USERS
            using var userCmd = connection.CreateCommand();
            // A fresh database gets every Users column here. The ALTER steps below only matter for
            // files made before those columns existed; on a fresh file each of them fails as a
            // duplicate and the empty catch ignores the error.
            userCmd.CommandText =
            @"
    CREATE TABLE IF NOT EXISTS Users (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        Username TEXT NOT NULL UNIQUE,
        Password TEXT NOT NULL,
        Role TEXT NOT NULL,
        IsActive INTEGER NOT NULL DEFAULT 1,
        BusinessName TEXT,
        BusinessLocation TEXT,
        PhoneNumber TEXT,
        CreatedAt TEXT,
        BusinessProfileCompleted INTEGER NOT NULL DEFAULT 1
    );
";
            userCmd.ExecuteNonQuery();

            // Each column is added in its own try, so an existing column does not stop the others
            // from being added. SQLite has no ADD COLUMN IF NOT EXISTS, so the error is the only
            // signal that a column is already there.
            try
            {
                userCmd.CommandText =
                    "ALTER TABLE Users ADD COLUMN BusinessName TEXT;";
                userCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                userCmd.CommandText =
                    "ALTER TABLE Users ADD COLUMN BusinessLocation TEXT;";
                userCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                userCmd.CommandText =
                    "ALTER TABLE Users ADD COLUMN PhoneNumber TEXT;";
                userCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                userCmd.CommandText =
                    "ALTER TABLE Users ADD COLUMN CreatedAt TEXT;";
                userCmd.ExecuteNonQuery();
            }
            catch { }

            // When this column is first added, existing users receive the default 1. The UPDATE
            // below then lowers the flag for users whose business details are blank.
            try
            {
                userCmd.CommandText =
                    "ALTER TABLE Users ADD COLUMN BusinessProfileCompleted INTEGER NOT NULL DEFAULT 1;";
                userCmd.ExecuteNonQuery();
            }
            catch { }

            // Runs on every start and only ever lowers the flag. A user is marked incomplete when
            // any of the three business fields is null or only whitespace. For example,
            // BusinessName 'Shop', BusinessLocation '  ' and PhoneNumber NULL give TRIM('  ') =
            // '', so the row is set to 0. Nothing in this method sets the flag back to 1.
            try
            {
                userCmd.CommandText =
                @"
        UPDATE Users
        SET BusinessProfileCompleted = 0
        WHERE
            TRIM(IFNULL(BusinessName, '')) = ''
            OR
            TRIM(IFNULL(BusinessLocation, '')) = ''
            OR
            TRIM(IFNULL(PhoneNumber, '')) = '';
    ";

                userCmd.ExecuteNonQuery();
            }
            catch
            {
            }

            // CATEGORIES
            var catCmd = connection.CreateCommand();
            // Category names are unique. Products.CategoryId refers to this table's Id.
            catCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS Categories (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    Name TEXT NOT NULL UNIQUE
                );
            ";
            catCmd.ExecuteNonQuery();

            // PRODUCTS
            var productCmd = connection.CreateCommand();
            // Barcode is unique, so two products cannot share one. BuyingPrice defaults to 0, and
            // the cost backfill further down copies it into SaleItems.CostPrice. LastSupplierId
            // and IsActive are not declared here; only the ALTER steps near the end of this method
            // add them.
            productCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS Products (
                Id INTEGER PRIMARY KEY AUTOINCREMENT,
                Name TEXT NOT NULL,
                Barcode TEXT NOT NULL UNIQUE,
                BuyingPrice REAL NOT NULL DEFAULT 0,
                Price REAL NOT NULL,
                Stock INTEGER NOT NULL,
                CategoryId INTEGER,
                UnitOfMeasure TEXT NOT NULL DEFAULT 'Piece',
                FOREIGN KEY (CategoryId) REFERENCES Categories(Id)
                );
            ";
            productCmd.ExecuteNonQuery();

            // CUSTOMERS
            var customerCmd = connection.CreateCommand();
            // Phone is UNIQUE but nullable. SQLite lets several rows hold NULL in a UNIQUE column,
            // so customers without a phone number do not conflict with each other.
            customerCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS Customers (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    Name TEXT,
                    Phone TEXT UNIQUE,
                    CreatedAt TEXT NOT NULL
                );
            ";
            customerCmd.ExecuteNonQuery();

            // SALES
            var saleCmd = connection.CreateCommand();
            // Only the first Sales columns are declared here. The discount, payment, balance,
            // status and note columns come from separate ALTER steps later on, so a fresh database
            // and an upgraded one end up with the same set of columns.
            saleCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS Sales (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    SaleDate TEXT NOT NULL,
                    Total REAL NOT NULL,
                    UserId INTEGER NOT NULL,
                    CustomerId INTEGER,
                    FOREIGN KEY (CustomerId) REFERENCES Customers(Id)
                );
            ";
            saleCmd.ExecuteNonQuery();

            // SALE ITEMS
            var saleItemCmd = connection.CreateCommand();
            // ProductId starts as NOT NULL here, even on a fresh database, and the service columns
            // are missing. The service-row rebuild later in this method detects this and recreates
            // the table with a nullable ProductId, so the first start always performs that
            // rebuild.
            saleItemCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS SaleItems (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    SaleId INTEGER NOT NULL,
                    ProductId INTEGER NOT NULL,
                    Quantity INTEGER NOT NULL,
                    Price REAL NOT NULL,
                    CostPrice REAL NOT NULL DEFAULT 0
                );
            ";
            saleItemCmd.ExecuteNonQuery();

            // SALE PAYMENTS
            var salePaymentCmd = connection.CreateCommand();

            // One row per payment against a sale. The cash and M-Pesa parts are stored separately
            // and both default to 0, while AmountPaid must always be given. The keys tie each
            // payment to its sale and to the user who recorded it.
            salePaymentCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS SalePayments (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,

                    SaleId INTEGER NOT NULL,

                    PaymentDate TEXT NOT NULL,

                    PaymentMethod TEXT,

                    CashAmount REAL NOT NULL DEFAULT 0,

                    MpesaAmount REAL NOT NULL DEFAULT 0,

                    MpesaCode TEXT,

                    AmountPaid REAL NOT NULL,

                    UserId INTEGER NOT NULL,

                    Remarks TEXT,

                    FOREIGN KEY (SaleId) REFERENCES Sales(Id),

                    FOREIGN KEY (UserId) REFERENCES Users(Id)
                );
                ";

            salePaymentCmd.ExecuteNonQuery();

            // EXPENSES
            var expenseCmd = connection.CreateCommand();
            // Category is free text, not a key into ExpenseCategories, so changes to a category
            // row do not touch existing expense rows.
            expenseCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS Expenses (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    ExpenseDate TEXT NOT NULL,
                    Amount REAL NOT NULL,
                    Description TEXT NOT NULL,
                    Category TEXT,
                    UserId INTEGER NOT NULL,
                    CreatedAt TEXT NOT NULL
                );
            ";
            expenseCmd.ExecuteNonQuery();

            // EXPENSE CATEGORIES
            var expenseCategoryCmd = connection.CreateCommand();
            // Name is unique and IsActive defaults to 1 for every new category.
            expenseCategoryCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS ExpenseCategories (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    Name TEXT NOT NULL UNIQUE,
                    IsActive INTEGER NOT NULL DEFAULT 1,
                    CreatedAt TEXT NOT NULL
                );
            ";
            expenseCategoryCmd.ExecuteNonQuery();
            
            var settingsCmd = connection.CreateCommand();

            // A key-value store with Key as the primary key, so each key appears at most once. The
            // service catalogue step below keeps its completion flag here and relies on the key
            // conflict for its upsert.
            settingsCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS Settings (
                    Key TEXT PRIMARY KEY,
                    Value TEXT
                );
            ";

            settingsCmd.ExecuteNonQuery();
            var smsSettingsCmd = connection.CreateCommand();

            // A table of gateway connection values. IsEnabled defaults to 0, so a new row starts
            // switched off until it is set.
            smsSettingsCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS SmsSettings (
                  Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    ApiUrl TEXT,
                    HttpMethod TEXT,
                    UserId TEXT,
                    Password TEXT,
                    SenderId TEXT,
                    IsEnabled INTEGER NOT NULL DEFAULT 0
                );
             ";

            smsSettingsCmd.ExecuteNonQuery();

            var stkSettingsCmd = connection.CreateCommand();

            // Follows the same pattern as SmsSettings: one table of connection values, with
            // IsEnabled defaulting to 0.
            stkSettingsCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS StkSettings (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ConsumerKey TEXT,
    ConsumerSecret TEXT,
    ShortCode TEXT,
    PassKey TEXT,
    CallbackUrl TEXT,
    StoreNumber TEXT,
    Mode TEXT,
    IsEnabled INTEGER NOT NULL DEFAULT 0
);
            ";

            stkSettingsCmd.ExecuteNonQuery();

            var unpaidSalesCmd = connection.CreateCommand();

            // Invoices not yet paid. IsPaid defaults to 0 and PaidAt stays null until it is set.
            // SubTotal and Discount are not declared here; the ALTER steps right after add them,
            // matching the same columns on Sales.
            unpaidSalesCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS UnpaidSales (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    InvoiceDate TEXT NOT NULL,
                    Total REAL NOT NULL,
                    UserId INTEGER NOT NULL,
                    CustomerId INTEGER,
                    IsPaid INTEGER NOT NULL DEFAULT 0,
                    PaidAt TEXT,
                    CreatedAt TEXT NOT NULL
                );
            ";

            unpaidSalesCmd.ExecuteNonQuery();

            // Both columns are missing from the CREATE above, on fresh and older files alike. The
            // ALTER therefore succeeds on the first start and fails harmlessly after that, and
            // existing invoices get 0.
            try
            {
                unpaidSalesCmd.CommandText =
                @"ALTER TABLE UnpaidSales ADD COLUMN SubTotal REAL NOT NULL DEFAULT 0;";

                unpaidSalesCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                unpaidSalesCmd.CommandText =
                @"ALTER TABLE UnpaidSales ADD COLUMN Discount REAL NOT NULL DEFAULT 0;";

                unpaidSalesCmd.ExecuteNonQuery();
            }
            catch { }

            var unpaidSaleItemsCmd = connection.CreateCommand();

            // As with SaleItems, ProductId begins as NOT NULL and there are no service columns.
            // The rebuild at the end of this method replaces this layout on the first start.
            unpaidSaleItemsCmd.CommandText =
            @"
                CREATE TABLE IF NOT EXISTS UnpaidSaleItems (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    UnpaidSaleId INTEGER NOT NULL,
                    ProductId INTEGER NOT NULL,
                    Quantity INTEGER NOT NULL,
                    Price REAL NOT NULL
                );
            ";

            unpaidSaleItemsCmd.ExecuteNonQuery();

            var stockPurchaseCmd =
            connection.CreateCommand();

            // Same shape as Expenses, with PurchaseDate in place of ExpenseDate and a free-text
            // Category that is not a key into StockPurchaseCategories.
            stockPurchaseCmd.CommandText =
            @"
    CREATE TABLE IF NOT EXISTS StockPurchases (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        PurchaseDate TEXT NOT NULL,
        Amount REAL NOT NULL,
        Description TEXT NOT NULL,
        Category TEXT,
        UserId INTEGER NOT NULL,
        CreatedAt TEXT NOT NULL
    );
";

            stockPurchaseCmd.ExecuteNonQuery();


            // =========================
            // STOCK PURCHASE CATEGORIES
            // =========================

            var purchaseCategoryCmd =
                connection.CreateCommand();

            // Same shape as ExpenseCategories: a unique Name, IsActive defaulting to 1, and a
            // required CreatedAt.
            purchaseCategoryCmd.CommandText =
            @"
    CREATE TABLE IF NOT EXISTS StockPurchaseCategories (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        Name TEXT NOT NULL UNIQUE,
        IsActive INTEGER NOT NULL DEFAULT 1,
        CreatedAt TEXT NOT NULL
    );
";

            purchaseCategoryCmd.ExecuteNonQuery();

            // ====================
            // SUPPLIERS
            // ====================

            var supplierCmd = connection.CreateCommand();

            // SupplierCode and Name are each unique, so no two suppliers can share either value.
            // CreatedBy is required and must match a user Id.
            supplierCmd.CommandText =
            @"
CREATE TABLE IF NOT EXISTS Suppliers (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    SupplierCode TEXT NOT NULL UNIQUE,
    Name TEXT NOT NULL UNIQUE,
    ContactPerson TEXT,
    Phone TEXT,
    Email TEXT,
    Address TEXT,
    Notes TEXT,
    IsActive INTEGER NOT NULL DEFAULT 1,
    CreatedBy INTEGER NOT NULL,
    CreatedAt TEXT NOT NULL,

    FOREIGN KEY (CreatedBy) REFERENCES Users(Id)
);
";

            supplierCmd.ExecuteNonQuery();

            // ====================
            // SUPPLIER PURCHASES
            // ====================

            var supplierPurchaseCmd = connection.CreateCommand();

            // PurchaseNumber is unique. The legacy stock-movement copy below uses it as the
            // fallback ReferenceNumber when an old movement has none.
            supplierPurchaseCmd.CommandText =
            @"
CREATE TABLE IF NOT EXISTS SupplierPurchases (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    PurchaseNumber TEXT NOT NULL UNIQUE,
    SupplierId INTEGER NOT NULL,
    InvoiceNumber TEXT,
    PurchaseDate TEXT NOT NULL,
    SubTotal REAL NOT NULL DEFAULT 0,
    GrandTotal REAL NOT NULL DEFAULT 0,
    Notes TEXT,
    UserId INTEGER NOT NULL,
    CreatedAt TEXT NOT NULL,

    FOREIGN KEY (SupplierId) REFERENCES Suppliers(Id),
    FOREIGN KEY (UserId) REFERENCES Users(Id)
);
";

            supplierPurchaseCmd.ExecuteNonQuery();

            // ====================
            // SUPPLIER PURCHASE ITEMS
            // ====================

            var supplierPurchaseItemsCmd =
                connection.CreateCommand();

            // One row per product line of a supplier purchase. LineTotal is stored as given, not
            // computed by the database, and SellingPrice may be left null.
            supplierPurchaseItemsCmd.CommandText =
            @"
CREATE TABLE IF NOT EXISTS SupplierPurchaseItems (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    PurchaseId INTEGER NOT NULL,
    ProductId INTEGER NOT NULL,
    Quantity INTEGER NOT NULL,
    BuyingPrice REAL NOT NULL,
    SellingPrice REAL,
    LineTotal REAL NOT NULL,

    FOREIGN KEY (PurchaseId) REFERENCES SupplierPurchases(Id),
    FOREIGN KEY (ProductId) REFERENCES Products(Id)
);
";

            supplierPurchaseItemsCmd.ExecuteNonQuery();

            // ====================
            // STOCK MOVEMENTS
            // ====================

            var stockMovementCmd = connection.CreateCommand();

            // On a fresh database this creates the table with ProductId NOT NULL and no ON DELETE
            // clauses. The four checked rebuilds below then run one after another, each adding one
            // more ON DELETE SET NULL, so the first start ends with the final layout. On an
            // existing file this statement does nothing, and the checks decide which rebuilds are
            // needed.
            stockMovementCmd.CommandText =
            @"
CREATE TABLE IF NOT EXISTS StockMovements (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductId INTEGER NOT NULL,

    QuantityChange INTEGER NOT NULL,

    MovementType TEXT NOT NULL,

    PurchaseId INTEGER,
    SaleId INTEGER,
    UnpaidSaleId INTEGER,

    ReferenceNumber TEXT,

    UserId INTEGER NOT NULL,

    MovementDate TEXT NOT NULL,

    Remarks TEXT,

    FOREIGN KEY (ProductId) REFERENCES Products(Id),
    FOREIGN KEY (PurchaseId) REFERENCES SupplierPurchases(Id),
    FOREIGN KEY (SaleId) REFERENCES Sales(Id),
    FOREIGN KEY (UnpaidSaleId) REFERENCES UnpaidSales(Id),
    FOREIGN KEY (UserId) REFERENCES Users(Id)
);
";

            stockMovementCmd.ExecuteNonQuery();
// Detects the legacy layout, which has no QuantityChange column. The CREATE above skips an
// existing table, so the old layout survives until this block copies it into StockMovements_new,
// drops it and renames the copy.
try
            {
                stockMovementCmd.CommandText =
                @"PRAGMA table_info(StockMovements);";

                var columns = new List<string>();

                using (var reader = stockMovementCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        columns.Add(
                            reader["name"].ToString() ?? "");
                    }
                }

                // ----------------------------------
                // CHECK IF LEGACY SCHEMA EXISTS
                // ----------------------------------

                if (!columns.Contains("QuantityChange"))
                {
                    // Foreign-key enforcement is turned off for the swap so the copy is not
                    // rejected when an old row points at a product, purchase or user that no
                    // longer exists. It also keeps the drop from running key checks. Enforcement
                    // is turned back on after the rename.
                    stockMovementCmd.CommandText =
                    @"PRAGMA foreign_keys = OFF;";
                    stockMovementCmd.ExecuteNonQuery();

                    // Create modern table
                    stockMovementCmd.CommandText =
                    @"
CREATE TABLE StockMovements_new (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductId INTEGER NOT NULL,

    QuantityChange INTEGER NOT NULL,

    MovementType TEXT NOT NULL,

    PurchaseId INTEGER,
    SaleId INTEGER,
    UnpaidSaleId INTEGER,

    ReferenceNumber TEXT,

    UserId INTEGER NOT NULL,

    MovementDate TEXT NOT NULL,

    Remarks TEXT,

    FOREIGN KEY (ProductId) REFERENCES Products(Id),
    FOREIGN KEY (PurchaseId) REFERENCES SupplierPurchases(Id),
    FOREIGN KEY (SaleId) REFERENCES Sales(Id),
    FOREIGN KEY (UnpaidSaleId) REFERENCES UnpaidSales(Id),
    FOREIGN KEY (UserId) REFERENCES Users(Id)
);
";
                    // The new table carries the full current column set and the original keys.
                    // SaleId and UnpaidSaleId exist in it, but the copy below leaves them empty.
                    stockMovementCmd.ExecuteNonQuery();

                    // ----------------------------------
                    // MIGRATE OLD DATA
                    // ----------------------------------

                    stockMovementCmd.CommandText =
                    @"
INSERT INTO StockMovements_new
(
    Id,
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
SELECT
    sm.Id,
    sm.ProductId,
    sm.Quantity,

    COALESCE(
        NULLIF(sm.MovementType, ''),
        'PURCHASE'
    ),

    sm.PurchaseId,
    NULL,
    NULL,

    COALESCE(
        NULLIF(sm.ReferenceNumber, ''),
        sp.PurchaseNumber
    ),

    sm.UserId,
    sm.MovementDate,

    COALESCE(
        NULLIF(sm.Remarks, ''),
        'Legacy purchase stock movement'
    )

FROM StockMovements sm

LEFT JOIN SupplierPurchases sp
    ON sp.Id = sm.PurchaseId;
";
                    // The copy maps the legacy Quantity column to QuantityChange and keeps each
                    // Id. Blank values are filled in: an empty or null MovementType becomes
                    // 'PURCHASE', an empty ReferenceNumber falls back to the linked PurchaseNumber
                    // through the LEFT JOIN, and an empty Remarks gets a fixed legacy note. For
                    // example, Quantity 5, MovementType '' and PurchaseId 7 become QuantityChange
                    // 5, 'PURCHASE' and purchase 7's number.
                    stockMovementCmd.ExecuteNonQuery();

                    // Remove legacy table
                    stockMovementCmd.CommandText =
                        "DROP TABLE StockMovements;";
                    // The new table already holds every row, so the old one can be dropped. The
                    // rename that follows gives the copy the original name, so every later query
                    // finds it under StockMovements.
                    stockMovementCmd.ExecuteNonQuery();

                    // Promote modern table
                    stockMovementCmd.CommandText =
                        "ALTER TABLE StockMovements_new RENAME TO StockMovements;";
                    stockMovementCmd.ExecuteNonQuery();

                    
                    stockMovementCmd.CommandText =
                    @"PRAGMA foreign_keys = ON;";
                    stockMovementCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Wraps any failure with the step name and stops Initialize. Only the message text
                // of the inner error is kept in the new exception.
                throw new Exception(
                    "StockMovements migration failed: " +
                    ex.Message
                );
            }

            // ------------------------------------------------
            // STOCK MOVEMENTS
            // Correct Sales foreign key behavior (ON DELETE SET NULL)
            // ------------------------------------------------

            try
            {
                stockMovementCmd.CommandText =
                    @"PRAGMA foreign_key_list(StockMovements);";

                // Stays false when no key points at Sales at all, which also leads to a rebuild.
                bool hasCorrectSalesDelete = false;

                using (var reader = stockMovementCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string table =
                            reader["table"]?.ToString() ?? "";

                        string onDelete =
                            reader["on_delete"]?.ToString() ?? "";

                        // Only the key to Sales decides this step. Keys to other tables are
                        // skipped by the comparison.
                        if (
                            string.Equals(
                                table,
                                "Sales",
                                StringComparison.OrdinalIgnoreCase
                            )
                        )
                        {
                            if (
                                string.Equals(
                                    onDelete,
                                    "SET NULL",
                                    StringComparison.OrdinalIgnoreCase
                                )
                            )
                            {
                                hasCorrectSalesDelete = true;
                            }

                            // Stops at the first key that targets Sales, whatever its action,
                            // because the layouts declare only one such key.
                            break;
                        }
                    }
                }

                // Rebuilds only when the Sales key lacks SET NULL. Afterwards, deleting a sale
                // keeps its stock movements and sets their SaleId to NULL, instead of the delete
                // being refused while keys are enforced.
                if (!hasCorrectSalesDelete)
                {
                    stockMovementCmd.CommandText =
                        @"PRAGMA foreign_keys = OFF;";
                    stockMovementCmd.ExecuteNonQuery();

                    

                    // This layout adds only the Sales action. The later checks for UnpaidSales,
                    // SupplierPurchases and Products each rebuild again with one more action, so
                    // each later layout must repeat every earlier clause or the next rebuild would
                    // drop it.
                    stockMovementCmd.CommandText =
                    @"
CREATE TABLE StockMovements_new (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductId INTEGER NOT NULL,

    QuantityChange INTEGER NOT NULL,

    MovementType TEXT NOT NULL,

    PurchaseId INTEGER,
    SaleId INTEGER,
    UnpaidSaleId INTEGER,

    ReferenceNumber TEXT,

    UserId INTEGER NOT NULL,

    MovementDate TEXT NOT NULL,

    Remarks TEXT,

    FOREIGN KEY (ProductId) REFERENCES Products(Id),
    FOREIGN KEY (PurchaseId) REFERENCES SupplierPurchases(Id),
    FOREIGN KEY (SaleId) REFERENCES Sales(Id) ON DELETE SET NULL,
    FOREIGN KEY (UnpaidSaleId) REFERENCES UnpaidSales(Id),
    FOREIGN KEY (UserId) REFERENCES Users(Id)
);
";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                    @"
INSERT INTO StockMovements_new
(
    Id,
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
SELECT
    Id,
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
FROM StockMovements;
";
                    // The same column list is used on both sides and each Id is kept. With
                    // AUTOINCREMENT, SQLite raises its stored sequence to the largest inserted Id,
                    // so new movements still get higher Ids than the copied ones.
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        "DROP TABLE StockMovements;";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        "ALTER TABLE StockMovements_new RENAME TO StockMovements;";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        @"PRAGMA foreign_keys = ON;";
                    stockMovementCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The step name prefixes the message, so a failed start shows which of the four
                // StockMovements rebuilds broke.
                throw new Exception(
                    "StockMovements sale deletion migration failed: " +
                    ex.Message
                );
            }

            // ------------------------------------------------
            // STOCK MOVEMENTS
            // Correct UnpaidSales foreign key behavior
            // (ON DELETE SET NULL)
            // Required for invoice deletion support
            // ------------------------------------------------

            try
            {
                // Same check as the Sales step, now for the key to UnpaidSales.
                stockMovementCmd.CommandText =
                    @"PRAGMA foreign_key_list(StockMovements);";

                // Stays false when no key targets UnpaidSales, which also leads to a rebuild.
                bool hasCorrectUnpaidSalesDelete = false;

                using (var reader = stockMovementCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string table =
                            reader["table"]?.ToString() ?? "";

                        string onDelete =
                            reader["on_delete"]?.ToString() ?? "";

                        if (
                            string.Equals(
                                table,
                                "UnpaidSales",
                                StringComparison.OrdinalIgnoreCase
                            )
                        )
                        {
                            if (
                                string.Equals(
                                    onDelete,
                                    "SET NULL",
                                    StringComparison.OrdinalIgnoreCase
                                )
                            )
                            {
                                hasCorrectUnpaidSalesDelete = true;
                            }

                            break;
                        }
                    }
                }

                // On a first start this runs right after the Sales rebuild. That rebuild left the
                // UnpaidSales key at NO ACTION, so this step always rebuilds the table a second
                // time.
                if (!hasCorrectUnpaidSalesDelete)
                {
                    stockMovementCmd.CommandText =
                        @"PRAGMA foreign_keys = OFF;";
                    stockMovementCmd.ExecuteNonQuery();

                  
                    // Carries over the Sales action from the previous step and adds SET NULL for
                    // UnpaidSales. Deleting an invoice then keeps its movements with UnpaidSaleId
                    // set to NULL.
                    stockMovementCmd.CommandText =
                    @"
CREATE TABLE StockMovements_new (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductId INTEGER NOT NULL,

    QuantityChange INTEGER NOT NULL,

    MovementType TEXT NOT NULL,

    PurchaseId INTEGER,
    SaleId INTEGER,
    UnpaidSaleId INTEGER,

    ReferenceNumber TEXT,

    UserId INTEGER NOT NULL,

    MovementDate TEXT NOT NULL,

    Remarks TEXT,

    FOREIGN KEY (ProductId) REFERENCES Products(Id),
    FOREIGN KEY (PurchaseId) REFERENCES SupplierPurchases(Id),
    FOREIGN KEY (SaleId) REFERENCES Sales(Id) ON DELETE SET NULL,
    FOREIGN KEY (UnpaidSaleId) REFERENCES UnpaidSales(Id) ON DELETE SET NULL,
    FOREIGN KEY (UserId) REFERENCES Users(Id)
);
";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                    @"
INSERT INTO StockMovements_new
(
    Id,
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
SELECT
    Id,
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
FROM StockMovements;
";
                    // The copy keeps every value and Id exactly as they are. Only the table
                    // definition changes.
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        "DROP TABLE StockMovements;";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        "ALTER TABLE StockMovements_new RENAME TO StockMovements;";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        @"PRAGMA foreign_keys = ON;";
                    stockMovementCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // As with the other rebuilds, a failure stops startup with a named message.
                throw new Exception(
                    "StockMovements unpaid sale deletion migration failed: " +
                    ex.Message
                );
            }

            // ------------------------------------------------
            // STOCK MOVEMENTS
            // Correct SupplierPurchases foreign key behavior
            // (ON DELETE SET NULL)
            // Required for purchase deletion support
            // ------------------------------------------------

            try
            {
                // Same check again, now for the key to SupplierPurchases.
                stockMovementCmd.CommandText =
                    @"PRAGMA foreign_key_list(StockMovements);";

                // Stays false when no key targets SupplierPurchases, which also triggers a
                // rebuild.
                bool hasCorrectPurchaseDelete = false;

                using (var reader = stockMovementCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string table =
                            reader["table"]?.ToString() ?? "";

                        string onDelete =
                            reader["on_delete"]?.ToString() ?? "";

                        if (
                            string.Equals(
                                table,
                                "SupplierPurchases",
                                StringComparison.OrdinalIgnoreCase
                            )
                        )
                        {
                            if (
                                string.Equals(
                                    onDelete,
                                    "SET NULL",
                                    StringComparison.OrdinalIgnoreCase
                                )
                            )
                            {
                                hasCorrectPurchaseDelete = true;
                            }

                            break;
                        }
                    }
                }

                // On a first start the two previous rebuilds have already run, but this key is
                // still NO ACTION, so a third rebuild follows here.
                if (!hasCorrectPurchaseDelete)
                {
                    stockMovementCmd.CommandText =
                        @"PRAGMA foreign_keys = OFF;";
                    stockMovementCmd.ExecuteNonQuery();

                 

                    // Keeps the Sales and UnpaidSales actions and adds SET NULL for
                    // SupplierPurchases. Deleting a purchase then keeps its movements with
                    // PurchaseId set to NULL.
                    stockMovementCmd.CommandText =
                    @"
CREATE TABLE StockMovements_new (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductId INTEGER NOT NULL,

    QuantityChange INTEGER NOT NULL,

    MovementType TEXT NOT NULL,

    PurchaseId INTEGER,
    SaleId INTEGER,
    UnpaidSaleId INTEGER,

    ReferenceNumber TEXT,

    UserId INTEGER NOT NULL,

    MovementDate TEXT NOT NULL,

    Remarks TEXT,

    FOREIGN KEY (ProductId) REFERENCES Products(Id),
    FOREIGN KEY (PurchaseId) REFERENCES SupplierPurchases(Id) ON DELETE SET NULL,
    FOREIGN KEY (SaleId) REFERENCES Sales(Id) ON DELETE SET NULL,
    FOREIGN KEY (UnpaidSaleId) REFERENCES UnpaidSales(Id) ON DELETE SET NULL,
    FOREIGN KEY (UserId) REFERENCES Users(Id)
);
";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                    @"
INSERT INTO StockMovements_new
(
    Id,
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
SELECT
    Id,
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
FROM StockMovements;
";
                    // Unchanged copy of all rows and Ids into the new definition.
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        "DROP TABLE StockMovements;";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        "ALTER TABLE StockMovements_new RENAME TO StockMovements;";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        @"PRAGMA foreign_keys = ON;";
                    stockMovementCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // A failure here stops startup and names the purchase step.
                throw new Exception(
                    "StockMovements purchase deletion migration failed: " +
                    ex.Message
                );
            }

            // ------------------------------------------------
            // STOCK MOVEMENTS
            // Correct Products foreign key behavior
            // (ON DELETE SET NULL)
            // AND
            // ProductId nullable
            // Required for product deletion support
            // ------------------------------------------------

            try
            {
                // This step reads two facts: whether ProductId allows NULL, from table_info, and
                // whether the Products key uses SET NULL, from foreign_key_list.
                stockMovementCmd.CommandText =
                    @"PRAGMA table_info(StockMovements);";

                // table_info reports notnull as 1 for a NOT NULL column and 0 otherwise. If no
                // ProductId column is found, the flag stays false and the table is rebuilt.
                bool productIdNullable = false;

                using (var colReader = stockMovementCmd.ExecuteReader())
                {
                    while (colReader.Read())
                    {
                        string name =
                            colReader["name"]?.ToString() ?? "";

                        if (
                            string.Equals(
                                name,
                                "ProductId",
                                StringComparison.OrdinalIgnoreCase
                            )
                        )
                        {
                            productIdNullable =
                                Convert.ToInt32(
                                    colReader["notnull"]
                                ) == 0;
                            break;
                        }
                    }
                }

                stockMovementCmd.CommandText =
                    @"PRAGMA foreign_key_list(StockMovements);";

                // Stays false when no key targets Products.
                bool hasCorrectProductDelete = false;

                using (var fkReader = stockMovementCmd.ExecuteReader())
                {
                    while (fkReader.Read())
                    {
                        string table =
                            fkReader["table"]?.ToString() ?? "";

                        string onDelete =
                            fkReader["on_delete"]?.ToString() ?? "";

                        if (
                            string.Equals(
                                table,
                                "Products",
                                StringComparison.OrdinalIgnoreCase
                            )
                        )
                        {
                            if (
                                string.Equals(
                                    onDelete,
                                    "SET NULL",
                                    StringComparison.OrdinalIgnoreCase
                                )
                            )
                            {
                                hasCorrectProductDelete = true;
                            }

                            break;
                        }
                    }
                }

                // Either problem alone is enough to rebuild. For example, a table that already has
                // Products ON DELETE SET NULL but still declares ProductId NOT NULL gives !false
                // || !true, which is true. SET NULL on a NOT NULL column would make the product
                // delete fail on that constraint.
                bool needsRebuild =
                    !productIdNullable ||
                    !hasCorrectProductDelete;

                if (needsRebuild)
                {
                    stockMovementCmd.CommandText =
                        @"PRAGMA foreign_keys = OFF;";
                    stockMovementCmd.ExecuteNonQuery();

  

                    // The final layout: ProductId is nullable and all four parent keys use SET
                    // NULL. The UserId key keeps its default action, so deleting a user who has
                    // movements is still subject to key checks.
                    stockMovementCmd.CommandText =
                    @"
CREATE TABLE StockMovements_new (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductId INTEGER NULL,

    QuantityChange INTEGER NOT NULL,

    MovementType TEXT NOT NULL,

    PurchaseId INTEGER,
    SaleId INTEGER,
    UnpaidSaleId INTEGER,

    ReferenceNumber TEXT,

    UserId INTEGER NOT NULL,

    MovementDate TEXT NOT NULL,

    Remarks TEXT,

    FOREIGN KEY (ProductId)
        REFERENCES Products(Id)
        ON DELETE SET NULL,

    FOREIGN KEY (PurchaseId)
        REFERENCES SupplierPurchases(Id)
        ON DELETE SET NULL,

    FOREIGN KEY (SaleId)
        REFERENCES Sales(Id)
        ON DELETE SET NULL,

    FOREIGN KEY (UnpaidSaleId)
        REFERENCES UnpaidSales(Id)
        ON DELETE SET NULL,

    FOREIGN KEY (UserId)
        REFERENCES Users(Id)
);
";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                    @"
INSERT INTO StockMovements_new
(
    Id,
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
SELECT
    Id,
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
FROM StockMovements;
";
                    // Values are copied as they are. Rows with a ProductId keep it, because the
                    // column only gains the ability to hold NULL.
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        "DROP TABLE StockMovements;";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        "ALTER TABLE StockMovements_new RENAME TO StockMovements;";
                    stockMovementCmd.ExecuteNonQuery();

                    stockMovementCmd.CommandText =
                        @"PRAGMA foreign_keys = ON;";
                    stockMovementCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // A failure stops startup and names the product step.
                throw new Exception(
                    "StockMovements product deletion migration failed: " +
                    ex.Message
                );
            }

            // UnitOfMeasure is already in the CREATE above, so this only affects files made before
            // it existed; their existing products receive 'Piece'.
            try
            {
                productCmd.CommandText =
                "ALTER TABLE Products ADD COLUMN UnitOfMeasure TEXT NOT NULL DEFAULT 'Piece';";
                productCmd.ExecuteNonQuery();
            }
            catch { }

            // Nullable with no default, so existing products start with NULL until a supplier
            // purchase sets the value.
            try
            {
                productCmd.CommandText =
                    "ALTER TABLE Products ADD COLUMN LastSupplierId INTEGER;";

                productCmd.ExecuteNonQuery();
            }
            catch { }


            // Existing products become active, with 1, when this column is first added.
            try
            {
                productCmd.CommandText =
                    "ALTER TABLE Products ADD COLUMN IsActive INTEGER NOT NULL DEFAULT 1;";
                productCmd.ExecuteNonQuery();
            }
            catch { }

            // Each Sales column is tried separately, so one that already exists does not stop the
            // rest. Existing sales receive each column's declared default: 0, NULL or 'Paid'.
            try
            {
                saleCmd.CommandText =
                    "ALTER TABLE Sales ADD COLUMN SubTotal REAL NOT NULL DEFAULT 0;";
                saleCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                saleCmd.CommandText =
                    "ALTER TABLE Sales ADD COLUMN Discount REAL NOT NULL DEFAULT 0;";
                saleCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                saleCmd.CommandText =
                    "ALTER TABLE Sales ADD COLUMN PaymentMethod TEXT;";
                saleCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                saleCmd.CommandText =
                    "ALTER TABLE Sales ADD COLUMN CashAmount REAL NOT NULL DEFAULT 0;";
                saleCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                saleCmd.CommandText =
                    "ALTER TABLE Sales ADD COLUMN MpesaAmount REAL NOT NULL DEFAULT 0;";
                saleCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                saleCmd.CommandText =
                    "ALTER TABLE Sales ADD COLUMN AmountPaid REAL NOT NULL DEFAULT 0;";
                saleCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                saleCmd.CommandText =
                    "ALTER TABLE Sales ADD COLUMN Balance REAL NOT NULL DEFAULT 0;";
                saleCmd.ExecuteNonQuery();
            }
            catch { }

            // Every sale that exists when this column is added is marked 'Paid'.
            try
            {
                saleCmd.CommandText =
                    "ALTER TABLE Sales ADD COLUMN Status TEXT NOT NULL DEFAULT 'Paid';";
                saleCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                saleCmd.CommandText =
                    "ALTER TABLE Sales ADD COLUMN DueDate TEXT;";
                saleCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                saleCmd.CommandText =
                    "ALTER TABLE Sales ADD COLUMN Notes TEXT;";
                saleCmd.ExecuteNonQuery();
            }
            catch { }

            // Runs on every start. Any sale with both AmountPaid and Balance at 0 is treated as
            // fully paid: AmountPaid takes the Total and Status becomes 'Paid'. Older rows fit
            // this, since they got 0 for both columns. For example, Total 1500 with both at 0
            // becomes AmountPaid 1500. A sale with a Balance above 0 is left alone.
            try
            {
                saleCmd.CommandText =
                @"
                    UPDATE Sales
                    SET
                    AmountPaid = Total,
                    Balance = 0,
                    Status = 'Paid'
                    WHERE
                    AmountPaid = 0
                    AND Balance = 0;
                    ";

                saleCmd.ExecuteNonQuery();
            }
            catch { }

            // Files made before cost tracking get the column with 0 on every existing line. The
            // backfill below then fills it in.
            try
            {
                saleItemCmd.CommandText =
                "ALTER TABLE SaleItems ADD COLUMN CostPrice REAL NOT NULL DEFAULT 0;";
                saleItemCmd.ExecuteNonQuery();
            }
            catch { }

            // Runs on every start. Each sale line whose CostPrice is still 0 gets the current
            // BuyingPrice of its product, through the correlated subquery on ProductId. For
            // example, a line for product 12 with CostPrice 0 reads 80 afterwards if product 12's
            // BuyingPrice is 80. The price used is the one stored now, not the one at the time of
            // the sale; a line with no such product (a service or a deleted product) keeps 0.
            try
            {
                saleItemCmd.CommandText =
                @"
        UPDATE SaleItems
        SET CostPrice = COALESCE((
            SELECT BuyingPrice
            FROM Products
            WHERE Products.Id = SaleItems.ProductId
        ), 0)
        WHERE CostPrice = 0;
    ";

                saleItemCmd.ExecuteNonQuery();
            }
            catch { }

            var serviceCategoriesCmd =
            connection.CreateCommand();

            // Names are unique. The catalogue step below looks categories up by exact Name.
            serviceCategoriesCmd.CommandText =
            @"
    CREATE TABLE IF NOT EXISTS ServiceCategories (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        Name TEXT NOT NULL UNIQUE
    );
";

            serviceCategoriesCmd.ExecuteNonQuery();

            var servicesCmd =
                connection.CreateCommand();

            // CategoryId is required and points at ServiceCategories, and Price defaults to 0. The
            // catalogue step below fills this table from past service sales.
            servicesCmd.CommandText =
            @"
    CREATE TABLE IF NOT EXISTS Services (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        Name TEXT NOT NULL,
        CategoryId INTEGER NOT NULL,
        Price REAL NOT NULL DEFAULT 0,
        IsActive INTEGER NOT NULL DEFAULT 1,

        FOREIGN KEY (CategoryId)
            REFERENCES ServiceCategories(Id)
    );
";

            servicesCmd.ExecuteNonQuery();

            // ================================
            // SERVICE SUPPORT FOR SALE ITEMS
            // ================================

            try
            {
                // These three ALTERs add the service columns to an existing SaleItems. They must
                // run before the rebuild below, because its copy reads IsService, ServiceName and
                // ServiceCategory from the old table and would fail if they were missing.
                saleItemCmd.CommandText =
                    "ALTER TABLE SaleItems ADD COLUMN IsService INTEGER DEFAULT 0;";

                saleItemCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                saleItemCmd.CommandText =
                    "ALTER TABLE SaleItems ADD COLUMN ServiceName TEXT;";

                saleItemCmd.ExecuteNonQuery();
            }
            catch { }

            try
            {
                saleItemCmd.CommandText =
                    "ALTER TABLE SaleItems ADD COLUMN ServiceCategory TEXT;";

                saleItemCmd.ExecuteNonQuery();
            }
            catch { }

            // ------------------------------------------------
            // SaleItems: Allow service rows
            // Makes ProductId nullable for services
            // ------------------------------------------------
            // ===============================================
            // MIGRATE OLD SaleItems ENFORCING NOT NULL
            // ===============================================
            try
            {
                saleItemCmd.CommandText = @"
        PRAGMA table_info(SaleItems);
    ";

                // Collects each column's name, with its notnull value turned into a bool, where 1
                // means NOT NULL.
                var columns = new List<(string Name, bool NotNull)>();

                using (var reader = saleItemCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string name = reader["name"].ToString();
                        bool notNull =
                            Convert.ToInt32(reader["notnull"]) == 1;

                        columns.Add((name, notNull));
                    }
                }

                var productIdCol =
                    columns.FirstOrDefault(c => c.Name == "ProductId");

                // FirstOrDefault on a list of value tuples returns (null, false) when nothing
                // matches. A null Name therefore means SaleItems has no ProductId column, and
                // startup is stopped.
                if (productIdCol.Name == null)
                {
                    throw new Exception(
                        "Migration error: ProductId column not found.");
                }

                // Only rebuild if ProductId is NOT NULL
                if (productIdCol.NotNull)
                {
                    // Runs only while ProductId is still NOT NULL. The new layout lets ProductId
                    // be null, so a sold service can be stored without a product. It also adds
                    // keys to Sales and Products that the first CREATE lacked.
                    saleItemCmd.CommandText = @"PRAGMA foreign_keys = OFF;";
                    saleItemCmd.ExecuteNonQuery();

                    saleItemCmd.CommandText = @"
CREATE TABLE SaleItems_new (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    SaleId INTEGER NOT NULL,
    ProductId INTEGER NULL,
    Quantity INTEGER NOT NULL,
    Price REAL NOT NULL,
    CostPrice REAL NOT NULL DEFAULT 0,
    IsService INTEGER DEFAULT 0,
    ServiceName TEXT,
    ServiceCategory TEXT,

    FOREIGN KEY (SaleId) REFERENCES Sales(Id),
    FOREIGN KEY (ProductId) REFERENCES Products(Id)
);
";
                    saleItemCmd.ExecuteNonQuery();

                    saleItemCmd.CommandText = @"
            INSERT INTO SaleItems_new
            (Id, SaleId, ProductId, Quantity, Price, CostPrice, IsService, ServiceName, ServiceCategory)
            SELECT
                Id,
                SaleId,
                ProductId,
                Quantity,
                Price,
                CostPrice,
                IFNULL(IsService, 0),
                ServiceName,
                ServiceCategory
            FROM SaleItems;
        ";
                    // IFNULL turns null service flags into 0, since IsService was added without
                    // NOT NULL. The Id, SaleId and prices are copied unchanged.
                    saleItemCmd.ExecuteNonQuery();

                    saleItemCmd.CommandText = "DROP TABLE SaleItems;";
                    saleItemCmd.ExecuteNonQuery();

                    saleItemCmd.CommandText = "ALTER TABLE SaleItems_new RENAME TO SaleItems;";
                    saleItemCmd.ExecuteNonQuery();

                    saleItemCmd.CommandText = @"PRAGMA foreign_keys = ON;";
                    saleItemCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Any failure in this rebuild stops startup. Only the message of the original
                // error is kept.
                throw new Exception("Migration failed: " + ex.Message);
            }
            // Ensure new columns exist without wiping data
            try
            {
                // Check if IsService exists, add if missing
                saleItemCmd.CommandText =
                    "PRAGMA table_info(SaleItems);";

                // Checks the service columns a second time, by reading the column list, and adds
                // each one only when it is absent. After the ALTERs and the rebuild above all
                // three normally exist, so nothing runs. Any error is ignored.
                var columns = new List<string>();
                using (var reader = saleItemCmd.ExecuteReader())
                {
                    while (reader.Read())
                        columns.Add(reader["name"].ToString());
                }

                if (!columns.Contains("IsService"))
                {
                    saleItemCmd.CommandText =
                        "ALTER TABLE SaleItems ADD COLUMN IsService INTEGER DEFAULT 0;";
                    saleItemCmd.ExecuteNonQuery();
                }

                if (!columns.Contains("ServiceName"))
                {
                    saleItemCmd.CommandText =
                        "ALTER TABLE SaleItems ADD COLUMN ServiceName TEXT;";
                    saleItemCmd.ExecuteNonQuery();
                }

                if (!columns.Contains("ServiceCategory"))
                {
                    saleItemCmd.CommandText =
                        "ALTER TABLE SaleItems ADD COLUMN ServiceCategory TEXT;";
                    saleItemCmd.ExecuteNonQuery();
                }
            }
            catch
            {
                // ignore if already exists
            }

            try
            {
                // Check if migration already completed
                saleItemCmd.CommandText =
                @"
        SELECT Value
        FROM Settings
        WHERE Key = @Key;
    ";

                // Parameters are cleared before use and again afterwards, so saleItemCmd carries
                // no parameter into any later use of the command.
                saleItemCmd.Parameters.Clear();
                saleItemCmd.Parameters.AddWithValue(
                    "@Key",
                    "LegacyServiceCatalogueMigrationV1");

                // ExecuteScalar returns null when the key row is missing. That case, like any
                // value other than '1', counts as not done.
                string migrationDone =
                    saleItemCmd.ExecuteScalar()?.ToString();

                saleItemCmd.Parameters.Clear();

                if (!string.Equals(
                        migrationDone,
                        "1",
                        StringComparison.OrdinalIgnoreCase))
                {
                    // Everything from reading old sales to writing the flag runs in one
                    // transaction. If any step throws, the transaction is disposed without Commit
                    // and rolled back, so no part of the catalogue is kept and the flag stays
                    // unset. The next start then retries from the beginning.
                    using (var tx = connection.BeginTransaction())
                    using (var migrateCmd =
                           connection.CreateCommand())
                    {
                        // Microsoft.Data.Sqlite refuses to run a command on a connection with a
                        // pending transaction unless the command is enlisted in it. This
                        // assignment must therefore come before any call that runs migrateCmd.
                        migrateCmd.Transaction = tx;

                        // --------------------------------
                        // GET LEGACY SERVICE SALE ITEMS
                        // --------------------------------
                        migrateCmd.CommandText =
                        @"
            SELECT
                si.Id AS SaleItemId,
                si.ServiceName,
                si.ServiceCategory,
                si.Price,
                s.SaleDate
            FROM SaleItems si
            INNER JOIN Sales s
                ON s.Id = si.SaleId
            WHERE IFNULL(si.IsService, 0) = 1
              AND TRIM(IFNULL(si.ServiceName, '')) <> ''
              AND TRIM(IFNULL(si.ServiceCategory, '')) <> ''
            ORDER BY
                s.SaleDate DESC,
                si.Id DESC;
        ";

                        // The query reads every service line with a non-blank name and category,
                        // newest first by SaleDate text and then by Id. The first row for each
                        // pair therefore carries its most recent price.
                        var legacyServices =
                            new List<(
                                string ServiceName,
                                string CategoryName,
                                decimal Price)>();

                        using (var reader =
                               migrateCmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string serviceName =
                                    reader["ServiceName"]
                                        ?.ToString()
                                        ?.Trim() ?? "";

                                string categoryName =
                                    reader["ServiceCategory"]
                                        ?.ToString()
                                        ?.Trim() ?? "";

                                // The SQL trims only for its test and returns the raw values, so
                                // the code trims them, checks again and stores the trimmed names.
                                if (string.IsNullOrWhiteSpace(serviceName)
                                    ||
                                    string.IsNullOrWhiteSpace(categoryName))
                                    continue;

                                // Price is stored as REAL in SaleItems and is turned into decimal
                                // for the new Services row.
                                decimal price =
                                    Convert.ToDecimal(
                                        reader["Price"]);

                                legacyServices.Add(
                                    (serviceName, categoryName, price));
                            }
                        }

                        // --------------------------------
                        // UNIQUE LEGACY PAIRS ONLY
                        // --------------------------------
                        var uniqueLegacyServices =
                            legacyServices
                            .GroupBy(x =>
                                x.ServiceName + "\u001F" + x.CategoryName,
                                StringComparer.Ordinal)
                            .Select(g => g.First())
                            .ToList();

                        // --------------------------------
                        // MIGRATE EACH UNIQUE SERVICE
                        // --------------------------------
                        foreach (var legacy in uniqueLegacyServices)
                        {
                            // Ensure category exists
                            migrateCmd.CommandText =
                            @"
                SELECT Id
                FROM ServiceCategories
                WHERE Name = @Name
                LIMIT 1;
            ";

                            // For each unique pair, the category is looked up by exact Name and
                            // created only when missing, so an existing category's Id is reused.
                            migrateCmd.Parameters.Clear();
                            migrateCmd.Parameters.AddWithValue(
                                "@Name",
                                legacy.CategoryName);

                            object categoryIdRaw =
                                migrateCmd.ExecuteScalar();

                            int categoryId;

                            // ExecuteScalar returns null when no row matches. DBNull is checked as
                            // well, for a row whose Id comes back null.
                            if (categoryIdRaw == null ||
                                categoryIdRaw == DBNull.Value)
                            {
                                migrateCmd.CommandText =
                                @"
                    INSERT INTO ServiceCategories (Name)
                    VALUES (@Name);
                ";

                                migrateCmd.Parameters.Clear();
                                migrateCmd.Parameters.AddWithValue(
                                    "@Name",
                                    legacy.CategoryName);

                                migrateCmd.ExecuteNonQuery();

                                // last_insert_rowid gives the Id of the category just inserted on
                                // this connection, which the service insert below needs.
                                migrateCmd.CommandText =
                                    "SELECT last_insert_rowid();";

                                migrateCmd.Parameters.Clear();

                                categoryId = Convert.ToInt32(
                                    migrateCmd.ExecuteScalar());
                            }
                            else
                            {
                                categoryId =
                                    Convert.ToInt32(categoryIdRaw);
                            }

                            // Ensure service exists
                            migrateCmd.CommandText =
                            @"
                SELECT COUNT(1)
                FROM Services
                WHERE Name = @Name
                  AND CategoryId = @CategoryId;
            ";

                            // A service counts as existing only when both its name and its
                            // category match. An existing service keeps its own price and is not
                            // updated.
                            migrateCmd.Parameters.Clear();
                            migrateCmd.Parameters.AddWithValue(
                                "@Name",
                                legacy.ServiceName);

                            migrateCmd.Parameters.AddWithValue(
                                "@CategoryId",
                                categoryId);

                            int exists =
                                Convert.ToInt32(
                                    migrateCmd.ExecuteScalar());

                            if (exists <= 0)
                            {
                                // New services are inserted as active, with the latest price taken
                                // from past sales.
                                migrateCmd.CommandText =
                                @"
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

                                migrateCmd.Parameters.Clear();
                                migrateCmd.Parameters.AddWithValue(
                                    "@Name",
                                    legacy.ServiceName);

                                migrateCmd.Parameters.AddWithValue(
                                    "@CategoryId",
                                    categoryId);

                                migrateCmd.Parameters.AddWithValue(
                                    "@Price",
                                    legacy.Price);

                                migrateCmd.ExecuteNonQuery();
                            }
                        }

                        // --------------------------------
                        // MARK MIGRATION COMPLETE
                        // --------------------------------
                        migrateCmd.CommandText =
                        @"
            INSERT INTO Settings (Key, Value)
            VALUES (@Key, '1')
            ON CONFLICT(Key)
            DO UPDATE SET Value = '1';
        ";

                        // The upsert writes '1' whether or not the key row already exists, relying
                        // on Key being the Settings primary key. Because it runs inside the
                        // transaction, the flag is kept only if the whole catalogue step commits.
                        migrateCmd.Parameters.Clear();
                        migrateCmd.Parameters.AddWithValue(
                            "@Key",
                            "LegacyServiceCatalogueMigrationV1");

                        migrateCmd.ExecuteNonQuery();

                        tx.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                // The original exception is passed on as the inner exception here, so its stack
                // trace is kept.
                throw new Exception(
                    "Legacy service catalogue migration failed: " +
                    ex.Message,
                    ex
                );
            }

            try
            {
                unpaidSaleItemsCmd.CommandText =
                "PRAGMA table_info(UnpaidSaleItems);";

                // Collects each column's name and whether it is NOT NULL, as in the SaleItems
                // step.
                var columns = new List<(string Name, bool NotNull)>();

                using (var reader = unpaidSaleItemsCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string name = reader["name"].ToString();
                        bool notNull = Convert.ToInt32(reader["notnull"]) == 1;
                        columns.Add((name, notNull));
                    }
                }
                var productIdCol = columns.FirstOrDefault(c => c.Name == "ProductId");
                // As with SaleItems, a missing ProductId column leaves the tuple's Name null and
                // stops startup.
                if (productIdCol.Name == null)
                    throw new Exception("Migration error: ProductId column not found.");


                // Only rebuild if ProductId is NOT NULL
                if (productIdCol.NotNull)
                {
                    // Rebuilds only while ProductId is NOT NULL. That is always true on the first
                    // start, because of the CREATE earlier in this method.
                    unpaidSaleItemsCmd.CommandText =
                    "PRAGMA foreign_keys = OFF;";
                    unpaidSaleItemsCmd.ExecuteNonQuery();

                    unpaidSaleItemsCmd.CommandText = @"
CREATE TABLE UnpaidSaleItems_new (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    UnpaidSaleId INTEGER NOT NULL,
    ProductId INTEGER NULL,
    Quantity INTEGER NOT NULL,
    Price REAL NOT NULL,
    IsService INTEGER DEFAULT 0,
    ServiceName TEXT,
    ServiceCategory TEXT,

    FOREIGN KEY (UnpaidSaleId) REFERENCES UnpaidSales(Id),
    FOREIGN KEY (ProductId) REFERENCES Products(Id)
);
";
                    unpaidSaleItemsCmd.ExecuteNonQuery();

                    unpaidSaleItemsCmd.CommandText = @"
INSERT INTO UnpaidSaleItems_new
(Id, UnpaidSaleId, ProductId, Quantity, Price, IsService, ServiceName, ServiceCategory)
SELECT
    Id,
    UnpaidSaleId,
    ProductId,
    Quantity,
    Price,
    0,
    NULL,
    NULL
FROM UnpaidSaleItems;
";
                    // The old table has no service columns, so every copied line is marked as a
                    // product line, with IsService 0 and null service fields. Id and UnpaidSaleId
                    // are kept, so each line stays tied to its invoice.
                    unpaidSaleItemsCmd.ExecuteNonQuery();

                    unpaidSaleItemsCmd.CommandText =
                    "DROP TABLE UnpaidSaleItems;";
                    unpaidSaleItemsCmd.ExecuteNonQuery();

                    unpaidSaleItemsCmd.CommandText =
                    "ALTER TABLE UnpaidSaleItems_new RENAME TO UnpaidSaleItems;";
                    unpaidSaleItemsCmd.ExecuteNonQuery();

                    unpaidSaleItemsCmd.CommandText =
                    "PRAGMA foreign_keys = ON;";
                    unpaidSaleItemsCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // A failure stops startup with the step name. Only the inner error's message is
                // kept.
                throw new Exception("UnpaidSaleItems migration failed: " + ex.Message);
            }
        }

        internal static string HashPassword(string password)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] bytes =
                    sha256.ComputeHash(
                        Encoding.UTF8.GetBytes(password));

                return Convert.ToHexString(bytes);
            }
        }

        /// <summary>
        /// Copies the database file into a Backups folder beside it, named by the local time to the
        /// second. Does nothing when the database file does not exist yet. Every error is
        /// swallowed, so a caller cannot tell whether a backup was made.
        /// </summary>
        public static void CreateBackup()
        {
            try
            {
                if (!File.Exists(DatabasePath))
                    return;

                string backupFolder =
                    Path.Combine(DataDirectory, "Backups");

                // The folder is created on the first backup; later calls find it and skip this.
                if (!Directory.Exists(backupFolder))
                    Directory.CreateDirectory(backupFolder);

                // The pattern gives year-month-day_hour-minute-second. Dashes replace colons,
                // which Windows file names do not allow, and every field is zero-padded, so the
                // file names sort in time order.
                string timestamp =
                    DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");

                string backupFile =
                    Path.Combine(
                        backupFolder,
                        $"backup_{timestamp}.db");

                // Overwrite is true, so two backups taken within the same second go to the same
                // file and the later copy replaces the earlier one.
                File.Copy(DatabasePath, backupFile, true);
            }
            catch
            {
                // silently fail
            }
        }
    }
}
