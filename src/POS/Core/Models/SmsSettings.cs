/*
 * Carries the SMS gateway configuration that the settings form fills in and saves, with POST as
 * the default request method.
 */
namespace POS.Core.Models;

public class SmsSettings
{
    public int Id { get; set; }
    public string ApiUrl { get; set; } = string.Empty;
    public string HttpMethod { get; set; } = "POST";
    public string UserId { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string SenderId { get; set; } = string.Empty;
    public bool IsEnabled { get; set; }
}
