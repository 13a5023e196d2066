/*
 * Test support: rows the tests need (users, products, a one-line cart, a cash sale), saved through
 * the program's own services.
 */
using DalriZo.Forms;
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Tests
{
    public static class TestData
    {
        /// <summary>Registers a user through AuthService with the password "secret".</summary>
        public static User User(string name = "admin", string role = "Admin")
        {
            var user = new User
            {
                Username = name,
                Role = role,
                BusinessName = "Test Shop",
                BusinessLocation = "Nairobi",
                PhoneNumber = "0712345678",
                BusinessProfileCompleted = true
            };
            AuthService.Register(user, "secret");
            return user;
        }

        /// <summary>Adds a product through ProductService as the given admin and returns it with its id.</summary>
        public static Product Product(User admin, string barcode = "1001", int stock = 10, decimal price = 100m)
        {
            var product = new Product { Name = "Item " + barcode, Barcode = barcode, BuyingPrice = price / 2, Price = price, Stock = stock };
            product.Id = ProductService.AddProductAndGetId(admin, product);
            return product;
        }

        /// <summary>A cart of one line: quantity units of the product at its price and cost.</summary>
        public static List<SaleItem> Cart(Product product, int quantity) =>
            new() { new SaleItem { ProductId = product.Id, ProductName = product.Name, Quantity = quantity, Price = product.Price, CostPrice = product.BuyingPrice } };

        /// <summary>Records a cash sale of quantity units of the product, paid in full, through SalesService; returns its id.</summary>
        public static int Sale(User user, Product product, int quantity)
        {
            decimal total = product.Price * quantity;
            return SalesService.ProcessSaleAtomic(new CheckoutResultData
            {
                Result = CheckoutPaymentForm.CheckoutResult.Paid, PaymentMethod = "Cash", CashAmount = total, AmountPaid = total, UserId = user.Id,
                Cart = Cart(product, quantity), SubTotal = total, GrandTotal = total
            });
        }
    }
}
