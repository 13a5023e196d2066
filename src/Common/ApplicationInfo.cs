/*
 * Holds the product's identity as compile-time constants and builds display strings from them.
 * ProductName joins Name and Edition with a space, MainWindowTitle is exactly ProductName,
 * AboutTitle puts a phrase before Name, and VersionDisplay puts a word before Version.
 */
using System;

namespace DalriZo.Common
{
    /// <summary>
    /// Central source of truth for all application identity.
    /// Update once — everything else picks it up automatically.
    /// </summary>
    public static class ApplicationInfo
    {
        /// <summary>
        /// Being const, these values are copied into calling code when it compiles, so any assembly
        /// that uses them must be rebuilt after a change.
        /// </summary>
        public const string Name = "DalriZo";
        public const string Edition = "PRO";
        /// <summary>
        /// WhatsNewProvider keeps its own Version and ReleaseDate literals instead of reading
        /// these, so both files need the same edit.
        /// </summary>
        public const string Version = "15.6.0";
        public const string ReleaseDate = "12 Aug 2026";
        public const string Company = "Dravenia Company";
        public const string Developer = "Alex Morgan";
        public const string Website = "https://pos.dravenia.example";
        public const string SupportEmail = "support@dravenia.example";
        public const string SupportPhone = "0700000000";
        public const string Copyright = "© 2026 Dravenia Company";

        /// <summary>Full display name shown in title bars and dialogs.</summary>
        public static string ProductName => $"{Name} {Edition}";

        /// <summary>Version string shown in the About and welcome dialogs.</summary>
        public static string VersionDisplay => $"Version {Version}";

        /// <summary>Title used in the About dialog.</summary>
        public static string AboutTitle => $"About {Name}";

        /// <summary>Full title shown in the main window caption bar.</summary>
        public static string MainWindowTitle => $"{ProductName}";
    }
}
