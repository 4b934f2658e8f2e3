/*
 * Holds one registration code with the customer, site and planned device data it carries, plus
 * whether and when it was used and the client id recorded for it; UsedText renders Used as "Ja" or
 * "Nein".
 */
namespace EvroTo.Connect.Shared.Contracts;

public class RegistrationCodeItem
{
    public string Code { get; set; } = "";

    public string CustomerNumber { get; set; } = "";

    public string CompanyName { get; set; } = "";
    public Guid? SiteId { get; set; }
    public string SiteName { get; set; } = "";

    public string DeviceType { get; set; } = "";

    public string PlannedClientName { get; set; } = "";

    public string PlannedUserName { get; set; } = "";

    public string PlannedIpAddress { get; set; } = "";

    public DateTime CreatedAt { get; set; } = DateTime.Now;

    public bool Used { get; set; } = false;

    public DateTime? UsedAt { get; set; }

    public string RegisteredClientId { get; set; } = "";
    public string PlannedNetworkCidr { get; set; } = "";

    public string UsedText => Used ? "Ja" : "Nein";
}
