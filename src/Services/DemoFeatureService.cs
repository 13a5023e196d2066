/*
 * Decides whether a gated feature may be used, prompts when it may not, and marks the buttons of
 * locked features. Every gated feature needs a valid full licence, so the licence check comes first.
 */
using DalriZo.Forms;

namespace DalriZo.Services
{
    internal static class DemoFeatureService
    {
        /// <summary>True only while a valid full licence is saved for this machine.</summary>
        public static bool IsAllowed(DemoFeature feature)
        {
            return LicenseService.ValidateFullLicense(out _);
        }

        /// <summary>Tells the user that the feature needs the full licence.</summary>
        public static void ShowUpgradePrompt()
        {
            CustomMessageBox.ShowBox(
                "Full License Required",
                "This feature needs the full DalriZo PRO license.\n\nPlease activate, restore or renew your license to use it.",
                CustomMessageType.Warning);
        }

        /// <summary>
        /// Greys the text of a locked feature's button. The button stays enabled, so its click
        /// handler still runs and shows the upgrade prompt.
        /// </summary>
        public static void ApplyLockIndicator(Button button, DemoFeature feature)
        {
            if (!IsAllowed(feature))
                button.ForeColor = Color.Gray;
        }
    }
}
