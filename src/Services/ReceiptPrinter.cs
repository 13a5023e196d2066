/*
 * Builds single-page receipts and sends them to the first installed printer whose name looks like
 * a thermal printer. Each public print method first builds a PrintDocument whose PrintPage handler
 * draws the whole receipt from top to bottom. It then looks up the printer, throws if none is
 * found, and calls Print, which runs that handler. The three layouts share private helpers that
 * take the running vertical position y by reference, draw at it and advance it, so the order of
 * helper calls is the vertical order on paper. Shop name, phone, footer and logo path are read
 * from settings when the page is drawn, not when the document is built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class ReceiptPrinter
    {
        /// <summary>
        /// Number of dashes in each separator line; a quantity/price line built from PadRight(22)
        /// and PadLeft(10) is also 32 characters wide.
        /// </summary>
        private const int CharsPerLine = 32;
        /// <summary>
        /// X position used for every left-aligned line and for the separators; centered text
        /// ignores it.
        /// </summary>
        private const float LeftPadding = 5f;

        /// <summary>
        /// Prints a fully paid sale from the checkout result, taking the item lines from its Cart
        /// and the totals from its SubTotal, Discount and GrandTotal.
        /// </summary>
        public static void PrintReceipt(int saleId, CheckoutResultData checkoutData, string cashierName, Customer customer)
        {
            // The document is built before the printer check, but nothing is drawn until Print
            // runs the PrintPage handler.
            var printDocument = CreatePrintDocument(saleId, checkoutData, cashierName, customer);
            var printerName = FindThermalPrinter();

            // A null name means no installed printer matched any keyword, so the method throws
            // instead of printing to the system default.
            if (printerName == null)
                throw new InvalidOperationException("No thermal printer detected. Please install or configure a thermal printer.");

            printDocument.PrinterSettings.PrinterName = printerName;
            // Turning off PrintToFile sends the job straight to the device rather than prompting
            // for an output file.
            printDocument.PrinterSettings.PrintToFile = false;
            // Runs the PrintPage handler once, which draws the whole receipt on one page.
            printDocument.Print();
        }

        /// <summary>
        /// Prints a receipt for a partial payment; every amount is printed exactly as the caller
        /// passes it, and nothing here checks that paid plus balance matches the total.
        /// </summary>
        public static void PrintPartialReceipt(
            int partialSaleId,
            List<SaleItem> items,
            decimal subTotal,
            decimal discount,
            decimal grandTotal,
            decimal currentPayment,
            decimal totalPaid,
            decimal remainingBalance,
            string cashierName,
            Customer customer)
        {
            var printDocument = CreatePartialPrintDocument(
                partialSaleId,
                items,
                subTotal,
                discount,
                grandTotal,
                currentPayment,
                totalPaid,
                remainingBalance,
                cashierName,
                customer);

            var printerName = FindThermalPrinter();

            if (printerName == null)
                throw new InvalidOperationException("No thermal printer detected. Please install or configure a thermal printer.");

            printDocument.PrinterSettings.PrinterName = printerName;
            printDocument.PrinterSettings.PrintToFile = false;
            printDocument.Print();
        }

        /// <summary>
        /// Prints an unpaid credit sale, loading the sale header and its item lines by id rather
        /// than taking them from the caller.
        /// </summary>
        public static void PrintUnpaidReceipt(
    int unpaidSaleId,
    string cashierName,
    Customer customer)
        {
            var unpaidSale = UnpaidSalesService.GetUnpaidSaleById(unpaidSaleId);
            // A missing sale stops the print before any printer lookup; an empty item list still
            // prints, just with no item lines.
            if (unpaidSale == null)
                throw new InvalidOperationException("The unpaid sale could not be found.");

            var items = UnpaidSaleItemsService.GetItemsByUnpaidSaleId(unpaidSaleId);

            var printDocument = CreateUnpaidPrintDocument(
                unpaidSaleId,
                unpaidSale,
                items,
                cashierName,
                customer);

            var printerName = FindThermalPrinter();

            if (printerName == null)
                throw new InvalidOperationException("No thermal printer detected. Please install or configure a thermal printer.");

            printDocument.PrinterSettings.PrinterName = printerName;
            printDocument.PrinterSettings.PrintToFile = false;
            printDocument.Print();
        }

        /// <summary>
        /// Lays out the unpaid receipt, with every amount coming from the stored sale record.
        /// </summary>
        private static PrintDocument CreateUnpaidPrintDocument(
    int unpaidSaleId,
    UnpaidSale unpaidSale,
    List<UnpaidSaleItem> items,
    string cashierName,
    Customer customer)
        {
            // StandardPrintController prints without the progress dialog the default controller
            // shows.
            var doc = new PrintDocument { PrintController = new StandardPrintController() };

            doc.PrintPage += (sender, e) =>
            {
                float y = 10f;
                float x = LeftPadding;

                // Both fonts are created on each page draw and disposed when the handler returns,
                // so they are never shared between print jobs.
                using var font = new Font("Consolas", 9);
                using var bold = new Font("Consolas", 10, FontStyle.Bold);

                string shopName = SettingsService.Get("ShopName");
                string shopPhone = SettingsService.Get("ShopPhone");
                string footer = SettingsService.Get("ReceiptFooter");
                string logoPath = SettingsService.Get("ShopLogo");

                // The logo goes first, and y moves below it only when a logo file exists.
                DrawReceiptHeaderLogo(e, ref y, logoPath);

                // A blank or missing shop name falls back to the fixed brand text.
                DrawCentered(e, string.IsNullOrWhiteSpace(shopName)
                    ? "DALRIZO"
                    : shopName, bold, ref y);

                if (!string.IsNullOrWhiteSpace(shopPhone))
                    DrawCentered(e, "Tel: " + shopPhone, font, ref y);

                DrawCentered(e, "UNPAID CREDIT SALE", bold, ref y);
                DrawCentered(e, "Thank you for trusting Us", font, ref y);

                y += 8f;
                DrawStatusStamp(e, "NOT PAID", ref y);

                DrawLine(e, font, ref y);

                e.Graphics.DrawString($"Invoice No. #: {unpaidSaleId}", font, Brushes.Black, x, y);
                y += 15;

                // Uses the stored invoice date, so a reprint shows when the credit sale was made
                // rather than the print time.
                e.Graphics.DrawString($"Date: {unpaidSale.InvoiceDate:yyyy-MM-dd HH:mm}", font, Brushes.Black, x, y);
                y += 15;

                e.Graphics.DrawString("Served by: " + cashierName, font, Brushes.Black, x, y);
                y += 15;

                // Each customer line is drawn at y, which then moves down 16 past it, and a blank
                // name or phone leaves no line.
                if (customer != null)
                {
                    if (!string.IsNullOrWhiteSpace(customer.Name))
                    {
                        e.Graphics.DrawString("Customer: " + customer.Name, font, Brushes.Black, x, y);
                        y += 16;
                    }

                    if (!string.IsNullOrWhiteSpace(customer.Phone))
                    {
                        e.Graphics.DrawString("Phone: " + customer.Phone, font, Brushes.Black, x, y);
                        y += 16;
                        // An extra 8 units of space follows only when a phone line was drawn.
                        y += 8f;
                    }
                }

                DrawLine(e, font, ref y);

                foreach (var item in items)
                {
                    // Line total is price times quantity, recomputed here rather than read from
                    // the item.
                    decimal lineTotal = item.Price * item.Quantity;

                    var displayName = item.IsService
                        ? "[SERVICE] " + item.DisplayName
                        : item.DisplayName;

                    e.Graphics.DrawString(displayName, font, Brushes.Black, x, y);
                    y += 16;

                    // The left part is padded to 22 characters and the total to 10, so totals
                    // right-align in a 32-character row; for example, quantity 2 at price 150
                    // gives "2 x 150.00" plus 12 spaces and then "    300.00".
                    string calcLine =
                        $"{item.Quantity} x {item.Price:0.00}"
                            .PadRight(22) +
                        lineTotal.ToString("0.00").PadLeft(10);

                    e.Graphics.DrawString(calcLine, font, Brushes.Black, x, y);
                    y += 15;

                    // The extra 5 units separate one item block from the next.
                    y += 5f;
                }

                DrawLine(e, font, ref y);

                e.Graphics.DrawString(
                    $"SUBTOTAL: KES {unpaidSale.SubTotal:0.00}",
                    font, Brushes.Black, x, y);
                y += 15;

                // The discount line appears only for a positive discount; zero or negative values
                // print nothing.
                if (unpaidSale.Discount > 0)
                {
                    e.Graphics.DrawString(
                        $"DISCOUNT: -KES {unpaidSale.Discount:0.00}",
                        font, Brushes.Black, x, y);
                    y += 15;
                }

                DrawLine(e, font, ref y);

                e.Graphics.DrawString(
                    $"TOTAL: KES {unpaidSale.Total:0.00}",
                    bold, Brushes.Black, x, y);
                y += 18;

                // An unpaid sale always shows a paid amount of zero, and the balance below repeats
                // the full sale total.
                e.Graphics.DrawString(
                    "AMOUNT PAID: KES 0.00",
                    bold, Brushes.Black, x, y);
                y += 15;

                e.Graphics.DrawString(
                    $"BALANCE DUE: KES {unpaidSale.Total:0.00}",
                    bold, Brushes.Black, x, y);
                y += 20;

                e.Graphics.DrawString(
                    "STATUS: UNPAID",
                    bold, Brushes.Black, x, y);
                y += 20;

                DrawReceiptFooter(e, font, bold, ref y, footer);
                // Only one page is produced, so every line is drawn on this single page however
                // long the item list is.
                e.HasMorePages = false;
            };

            return doc;
        }

        /// <summary>
        /// Lays out the partial-payment receipt, with the order id, line items and every amount
        /// coming from the arguments.
        /// </summary>
        private static PrintDocument CreatePartialPrintDocument(
    int partialSaleId,
    List<SaleItem> items,
    decimal subTotal,
    decimal discount,
    decimal grandTotal,
    decimal currentPayment,
    decimal totalPaid,
    decimal remainingBalance,
    string cashierName,
    Customer customer)
        {
            var doc = new PrintDocument { PrintController = new StandardPrintController() };

            doc.PrintPage += (sender, e) =>
            {
                float y = 10f;
                float x = LeftPadding;

                using var font = new Font("Consolas", 9);
                using var bold = new Font("Consolas", 10, FontStyle.Bold);

                string shopName = SettingsService.Get("ShopName");
                string shopPhone = SettingsService.Get("ShopPhone");
                string footer = SettingsService.Get("ReceiptFooter");
                string logoPath = SettingsService.Get("ShopLogo");
                DrawReceiptHeaderLogo(e, ref y, logoPath);

                DrawCentered(e, string.IsNullOrWhiteSpace(shopName)
                    ? "DALRIZO"
                    : shopName, bold, ref y);

                if (!string.IsNullOrWhiteSpace(shopPhone))
                    DrawCentered(e, "Tel: " + shopPhone, font, ref y);

                DrawCentered(e, "PARTIAL PAYMENT RECEIPT", bold, ref y);
                DrawCentered(e, "Thank you for trusting Us", font, ref y);

                y += 8f;
                DrawStatusStamp(e, "PARTIALLY PAID", ref y);

                DrawLine(e, font, ref y);

                e.Graphics.DrawString($"Order No. #: {partialSaleId}", font, Brushes.Black, x, y);
                y += 15;

                // The printed date is the time the page is drawn, not a stored payment time.
                e.Graphics.DrawString(
                    $"Date: {DateTime.Now:yyyy-MM-dd HH:mm}",
                    font,
                    Brushes.Black,
                    x,
                    y);
                y += 15;

                e.Graphics.DrawString("Served by: " + cashierName, font, Brushes.Black, x, y);
                y += 15;

                if (customer != null)
                {
                    if (!string.IsNullOrWhiteSpace(customer.Name))
                    {
                        e.Graphics.DrawString("Customer: " + customer.Name, font, Brushes.Black, x, y);
                        y += 16;
                    }

                    if (!string.IsNullOrWhiteSpace(customer.Phone))
                    {
                        e.Graphics.DrawString("Phone: " + customer.Phone, font, Brushes.Black, x, y);
                        y += 16;
                        y += 8f;
                    }
                }

                DrawLine(e, font, ref y);

                foreach (var item in items)
                {
                    decimal lineTotal = item.Price * item.Quantity;

                    var displayName = item.IsService
                        ? "[SERVICE] " + item.DisplayName
                        : item.DisplayName;

                    e.Graphics.DrawString(displayName, font, Brushes.Black, x, y);
                    y += 16;

                    string calcLine =
                        $"{item.Quantity} x {item.Price:0.00}"
                            .PadRight(22) +
                        lineTotal.ToString("0.00").PadLeft(10);

                    e.Graphics.DrawString(calcLine, font, Brushes.Black, x, y);
                    y += 15;

                    y += 5f;
                }

                DrawLine(e, font, ref y);

                e.Graphics.DrawString($"SUBTOTAL: KES {subTotal:0.00}", font, Brushes.Black, x, y);
                y += 15;

                if (discount > 0)
                {
                    e.Graphics.DrawString(
                        $"DISCOUNT: -KES {discount:0.00}",
                        font,
                        Brushes.Black,
                        x,
                        y);
                    y += 15;
                }

                DrawLine(e, font, ref y);

                // Shows the order's grand total, then this payment, the running total paid, and
                // what is still owed.
                e.Graphics.DrawString(
                    $"ORDER TOTAL: KES {grandTotal:0.00}",
                    font,
                    Brushes.Black,
                    x,
                    y);
                y += 15;

                e.Graphics.DrawString(
                    $"CURRENT PAYMENT: KES {currentPayment:0.00}",
                    bold,
                    Brushes.Black,
                    x,
                    y);
                y += 15;

                e.Graphics.DrawString(
                    $"ACCUMULATED PAID: KES {totalPaid:0.00}",
                    bold,
                    Brushes.Black,
                    x,
                    y);
                y += 15;

                e.Graphics.DrawString(
                    $"BALANCE DUE: KES {remainingBalance:0.00}",
                    bold,
                    Brushes.Black,
                    x,
                    y);
                y += 20;

                DrawReceiptFooter(e, font, bold, ref y, footer);
                e.HasMorePages = false;
            };

            return doc;
        }




        /// <summary>
        /// Lays out the fully paid receipt; unlike the other two layouts it has no title line under
        /// the shop details.
        /// </summary>
        private static PrintDocument CreatePrintDocument(
            int saleId,
            CheckoutResultData checkoutData,
            string cashierName,
            Customer customer)
        {
            var doc = new PrintDocument { PrintController = new StandardPrintController() };

            doc.PrintPage += (sender, e) =>
            {
                float y = 10f;
                float x = LeftPadding;

                using var font = new Font("Consolas", 9);
                using var bold = new Font("Consolas", 10, FontStyle.Bold);

                string shopName = SettingsService.Get("ShopName");
                string shopPhone = SettingsService.Get("ShopPhone");
                string footer = SettingsService.Get("ReceiptFooter");
                string logoPath = SettingsService.Get("ShopLogo");
                DrawReceiptHeaderLogo(e, ref y, logoPath);

                DrawCentered(e, string.IsNullOrWhiteSpace(shopName)
                    ? "DALRIZO"
                    : shopName, bold, ref y);

                if (!string.IsNullOrWhiteSpace(shopPhone))
                    DrawCentered(e, "Tel: " + shopPhone, font, ref y);

                DrawCentered(e, "Thank you for trusting Us", font, ref y);

                y += 8f;
                DrawStatusStamp(e, "FULLY PAID", ref y);

                DrawLine(e, font, ref y);

                e.Graphics.DrawString($"Order No. #: {saleId}", font, Brushes.Black, x, y);
                y += 15;

                // The date is the print time, taken when the page is drawn.
                e.Graphics.DrawString($"Date: {DateTime.Now:yyyy-MM-dd HH:mm}", font, Brushes.Black, x, y);
                y += 15;

                e.Graphics.DrawString("Served by: " + cashierName, font, Brushes.Black, x, y);
                y += 15;

                if (customer != null)
                {
                    if (!string.IsNullOrWhiteSpace(customer.Name))
                    {
                        e.Graphics.DrawString("Customer: " + customer.Name, font, Brushes.Black, x, y);
                        y += 16;
                    }

                    if (!string.IsNullOrWhiteSpace(customer.Phone))
                    {
                        e.Graphics.DrawString("Phone: " + customer.Phone, font, Brushes.Black, x, y);
                        y += 16;
                        y += 8f;
                    }
                }

                DrawLine(e, font, ref y);

                // Items come from the checkout's Cart and use the same two-line layout as the
                // other receipts.
                foreach (var item in checkoutData.Cart)
                {
                    decimal lineTotal = item.Price * item.Quantity;

                    var displayName = item.IsService
                        ? "[SERVICE] " + item.DisplayName
                        : item.DisplayName;

                    e.Graphics.DrawString(displayName, font, Brushes.Black, x, y);
                    y += 16;

                    string calcLine =
                        $"{item.Quantity} x {item.Price:0.00}"
                            .PadRight(22) +
                        lineTotal.ToString("0.00").PadLeft(10);

                    e.Graphics.DrawString(calcLine, font, Brushes.Black, x, y);
                    y += 15;

                    y += 5f;
                }

                DrawLine(e, font, ref y);

                e.Graphics.DrawString(
                    $"SUBTOTAL: KES {checkoutData.SubTotal:0.00}",
                    font, Brushes.Black, x, y);
                y += 15;

                if (checkoutData.Discount > 0)
                {
                    e.Graphics.DrawString(
                        $"DISCOUNT: -KES {checkoutData.Discount:0.00}",
                        font, Brushes.Black, x, y);
                    y += 15;
                }

                DrawLine(e, font, ref y);

                // The grand total is the only amount drawn in bold, and the larger 20-unit step
                // leaves room above the footer.
                e.Graphics.DrawString(
                    $"TOTAL PAID: KES {checkoutData.GrandTotal:0.00}",
                    bold, Brushes.Black, x, y);
                y += 20;

                DrawReceiptFooter(e, font, bold, ref y, footer);

                e.HasMorePages = false;
            };

            return doc;
        }

        /// <summary>
        /// Returns the first installed printer whose name contains any keyword, ignoring case, or
        /// null if none does. The order of the installed-printer list decides which one wins, so a
        /// printer named "XP-58" is chosen ahead of a later "POS-80" if it is listed first.
        /// </summary>
        private static string? FindThermalPrinter()
        {
            // "XP-" (as in XP-58) rather than "XP", which the XPS document writer's name holds.
            string[] keywords = { "POS", "THERMAL", "EPSON", "XP-", "XPRINTER", "RECEIPT", "GENERIC" };

            return PrinterSettings.InstalledPrinters
                .Cast<string>()
                .FirstOrDefault(p => keywords.Any(k =>
                    p.Contains(k, StringComparison.OrdinalIgnoreCase)));
        }

        private static void DrawReceiptHeaderLogo(PrintPageEventArgs e, ref float y, string logoPath)
        {
            // With no configured path or a path to a file that does not exist, nothing is drawn
            // and y stays the same.
            if (string.IsNullOrWhiteSpace(logoPath) || !File.Exists(logoPath))
                return;

            using var logo = Image.FromFile(logoPath);

            float maxWidth = e.PageBounds.Width * 0.65f;
            // The scale is capped at 1, so a logo is only ever shrunk to fit 65% of the page
            // width, never enlarged. For example, a 200-wide page gives a 130 limit, so a 260-wide
            // logo scales by 0.5 to 130 wide, drawn at x = (200 - 130) / 2 = 35.
            float scale = Math.Min(1f, maxWidth / logo.Width);

            float drawWidth = logo.Width * scale;
            float drawHeight = logo.Height * scale;

            float x = (e.PageBounds.Width - drawWidth) / 2f;

            e.Graphics.DrawImage(logo, x, y, drawWidth, drawHeight);

            // Moves y past the drawn logo plus a 12-unit gap.
            y += drawHeight + 12;
        }

        /// <summary>
        /// The configured footer line is drawn only when set, and the brand line is always drawn
        /// last.
        /// </summary>
        private static void DrawReceiptFooter(
            PrintPageEventArgs e,
            Font font,
            Font bold,
            ref float y,
            string configuredFooter)
        {
            if (!string.IsNullOrWhiteSpace(configuredFooter))
                DrawCentered(e, configuredFooter, font, ref y);

            DrawCentered(e, "Powered by DalriZo", font, ref y);
        }

        /// <summary>
        /// Draws a row of dashes at the left padding and always advances y by 15, whatever the font
        /// height.
        /// </summary>
        private static void DrawLine(PrintPageEventArgs e, Font font, ref float y)
        {
            e.Graphics.DrawString(new string('-', CharsPerLine),
                font, Brushes.Black, LeftPadding, y);
            y += 15;
        }

        /// <summary>
        /// Draws the status text centered inside a 2-pixel rectangle that is centered on the page,
        /// then moves y 10 units below the box.
        /// </summary>
        private static void DrawStatusStamp(PrintPageEventArgs e, string status, ref float y)
        {
            using var font = new Font("Consolas", 16, FontStyle.Bold);
            using var pen = new Pen(Color.Black, 2);

            var size = e.Graphics.MeasureString(status, font);

            // The box is the text width plus 20 units each side, capped at 80% of the page width.
            // For example, text 120 wide on a 200-wide page gives min(160, 160) = 160, drawn at x
            // = 20.
            float boxWidth = Math.Min(e.PageBounds.Width * 0.8f, size.Width + 40);
            float boxHeight = 32;

            float boxX = (e.PageBounds.Width - boxWidth) / 2f;
            float boxY = y;

            e.Graphics.DrawRectangle(pen, boxX, boxY, boxWidth, boxHeight);

            float textX = boxX + (boxWidth - size.Width) / 2f;
            // The text is centered vertically in the fixed 32-unit box and raised 1 unit.
            float textY = boxY + (boxHeight - size.Height) / 2f - 1;

            e.Graphics.DrawString(status, font, Brushes.Black, textX, textY);

            y += boxHeight + 10;
        }
        /// <summary>
        /// Centers the text horizontally from its measured width; text wider than the page gets a
        /// negative x and starts left of the page edge.
        /// </summary>
        private static void DrawCentered(PrintPageEventArgs e, string text, Font font, ref float y)
        {
            var size = e.Graphics.MeasureString(text, font);
            float x = (e.PageBounds.Width - size.Width) / 2;
            e.Graphics.DrawString(text, font, Brushes.Black, x, y);
            // Always advances y by 15, even for the larger bold font.
            y += 15;
        }
    }
}
