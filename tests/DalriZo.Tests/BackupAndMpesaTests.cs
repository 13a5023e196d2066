/*
 * Backups copy the database and a restore brings the older copy back (a cancelled choice is not a
 * restore); an STK push reads SUCCESS only once the handset at the M-Pesa stand-in confirms it,
 * and FAILED once the handset cancels it.
 */
using Dapper;
using DalriZo.Data;
using DalriZo.Services;

namespace DalriZo.Tests
{
    public class BackupTests : DatabaseTest
    {
        /// <summary>
        /// Backups are expected in a Backups folder beside the database file the test uses.
        /// </summary>
        private static string BackupFolder =>
            Path.Combine(Path.GetDirectoryName(DatabaseInitializer.DatabasePath)!, "Backups");

        private static int CategoryCount() => Scalar("SELECT COUNT(*) FROM Categories");

        [Fact]
        public void Auto_backup_copies_the_database_and_restore_brings_it_back()
        {
            int before = CategoryCount();
            // This gives one second of slack, so a backup written in the same second as the start
            // still counts as fresh despite a coarse file timestamp.
            DateTime started = DateTime.Now.AddSeconds(-1);

            BackupService.RunAutoBackup();

            // The newest backup_*.db by write time is taken as the one just made, and the next
            // assert shows it is not left over from an earlier run.
            string backup = Directory.GetFiles(BackupFolder, "backup_*.db").OrderBy(File.GetLastWriteTime).Last();
            Assert.True(File.GetLastWriteTime(backup) >= started);

            using (var conn = Database.GetConnection())
                conn.Execute("INSERT INTO Categories(Name) VALUES (@name)", new { name = "Added after backup" });
            Assert.Equal(before + 1, CategoryCount());

            // Restoring the older copy must drop the row inserted after it, so the count returns
            // to its earlier value.
            DatabaseBackupService.RestoreFrom(backup);

            Assert.Equal(before, CategoryCount());
        }

        [Fact]
        public void Cancelled_restore_throws_and_keeps_the_database()
        {
            using (var conn = Database.GetConnection())
                conn.Execute("INSERT INTO Categories(Name) VALUES (@name)", new { name = "Kept" });
            int before = CategoryCount();

            // Closes the file dialog as the user's Cancel would.
            using var timer = new System.Windows.Forms.Timer { Interval = 500 };
            timer.Tick += (_, _) => Application.OpenForms[Application.OpenForms.Count - 1]?.Close();
            timer.Start();

            Assert.Throws<OperationCanceledException>(() => DatabaseBackupService.Restore());
            Assert.Equal(before, CategoryCount());
        }
    }

    public sealed class MpesaTests : IDisposable
    {
        private readonly StandIn _gateway = new("mpesa_gateway.py", "--key k1 --secret s1 --shortcode 174379 --passkey pk1");
        private readonly StkSettings _settings = new() { ConsumerKey = "k1", ConsumerSecret = "s1", StoreNumber = "174379", PassKey = "pk1", ShortCode = "123456" };

        public MpesaTests()
        {
            // Each test gets its own instance, so each test starts its own gateway and points the
            // M-Pesa calls at it.
            ServerSettings.MpesaBaseUrl = _gateway.Url;
        }

        public void Dispose()
        {
            _gateway.Dispose();
        }

        [Fact]
        public async Task Confirmed_push_reads_success_and_cancelled_push_reads_failed()
        {
            string? paid = await StkService.SendStkPush("254700000001", 150m, _settings);
            string? cancelled = await StkService.SendStkPush("254700000002", 80m, _settings);
            // Before the handset acts, the push reads PENDING.
            Assert.Equal("PENDING", await StkService.CheckStkStatus(paid!, _settings));

            // These posts play the handset's part: one push is confirmed and the other cancelled.
            _gateway.Post($"/handset/confirm?id={paid}");
            _gateway.Post($"/handset/cancel?id={cancelled}");

            Assert.Equal("SUCCESS", await StkService.CheckStkStatus(paid!, _settings));
            Assert.Equal("FAILED", await StkService.CheckStkStatus(cancelled!, _settings));
        }

        [Fact]
        public async Task Wrong_credentials_send_no_push()
        {
            _settings.ConsumerSecret = "wrong";

            Assert.Null(await StkService.SendStkPush("254700000001", 150m, _settings));
        }
    }
}
