/*
 * Stores and reads the line items of a held (unpaid) sale, one product or service per row, grouped
 * by UnpaidSaleId. Items are written one at a time. They are read back with the product name
 * joined in from Products.
 */
using Dapper;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class UnpaidSaleItemsService
    {
        /// <summary>
        /// Writes one item row with no checks on quantity, price or the sale Id. IsService is
        /// stored as the integer 1 or 0.
        /// </summary>
        public static void AddItem(
          int unpaidSaleId,
          int? productId,
          int quantity,
          decimal price,
          bool isService,
          string serviceName,
          string serviceCategory)
        {
            using var connection = Database.GetConnection();

            connection.Execute(
                @"INSERT INTO UnpaidSaleItems
          (UnpaidSaleId, ProductId, Quantity, Price, IsService, ServiceName, ServiceCategory)
          VALUES
          (@UnpaidSaleId, @ProductId, @Quantity, @Price, @IsService, @ServiceName, @ServiceCategory)",
                new
                {
                    UnpaidSaleId = unpaidSaleId,
                    ProductId = productId,
                    Quantity = quantity,
                    Price = price,
                    IsService = isService ? 1 : 0,
                    ServiceName = serviceName,
                    ServiceCategory = serviceCategory
                }
            );
        }


        /// <summary>
        /// Returns an empty list when the sale has no items. The LEFT JOIN keeps rows whose
        /// ProductId is null or has no matching product, and ProductName comes back null for those
        /// rows.
        /// </summary>
        public static List<UnpaidSaleItem> GetItemsByUnpaidSaleId(int unpaidSaleId)
        {
            using var connection = Database.GetConnection();

            return connection.Query<UnpaidSaleItem>(
                @"SELECT
                 ui.Id,
                 ui.UnpaidSaleId,
                 ui.ProductId,
                 p.Name AS ProductName,
                ui.Quantity,
                ui.Price,
                ui.IsService,
                ui.ServiceName,
                ui.ServiceCategory
                  FROM UnpaidSaleItems ui
                  LEFT JOIN Products p ON p.Id = ui.ProductId
                  WHERE ui.UnpaidSaleId = @UnpaidSaleId",
                new
                {
                    UnpaidSaleId = unpaidSaleId
                }
            ).ToList();
        }
    }
}
