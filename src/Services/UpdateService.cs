/*
 * Checks the update manifest {"version","url"} against ApplicationInfo.Version. When a newer
 * version exists and the check is not silent, it asks the user, downloads the installer while
 * UpdateProgressForm shows the progress, starts the installer and ends the program. A silent check
 * shows nothing and only reports whether an update exists. Errors are thrown to the caller.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Text.Json;
using DalriZo.Common;
using DalriZo.Forms;

namespace DalriZo.Services
{
    public static class UpdateService
    {
        /// <summary>Returns true when the manifest names a version newer than this one.</summary>
        public static async Task<bool> CheckForUpdates(bool silent)
        {
            var manifestUri = new Uri(ServerSettings.UpdateManifestUrl);

            using var doc = JsonDocument.Parse(await ServerSettings.Http.GetStringAsync(manifestUri));
            string latest = doc.RootElement.GetProperty("version").GetString()!;
            // The installer address may be relative to the manifest's.
            var installerUri = new Uri(manifestUri, doc.RootElement.GetProperty("url").GetString()!);

            if (new Version(latest) <= new Version(ApplicationInfo.Version))
            {
                if (!silent)
                {
                    CustomMessageBox.ShowBox(
                        "No Updates",
                        $"You are using the latest version ({ApplicationInfo.Version}).",
                        CustomMessageType.Information);
                }

                return false;
            }

            if (silent)
                return true;

            if (CustomQuestionBox.ShowBox(
                "Update Available",
                $"Version {latest} is available (you have {ApplicationInfo.Version}).\n\nDownload and install it now? The application will close.") != DialogResult.Yes)
            {
                return true;
            }

            string installer = Path.Combine(Path.GetTempPath(), Path.GetFileName(installerUri.LocalPath));

            using (var progress = new UpdateProgressForm())
            {
                progress.Show();
                await DownloadAsync(installerUri, installer, progress);
            }

            Process.Start(installer);
            Environment.Exit(0);
            return true;
        }

        /// <summary>Downloads the installer to a file, reporting the percentage done on the form.</summary>
        private static async Task DownloadAsync(Uri source, string target, UpdateProgressForm progress)
        {
            using var response = await ServerSettings.Http.GetAsync(source, HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();

            long total = response.Content.Headers.ContentLength ?? 0;
            using var input = await response.Content.ReadAsStreamAsync();
            using var output = File.Create(target);

            var buffer = new byte[81920];
            long done = 0;
            int read;

            while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                await output.WriteAsync(buffer, 0, read);
                done += read;

                if (total > 0)
                    progress.UpdateProgress((int)(done * 100 / total));
            }
        }
    }
}
