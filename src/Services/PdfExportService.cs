/*
 * Writes the program's PDF documents: a report table with its totals, and a credit sale's invoice.
 * Each call writes a whole A4 file at the given path, replacing any file there.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Font = iTextSharp.text.Font;

namespace DalriZo.Services
{
    public static class PdfExportService
    {
        private static readonly Font TitleFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 16);
        private static readonly Font HeaderFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 9);
        private static readonly Font BodyFont = FontFactory.GetFont(FontFactory.HELVETICA, 9);
        private static readonly Font TotalFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 11);

        /// <summary>
        /// Writes a titled table of the rows under the headers, the amount column (if its index is
        /// not -1) aligned right, then the total line and each other figure that is not zero.
        /// </summary>
        public static void ExportTable(
            string filePath,
            string title,
            List<string> headers,
            List<List<string>> rows,
            int amountColIndex,
            string totalLabel,
            decimal totalAmount,
            decimal cashReceived,
            decimal change,
            decimal totalExpenses,
            decimal netIncome,
            decimal totalCost = 0m)
        {
            Write(filePath, title, document =>
            {
                var table = new PdfPTable(headers.Count) { WidthPercentage = 100, HeaderRows = 1 };

                foreach (string header in headers)
                {
                    table.AddCell(new PdfPCell(new Phrase(header, HeaderFont)) { BackgroundColor = new BaseColor(230, 230, 230) });
                }

                foreach (var row in rows)
                {
                    for (int i = 0; i < headers.Count; i++)
                    {
                        table.AddCell(new PdfPCell(new Phrase(i < row.Count ? row[i] : "", BodyFont))
                        {
                            HorizontalAlignment = i == amountColIndex ? Element.ALIGN_RIGHT : Element.ALIGN_LEFT
                        });
                    }
                }

                document.Add(table);

                AddTotal(document, totalLabel, totalAmount, always: true);
                AddTotal(document, "Cash Received", cashReceived);
                AddTotal(document, "Change", change);
                AddTotal(document, "Total Expenses", totalExpenses);
                AddTotal(document, "Net Income", netIncome);
                AddTotal(document, "Total Cost", totalCost);
            });
        }

        /// <summary>Writes the invoice of a credit sale: number, customer, date and amount due.</summary>
        public static void GenerateUnpaidInvoice(
            string filePath,
            int invoiceNumber,
            string customerName,
            string customerPhone,
            DateTime invoiceDate,
            decimal totalAmount)
        {
            Write(filePath, "INVOICE", document =>
            {
                document.Add(new Paragraph($"Invoice No: {invoiceNumber}", BodyFont));
                document.Add(new Paragraph($"Invoice Date: {invoiceDate:yyyy-MM-dd}", BodyFont));
                document.Add(new Paragraph($"Customer: {customerName}", BodyFont));
                document.Add(new Paragraph($"Phone: {customerPhone}", BodyFont));
                document.Add(new Paragraph("Status: UNPAID", BodyFont));
                AddTotal(document, "AMOUNT DUE", totalAmount, always: true);
            });
        }

        /// <summary>Opens an A4 document at the path, adds the shop name, the title and the date, then the content.</summary>
        private static void Write(string filePath, string title, Action<Document> addContent)
        {
            using var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            var document = new Document(PageSize.A4, 36, 36, 36, 36);
            PdfWriter.GetInstance(document, stream);

            document.Open();
            document.Add(new Paragraph(SettingsService.Get("ShopName"), TotalFont));
            document.Add(new Paragraph(title, TitleFont));
            document.Add(new Paragraph($"Generated: {DateTime.Now:yyyy-MM-dd HH:mm}", BodyFont) { SpacingAfter = 10 });
            addContent(document);
            document.Close();
        }

        /// <summary>Adds a right-aligned "label: KES amount" line, unless the amount is zero and not always shown.</summary>
        private static void AddTotal(Document document, string label, decimal amount, bool always = false)
        {
            if (amount == 0 && !always)
                return;

            document.Add(new Paragraph($"{label}: KES {amount:N2}", TotalFont)
            {
                Alignment = Element.ALIGN_RIGHT,
                SpacingBefore = 6
            });
        }
    }
}
