/*
 * Describes a customer's infrastructure record: per-customer credentials and service
 * configuration, plus a list of sites. Each site holds address data, network layout, and one list
 * per device kind. Both classes are mutable property bags whose collections and nested settings
 * start as fresh empty instances, so a newly constructed object can be filled without null checks.
 * Two site properties are computed for display and kept out of JSON serialization.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>Kundeninfrastruktur / Complete customer registry item.</summary>
public class CustomerInfrastructureItem
{
    public string CustomerNumber { get; set; } = "";
    /// <summary>
    /// Each new record gets its own pre-filled administrator credential with user name "ItAdmin",
    /// purpose CustomerPcAdministration and Internal visibility. The user name can be replaced by
    /// assignment or by stored JSON.
    /// </summary>
    public RouterCredentialItem PcAdminCredential { get; set; } = new RouterCredentialItem { Name = "PC-Administrator ItAdmin", UserName = "ItAdmin", Purpose = CredentialPurposeItem.CustomerPcAdministration, Visibility = CredentialVisibilityItem.Internal };
    /// <summary>
    /// Differs from the primary administrator credential only in name, in the user name "ItBackup"
    /// and in InternalEmergency visibility.
    /// </summary>
    public RouterCredentialItem PcBackupAdminCredential { get; set; } = new RouterCredentialItem { Name = "PC-Notfalladministrator ItBackup", UserName = "ItBackup", Purpose = CredentialPurposeItem.CustomerPcAdministration, Visibility = CredentialVisibilityItem.InternalEmergency };
    public List<RouterCredentialItem> VideoSurveillanceCredentials { get; set; } = [];
    public List<RouterCredentialItem> TelematicsInfrastructureCredentials { get; set; } = [];
    public List<TiServiceItem> TelematicsInfrastructureServices { get; set; } = [];
    public TiCheckerConfigurationItem TiChecker { get; set; } = new();
    public MiradoreConfigurationItem Miradore { get; set; } = new();
    public List<CustomerSiteItem> Sites { get; set; } = [];
    /// <summary>
    /// Set from local time, not UTC, when the object is constructed. A value present in
    /// deserialized JSON overwrites it.
    /// </summary>
    public DateTime UpdatedAt { get; set; } = DateTime.Now;
}

/// <summary>Einzelner Kundenstandort / Single customer site item.</summary>
public class CustomerSiteItem
{
    /// <summary>
    /// A new site gets a fresh Guid at construction. When a site is loaded from JSON that carries
    /// an Id, the stored value replaces it, so identity survives a round trip.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; } = "Hauptstandort";
    public string Street { get; set; } = "";
    public string PostalCode { get; set; } = "";
    public string City { get; set; } = "";
    public bool NetworkRolesInitialized { get; set; }
    public string UniFiNetworkSiteId { get; set; } = "";
    public string UniFiNetworkSiteName { get; set; } = "";
    /// <summary>
    /// Defaults to true, so a newly created site is monitored unless it is switched off explicitly.
    /// </summary>
    public bool MonitoringEnabled { get; set; } = true;
    public CustomerSiteArchitectureItem Architecture { get; set; } = new();
    public List<CustomerNetworkItem> Networks { get; set; } = [];
    public List<NetworkRoleAssignmentItem> NetworkRoles { get; set; } = [];
    public InternetBackupSettingsItem InternetBackup { get; set; } = new();
    public List<RouterItem> Routers { get; set; } = [];
    public List<FirewallItem> Firewalls { get; set; } = [];
    public List<SwitchItem> Switches { get; set; } = [];
    public List<NetworkPortLinkItem> PortLinks { get; set; } = [];
    public List<AccessPointItem> AccessPoints { get; set; } = [];
    public List<PrinterItem> Printers { get; set; } = [];
    public List<VideoRecorderItem> VideoRecorders { get; set; } = [];
    public List<CameraItem> Cameras { get; set; } = [];
    public List<OtherNetworkDeviceItem> OtherNetworkDevices { get; set; } = [];
    public List<TiDeviceItem> TiDevices { get; set; } = [];
    public List<PhoneSystemItem> PhoneSystems { get; set; } = [];
    public List<PhoneItem> Phones { get; set; } = [];
    public List<MobileDeviceItem> MobileDevices { get; set; } = [];
    public List<WirelessNetworkItem> WirelessNetworks { get; set; } = [];
    public List<ServerItem> Servers { get; set; } = [];
    public List<NasItem> NasDevices { get; set; } = [];

    /// <summary>
    /// JsonIgnore keeps this derived text out of serialized data. A non-blank City is appended
    /// after an en dash, so "Lager" with "Köln" gives "Lager – Köln"; a blank City leaves just
    /// Name.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(City) ? Name : Name + " – " + City;

    /// <summary>
    /// Produces the router count followed by " Router", for example 0 gives "0 Router" and 3 gives
    /// "3 Router". Routers must not be null when this is read.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public string RouterCountText => Routers.Count == 1 ? "1 Router" : Routers.Count + " Router";
}
