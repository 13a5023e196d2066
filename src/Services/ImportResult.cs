/*
 * The counts of a product import: rows inserted, rows updated and rows skipped.
 */
namespace DalriZo.Services
{
    public class ImportResult
    {
        /// <summary>New products inserted.</summary>
        public int ImportedCount { get; set; }

        /// <summary>Existing products updated.</summary>
        public int UpdatedCount { get; set; }

        /// <summary>Rows skipped as duplicates or unchanged.</summary>
        public int SkippedDuplicates { get; set; }
    }
}
