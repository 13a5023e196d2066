/*
 * Records till sales in SQLite through Dapper. It writes a sale, its items, stock movements and a
 * first payment, then takes later payments against the balance and can delete a sale while putting
 * its stock back. Every method opens its own connection from Database.GetConnection and disposes
 * it before returning. The multi-step writes run in a single transaction on that connection and
 * hand it to StockMovementService.ApplyMovement, so any exception rolls the whole sale back.
 * Timestamps are stored as "yyyy-MM-dd HH:mm:ss" strings, and the range queries compare them by
 * calendar day. Reads return Dapper-mapped Sale, SaleItem, SalePayment and SalesReportRow objects,
 * with cashier and customer names joined in.
 */
using Dapper;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services
{
    /// <summary>
    /// The class holds no fields, so nothing is shared between calls except the database. Each call
    /// is independent, and no method depends on another being called first.
    /// </summary>
    public static class SalesService
    {
        // ===============================
        // PRODUCT HELPERS
        // ===============================
        public static Product? GetProductByBarcode(string barcode)
        {
            // The using declaration disposes the connection when the method returns, which also
            // covers an exception thrown by the query.
            using var c = Database.GetConnection();

            // Returns null when no product has this barcode. If several rows share a barcode, the
            // first one SQLite yields is returned.
            return c.QueryFirstOrDefault<Product>(
                "SELECT * FROM Products WHERE Barcode = @Barcode",
                new { Barcode = barcode }
            );
        }

        public static List<Product> GetAllProducts()
        {
            using var c = Database.GetConnection();

            // Sorting by Name in SQL gives callers, such as a product picker, an alphabetical list
            // without sorting it again.
            return c.Query<Product>("SELECT * FROM Products ORDER BY Name")
                .ToList();
        }

        // ===============================
        // CREATE SALE
        // ===============================
        public static int CreateSale(decimal total, int userId, int? customerId)
        {
            // This single-step insert runs without a transaction. It writes no items, stock
            // movements or payment rows, and the columns it leaves out keep their table defaults.
            using var c = Database.GetConnection();
            // The INSERT and last_insert_rowid() run as one command on the same connection, so the
            // id returned is the row just inserted.
            return c.ExecuteScalar<int>(
                @"INSERT INTO Sales (SaleDate, Total, UserId, CustomerId)
                  VALUES (@SaleDate, @Total, @UserId, @CustomerId);
                  SELECT last_insert_rowid();",
                new
                {
                    SaleDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    Total = total,
                    UserId = userId,
                    CustomerId = customerId
                }
            );
        }

        // ===============================
        // ADD SALE ITEM
        // ===============================
        public static void AddSaleItem(int saleId, SaleItem item)
        {
            // Writes one item row on its own connection. Stock is not changed here, and a failure
            // does not undo an earlier CreateSale.
            using var c = Database.GetConnection();

            c.Execute(
                @"INSERT INTO SaleItems
  (SaleId, ProductId, Quantity, Price, CostPrice)
  VALUES
  (@SaleId, @ProductId, @Quantity, @Price, @CostPrice)",
                new
                {
                    SaleId = saleId,
                    ProductId = item.ProductId,
                    Quantity = item.Quantity,
                    Price = item.Price,
                    CostPrice = item.CostPrice
                }
            );
        }

        // ===============================
        // ATOMIC SALE (CART → DB)
        // ===============================
        private static int ProcessSaleAtomicInternal(
       List<SaleItem> cart,
       decimal subTotal,
       decimal discount,
       decimal total,
       int userId,
       int? customerId,
       string paymentMethod,
       decimal cashAmount,
       decimal mpesaAmount,
       decimal amountPaid,
       decimal outstandingBalance,
       string? mpesaCode,
       DateTime? dueDate,
       string? notes)
        {
            // Writes the whole checkout in order: checks, sale header, stock deductions, item
            // rows, then the opening payment. Everything shares one transaction.
            using var c = Database.GetConnection();
            // Every command below passes transaction: t, so a throw anywhere leaves no partial
            // sale, no stock change and no payment.
            using var t = c.BeginTransaction();

            try
            {
                // The checks run in this order, so the first rule broken decides the message. For
                // example, with total 500, amountPaid 0 and no customer, the caller gets the
                // customer message rather than the zero-amount one.
                if (total <= 0)
                    throw new InvalidOperationException("Invalid sale total.");

                // Only a partly paid sale needs a customer. With total 1000 and amountPaid 600,
                // customerId must be set; with amountPaid 1000 it may be null.
                if (amountPaid < total && customerId == null)
                    throw new InvalidOperationException(
                        "A customer must be selected for a partial payment.");

                if (amountPaid <= 0)
                    throw new InvalidOperationException(
                        "Payment amount must be greater than zero.");

                // Together with the check above, this keeps amountPaid in the range 0 < amountPaid
                // <= total.
                if (amountPaid > total)
                    throw new InvalidOperationException(
                        "Payment amount cannot exceed the sale total.");

                // All items are validated before the Sales row is inserted, so an item that fails
                // Validate throws before any row is written.
                foreach (var item in cart)
                    item.Validate();

                // The header and last_insert_rowid() go in one command; newSaleId then links the
                // stock movements, items and payment below.
                int newSaleId = c.ExecuteScalar<int>(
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
                SELECT last_insert_rowid();",
                    new
                    {
                        SaleDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),

                        SubTotal = subTotal,
                        Discount = discount,
                        Total = total,

                        AmountPaid = amountPaid,
                        Balance = outstandingBalance,

                        Status = outstandingBalance == 0 ? "Paid" : "Partial",

                        DueDate = dueDate?.ToString("yyyy-MM-dd"),
                        Notes = notes,

                        UserId = userId,
                        CustomerId = customerId,

                        PaymentMethod = paymentMethod,
                        CashAmount = cashAmount,
                        MpesaAmount = mpesaAmount
                    },
                    transaction: t);

                // Stock is deducted for product items only. Service items have no ProductId and
                // never touch stock.
                foreach (var item in cart)
                {
                    if (!item.IsService)
                    {
                        // A product line without a ProductId throws here, inside the try, so the
                        // Sales row inserted above is rolled back.
                        if (item.ProductId == null)
                            throw new InvalidOperationException(
                                $"The sale item '{item.ProductName}' does not have a valid product.");

                        // The quantity is negated to record an outflow; selling 3 units passes -3.
                        // The sale id serves as both the numeric and text reference, so a later
                        // reversal can be traced to the same sale.
                        StockMovementService.ApplyMovement(
                            c,
                            t,
                            productId: item.ProductId.Value,
                            quantityChange: -item.Quantity,
                            movementType: "SALE",
                            userId: userId,
                            saleId: newSaleId,
                            referenceNumber: newSaleId.ToString(),
                            remarks: $"Sale #{newSaleId}"
                        );
                    }
                }



                // The items are inserted in a second pass, after every stock movement has
                // succeeded.
                foreach (var item in cart)
                {
                    item.Validate();

                    // A service row stores NULL for ProductId and keeps its display name in
                    // ServiceName. That is why GetSaleItems and GetSalesReport read the name from
                    // ServiceName when IsService is 1.
                    if (item.IsService)
                    {
                        c.Execute(
                            @"INSERT INTO SaleItems
            (SaleId, ProductId, Quantity, Price, CostPrice, IsService, ServiceName, ServiceCategory)
            VALUES
            (@SaleId, NULL, @Quantity, @Price, @CostPrice, 1, @ServiceName, @ServiceCategory)",
                            new
                            {
                                SaleId = newSaleId,
                                Quantity = item.Quantity,
                                Price = item.Price,
                                CostPrice = item.CostPrice,
                                ServiceName = item.ProductName,
                                ServiceCategory = item.ServiceCategory
                            },
                            transaction: t
                        );
                    }
                    else
                    {
                        c.Execute(
                            @"INSERT INTO SaleItems
            (SaleId, ProductId, Quantity, Price, CostPrice, IsService)
            VALUES
            (@SaleId, @ProductId, @Quantity, @Price, @CostPrice, 0)",
                            new
                            {
                                SaleId = newSaleId,
                                item.ProductId,
                                item.Quantity,
                                item.Price,
                                item.CostPrice
                            },
                            transaction: t
                        );
                    }
                }



                // Records the amount taken at checkout as the first SalePayments row. Its
                // AmountPaid, CashAmount and MpesaAmount are later summed by ProcessSalePayment,
                // and the sale notes are reused as the payment remarks.
                c.Execute(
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
    )",
    new
    {
        SaleId = newSaleId,
        PaymentDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
        PaymentMethod = paymentMethod,
        CashAmount = cashAmount,
        MpesaAmount = mpesaAmount,
        MpesaCode = mpesaCode,
        AmountPaid = amountPaid,
        UserId = userId,
        Remarks = notes
    },
    transaction: t);

                // Commit runs last. Until it does, no other connection sees the sale, its items or
                // the stock changes.
                t.Commit();
                return newSaleId;
            }
            catch
            {
                // Rolls back whatever was written and rethrows with throw;, keeping the original
                // exception and stack trace for the caller.
                t.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Takes the checkout values as separate arguments and hands them unchanged to
        /// ProcessSaleAtomicInternal, so both overloads share one path.
        /// </summary>
        public static int ProcessSaleAtomic(
    List<SaleItem> cart,
    decimal subTotal,
    decimal discount,
    decimal total,
    int userId,
    int? customerId,
    string paymentMethod,
    decimal cashAmount,
    decimal mpesaAmount,
    decimal amountPaid,
    decimal outstandingBalance,
    string? mpesaCode,
    DateTime? dueDate,
    string? notes)
        {
            return ProcessSaleAtomicInternal(
                cart,
                subTotal,
                discount,
                total,
                userId,
                customerId,
                paymentMethod,
                cashAmount,
                mpesaAmount,
                amountPaid,
                outstandingBalance,
                mpesaCode,
                dueDate,
                notes);
        }

        /// <summary>
        /// Unpacks a checkout result into the shared internal method. Its GrandTotal is used as the
        /// sale total, so the total &gt; 0 and amountPaid checks apply to the grand total.
        /// </summary>
        public static int ProcessSaleAtomic(CheckoutResultData checkoutData)
        {
            return ProcessSaleAtomicInternal(
                checkoutData.Cart,
                checkoutData.SubTotal,
                checkoutData.Discount,
                checkoutData.GrandTotal,
                checkoutData.UserId,
                checkoutData.CustomerId,
                checkoutData.PaymentMethod,
                checkoutData.CashAmount,
                checkoutData.MpesaAmount,
                checkoutData.AmountPaid,
                checkoutData.OutstandingBalance,
                checkoutData.MpesaCode,
                checkoutData.DueDate,
                checkoutData.Notes);
        }

        /// <summary>
        /// Takes a later payment against an outstanding balance. It inserts a payment row and then
        /// rebuilds the sale's paid, cash and M-Pesa totals from all of its payment rows, all in
        /// one transaction.
        /// </summary>
        public static Sale ProcessSalePayment(
        int saleId,
        int userId,
        string paymentMethod,
        decimal cashAmount,
        decimal mpesaAmount,
        decimal amountPaid,
        string? mpesaCode,
        string? remarks)
        {
            using var c = Database.GetConnection();
            using var t = c.BeginTransaction();

            try
            {
                // The sale is read inside the transaction so the balance checks and the later
                // update use the same snapshot. CashAmount, MpesaAmount and CustomerId are not
                // selected.
                var sale = c.QueryFirstOrDefault<Sale>(
                    @"SELECT
                Id,
                SaleDate,
                SubTotal,
                Discount,
                Total,
                AmountPaid,
                Balance,
                Status,
                DueDate,
                Notes,
                UserId
              FROM Sales
              WHERE Id = @SaleId",
                    new { SaleId = saleId },
                    transaction: t);

                if (sale == null)
                    throw new InvalidOperationException("The selected sale could not be found.");

                // A sale whose stored Balance is zero or below cannot take another payment.
                if (sale.Balance <= 0)
                    throw new InvalidOperationException("This sale has already been fully paid.");

                if (amountPaid <= 0)
                    throw new InvalidOperationException("Payment amount must be greater than zero.");

                // With a stored balance of 400, a payment of 400 is accepted and 401 throws. The
                // check uses the stored Balance, before the totals are summed again below.
                if (amountPaid > sale.Balance)
                    throw new InvalidOperationException("Payment amount cannot exceed the outstanding balance.");

                if (string.IsNullOrWhiteSpace(paymentMethod))
                    throw new InvalidOperationException("Payment method is required.");

                // The split must match exactly in decimal. For example, 250 cash plus 150 M-Pesa
                // is accepted for a payment of 400, but 399.99 is not.
                if ((cashAmount + mpesaAmount) != amountPaid)
                    throw new InvalidOperationException(
                        "Cash and M-Pesa amounts must equal the payment amount.");

                c.Execute(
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
            )",
                    new
                    {
                        SaleId = saleId,
                        PaymentDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        PaymentMethod = paymentMethod,
                        CashAmount = cashAmount,
                        MpesaAmount = mpesaAmount,
                        MpesaCode = mpesaCode,
                        AmountPaid = amountPaid,
                        UserId = userId,
                        Remarks = remarks
                    },
                    transaction: t);

                // The sum covers every payment row for the sale, including the one written at
                // checkout. Sales.AmountPaid therefore becomes the running total, not just this
                // payment.
                var totalPaid = c.ExecuteScalar<decimal>(
                    @"SELECT IFNULL(SUM(AmountPaid), 0)
              FROM SalePayments
              WHERE SaleId = @SaleId",
                    new { SaleId = saleId },
                    transaction: t);

                // Cash and M-Pesa are summed the same way, so the sale header shows the total
                // split across all payments. IFNULL returns 0 when a column sums to NULL.
                var totalCash = c.ExecuteScalar<decimal>(
                    @"SELECT IFNULL(SUM(CashAmount), 0)
                    FROM SalePayments
                    WHERE SaleId = @SaleId",
                    new { SaleId = saleId },
                    transaction: t);

                var totalMpesa = c.ExecuteScalar<decimal>(
                    @"SELECT IFNULL(SUM(MpesaAmount), 0)
                    FROM SalePayments
                    WHERE SaleId = @SaleId",
                    new { SaleId = saleId },
                    transaction: t);

                // The new balance is the sale total minus everything paid. For example, total
                // 1000, 600 paid at checkout and 400 now gives 1000 - 1000 = 0, so the sale
                // becomes "Paid".
                var outstandingBalance = sale.Total - totalPaid;

                // Tolerance for tiny rounding issues
                if (Math.Abs(outstandingBalance) < 0.01m)
                    outstandingBalance = 0;

                // This only triggers when the payment rows add up to more than Total by at least
                // 0.01. The throw rolls back the payment row inserted above.
                if (outstandingBalance < 0)
                    throw new InvalidOperationException(
                        "The resulting payment total exceeds the sale total.");

                var newStatus = outstandingBalance == 0 ? "Paid" : "Partial";

                // Overwrites the header's paid amount, balance, status and split with the
                // recomputed totals, so these columns always match the SalePayments rows after a
                // successful call.
                c.Execute(
                    @"UPDATE Sales
                    SET
                    AmountPaid = @AmountPaid,
                    Balance = @Balance,
                    Status = @Status,
                    CashAmount = @CashAmount,
                    MpesaAmount = @MpesaAmount
                    WHERE Id = @SaleId",
                    new
                    {
                        SaleId = saleId,
                        AmountPaid = totalPaid,
                        Balance = outstandingBalance,
                        Status = newStatus,
                        CashAmount = totalCash,
                        MpesaAmount = totalMpesa
                    },
                    transaction: t);

                t.Commit();

                // Only AmountPaid, Balance and Status are refreshed on the returned object. They
                // are set after Commit, so the object never shows values that were rolled back.
                sale.AmountPaid = totalPaid;
                sale.Balance = outstandingBalance;
                sale.Status = newStatus;

                return sale;
            }
            catch
            {
                t.Rollback();
                throw;
            }
        }

        public static List<SalePayment> GetSalePayments(int saleId)
        {
            using var c = Database.GetConnection();

            // The inner join on Users leaves out any payment whose UserId has no matching user.
            // Ordering by Id after PaymentDate keeps payments made in the same second in insert
            // order.
            return c.Query<SalePayment>(
                @"SELECT
            sp.Id,
            sp.SaleId,
            sp.PaymentDate,
            sp.PaymentMethod,
            sp.CashAmount,
            sp.MpesaAmount,
            sp.MpesaCode,
            sp.AmountPaid,
            sp.UserId,
            u.Username AS CashierName,
            sp.Remarks
          FROM SalePayments sp
          JOIN Users u ON u.Id = sp.UserId
          WHERE sp.SaleId = @SaleId
          ORDER BY sp.PaymentDate ASC, sp.Id ASC",
                new { SaleId = saleId })
                .ToList();
        }


        /// <summary>
        /// Deletes a sale and puts its stock back, all in one transaction. Stock is reversed first,
        /// then the items, the payments and finally the Sales row are deleted.
        /// </summary>
        public static void DeleteSaleAtomic(int saleId, int userId)
        {
            using var c = Database.GetConnection();
            using var t = c.BeginTransaction();

            try
            {
                // 1️⃣ Get all sale items to reverse stock
                var saleItems = c.Query<SaleItem>(
                    @"SELECT ProductId, Quantity, IsService
                FROM SaleItems
                 WHERE SaleId = @SaleId",
                    new { SaleId = saleId },
                    transaction: t).ToList();

                // A sale with no item rows is rejected here, so this method cannot delete a sale
                // that has no items. An id that does not exist also ends here.
                if (saleItems.Count == 0)
                    throw new InvalidOperationException("Sale items not found.");

                // 2️⃣ Reverse stock (ONLY real products)
                foreach (var item in saleItems)
                {
                    // Only product lines are returned to stock. Service lines were never deducted,
                    // so they are skipped.
                    if (!item.IsService)
                    {
                        if (item.ProductId == null)
                            throw new InvalidOperationException(
                                "The sale contains a product item without a valid ProductId.");

                        // A positive quantity undoes the sale's deduction; an item sold 3 times
                        // puts 3 back. The movement is tagged "SALE_REVERSAL" with the same sale
                        // reference as the original "SALE" movement.
                        StockMovementService.ApplyMovement(
                            c,
                            t,
                            productId: item.ProductId.Value,
                            quantityChange: item.Quantity,
                            movementType: "SALE_REVERSAL",
                            userId: userId,
                            saleId: saleId,
                            referenceNumber: saleId.ToString(),
                            remarks: $"Sale #{saleId} deleted and stock reversed.");
                    }
                }


                // 3️⃣ Delete sale items
                c.Execute(
                    @"DELETE FROM SaleItems WHERE SaleId = @SaleId",
                    new { SaleId = saleId },
                    transaction: t);

                // 4️⃣ Delete payments
                c.Execute(
                    @"DELETE FROM SalePayments WHERE SaleId = @SaleId",
                    new { SaleId = saleId },
                    transaction: t);

                // 5️⃣ Delete sale
                c.Execute(
                    @"DELETE FROM Sales WHERE Id = @SaleId",
                    new { SaleId = saleId },
                    transaction: t);

                // The children are deleted before the Sales row, so no item or payment row is ever
                // left pointing at a sale that is gone. Nothing is removed unless every stock
                // reversal succeeded.
                t.Commit();
            }
            catch
            {
                t.Rollback();
                throw;
            }
        }



        // ===============================
        // GET SALES BY DATE RANGE
        // ===============================
        public static List<Sale> GetSalesByRange(
    DateTime from,
    DateTime to)
        {
            // Lists every sale whose date falls within the range, counting both end days in full,
            // newest first.
            using var c = Database.GetConnection();

            // Only the calendar day is kept from each bound. The times on from and to are ignored,
            // and a range of one day returns that day's sales.
            string start =
                from.Date.ToString("yyyy-MM-dd");

            string end =
                to.Date.ToString("yyyy-MM-dd");

            // DATE() cuts the stored timestamp to its day. A sale at 23:59:59 on the end day is
            // included; one just after midnight the next day is not.
            return c.Query<Sale>(
                @"SELECT
    s.Id,
    s.SaleDate,

    s.SubTotal,
    s.Discount,
    s.Total,

    s.AmountPaid,
    s.Balance,
    s.Status,
    s.DueDate,
    s.Notes,

    s.UserId,

    u.Username AS CashierName,

    c.Name AS CustomerName,
    c.Phone AS CustomerPhone,

    s.PaymentMethod,
    s.CashAmount,
    s.MpesaAmount

      FROM Sales s
      JOIN Users u ON u.Id = s.UserId
      LEFT JOIN Customers c ON c.Id = s.CustomerId
      WHERE DATE(SaleDate) >= DATE(@Start)
        AND DATE(SaleDate) <= DATE(@End)
      ORDER BY s.SaleDate DESC",
                new
                {
                    Start = start,
                    End = end
                }
            ).ToList();
        }


        /// <summary>
        /// Reads one sale with its cashier and customer names. It returns null when no sale has
        /// this id, or when its UserId matches no user because of the inner join.
        /// </summary>
        public static Sale? GetSaleById(int saleId)
        {
            using var c = Database.GetConnection();

            return c.QueryFirstOrDefault<Sale>(
                @"SELECT
            s.Id,
            s.SaleDate,

            s.SubTotal,
            s.Discount,
            s.Total,

            s.AmountPaid,
            s.Balance,
            s.Status,
            s.DueDate,
            s.Notes,

            s.UserId,

            u.Username AS CashierName,

            c.Name AS CustomerName,
            c.Phone AS CustomerPhone,

            s.PaymentMethod,
            s.CashAmount,
            s.MpesaAmount

        FROM Sales s
        JOIN Users u ON u.Id = s.UserId
        LEFT JOIN Customers c ON c.Id = s.CustomerId
        WHERE s.Id = @SaleId",
                new { SaleId = saleId }
            );
        }

        public static List<SaleItem> GetSaleItems(int saleId)
        {
            using var c = Database.GetConnection();

            // The item name comes from ServiceName for service rows and from Products for product
            // rows. The LEFT JOIN keeps a product line even if its product row is gone, leaving
            // the name null. CostPrice is not selected.
            return c.Query<SaleItem>(
                @"SELECT
        si.Id,
        si.SaleId,
        si.ProductId,

        CASE 
            WHEN si.IsService = 1 THEN si.ServiceName
            ELSE p.Name
        END AS ProductName,

        si.Quantity,
        si.Price,
        si.IsService,
        si.ServiceCategory

      FROM SaleItems si
      LEFT JOIN Products p ON p.Id = si.ProductId
      WHERE si.SaleId = @SaleId",
                new { SaleId = saleId })
                .ToList();
        }


        /// <summary>
        /// Returns one row per sale item, not per sale. The sale-level columns repeat on each row,
        /// so a sale with three items shows its SaleTotal three times. Add up Quantity * Price per
        /// row, or SaleTotal once per SaleId.
        /// </summary>
        public static List<SalesReportRow> GetSalesReport(
    DateTime from,
    DateTime to)
        {
            using var c = Database.GetConnection();

            string start =
                from.Date.ToString("yyyy-MM-dd");

            string end =
                to.Date.ToString("yyyy-MM-dd");

            // The inner join on SaleItems leaves out sales with no items. With no ORDER BY, the
            // row order is whatever SQLite returns.
            return c.Query<SalesReportRow>(
                @"SELECT
        s.Id            AS SaleId,
        s.SaleDate      AS SaleDate,

        CASE 
            WHEN si.IsService = 1 THEN si.ServiceName
            ELSE p.Name
        END AS ProductName,

        si.Quantity     AS Quantity,
        si.Price        AS Price,
        s.SubTotal      AS SubTotal,
        s.Discount      AS Discount,
        s.Total         AS SaleTotal,
        s.UserId        AS UserId

      FROM Sales s
      JOIN SaleItems si ON si.SaleId = s.Id
      LEFT JOIN Products p ON p.Id = si.ProductId

      WHERE DATE(s.SaleDate) >= DATE(@Start)
        AND DATE(s.SaleDate) <= DATE(@End)",
                new
                {
                    Start = start,
                    End = end
                }
            ).ToList();
        }
        /// <summary>
        /// Adds up Sales.Total over the same inclusive day range. A partly paid sale counts at its
        /// full total, not at the amount paid so far.
        /// </summary>
        public static decimal GetTotalSalesByRange(
    DateTime from,
    DateTime to)
        {
            using var c = Database.GetConnection();

            string start =
                from.Date.ToString("yyyy-MM-dd");

            string end =
                to.Date.ToString("yyyy-MM-dd");

            // IFNULL turns the NULL that SUM gives for an empty range into 0. This query has no
            // Users join, so sales left out of GetSalesByRange by that join are still counted
            // here.
            return c.ExecuteScalar<decimal>(
                @"SELECT IFNULL(SUM(Total), 0)
      FROM Sales
      WHERE DATE(SaleDate) >= DATE(@Start)
        AND DATE(SaleDate) <= DATE(@End)",
                new
                {
                    Start = start,
                    End = end
                });
        }

        // ===============================
        // ATOMIC SALE WITH MANUAL DATE
        // ===============================
        public static int ProcessSaleAtomicManual(
        DateTime saleDate,
        List<SaleItem> cart,
        decimal subTotal,
        decimal discount,
        decimal total,
        int userId,
        int? customerId,
        string paymentMethod,
        decimal cashAmount,
        decimal mpesaAmount)
        {
            // Records a sale with a date the caller chooses and books it as fully paid. Stock and
            // item handling follow the same steps as ProcessSaleAtomicInternal, in one
            // transaction.
            using var c = Database.GetConnection();
            using var t = c.BeginTransaction();

            try
            {
                // Only the items are checked here. Unlike the checkout path, this method does not
                // check total, amountPaid or customerId.
                foreach (var item in cart)
                    item.Validate();

                int newSaleId = c.ExecuteScalar<int>(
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
SELECT last_insert_rowid();",
                    new
                    {
                        SaleDate = saleDate.ToString("yyyy-MM-dd HH:mm:ss"),

                        SubTotal = subTotal,
                        Discount = discount,
                        Total = total,

                        AmountPaid = total,
                        Balance = 0m,
                        Status = "Paid",

                        DueDate = (string?)null,
                        Notes = (string?)null,

                        UserId = userId,
                        CustomerId = customerId,

                        PaymentMethod = paymentMethod,
                        CashAmount = cashAmount,
                        MpesaAmount = mpesaAmount
                    },
                    transaction: t);

                foreach (var item in cart)
                {
                    if (!item.IsService)
                    {
                        if (item.ProductId == null)
                            throw new InvalidOperationException(
                                $"The sale item '{item.ProductName}' does not have a valid product.");

                        // The notes say "Manual Sale", which tells these movements apart from
                        // checkout sales; otherwise the deduction is the same, with a negative
                        // quantity keyed to the new sale id.
                        StockMovementService.ApplyMovement(
                            c,
                            t,
                            productId: item.ProductId.Value,
                            quantityChange: -item.Quantity,
                            movementType: "SALE",
                            userId: userId,
                            saleId: newSaleId,
                            referenceNumber: newSaleId.ToString(),
                            remarks: $"Manual Sale #{newSaleId}"
                        );
                    }
                }



                foreach (var item in cart)
                {
                    item.Validate();

                    if (item.IsService)
                    {
                        c.Execute(
                            @"INSERT INTO SaleItems
            (SaleId, ProductId, Quantity, Price, CostPrice, IsService, ServiceName, ServiceCategory)
            VALUES
            (@SaleId, NULL, @Quantity, @Price, @CostPrice, 1, @ServiceName, @ServiceCategory)",
                            new
                            {
                                SaleId = newSaleId,
                                Quantity = item.Quantity,
                                Price = item.Price,
                                CostPrice = item.CostPrice,
                                ServiceName = item.ProductName,
                                ServiceCategory = item.ServiceCategory
                            },
                            transaction: t
                        );
                    }
                    else
                    {
                        c.Execute(
                            @"INSERT INTO SaleItems
            (SaleId, ProductId, Quantity, Price, CostPrice, IsService)
            VALUES
            (@SaleId, @ProductId, @Quantity, @Price, @CostPrice, 0)",
                            new
                            {
                                SaleId = newSaleId,
                                item.ProductId,
                                item.Quantity,
                                item.Price,
                                item.CostPrice
                            },
                            transaction: t
                        );
                    }
                }



                // The single payment row uses the chosen sale date as its payment date and the
                // full total as its amount. ProcessSalePayment's sums therefore match this sale's
                // AmountPaid, and the sale would be refused as fully paid.
                c.Execute(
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
    )",
    new
    {
        SaleId = newSaleId,
        PaymentDate = saleDate.ToString("yyyy-MM-dd HH:mm:ss"),
        PaymentMethod = paymentMethod,
        CashAmount = cashAmount,
        MpesaAmount = mpesaAmount,
        MpesaCode = (string?)null,
        AmountPaid = total,
        UserId = userId,
        Remarks = (string?)null
    },
    transaction: t);

                // Commits the sale header, stock movements, items and payment together; any
                // earlier throw is rolled back and rethrown by the catch below.
                t.Commit();
                return newSaleId;
            }
            catch
            {
                t.Rollback();
                throw;
            }
        }
    }
}
