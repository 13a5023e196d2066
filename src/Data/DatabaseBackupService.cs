/*
 * Manual backup and restore of the database file. Backup copies the database into the Backups
 * folder beside it, as the automatic backup does, but lets errors reach the caller. Restore lets
 * the user pick a file in Backups and copies it over the database after clearing the SQLite
 * connection pools; a cancelled choice throws, so the caller never reports it as a restore.
 */
using Microsoft.Data.Sqlite;

namespace DalriZo.Data
{
    public static class DatabaseBackupService
    {
        /// <summary>The Backups folder beside the database, where DatabaseInitializer.CreateBackup writes.</summary>
        private static string BackupFolder =>
            Path.Combine(Path.GetDirectoryName(DatabaseInitializer.DatabasePath)!, "Backups");

        /// <summary>Copies the database to Backups\backup_yyyy-MM-dd_HH-mm-ss.db; throws on failure.</summary>
        public static void Backup()
        {
            Directory.CreateDirectory(BackupFolder);
            File.Copy(
                DatabaseInitializer.DatabasePath,
                Path.Combine(BackupFolder, $"backup_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.db"),
                true);
        }

        /// <summary>
        /// Asks for a backup file in Backups and restores it. Throws OperationCanceledException when
        /// the user cancels, and any error of the copy.
        /// </summary>
        public static void Restore()
        {
            Directory.CreateDirectory(BackupFolder);

            using var dialog = new OpenFileDialog
            {
                Title = "Choose a backup to restore",
                InitialDirectory = BackupFolder,
                Filter = "Database backups (*.db)|*.db"
            };

            if (dialog.ShowDialog() != DialogResult.OK)
                throw new OperationCanceledException("No backup was chosen, so the database was not changed.");

            RestoreFrom(dialog.FileName);
        }

        /// <summary>Replaces the database with the given backup file.</summary>
        internal static void RestoreFrom(string backupFile)
        {
            // Pooled connections keep the file open; they must be closed before it is replaced.
            SqliteConnection.ClearAllPools();
            File.Copy(backupFile, DatabaseInitializer.DatabasePath, true);
        }
    }
}
