/*
 * Records supplier stock purchases in SQLite through Dapper, and reads and reverses them.
 * SavePurchase validates first. Then, in one transaction, it numbers the purchase by day, writes
 * the header and its lines, overwrites product prices and adds stock through StockMovementService.
 * The read methods each open their own connection and return list rows, a detail header, detail
 * lines or bullet text. DeletePurchase, for admins only, posts negative movements and removes the
 * rows in one transaction. Both writing methods report failure in a PurchaseSaveResult instead of
 * throwing.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services;

public static class SupplierPurchaseService
{
	/// <summary>
	/// Returns the first failing rule, checked in the order supplier, item list, then per item
	/// quantity, buying price and selling price. A price of zero passes; a quantity of zero does
	/// not.
	/// </summary>
	private static PurchaseSaveResult ValidatePurchase(
		int supplierId,
		DateTime purchaseDate,
		List<PurchaseItem> purchaseItems)
	{

		if (supplierId <= 0)
		{
			return new PurchaseSaveResult
			{
				Success = false,
				Message = "Please select a supplier."
			};
		}

		if (purchaseItems == null ||
			purchaseItems.Count == 0)
		{
			return new PurchaseSaveResult
			{
				Success = false,
				Message = "Please add at least one product."
			};
		}

		// Stops at the first bad item, so only the earliest bad line is reported.
		foreach (var item in purchaseItems)
		{
			if (item.Quantity <= 0)
			{
				return new PurchaseSaveResult
				{
					Success = false,
					Message =
						$"'{item.ProductName}' has an invalid quantity."
				};
			}

			if (item.BuyingPrice < 0)
			{
				return new PurchaseSaveResult
				{
					Success = false,
					Message =
						$"'{item.ProductName}' has an invalid buying price."
				};
			}

			if (item.SellingPrice < 0)
			{
				return new PurchaseSaveResult
				{
					Success = false,
					Message =
						$"'{item.ProductName}' has an invalid selling price."
				};
			}
		}

		return new PurchaseSaveResult
		{
			Success = true
		};
	}

	/// <summary>
	/// Runs in the caller's transaction. It finds the highest number with today's prefix and adds
	/// one. The prefix uses DateTime.Today, not the purchase date, so the sequence restarts each
	/// day of entry.
	/// </summary>
	private static string GeneratePurchaseNumber(
	SqliteConnection connection,
	SqliteTransaction transaction)
	{

		string prefix = $"PUR-{DateTime.Today:yyyyMMdd}-";

		// Text order finds the highest because the suffix is six zero-padded digits.
		string? latestNumber =
			connection.ExecuteScalar<string>(
			@"
SELECT PurchaseNumber
FROM SupplierPurchases
WHERE PurchaseNumber LIKE @Prefix || '%'
ORDER BY PurchaseNumber DESC
LIMIT 1;
",
			new { Prefix = prefix },
			transaction: transaction);

		if (string.IsNullOrWhiteSpace(latestNumber))
		{
			return prefix + "000001";
		}

		// Example: suffix '000041' parses to 41, becomes 42 and is written as '000042'.
		int sequence =
			int.Parse(
				latestNumber.Substring(prefix.Length),
				System.Globalization.CultureInfo.InvariantCulture);

		sequence++;

		return prefix + sequence.ToString("000000");
	}

	/// <summary>
	/// Invalid input returns before any connection opens. Any exception afterwards rolls back the
	/// header, lines, price changes and stock movements together.
	/// </summary>
	public static PurchaseSaveResult SavePurchase(
	int supplierId,
	DateTime purchaseDate,
	string invoiceNumber,
	string notes,
	List<PurchaseItem> purchaseItems,
	User currentUser)
	{
		PurchaseSaveResult validation =
			ValidatePurchase(
				supplierId,
				purchaseDate,
				purchaseItems);

		if (!validation.Success)
		{
			return validation;
		}

		using SqliteConnection connection =
			Database.GetConnection();

		using SqliteTransaction transaction =
			connection.BeginTransaction();

		try
		{
			string purchaseNumber =
				GeneratePurchaseNumber(
					connection,
					transaction);

			// No discount or tax step, so GrandTotal always equals the sum of item Subtotals.
			decimal subtotal = purchaseItems.Sum(x => x.Subtotal);
			decimal grandTotal = subtotal;

			// last_insert_rowid in the same command yields the new header Id, which the lines and
			// movements need. Blank invoice or notes are stored as NULL; the date is stored as
			// yyyy-MM-dd text.
			int purchaseId =
				connection.ExecuteScalar<int>(
				@"
                    INSERT INTO SupplierPurchases
                    (
    PurchaseNumber,
    SupplierId,
    InvoiceNumber,
    PurchaseDate,
    SubTotal,
    GrandTotal,
    Notes,
    UserId,
    CreatedAt
)
VALUES
(
    @PurchaseNumber,
    @SupplierId,
    @InvoiceNumber,
    @PurchaseDate,
    @SubTotal,
    @GrandTotal,
    @Notes,
    @UserId,
    @CreatedAt
);

SELECT last_insert_rowid();
",
					new
					{
						PurchaseNumber = purchaseNumber,
						SupplierId = supplierId,
						InvoiceNumber =
							string.IsNullOrWhiteSpace(invoiceNumber)
								? null
								: invoiceNumber.Trim(),
						PurchaseDate =
							purchaseDate.ToString("yyyy-MM-dd"),
						SubTotal = subtotal,
						GrandTotal = grandTotal,
						Notes =
							string.IsNullOrWhiteSpace(notes)
								? null
								: notes.Trim(),
						UserId = currentUser.Id,
						CreatedAt =
    DateTime.Now.ToString(
        "yyyy-MM-dd HH:mm:ss")
					},
					transaction: transaction);

			if (purchaseId <= 0)
			{
				throw new Exception(
					"Unable to create purchase header.");
			}

			foreach (var item in purchaseItems)
			{
				connection.Execute(
				@"
INSERT INTO SupplierPurchaseItems
(
    PurchaseId,
    ProductId,
    Quantity,
    BuyingPrice,
    SellingPrice,
    LineTotal
)
VALUES
(
    @PurchaseId,
    @ProductId,
    @Quantity,
    @BuyingPrice,
    @SellingPrice,
    @LineTotal
);
",
				new
				{
					PurchaseId = purchaseId,
					ProductId = item.ProductId,
					Quantity = item.Quantity,
					BuyingPrice = item.BuyingPrice,
					SellingPrice = item.SellingPrice,
					LineTotal = item.Subtotal
				},
				transaction: transaction);

				// Overwrites the product's prices with this purchase's prices. If a product
				// appears on two lines, both are stocked, but the later line's prices are the ones
				// that remain.
				connection.Execute(
				@"
UPDATE Products
SET
    BuyingPrice = @BuyingPrice,
    Price = @SellingPrice,
    LastSupplierId = @SupplierId
WHERE Id = @ProductId;
",
				new
				{
					BuyingPrice = item.BuyingPrice,
					SellingPrice = item.SellingPrice,
					SupplierId = supplierId,
					ProductId = item.ProductId
				},
				transaction: transaction);

				// The purchase Id tags the movement, linking stock changes to this purchase for
				// DeletePurchase's reversal check.
				StockMovementService.ApplyMovement(
					connection,
					transaction,
					productId: item.ProductId,
					quantityChange: item.Quantity,
					movementType: "PURCHASE",
					userId: currentUser.Id,
					purchaseId: purchaseId,
					referenceNumber: purchaseNumber,
					remarks: $"Supplier Purchase - {purchaseNumber}"
				);
			}

			transaction.Commit();

			return new PurchaseSaveResult
			{
				Success = true,
				Message = "Purchase saved successfully.",
				PurchaseId = purchaseId,
				PurchaseNumber = purchaseNumber
			};
		}
		catch (Exception ex)
		{
			// The exception message becomes the result Message shown to the caller.
			transaction.Rollback();

			return new PurchaseSaveResult
			{
				Success = false,
				Message = ex.Message
			};
		}
	}

	/// <summary>
	/// A null filter makes its clause true. Dates compare by day with both ends inclusive. The
	/// product search keeps purchases with any matching line, yet Items still counts all lines. The
	/// inner join to items drops purchases without lines.
	/// </summary>
	public static List<PurchaseHistoryItem> GetPurchaseHistory(
int? supplierId,
string? productSearch,
DateTime? fromDate,
DateTime? toDate)
	{

		using var connection =
			Database.GetConnection();

		return connection.Query<PurchaseHistoryItem>(
		@"
SELECT
    sp.Id                         AS PurchaseId,
    sp.PurchaseNumber,
    sp.SupplierId,
    s.Name                        AS SupplierName,
    sp.PurchaseDate,
    COUNT(spi.Id)                 AS Items,
    sp.GrandTotal,
    sp.InvoiceNumber              AS SupplierInvoice
FROM SupplierPurchases sp
INNER JOIN Suppliers s
    ON s.Id = sp.SupplierId
INNER JOIN SupplierPurchaseItems spi
    ON spi.PurchaseId = sp.Id
WHERE
(
    @SupplierId IS NULL
    OR sp.SupplierId = @SupplierId
)
AND
(
    @FromDate IS NULL
    OR DATE(sp.PurchaseDate) >= DATE(@FromDate)
)
AND
(
    @ToDate IS NULL
    OR DATE(sp.PurchaseDate) <= DATE(@ToDate)
)
AND
(
    @ProductSearch IS NULL
    OR EXISTS
    (
        SELECT 1
        FROM SupplierPurchaseItems x
        INNER JOIN Products p
            ON p.Id = x.ProductId
        WHERE
            x.PurchaseId = sp.Id
            AND p.Name LIKE @ProductSearch
    )
)
GROUP BY
    sp.Id,
    sp.PurchaseNumber,
    sp.SupplierId,
    s.Name,
    sp.PurchaseDate,
    sp.GrandTotal,
    sp.InvoiceNumber
ORDER BY
    sp.PurchaseDate DESC,
    sp.Id DESC;
",
		new
		{
			SupplierId = supplierId,
			ProductSearch =
				string.IsNullOrWhiteSpace(productSearch)
					? null
					: $"%{productSearch.Trim()}%",
			FromDate =
				fromDate?.ToString("yyyy-MM-dd"),
			ToDate =
				toDate?.ToString("yyyy-MM-dd")
		})
		.ToList();
	}

	/// <summary>
	/// One bullet per line, such as "• Name x5", sorted by name and joined with newlines. No lines
	/// gives an empty string.
	/// </summary>
	public static string GetPurchaseItemsDisplay(
	int purchaseId)
	{

		using var connection =
			Database.GetConnection();

		var items =
			connection.Query(
			@"
SELECT
    p.Name,
    spi.Quantity
FROM SupplierPurchaseItems spi
INNER JOIN Products p
    ON p.Id = spi.ProductId
WHERE spi.PurchaseId = @PurchaseId
ORDER BY p.Name;
",
			new
			{
				PurchaseId = purchaseId
			});

		return string.Join(
			Environment.NewLine,
			items.Select(x =>
				$"• {x.Name} x{x.Quantity}"));
	}

	/// <summary>
	/// Null when the Id is unknown or has no lines or user, because the inner joins drop it.
	/// ItemsCount counts lines, not units.
	/// </summary>
	public static PurchaseDetailsHeader? GetPurchaseDetails(
	int purchaseId)
	{

		using var connection =
			Database.GetConnection();

		return connection.QueryFirstOrDefault<PurchaseDetailsHeader>(
		@"
SELECT
    sp.Id                 AS PurchaseId,
    sp.PurchaseNumber,
    s.Name                AS SupplierName,
    sp.InvoiceNumber      AS SupplierInvoice,
    sp.PurchaseDate,
    u.Username            AS CreatedBy,
    COUNT(spi.Id)         AS ItemsCount,
    sp.GrandTotal
FROM SupplierPurchases sp

INNER JOIN Suppliers s
    ON s.Id = sp.SupplierId

INNER JOIN Users u
    ON u.Id = sp.UserId

INNER JOIN SupplierPurchaseItems spi
    ON spi.PurchaseId = sp.Id

WHERE sp.Id = @PurchaseId

GROUP BY
    sp.Id,
    sp.PurchaseNumber,
    s.Name,
    sp.InvoiceNumber,
    sp.PurchaseDate,
    u.Username,
    sp.GrandTotal;
",
		new
		{
			PurchaseId = purchaseId
		});
	}

	/// <summary>
	/// Subtotal is the LineTotal stored at save time, not recomputed.
	/// </summary>
	public static List<PurchaseDetailsItem> GetPurchaseItems(
	int purchaseId)
	{

		using var connection =
			Database.GetConnection();

		return connection.Query<PurchaseDetailsItem>(
		@"
SELECT
    p.Id           AS ProductId,
    p.Name         AS ProductName,
    spi.Quantity,
    spi.BuyingPrice,
    spi.SellingPrice,
    spi.LineTotal  AS Subtotal
FROM SupplierPurchaseItems spi

INNER JOIN Products p
    ON p.Id = spi.ProductId

WHERE spi.PurchaseId = @PurchaseId

ORDER BY p.Name;
",
		new
		{
			PurchaseId = purchaseId
		})
		.ToList();
	}

	/// <summary>
	/// Guards run before any database access; the role must equal "Admin" exactly. Stock is
	/// reversed before rows are deleted, all in one transaction, so any failure leaves both
	/// unchanged.
	/// </summary>
	public static PurchaseSaveResult DeletePurchase(
	int purchaseId,
	User currentUser)
	{

		if (currentUser == null)
		{
			return new PurchaseSaveResult
			{
				Success = false,
				Message = "A valid user is required."
			};
		}

		if (currentUser.Role != "Admin")
		{
			return new PurchaseSaveResult
			{
				Success = false,
				Message = "Only administrators can delete stock purchases."
			};
		}

		if (purchaseId <= 0)
		{
			return new PurchaseSaveResult
			{
				Success = false,
				Message = "Invalid purchase."
			};
		}

		using var connection =
			Database.GetConnection();

		using var transaction =
			connection.BeginTransaction();

		try
		{

			var purchase =
				connection.QueryFirstOrDefault(
				@"
SELECT
    Id,
    PurchaseNumber
FROM SupplierPurchases
WHERE Id = @PurchaseId;
",
				new
				{
					PurchaseId = purchaseId
				},
				transaction);

			if (purchase is null)
			{
				throw new InvalidOperationException(
					"The selected purchase could not be found. It may already have been deleted.");
			}

			int supplierPurchaseId =
				(int)purchase.Id;

			string purchaseNumber =
				(string)purchase.PurchaseNumber;

			// Only ProductId and Quantity are filled; other members keep their defaults.
			var purchaseItems =
				connection.Query<PurchaseDetailsItem>(
				@"
SELECT
    ProductId,
    Quantity
FROM SupplierPurchaseItems
WHERE PurchaseId = @PurchaseId
ORDER BY Id;
",
				new
				{
					PurchaseId = purchaseId
				},
				transaction)
				.ToList();

			// With no lines there is nothing to reverse, so the header is not removed alone.
			if (purchaseItems.Count == 0)
			{
				throw new InvalidOperationException(
					"The purchase has no recorded items and cannot be safely reversed.");
			}

			// An earlier PURCHASE_REVERSAL for this Id blocks the delete, so stock is never
			// removed twice.
			int alreadyReversed =
				connection.ExecuteScalar<int>(
				@"
SELECT COUNT(1)
FROM StockMovements
WHERE PurchaseId = @PurchaseId
  AND MovementType = @MovementType;
",
				new
				{
					PurchaseId = purchaseId,
					MovementType = "PURCHASE_REVERSAL"
				},
				transaction);

			if (alreadyReversed > 0)
			{
				throw new InvalidOperationException(
					"This purchase already has a stock reversal and cannot be deleted again.");
			}

			// A bad line throws, and the rollback also undoes movements already posted for earlier
			// lines.
			foreach (var item in purchaseItems)
			{

				if (item.ProductId <= 0)
				{
					throw new InvalidOperationException(
						"The purchase contains an invalid product.");
				}

				if (item.Quantity <= 0)
				{
					throw new InvalidOperationException(
						$"Invalid quantity found for product ID {item.ProductId}.");
				}

				// Negated quantity: a line of 5 posts -5, undoing the PURCHASE movement from
				// saving.
				StockMovementService.ApplyMovement(
					connection,
					transaction,
					productId: item.ProductId,
					quantityChange: -item.Quantity,
					movementType: "PURCHASE_REVERSAL",
					userId: currentUser.Id,
					purchaseId: supplierPurchaseId,
					referenceNumber: purchaseNumber,
					remarks: $"Purchase Reversal - {purchaseNumber}"
				);
			}

			// Lines are deleted before the header they reference.
			connection.Execute(
			@"
DELETE FROM SupplierPurchaseItems
WHERE PurchaseId = @PurchaseId;
",
			new
			{
				PurchaseId = purchaseId
			},
			transaction);

			connection.Execute(
			@"
DELETE FROM SupplierPurchases
WHERE Id = @PurchaseId;
",
			new
			{
				PurchaseId = purchaseId
			},
			transaction);

			// If the header row remains, throwing rolls back the stock reversals too.
			int remainingPurchase =
				connection.ExecuteScalar<int>(
				@"
SELECT COUNT(1)
FROM SupplierPurchases
WHERE Id = @PurchaseId;
",
				new
				{
					PurchaseId = purchaseId
				},
				transaction);

			if (remainingPurchase > 0)
			{
				throw new InvalidOperationException(
					"The purchase could not be deleted.");
			}

			transaction.Commit();

			return new PurchaseSaveResult
			{
				Success = true,
				Message =
					$"Purchase {purchaseNumber} was deleted and its stock was safely reversed.",
				PurchaseId = purchaseId,
				PurchaseNumber = purchaseNumber
			};
		}
		catch (Exception ex)
		{
			// A failing rollback is swallowed so the caller still gets the original error message.
			try
			{
				transaction.Rollback();
			}
			catch
			{
			}

			return new PurchaseSaveResult
			{
				Success = false,
				Message = ex.Message
			};
		}
	}
}
