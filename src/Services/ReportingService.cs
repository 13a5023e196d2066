/*
 * Returns net income for a date range as total sales minus total expenses, each summed over the
 * same range by its own service.
 */
using System;

namespace DalriZo.Services
{
    public static class ReportingService
    {
        public static decimal GetNetIncome(DateTime from, DateTime to)
        {
            decimal totalSales = SalesService.GetTotalSalesByRange(from, to);
            decimal totalExpenses = ExpenseService.GetTotalExpensesByRange(from, to);
            return totalSales - totalExpenses;
        }
    }
}
