/*
 * Stores, lists and deletes stock purchase expenses in the StockPurchases table with Dapper, each
 * call opening its own connection from Database and disposing it on return. Purchase dates are
 * written as yyyy-MM-dd text and creation times as local yyyy-MM-dd HH:mm:ss text, which the
 * report's date filter and newest-first sort read back. The methods share no state.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using DalriZo.Data;

namespace DalriZo.Services
{
    public static class StockPurchaseService
    {
        public static void AddStockPurchase(DateTime purchaseDate, decimal amount, string description, string category, int userId)
        {
            using var cn = Database.GetConnection();

            cn.Execute(@"INSERT INTO StockPurchases
                  (PurchaseDate, Amount, Description, Category, UserId, CreatedAt)
                  VALUES
                  (@PurchaseDate, @Amount, @Description, @Category, @UserId, @CreatedAt)", new
            {
                PurchaseDate =
                purchaseDate.ToString("yyyy-MM-dd"),
                Amount = amount,
                Description = description,
                Category = category,
                UserId = userId,
                CreatedAt =
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            });
        }

        public static List<dynamic>
        GetStockPurchaseReport(DateTime from, DateTime to, int? userId)
        {
            using var cn = Database.GetConnection();

            string start =
                from.Date.ToString("yyyy-MM-dd");

            // End is the day after to and is compared with <, so the whole last day is included,
            // and from equal to to gives exactly one day.
            string end =
                to.Date.AddDays(1).ToString("yyyy-MM-dd");

            string sql = @"
                SELECT
                    sp.Id,
                    sp.PurchaseDate,
                    sp.Amount,
                    sp.Description,
                    sp.Category,
                    u.Username AS CreatedBy,
                    sp.CreatedAt
                FROM StockPurchases sp
                LEFT JOIN Users u ON u.Id = sp.UserId
                WHERE DATE(sp.PurchaseDate) >= DATE(@Start)
                     AND DATE(sp.PurchaseDate) < DATE(@End)
            ";

            // When userId is null this filter is left out and every user's purchases are returned.
            if (userId.HasValue)
            {
                sql +=
                " AND sp.UserId = @UserId";
            }

            sql +=
            " ORDER BY sp.CreatedAt DESC";

            // The LEFT JOIN keeps purchases whose user no longer exists, and their CreatedBy is
            // then null.
            return cn.Query(sql, new
            {
                Start = start,
                End = end,
                UserId = userId
            }).ToList();
        }

        public static void DeleteStockPurchase(int id)
        {
            using var cn = Database.GetConnection();

            // An id that matches no row deletes nothing and raises no error.
            cn.Execute(
                "DELETE FROM StockPurchases WHERE Id = @Id",
                new { Id = id });
        }
    }
}
