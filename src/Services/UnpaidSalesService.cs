/*
 * Records credit sales in UnpaidSales and UnpaidSaleItems, lists and fetches open invoices, and
 * either converts an invoice into a paid Sales row with its payment or deletes it while putting
 * its stock back. Each atomic method opens its own connection and SQLite transaction. It passes
 * that transaction to every Dapper call and to StockMovementService.ApplyMovement, then rolls back
 * and rethrows on any failure, so an invoice is never left half written. SALE movements with
 * negative quantities are applied once, when the credit sale is created, and are tagged with the
 * unpaid sale id. Conversion later links those movements to the new sale, while deletion posts
 * opposite SALE_REVERSAL movements against them.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services
{
    /// <summary>
    /// Every method opens and disposes its own connection, so calls share nothing but the database.
    /// </summary>
    public static class UnpaidSalesService
    {
        /// <summary>
        /// Writes the invoice header, then one item row per cart entry, and for each product entry
        /// applies a stock movement of minus its quantity, all in one transaction; returns the new
        /// UnpaidSales id. The subTotal, discount and total are stored as given and are not
        /// recomputed from the cart. For example, a cart with 3 of product 7 and one service writes
        /// one header, two item rows and a single movement of -3 for product 7.
        /// </summary>
        public static int CreateUnpaidSaleAtomic(
            List<SaleItem> cart,
            DateTime invoiceDate,
            decimal subTotal,
            decimal discount,
            decimal total,
            int userId,
            int? customerId)
        {
            // A null or empty cart is rejected before any connection is opened, so nothing is
            // written.
            if (cart == null || cart.Count == 0)
            {
                throw new InvalidOperationException(
                    "A credit sale must contain at least one item.");
            }

            // The user id is stored on the header and passed to every movement, so it must be
            // positive.
            if (userId <= 0)
            {
                throw new InvalidOperationException(
                    "A valid user is required.");
            }

            using var c = Database.GetConnection();
            // SqliteConnection.BeginTransaction needs an open connection, so the connection from
            // GetConnection is used as returned.
            using var tran = c.BeginTransaction();

            try
            {
                const string unpaidSql =
                    @"INSERT INTO UnpaidSales
                        (
                            InvoiceDate,
                            SubTotal,
                            Discount,
                            Total,
                            UserId,
                            CustomerId,
                            IsPaid,
                            CreatedAt
                        )
                        VALUES
                        (
                            @InvoiceDate,
                            @SubTotal,
                            @Discount,
                            @Total,
                            @UserId,
                            @CustomerId,
                            0,
                            @CreatedAt
                        );

                        SELECT last_insert_rowid();";

                // The INSERT and last_insert_rowid run as one batch on the same connection, so the
                // scalar is the rowid of the header just inserted, which then keys every item and
                // movement. Dates are stored as yyyy-MM-dd HH:mm:ss text.
                var unpaidSaleId = c.ExecuteScalar<int>(
                    unpaidSql,
                    new
                    {
                        InvoiceDate = invoiceDate.ToString("yyyy-MM-dd HH:mm:ss"),
                        SubTotal = subTotal,
                        Discount = discount,
                        Total = total,
                        UserId = userId,
                        CustomerId = customerId,
                        CreatedAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    },
                    tran);

                // Items are checked inside the try, so a failure on the third item rolls back the
                // header and the first two items and movements.
                foreach (var item in cart)
                {
                    item.Validate();

                    // Service lines store a NULL ProductId, keep ProductName in ServiceName, and
                    // never touch stock.
                    if (item.IsService)
                    {
                        const string serviceSql =
                            @"INSERT INTO UnpaidSaleItems
                            (
                                UnpaidSaleId,
                                ProductId,
                                Quantity,
                                Price,
                                IsService,
                                ServiceName,
                                ServiceCategory
                            )
                            VALUES
                            (
                                @UnpaidSaleId,
                                NULL,
                                @Quantity,
                                @Price,
                                1,
                                @ServiceName,
                                @ServiceCategory
                            )";

                        c.Execute(
                            serviceSql,
                            new
                            {
                                UnpaidSaleId = unpaidSaleId,
                                item.Quantity,
                                item.Price,
                                ServiceName = item.ProductName,
                                item.ServiceCategory
                            },
                            tran);
                    }
                    else
                    {
                        // These checks guarantee that ProductId.Value below cannot throw and that
                        // the stock change passed below is strictly negative.
                        if (item.ProductId == null)
                        {
                            throw new InvalidOperationException(
                                $"The sale item '{item.ProductName}' does not have a valid product.");
                        }

                        if (item.Quantity <= 0)
                        {
                            throw new InvalidOperationException(
                                $"The quantity for '{item.ProductName}' must be greater than zero.");
                        }

                        const string productSql =
                            @"INSERT INTO UnpaidSaleItems
                        (
                            UnpaidSaleId,
                            ProductId,
                            Quantity,
                            Price,
                            IsService,
                            ServiceName,
                            ServiceCategory
                        )
                        VALUES
                        (
                            @UnpaidSaleId,
                            @ProductId,
                            @Quantity,
                            @Price,
                            0,
                            NULL,
                            NULL
                        )";

                        c.Execute(
                            productSql,
                            new
                            {
                                UnpaidSaleId = unpaidSaleId,
                                ProductId = item.ProductId.Value,
                                item.Quantity,
                                item.Price
                            },
                            tran);

                        // The quantity is negated, so selling 3 passes -3. The movement carries
                        // unpaidSaleId, which is how ConvertUnpaidToPaidAtomic and
                        // DeleteUnpaidSaleAtomic find it later, and the invoice id doubles as its
                        // reference number.
                        StockMovementService.ApplyMovement(
                            c,
                            tran,
                            item.ProductId.Value,
                            -item.Quantity,
                            "SALE",
                            userId,
                            unpaidSaleId: unpaidSaleId,
                            referenceNumber: unpaidSaleId.ToString(),
                            remarks: $"Credit Sale #{unpaidSaleId}");
                    }
                }

                // Commit happens only after every item and movement has been written.
                tran.Commit();

                return unpaidSaleId;
            }
            catch
            {
                // Rolling back undoes the header, the item rows and the movements together, and
                // the bare throw keeps the original exception and stack.
                tran.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Inserts only the header, with the same values and date format as CreateUnpaidSaleAtomic,
        /// but with no items, no stock movement and no transaction; returns the new id.
        /// </summary>
        public static int CreateUnpaidSale(
            DateTime invoiceDate,
            decimal subTotal,
            decimal discount,
            decimal total,
            int userId,
            int? customerId)
        {
            using var c = Database.GetConnection();

            const string sql =
                @"INSERT INTO UnpaidSales
                    (InvoiceDate, SubTotal, Discount, Total, UserId, CustomerId, IsPaid, CreatedAt)
                    VALUES
                    (@InvoiceDate, @SubTotal, @Discount, @Total, @UserId, @CustomerId, 0, @CreatedAt);
                    SELECT last_insert_rowid();";

            return c.ExecuteScalar<int>(
                sql,
                new
                {
                    InvoiceDate = invoiceDate.ToString("yyyy-MM-dd HH:mm:ss"),
                    SubTotal = subTotal,
                    Discount = discount,
                    Total = total,
                    UserId = userId,
                    CustomerId = customerId,
                    CreatedAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                });
        }

        
        /// <summary>
        /// Lists open invoices only, newest first. The inner join on Users drops any invoice whose
        /// UserId has no matching user, while the left join on Customers keeps walk-in invoices
        /// with null CustomerName and CustomerPhone. Because CreatedAt is yyyy-MM-dd HH:mm:ss text,
        /// descending text order is also descending time order.
        /// </summary>
        public static List<UnpaidSale> GetUnpaidSales()
        {
            using var c = Database.GetConnection();

            const string sql =
                @"SELECT
                    u.Id,
                    u.InvoiceDate,
                    u.SubTotal,
                    u.Discount,
                    u.Total,
                    u.UserId,
                    u.CustomerId,
                    u.IsPaid,
                    u.CreatedAt,
                    usr.Username AS CashierName,
                    c.Name  AS CustomerName,
                    c.Phone AS CustomerPhone
                  FROM UnpaidSales u
                  JOIN Users usr ON usr.Id = u.UserId
                  LEFT JOIN Customers c ON c.Id = u.CustomerId
                  WHERE u.IsPaid = 0
                  ORDER BY u.CreatedAt DESC";

            // Dapper maps each row by column name, so the aliases CashierName, CustomerName and
            // CustomerPhone fill the matching UnpaidSale properties.
            return c.Query<UnpaidSale>(sql)
                .AsList();
        }
        /// <summary>
        /// Uses the same projection as GetUnpaidSales but without the IsPaid filter, so paid
        /// invoices are returned too. It returns null when the id is unknown or the invoice's user
        /// no longer exists.
        /// </summary>
        public static UnpaidSale? GetUnpaidSaleById(int id)
        {
            using var c = Database.GetConnection();

            const string sql =
                @"SELECT
                    u.Id,
                    u.InvoiceDate,
                    u.SubTotal,
                    u.Discount,
                    u.Total,
                    u.UserId,
                    u.CustomerId,
                    u.IsPaid,
                    u.CreatedAt,
                    usr.Username AS CashierName,
                    c.Name  AS CustomerName,
                    c.Phone AS CustomerPhone
                  FROM UnpaidSales u
                  JOIN Users usr ON usr.Id = u.UserId
                  LEFT JOIN Customers c ON c.Id = u.CustomerId
                  WHERE u.Id = @Id";

            return c.QueryFirstOrDefault<UnpaidSale>(
                sql,
                new { Id = id });
        }
        /// <summary>
        /// Turns an open invoice into a paid Sales row in one transaction. It checks the invoice
        /// and the payment, copies the header and items into Sales and SaleItems, links the
        /// existing SALE movements to the new sale, records one SalePayments row and flags the
        /// invoice paid. Stock is not moved again here, since it moved when the credit sale was
        /// created. Returns the new Sales id.
        /// </summary>
        public static int ConvertUnpaidToPaidAtomic(
    int unpaidSaleId,
    int paymentUserId,
    string paymentMethod,
    decimal cashAmount,
    decimal mpesaAmount)
        {
            using var c = Database.GetConnection();
            using var tran = c.BeginTransaction();

            try
            {
                // =========================
                // GET UNPAID SALE
                // =========================

                const string unpaidSql =
            @"SELECT *
              FROM UnpaidSales
              WHERE Id = @Id AND IsPaid = 0";

                // Reading with IsPaid = 0 inside the transaction makes an already paid invoice
                // look the same as a missing one, so converting twice fails here.
                var unpaidSale = c.QueryFirstOrDefault<UnpaidSale>(
                    unpaidSql,
                    new { Id = unpaidSaleId },
                    tran
                );

                if (unpaidSale == null)
                    throw new InvalidOperationException(
                        "Unpaid sale not found or already paid.");


                // These checks come after the read but before any write, so a rejected payment
                // leaves the database unchanged.
                if (string.IsNullOrWhiteSpace(paymentMethod))
                {
                    throw new InvalidOperationException(
                        "Payment method is required.");
                }

                if (cashAmount < 0 || mpesaAmount < 0)
                {
                    throw new InvalidOperationException(
                        "Payment amounts cannot be negative.");
                }

                // For example, cash 300 plus mpesaAmount 200 gives 500, which passes only if Total
                // is exactly 500; 499.99 or 500.01 is rejected, so partial payments and change are
                // not supported.
                decimal paymentTotal = cashAmount + mpesaAmount;

                if (paymentTotal <= 0)
                {
                    throw new InvalidOperationException(
                        "Payment amount must be greater than zero.");
                }

                if (paymentTotal != unpaidSale.Total)
                {
                    throw new InvalidOperationException(
                        "The payment amount must equal the full unpaid invoice total.");
                }

                // =========================
                // GET UNPAID ITEMS
                // =========================

                const string itemsSql =
            @"SELECT *
              FROM UnpaidSaleItems
              WHERE UnpaidSaleId = @Id";

                // Items are read within the same transaction as the header, so they belong to the
                // invoice that was just checked.
                var items = c.Query<UnpaidSaleItem>(
                    itemsSql,
                    new { Id = unpaidSaleId },
                    tran
                ).AsList();


                // An invoice with no item rows, such as one written by CreateUnpaidSale, cannot be
                // converted.
                if (items.Count == 0)
                    throw new InvalidOperationException("Unpaid sale has no items.");

                // =========================
                // INSERT INTO SALES
                // =========================

                const string saleInsertSql =
            @"INSERT INTO Sales
                    (
                        SaleDate,
                        SubTotal,
                        Discount,
                        Total,

                        AmountPaid,
                        Balance,
                        Status,
                        DueDate,
                        Notes,

                        UserId,
                        CustomerId,

                        PaymentMethod,
                        CashAmount,
                        MpesaAmount
                    )
                    VALUES
                    (
                        @SaleDate,
                        @SubTotal,
                        @Discount,
                        @Total,

                        @AmountPaid,
                        @Balance,
                        @Status,
                        @DueDate,
                        @Notes,

                        @UserId,
                        @CustomerId,

                        @PaymentMethod,
                        @CashAmount,
                        @MpesaAmount
                        );
                        SELECT last_insert_rowid();";


                // Amounts come from the stored invoice, not from the caller. SaleDate is the
                // moment of payment rather than the original invoice date. AmountPaid equals Total
                // and Balance is 0 because of the full-payment rule above. UserId keeps the
                // original cashier, while paymentUserId goes only to SalePayments.
                var saleId = c.ExecuteScalar<int>(
                    saleInsertSql,
                    new
                    {
                        SaleDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        unpaidSale.SubTotal,
                        unpaidSale.Discount,
                        unpaidSale.Total,

                        AmountPaid = unpaidSale.Total,
                        Balance = 0m,
                        Status = "Paid",
                        DueDate = (string?)null,
                        Notes = (string?)null,

                        unpaidSale.UserId,
                        unpaidSale.CustomerId,

                        PaymentMethod = paymentMethod,
                        CashAmount = cashAmount,
                        MpesaAmount = mpesaAmount
                    },
                    tran
                );

                // =========================
                // INSERT ITEMS INTO SaleItems
                // =========================

                foreach (var item in items)
                {
                    // Service lines take ServiceName and ServiceCategory from the stored item row
                    // and keep a NULL ProductId.
                    if (item.IsService)
                    {
                        const string serviceItemSql =
                    @"INSERT INTO SaleItems
            (SaleId, ProductId, Quantity, Price, CostPrice, IsService, ServiceName, ServiceCategory)
            VALUES
            (@SaleId, NULL, @Quantity, @Price, 0, 1, @ServiceName, @ServiceCategory)";

                        c.Execute(
                            serviceItemSql,
                            new
                            {
                                SaleId = saleId,
                                item.Quantity,
                                item.Price,
                                ServiceName = item.ServiceName,
                                ServiceCategory = item.ServiceCategory
                            },
                            tran
                        );
                    }
                    else
                    {
                        // Product lines copy ProductId, quantity and price only; no stock movement
                        // is applied here.
                        const string productItemSql =
                    @"INSERT INTO SaleItems
            (SaleId, ProductId, Quantity, Price, CostPrice, IsService)
            VALUES
            (@SaleId, @ProductId, @Quantity, @Price, 0, 0)";

                        c.Execute(
                            productItemSql,
                            new
                            {
                                SaleId = saleId,
                                item.ProductId,
                                item.Quantity,
                                item.Price
                            },
                            tran
                        );
                    }
                }

                // =========================
                // UPDATE STOCK MOVEMENTS
                // =========================

                const string stockSql =
            @"UPDATE StockMovements
                      SET SaleId = @SaleId
                      WHERE UnpaidSaleId = @UnpaidSaleId
                        AND MovementType = @MovementType";

                // Every SALE movement of this invoice gets the new SaleId. DeleteUnpaidSaleAtomic
                // refuses to reverse movements that carry one, so a converted invoice's stock
                // cannot be returned through deletion.
                c.Execute(
                    stockSql,
                    new
                    {
                        SaleId = saleId,
                        UnpaidSaleId = unpaidSaleId,
                        MovementType = "SALE"
                    },
                    tran
                );

                // =========================
                // INSERT PAYMENT RECORD
                // =========================

                const string paymentSql =
@"INSERT INTO SalePayments
    (
        SaleId,
        PaymentDate,
        PaymentMethod,
        CashAmount,
        MpesaAmount,
        MpesaCode,
        AmountPaid,
        UserId,
        Remarks
    )
    VALUES
    (
        @SaleId,
        @PaymentDate,
        @PaymentMethod,
        @CashAmount,
        @MpesaAmount,
        @MpesaCode,
        @AmountPaid,
        @UserId,
        @Remarks
    )";

                // One payment row records the payment split, the full invoice total and the user
                // who took the payment.
                c.Execute(
                    paymentSql,
                    new
                    {
                        SaleId = saleId,
                        PaymentDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        PaymentMethod = paymentMethod,
                        CashAmount = cashAmount,
                        MpesaAmount = mpesaAmount,
                        MpesaCode = (string?)null,
                        AmountPaid = unpaidSale.Total,
                        UserId = paymentUserId,
                        Remarks = "Payment received for unpaid credit sale."
                    },
                    tran
                );

                // =========================
                // MARK UNPAID SALE AS PAID
                // =========================

                const string markPaidSql =
                        @"UPDATE UnpaidSales
                      SET IsPaid = 1,
                          PaidAt = @PaidAt
                      WHERE Id = @Id";

                // Setting IsPaid removes the invoice from GetUnpaidSales and makes the IsPaid = 0
                // read above fail on any later conversion attempt.
                c.Execute(
                    markPaidSql,
                    new
                    {
                        PaidAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        Id = unpaidSaleId
                    },
                    tran
                );

                tran.Commit();

                return saleId;
            }
            catch
            {
                tran.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Removes an open invoice and returns its stock in one transaction. It confirms the
        /// invoice exists and is unpaid, posts one SALE_REVERSAL movement per original SALE
        /// movement, then deletes the item rows and the header.
        /// </summary>
        public static void DeleteUnpaidSaleAtomic(
    int unpaidSaleId,
    int userId)
        {
            // Both ids are checked before any connection is opened.
            if (unpaidSaleId <= 0)
            {
                throw new ArgumentException(
                    "A valid unpaid sale is required.",
                    nameof(unpaidSaleId));
            }

            if (userId <= 0)
            {
                throw new ArgumentException(
                    "A valid user is required.",
                    nameof(userId));
            }

            using var c = Database.GetConnection();
            using var tran = c.BeginTransaction();

            try
            {
                // Ensure this invoice is actually unpaid and exists.
                const string invoiceSql =
                    @"SELECT Id, IsPaid
                      FROM UnpaidSales
                      WHERE Id = @Id";

                // The row is read as dynamic, and Convert.ToInt32 reads the IsPaid flag whatever
                // numeric type the row carries.
                dynamic? invoice = c.QuerySingleOrDefault(
                    invoiceSql,
                    new { Id = unpaidSaleId },
                    tran);

                if (invoice == null)
                {
                    throw new InvalidOperationException(
                        "Unpaid sale was not found.");
                }

                if (Convert.ToInt32(invoice.IsPaid) != 0)
                {
                    throw new InvalidOperationException(
                        "A paid invoice cannot be deleted as an unpaid sale.");
                }

                // Reverse every SALE movement created for this unpaid invoice.
                const string movementsSql =
                    @"SELECT
                          Id,
                          ProductId,
                          PurchaseId,
                          SaleId,
                          UnpaidSaleId,
                          QuantityChange,
                          MovementType,
                          ReferenceNumber,
                          UserId,
                          MovementDate,
                          Remarks
                      FROM StockMovements
                      WHERE UnpaidSaleId = @UnpaidSaleId
                        AND MovementType = @MovementType";

                var originalMovements = c.Query<DalriZo.Models.StockMovement>(
                        movementsSql,
                        new
                        {
                            UnpaidSaleId = unpaidSaleId,
                            MovementType = "SALE"
                        },
                        tran)
                    .AsList();

                // An invoice with no SALE movements is refused. That covers service-only invoices
                // and headers written by CreateUnpaidSale, which create no movements.
                if (originalMovements.Count == 0)
                {
                    throw new InvalidOperationException(
                        "No stock movement was found for this unpaid sale. The invoice cannot be deleted safely because its stock movement history is missing.");
                }

                // Each movement must be negative and not yet linked to a sale. Any violation
                // throws and rolls back the reversals already applied in this loop.
                foreach (var movement in originalMovements)
                {
                    if (movement.QuantityChange >= 0)
                    {
                        throw new InvalidOperationException(
                            $"Invalid SALE movement found for unpaid sale #{unpaidSaleId}.");
                    }

                    if (movement.SaleId != null)
                    {
                        throw new InvalidOperationException(
                            $"The stock movement for unpaid sale #{unpaidSaleId} is already linked to a paid sale.");
                    }

                    // The reversal is the exact opposite of the original, so a -3 SALE becomes +3
                    // SALE_REVERSAL for the same product. It reuses the original reference number,
                    // falling back to the invoice id.
                    StockMovementService.ApplyMovement(
                        c,
                        tran,
                        movement.ProductId,
                        -movement.QuantityChange,
                        movementType: "SALE_REVERSAL",
                        userId: userId,
                        unpaidSaleId: unpaidSaleId,
                        referenceNumber: movement.ReferenceNumber ?? unpaidSaleId.ToString(),
                        remarks: $"Unpaid Sale #{unpaidSaleId} deleted");
                }

                // Delete child items first if no cascade delete exists.
                const string itemsSql =
                    @"DELETE FROM UnpaidSaleItems
                      WHERE UnpaidSaleId = @Id";

                // Rows are deleted only after every reversal has succeeded, within the same
                // transaction.
                c.Execute(
                    itemsSql,
                    new { Id = unpaidSaleId },
                    tran);

                const string saleSql =
                    @"DELETE FROM UnpaidSales
                      WHERE Id = @Id";

                c.Execute(
                    saleSql,
                    new { Id = unpaidSaleId },
                    tran);

                // Reversals and deletions become visible together or not at all.
                tran.Commit();
            }
            catch
            {
                tran.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Sets only the IsPaid flag: there is no Sales row, payment record, PaidAt value or
        /// transaction, and an unknown id updates no rows without raising an error.
        /// </summary>
        public static void MarkAsPaid(int unpaidSaleId)
        {
            using var c = Database.GetConnection();

            const string sql =
                @"UPDATE UnpaidSales
                  SET IsPaid = 1
                  WHERE Id = @Id";

            c.Execute(
                sql,
                new { Id = unpaidSaleId });
        }
    }
}
