/*
 * Request data for sending a registration mail; its strings default to empty except the download
 * link, which has a preset address.
 */
namespace EvroTo.Connect.Shared.Contracts;

public class SendRegistrationMailRequest
{
    public string ToEmail { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string PlannedClientName { get; set; } = "";
    public string RegistrationCode { get; set; } = "";
    public string DownloadUrl { get; set; } = "https://connect.vendor.example/download/latest";
}
