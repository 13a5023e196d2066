/*
 * Members take implicit values 0 to 13 in declaration order, so inserting one shifts the numbers
 * of all that follow it.
 */
namespace DalriZo.Services
{
    internal enum DemoFeature
    {
        ApplyDiscount,
        AddPastSale,
        AddService,
        Dashboard,
        SupplierPurchasing,
        CustomerManagement,
        ShopSettings,
        SmsIntegration,
        StkIntegration,
        UserManagement,
        CreditManagement,
        PdfExport,
        DatabaseRestore,
        StockMovementReport
    }
}
