/*
 * Runs the periodic automatic backup: copies the database into the Backups folder the same way as
 * the backup taken on exit. Never throws.
 */
using DalriZo.Data;

namespace DalriZo.Services
{
    public static class BackupService
    {
        /// <summary>Copies the database into Backups; every error is swallowed.</summary>
        public static void RunAutoBackup()
        {
            DatabaseInitializer.CreateBackup();
        }
    }
}
