/*
 * Starts the application in a fixed order: it syncs and checks the licence, prepares the database,
 * and registers a first user if there are none. It then alternates login and main windows until
 * login closes without a user, and finally backs up the database. EnsureLicenseValid shows welcome
 * and activation dialogs when no licence is saved, or gives one activation retry when the saved
 * licence fails validation, and returns false to stop startup. Any exception along this chain
 * shows a fatal-error box and ends Main without the backup.
 */
using DalriZo.Data;
using DalriZo.Forms;
using DalriZo.Services;

namespace DalriZo
{
    internal static class Program
    {

        /// <summary>
        /// Ensures a valid license exists.
        /// </summary>
        private static bool EnsureLicenseValid()
        {
            // Every path that reaches the renewal check assigns this through ValidateFullLicense's
            // out argument, so it holds the result of the last successful validation.
            int daysLeft;

            // First time activation
            if (string.IsNullOrWhiteSpace(LicenseService.GetSavedLicense()))
            {
                using (WelcomeForm welcome = new())
                {
                    welcome.ShowDialog();

                    // Closing the welcome dialog without proceeding ends startup before any
                    // activation form appears.
                    if (!welcome.ProceedClicked)
                        return false;
                }

                using SubscriptionForm activation = new();
                activation.ShowDialog();

                if (!LicenseService.ValidateFullLicense(out daysLeft))
                {
                    CustomMessageBox.ShowBox(
                        "Access Denied",
                        "Activation required to continue.\n\nApplication will now close.",
                        CustomMessageType.Information);

                    return false;
                }
            }
            else
            {
                // Existing user flow
                if (!LicenseService.ValidateFullLicense(out daysLeft))
                {
                    CustomMessageBox.ShowBox(
                        "License Required",
                        "Your license is either invalid, revoked or expired.\n\nPlease activate, restore or renew to continue.",
                        CustomMessageType.Information);

                    using SubscriptionForm activation = new();
                    activation.ShowDialog();

                    // Validation runs again after the dialog so that an activation entered there
                    // counts; a second failure ends startup.
                    if (!LicenseService.ValidateFullLicense(out daysLeft))
                    {
                        CustomMessageBox.ShowBox(
                            "Access Denied",
                            "Activation failed or license still invalid.\n\nApplication will now close.",
                            CustomMessageType.Information);

                        return false;
                    }
                }
            }

            // 🔔 Warning zone (≤ 15 days)
            if (daysLeft <= 15)
            {
                using RenewalWarningForm warning = new RenewalWarningForm(daysLeft);
                warning.ShowDialog();
            }

            return true;
        }

        [STAThread]
        static void Main()
        {
            try
            {
                ApplicationConfiguration.Initialize();
                LicenseService.TrySyncFromServer();
                // =========================
                // LICENSE CHECK
                // =========================
                if (!EnsureLicenseValid())
                    return;

                // Initialize database
                DatabaseInitializer.Initialize();

                bool hasUser = AuthService.HasAnyUser();

                // Registration runs as its own message loop, and control goes on to login whatever
                // its outcome.
                if (!hasUser)
                {
                    using (RegisterForm registerForm = new RegisterForm())
                    {
                        Application.Run(registerForm);
                    }
                }

                StockMovementService.EnsureActivated();

                // Each pass builds a fresh login form, and closing the main window leads back here
                // to a new login.
                while (true)
                {
                    using (LoginForm loginForm = new LoginForm())
                    {
                        Application.Run(loginForm);

                        // Leaving login without a user is the only way out of this loop and on to
                        // the backup.
                        if (loginForm.LoggedInUser == null)
                            break;

                        using (MainForm mainForm = new MainForm(loginForm.LoggedInUser))
                        {
                            Application.Run(mainForm);
                        }
                    }
                }
                DatabaseInitializer.CreateBackup();
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Fatal Error",
                    $"A fatal error occurred and the application must close.\n\n{ex.Message}",
                    CustomMessageType.Information);
            }
        }
    }
}
