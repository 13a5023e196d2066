/*
 * Records, lists, totals and deletes the shop's expenses in the Expenses table. Dates are stored
 * as yyyy-MM-dd text and creation times as yyyy-MM-dd HH:mm:ss, and a date range includes both of
 * its days.
 */
using Dapper;
using DalriZo.Data;

namespace DalriZo.Services
{
    public static class ExpenseService
    {
        /// <summary>Records one expense.</summary>
        public static void AddExpense(DateTime expenseDate, decimal amount, string description, string category, int userId)
        {
            using var connection = Database.GetConnection();

            connection.Execute(
                @"INSERT INTO Expenses (ExpenseDate, Amount, Description, Category, UserId, CreatedAt)
                  VALUES (@ExpenseDate, @Amount, @Description, @Category, @UserId, @CreatedAt)",
                new
                {
                    ExpenseDate = expenseDate.ToString("yyyy-MM-dd"),
                    Amount = amount,
                    Description = description,
                    Category = category,
                    UserId = userId,
                    CreatedAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                });
        }

        /// <summary>
        /// The expenses dated within the range, newest first, with the user name as CreatedBy;
        /// only one user's when userId is given.
        /// </summary>
        public static List<dynamic> GetExpensesReport(DateTime from, DateTime to, int? userId)
        {
            using var connection = Database.GetConnection();

            return connection.Query(
                @"SELECT e.Id, e.ExpenseDate, e.Amount, e.Description, e.Category,
                         u.Username AS CreatedBy, e.CreatedAt
                  FROM Expenses e
                  LEFT JOIN Users u ON u.Id = e.UserId
                  WHERE DATE(e.ExpenseDate) BETWEEN DATE(@Start) AND DATE(@End)
                    AND (@UserId IS NULL OR e.UserId = @UserId)
                  ORDER BY e.CreatedAt DESC",
                new { Start = from.ToString("yyyy-MM-dd"), End = to.ToString("yyyy-MM-dd"), UserId = userId })
                .ToList();
        }

        /// <summary>The sum of the expenses dated within the range.</summary>
        public static decimal GetTotalExpenses(DateTime from, DateTime to)
        {
            using var connection = Database.GetConnection();

            return connection.ExecuteScalar<decimal>(
                @"SELECT IFNULL(SUM(Amount), 0) FROM Expenses
                  WHERE DATE(ExpenseDate) BETWEEN DATE(@Start) AND DATE(@End)",
                new { Start = from.ToString("yyyy-MM-dd"), End = to.ToString("yyyy-MM-dd") });
        }

        /// <summary>The same total as GetTotalExpenses, under the name ReportingService uses.</summary>
        public static decimal GetTotalExpensesByRange(DateTime from, DateTime to)
        {
            return GetTotalExpenses(from, to);
        }

        /// <summary>Deletes one expense.</summary>
        public static void DeleteExpense(int id)
        {
            using var connection = Database.GetConnection();

            connection.Execute("DELETE FROM Expenses WHERE Id = @Id", new { Id = id });
        }
    }
}
