/*
 * Restores a licence already bought for this machine: asks the licensing server for this
 * machine's licence and saves it when the server has one that validates here. The result tells
 * apart success, no connection, no licence on the server and any other error.
 */
using System.Net.Http;

namespace DalriZo.Services
{
    public static class LicenseAutoService
    {
        /// <summary>Outcome of an activation attempt.</summary>
        public enum ActivationResult
        {
            Success,
            NoInternet,
            NoLicense,
            Error
        }

        /// <summary>
        /// Asks the server for this machine's licence and saves it on success. A licence the server
        /// sends that does not validate for this machine counts as no licence and is not saved.
        /// </summary>
        public static ActivationResult TryAutoActivateDetailed()
        {
            try
            {
                var reply = LicenseService.QueryServer();

                if (reply.GetProperty("status").GetString() != "active")
                    return ActivationResult.NoLicense;

                string? license = reply.GetProperty("license").GetString();

                if (!LicenseService.IsValid(license, out _))
                    return ActivationResult.NoLicense;

                LicenseService.SaveLicense(license);
                return ActivationResult.Success;
            }
            catch (HttpRequestException)
            {
                return ActivationResult.NoInternet;
            }
            catch (TaskCanceledException)
            {
                return ActivationResult.NoInternet;
            }
            catch
            {
                return ActivationResult.Error;
            }
        }
    }
}
