/*
 * Stands in for the start-up settings that newer .NET generates for Windows Forms programs: it
 * turns on visual styles and GDI+ text rendering by default before the first window is created.
 */
namespace DalriZo
{
    internal static class ApplicationConfiguration
    {
        /// <summary>
        /// Prepares Windows Forms for the program; Program.Main calls it once before any form exists.
        /// </summary>
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
