/*
 * Moves the product catalogue between the database and a seven-column 'Products' worksheet. Import
 * checks the header row against a fixed order, then reads each data row, validates and parses it,
 * finds or creates its category, and either updates the product matched by barcode or inserts a
 * new one. Stock is never written straight from the sheet; the difference is handed to
 * StockMovementService.ApplyMovement. All reads and writes of one import share a single connection
 * and transaction, so any failing row undoes the whole file. Export writes the same columns in the
 * same order, so its output passes the import's header check.
 */
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DalriZo.Data;

namespace DalriZo.Services
{
    public static class ProductImportService
    {
        /// <summary>
        /// Order matters: ValidateHeaders compares position by position, and ExportToXlsx writes
        /// its header cells in this same order.
        /// </summary>
        private static readonly string[] RequiredHeaders =
        {
            "Name",
            "Barcode",
            "BuyingPrice",
            "Price",
            "Stock",
            "UnitOfMeasure",
            "Category"
        };

        /// <summary>
        /// Returns counts of inserted, updated and skipped rows. Any validation or database error
        /// rolls back and then throws, so either every row is applied or none is; userId is
        /// recorded on each stock movement.
        /// </summary>
        public static ImportResult ImportFromXlsx(string filePath, int userId)
        {
            if (!File.Exists(filePath)) throw new Exception("Excel file not found.");
            if (userId <= 0) throw new ArgumentException("A valid user is required.", nameof(userId));

            using var workbook = new XLWorkbook(filePath);
            if (!workbook.Worksheets.Contains("Products")) throw new Exception("Invalid Excel file. The 'Products' worksheet was not found.");

            var sheet = workbook.Worksheet("Products");
            // The first used row is taken as the header row, so blank rows above the template are
            // tolerated and data starts on the row after it.
            var headerRow = sheet.FirstRowUsed();
            if (headerRow == null) throw new Exception("Excel file is empty.");

            // CellsUsed drops empty cells, so the array holds only the non-blank header texts,
            // trimmed and in column order; headerCells keeps each one's sheet column.
            var headerCells = headerRow.CellsUsed().ToArray();
            var headers = headerCells
                .Select(c => c.GetString().Trim())
                .ToArray();

            ValidateHeaders(headers);

            // Case-insensitive, so barcodes differing only in letter case count as the same code;
            // the first occurrence wins and later ones are skipped.
            var seenBarcodesInFile = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int imported = 0;
            int updated = 0;
            int skipped = 0;
            // One tag for the whole run, IMP- followed by local date and time to the second; every
            // stock movement of this run carries it as its reference and in its remarks.
            string importBatch = "IMP-" + DateTime.Now.ToString("yyyyMMdd-HHmmss");

            using var connection = Database.GetConnection();
            using var transaction = connection.BeginTransaction();

            try
            {
                int firstDataRow = headerRow.RowNumber() + 1;
                // With only the header row, lastRow equals the header's row number and the loop
                // does not run, so the import commits with all counts at zero.
                int lastRow = sheet.LastRowUsed()?.RowNumber() ?? 0;

                for (int r = firstDataRow; r <= lastRow; r++)
                {
                    var excelRow = sheet.Row(r);

                    // Looks the column up by header name. After ValidateHeaders every name is
                    // present, so index is never -1, and its header cell gives the sheet column;
                    // the value comes back as displayed text in the invariant culture, trimmed.
                    string Get(string column)
                    {
                        int index = Array.FindIndex(headers, 0, (h) => string.Equals(h, column, StringComparison.OrdinalIgnoreCase));
                        return excelRow.Cell(headerCells[index].Address.ColumnNumber).GetFormattedString(System.Globalization.CultureInfo.InvariantCulture).Trim();
                    }

                    // Fully blank rows between data rows are ignored and are not counted as
                    // skipped.
                    if (excelRow.IsEmpty()) continue;

                    string name = Get("Name");
                    // Normalised before the duplicate check and the lookup, so "'0042" in the
                    // sheet matches a stored "0042".
                    string barcode = NormalizeBarcode(Get("Barcode"));
                    string categoryName = Get("Category");
                    string uom = Get("UnitOfMeasure");

                    if (string.IsNullOrWhiteSpace(name))
                        throw new Exception($"Row {r}: Name is required.");

                    if (string.IsNullOrWhiteSpace(categoryName))
                        throw new Exception($"Row {r}: Category is required.");

                    if (string.IsNullOrWhiteSpace(uom))
                        throw new Exception($"Row {r}: UnitOfMeasure is required.");

                    // Rows without a barcode bypass both the duplicate check and the product
                    // lookup, so each one is inserted as a new product.
                    if (!string.IsNullOrWhiteSpace(barcode))
                    {
                        if (!seenBarcodesInFile.Add(barcode))
                        {
                            skipped++;
                            continue;
                        }
                    }

                    string buyingPriceText = Get("BuyingPrice");
                    string priceText = Get("Price");
                    string stockText = Get("Stock");

                    // NumberStyles.Any with the invariant culture accepts group separators, so
                    // "1,250.50" parses as 1250.50, and parentheses, so "(5)" parses as -5 and is
                    // then rejected as negative.
                    if (!decimal.TryParse(buyingPriceText, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal buyingPrice))
                        throw new Exception($"Row {r}: Invalid BuyingPrice.");

                    if (buyingPrice < 0)
                        throw new Exception($"Row {r}: BuyingPrice cannot be negative.");

                    if (!decimal.TryParse(priceText, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal price))
                        throw new Exception($"Row {r}: Invalid Price.");

                    if (price < 0)
                        throw new Exception($"Row {r}: Price cannot be negative.");

                    // Integer parsing with a decimal point accepts only zero fractions: "10.00"
                    // gives 10, while "10.5" fails as Invalid Stock.
                    if (!int.TryParse(stockText, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int stock))
                        throw new Exception($"Row {r}: Invalid Stock.");

                    if (stock < 0)
                        throw new Exception($"Row {r}: Stock cannot be negative.");

                    // Category: reuse or create
                    int? categoryId = connection.ExecuteScalar<int?>(
                        "SELECT Id FROM Categories WHERE Name = @Name",
                        new { Name = categoryName },
                        transaction
                    );

                    // A missing category is inserted and its Id re-read inside the same
                    // transaction, so later rows naming it reuse it, and a rollback removes it
                    // again.
                    if (categoryId == null)
                    {
                        connection.Execute(
                            "INSERT INTO Categories (Name) VALUES (@Name)",
                            new { Name = categoryName },
                            transaction
                        );

                        categoryId = connection.ExecuteScalar<int>(
                            "SELECT Id FROM Categories WHERE Name = @Name",
                            new { Name = categoryName },
                            transaction
                        );
                    }

                    // Products are matched only by barcode, and LIMIT 1 takes a single row if
                    // several share one. Dapper returns a dynamic row, hence the Convert calls
                    // below.
                    var existing = !string.IsNullOrWhiteSpace(barcode)
                        ? connection.QuerySingleOrDefault(
                            @"
                        SELECT
                            Id,
                            Name,
                            Barcode,
                            BuyingPrice,
                            Price,
                            Stock,
                            UnitOfMeasure,
                            CategoryId
                        FROM Products
                        WHERE Barcode = @Barcode
                        LIMIT 1;
                        ",
                            new { Barcode = barcode },
                            transaction
                        )
                        : null;

                    if (existing != null)
                    {
                        int productId = Convert.ToInt32(existing.Id);
                        string currentName = existing.Name?.ToString() ?? "";
                        decimal currentBuyingPrice = Convert.ToDecimal(existing.BuyingPrice);
                        decimal currentPrice = Convert.ToDecimal(existing.Price);
                        int currentStock = Convert.ToInt32(existing.Stock);
                        // A null stored unit is compared as "Piece".
                        string currentUom = existing.UnitOfMeasure?.ToString() ?? "Piece";
                        int currentCategoryId = Convert.ToInt32(existing.CategoryId);

                        // Name is compared case-sensitively but UnitOfMeasure ignoring case, so
                        // changing only the unit's letter case leaves the product untouched.
                        // Barcode is the match key and is never changed, and Stock is handled
                        // separately.
                        bool hasChanges =
                            !string.Equals(currentName, name, StringComparison.Ordinal)
                            || currentBuyingPrice != buyingPrice
                            || currentPrice != price
                            || !string.Equals(currentUom, uom, StringComparison.OrdinalIgnoreCase)
                            || currentCategoryId != categoryId;

                        // Target minus current: stored 12 and sheet 10 gives -2, which is booked
                        // as an adjustment rather than overwriting Stock.
                        int stockDelta = stock - currentStock;

                        if (!hasChanges && stockDelta == 0)
                        {
                            // Unchanged products share the skipped counter with in-file duplicate
                            // barcodes.
                            skipped++;
                            continue;
                        }

                        if (hasChanges)
                        {
                            connection.Execute(
                                @"
                            UPDATE Products
                            SET
                                Name = @Name,
                                BuyingPrice = @BuyingPrice,
                                Price = @Price,
                                UnitOfMeasure = @UnitOfMeasure,
                                CategoryId = @CategoryId
                            WHERE Id = @ProductId;
                            ",
                                new
                                {
                                    Name = name,
                                    BuyingPrice = buyingPrice,
                                    Price = price,
                                    UnitOfMeasure = uom,
                                    CategoryId = categoryId,
                                    ProductId = productId
                                },
                                transaction
                            );
                        }

                        if (stockDelta != 0)
                        {
                            StockMovementService.ApplyMovement(
                                connection,
                                transaction,
                                productId,
                                stockDelta,
                                movementType: "IMPORT_ADJUSTMENT",
                                userId: userId,
                                referenceNumber: importBatch,
                                remarks: "Product Excel Stock Adjustment - " + importBatch
                            );
                        }

                        // A row counts once as updated whether the fields, the stock or both
                        // changed.
                        updated++;
                        continue;
                    }

                    // Stock is inserted as 0 so the opening quantity enters only through the
                    // IMPORT movement below; last_insert_rowid runs on the same connection and
                    // returns the new Id.
                    var insertSql = @"
                    INSERT INTO Products
                    (
                        Name,
                        Barcode,
                        BuyingPrice,
                        Price,
                        Stock,
                        UnitOfMeasure,
                        CategoryId
                    )
                    VALUES
                    (
                        @Name,
                        @Barcode,
                        @BuyingPrice,
                        @Price,
                        0,
                        @UnitOfMeasure,
                        @CategoryId
                    );

                    SELECT last_insert_rowid();
                    ";

                    // An empty barcode is stored as NULL rather than as an empty string.
                    int productIdInserted = connection.ExecuteScalar<int>(insertSql, new
                    {
                        Name = name,
                        Barcode = string.IsNullOrWhiteSpace(barcode) ? null : barcode,
                        BuyingPrice = buyingPrice,
                        Price = price,
                        UnitOfMeasure = uom,
                        CategoryId = categoryId
                    }, transaction);

                    // A sheet stock of 0 books no movement, so the new product stays at 0.
                    if (stock > 0)
                    {
                        StockMovementService.ApplyMovement(
                            connection,
                            transaction,
                            productIdInserted,
                            stock,
                            movementType: "IMPORT",
                            userId: userId,
                            referenceNumber: importBatch,
                            remarks: "Product Excel Import - " + importBatch
                        );
                    }

                    imported++;
                }

                // Commits only after every row has succeeded, so counts are returned only for a
                // committed import.
                transaction.Commit();

                return new ImportResult
                {
                    ImportedCount = imported,
                    UpdatedCount = updated,
                    SkippedDuplicates = skipped
                };
            }
            catch
            {
                // Any row error undoes the categories, products and movements written so far;
                // throw; rethrows the same exception with its row message.
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Undoes spreadsheet text artefacts so sheet barcodes match stored ones. A leading
        /// apostrophe is dropped, so "'0042" becomes "0042". Text containing an E that parses as a
        /// number is read as scientific notation and written out whole, so "1.5E+3" becomes "1500".
        /// Text with an E that does not parse, such as "ABCE12", is kept as is. Returns an empty
        /// string, never null.
        /// </summary>
        private static string NormalizeBarcode(string? value)
        {
            if (string.IsNullOrWhiteSpace(value)) return "";

            string barcode = value.Trim();

            if (barcode.StartsWith("'"))
                barcode = barcode.Substring(1).Trim();

            if (string.IsNullOrWhiteSpace(barcode)) return "";

            if (barcode.Contains('E') || barcode.Contains('e'))
            {
                if (decimal.TryParse(barcode, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decimal sci))
                {
                    barcode = sci.ToString("0", System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            return barcode;
        }

        /// <summary>
        /// Requires exactly the seven template headers in RequiredHeaders order, compared
        /// case-insensitively. An extra header, a missing one or a blank gap fails the count or the
        /// position check, and the message names the first expected column that differs.
        /// </summary>
        private static void ValidateHeaders(string[] headers)
        {
            if (headers.Length != RequiredHeaders.Length)
                throw new Exception("Invalid column count. Please use the official template.");

            for (int i = 0; i < RequiredHeaders.Length; i++)
            {
                if (!string.Equals(headers[i].Trim(), RequiredHeaders[i], StringComparison.OrdinalIgnoreCase))
                    throw new Exception($"Invalid column order. Expected column '{RequiredHeaders[i]}' at position {i + 1}.");
            }
        }

        /// <summary>
        /// Creates or overwrites filePath with every product, ordered by name, one row each under
        /// the template headers. The LEFT JOIN keeps products whose category is missing and leaves
        /// their Category cell empty.
        /// </summary>
        public static void ExportToXlsx(string filePath)
        {
            using var connection = Database.GetConnection();

            var rows = connection.Query(@"SELECT 
            p.Name,
            p.Barcode,
            p.BuyingPrice,
            p.Price,
            p.Stock,
            p.UnitOfMeasure,
            c.Name AS Category
          FROM Products p
          LEFT JOIN Categories c ON p.CategoryId = c.Id
          ORDER BY p.Name").ToList();

            using var wb = new XLWorkbook();
            var ws = wb.Worksheets.Add("Products");

            ws.Cell(1, 1).Value = "Name";
            ws.Cell(1, 2).Value = "Barcode";
            ws.Cell(1, 3).Value = "BuyingPrice";
            ws.Cell(1, 4).Value = "Price";
            ws.Cell(1, 5).Value = "Stock";
            ws.Cell(1, 6).Value = "UnitOfMeasure";
            ws.Cell(1, 7).Value = "Category";

            ws.Range(1, 1, 1, 7).Style.Font.Bold = true;

            int r = 2;
            foreach (var row in rows)
            {
                ws.Cell(r, 1).Value = row.Name?.ToString() ?? "";
                // Set as a string and formatted as text ('@') so codes with leading zeros or many
                // digits are not turned into numbers, which NormalizeBarcode would otherwise have
                // to repair on import.
                ws.Cell(r, 2).SetValue(row.Barcode?.ToString() ?? "");
                ws.Cell(r, 2).Style.NumberFormat.Format = "@";

                // Convert.ToDecimal and Convert.ToInt32 turn a NULL column into 0.
                ws.Cell(r, 3).Value = Convert.ToDecimal(row.BuyingPrice);
                ws.Cell(r, 4).Value = Convert.ToDecimal(row.Price);
                ws.Cell(r, 5).Value = Convert.ToInt32(row.Stock);
                ws.Cell(r, 6).Value = row.UnitOfMeasure?.ToString() ?? "";
                ws.Cell(r, 7).Value = row.Category?.ToString() ?? "";
                r++;
            }

            // column number formats
            ws.Column(2).Style.NumberFormat.Format = "@";
            // Display formats only; on import GetFormattedString reads this displayed text, so
            // prices come back as shown, with two decimals.
            ws.Column(3).Style.NumberFormat.Format = "0.00";
            ws.Column(4).Style.NumberFormat.Format = "0.00";
            ws.Column(5).Style.NumberFormat.Format = "0";

            // nice touches
            ws.SheetView.FreezeRows(1);
            // RangeUsed is never null here because the header row is always written.
            ws.RangeUsed().SetAutoFilter();
            ws.Columns().AdjustToContents();

            // Keep a minimum width for the Barcode column
            if (ws.Column(2).Width < 18) ws.Column(2).Width = 18;

            // Nothing is written to disk until this point, so an error above leaves filePath
            // untouched.
            wb.SaveAs(filePath);
        }
    }
}
