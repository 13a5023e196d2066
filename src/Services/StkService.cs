/*
 * Sends a mobile-money push payment request to a customer's phone and later asks the gateway
 * whether it was paid. Both public methods first fetch a fresh bearer token through
 * GetAccessToken, build a time-stamped password from StkSettings.StoreNumber, PassKey and the
 * current local time, and POST JSON through one shared HttpClient. SendStkPush returns the
 * gateway's checkout request ID, which the caller must keep and pass to CheckStkStatus along with
 * the same settings. Every error is swallowed: SendStkPush and GetAccessToken return null, and
 * CheckStkStatus returns SUCCESS, PENDING or FAILED.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace DalriZo.Services
{
    public static class StkService
    {
        /// <summary>
        /// One client is shared by all calls so connections are reused; the per-call authorization
        /// headers go on each request message, not on the client.
        /// </summary>
        private static readonly HttpClient client = new();

        public static async Task<string?> SendStkPush(
            string phone,
            decimal amount,
            StkSettings settings)
        {
            try
            {
                var token = await GetAccessToken(settings);

                // A null token means the credentials call failed, so no push is sent.
                if (string.IsNullOrEmpty(token))
                    return null;

                // The timestamp is fourteen digits, year to second, in local time; the same string
                // goes into both the password and the Timestamp field, so both must come from this
                // one value.
                var timestamp =
                    DateTime.Now.ToString("yyyyMMddHHmmss");

                var passwordRaw =
                    settings.StoreNumber + settings.PassKey + timestamp;

                // The password is the Base64 of the UTF-8 bytes of StoreNumber, PassKey and the
                // timestamp joined with no separator.
                var password =
                    Convert.ToBase64String(
                        Encoding.UTF8.GetBytes(passwordRaw));

                // StoreNumber goes in BusinessShortCode and ShortCode in PartyB, and the phone is
                // sent as given in both PartyA and PhoneNumber. The amount is cast to int, which
                // drops the fraction, so 149.75 is sent as 149. When CallbackUrl is blank, a fixed
                // address is sent in its place.
                var payload = new
                {
                    BusinessShortCode = settings.StoreNumber,
                    Password = password,
                    Timestamp = timestamp,
                    TransactionType = "CustomerBuyGoodsOnline",
                    Amount = (int)amount,
                    PartyA = phone,
                    PartyB = settings.ShortCode,
                    PhoneNumber = phone,
                    CallBackURL =
                        string.IsNullOrWhiteSpace(settings.CallbackUrl)
                            ? "https://example.com/callback"
                            : settings.CallbackUrl,
                    AccountReference = "POS Payment",
                    TransactionDesc = "Payment"
                };

                var json =
                    JsonSerializer.Serialize(payload);

                var request =
                    new HttpRequestMessage(
                        HttpMethod.Post,
                        ServerSettings.MpesaBaseUrl + "/mpesa/stkpush/v1/processrequest");

                request.Headers.Authorization =
                    new AuthenticationHeaderValue(
                        "Bearer", token);

                request.Content =
                    new StringContent(
                        json,
                        Encoding.UTF8,
                        "application/json");

                var response =
                    await client.SendAsync(request);

                var body =
                    await response.Content.ReadAsStringAsync();

                // A non-success HTTP status returns null before the body is parsed.
                if (!response.IsSuccessStatusCode)
                    return null;

                using var doc =
                    JsonDocument.Parse(body);

                var root = doc.RootElement;

                // Success needs both a CheckoutRequestID and a ResponseCode of "0". ResponseCode
                // is read as a JSON string; if it is absent or not a string, GetProperty or
                // GetString throws and the catch returns null.
                if (root.TryGetProperty(
                    "CheckoutRequestID",
                    out var checkId))
                {
                    var responseCode =
                        root.GetProperty("ResponseCode")
                            .GetString();

                    if (responseCode == "0")
                    {
                        return checkId.GetString();
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Sends a GET with Basic credentials, the Base64 of ConsumerKey, a colon and
        /// ConsumerSecret, and returns the access_token field. The HTTP status is not checked: a
        /// reply without access_token makes GetProperty throw, which the catch turns into null, as
        /// it does for network and JSON errors. A new token is requested on every call and nothing
        /// is cached.
        /// </summary>
        private static async Task<string?> GetAccessToken(
            StkSettings settings)
        {
            try
            {
                var credentials =
                    Convert.ToBase64String(
                        Encoding.UTF8.GetBytes(
                            settings.ConsumerKey + ":" +
                            settings.ConsumerSecret));

                var request =
                    new HttpRequestMessage(
                        HttpMethod.Get,
                        ServerSettings.MpesaBaseUrl + "/oauth/v1/generate?grant_type=client_credentials");

                request.Headers.Authorization =
                    new AuthenticationHeaderValue(
                        "Basic", credentials);

                var response =
                    await client.SendAsync(request);

                var body =
                    await response.Content.ReadAsStringAsync();

                using var doc =
                    JsonDocument.Parse(body);

                return doc.RootElement
                    .GetProperty("access_token")
                    .GetString();
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Checks the result of a push started by SendStkPush, using the same password scheme with
        /// a fresh timestamp. FAILED comes from a missing token, a non-success HTTP status, a reply
        /// without ResultCode, or ResultCode 1032 (cancelled by the customer) or 1037 (not
        /// answered). ResultCode 0 gives SUCCESS, and every other code gives PENDING, as does any
        /// exception. A caller that polls until the status leaves PENDING therefore keeps polling
        /// after a network error or an unknown code.
        /// </summary>
        public static async Task<string> CheckStkStatus(
    string checkoutRequestId,
    StkSettings settings)
        {
            try
            {
                var token = await GetAccessToken(settings);

                if (string.IsNullOrEmpty(token))
                    return "FAILED";

                var timestamp =
                    DateTime.Now.ToString("yyyyMMddHHmmss");

                var passwordRaw =
                    settings.StoreNumber +
                    settings.PassKey +
                    timestamp;

                var password =
                    Convert.ToBase64String(
                        Encoding.UTF8.GetBytes(passwordRaw));

                var payload = new
                {
                    BusinessShortCode = settings.StoreNumber,
                    Password = password,
                    Timestamp = timestamp,
                    CheckoutRequestID = checkoutRequestId
                };

                var json =
                    JsonSerializer.Serialize(payload);

                var request =
                    new HttpRequestMessage(
                        HttpMethod.Post,
                        ServerSettings.MpesaBaseUrl + "/mpesa/stkpushquery/v1/query");

                request.Headers.Authorization =
                    new AuthenticationHeaderValue(
                        "Bearer", token);

                request.Content =
                    new StringContent(
                        json,
                        Encoding.UTF8,
                        "application/json");

                var response =
                    await client.SendAsync(request);

                var body =
                    await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                    return "FAILED";

                using var doc =
                    JsonDocument.Parse(body);

                var root = doc.RootElement;

                if (!root.TryGetProperty("ResultCode", out var codeElement))
                    return "FAILED";

                // ToString gives the raw text for a JSON number and the value for a JSON string,
                // so both 0 and "0" match the "0" test below.
                var code = codeElement.ToString();

                // 0 = Successful payment
                if (code == "0")
                    return "SUCCESS";

                // 1032 = cancelled by the customer, 1037 = the customer's phone did not answer
                if (code == "1032")
                    return "FAILED";

                if (code == "1037")
                    return "FAILED";

                return "PENDING";
            }
            catch
            {
                return "PENDING";
            }
        }
    }
}
