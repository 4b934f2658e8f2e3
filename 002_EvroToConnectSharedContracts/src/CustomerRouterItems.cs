/*
 * Serializable data contracts describing a customer's network: subnets, internet backup, role
 * assignments, routers and switches with their ports, credentials, and the links between ports.
 * Objects refer to each other by Guid rather than by reference, for example a router's NetworkId,
 * a switch's UpstreamSwitchId, or the two device/port pairs of a link, so resolving those ids is
 * up to the code that holds the collections. Members marked JsonIgnore are computed display texts
 * or runtime-only link data, and they are neither written to nor read from JSON. Most string
 * properties default to an empty string rather than null.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// One subnet of a customer site. Each editable value (CIDR, gateway, DHCP range, DNS) has its own
/// Confirmed flag, stored separately, and changing the value in this class does not reset that
/// flag.
/// </summary>
public class CustomerNetworkItem
{
    /// <summary>
    /// Each new instance gets a fresh Guid. When deserialized, a stored Id in the JSON replaces it,
    /// so ids stay stable across saves.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = "Hauptnetz";

    public string NetworkCidr { get; set; } = "";
    public bool NetworkCidrConfirmed { get; set; }

    public string GatewayIpAddress { get; set; } = "";
    public bool GatewayConfirmed { get; set; }

    public bool DhcpEnabled { get; set; } = true;

    public string DhcpRangeStart { get; set; } = "";
    public string DhcpRangeEnd { get; set; } = "";
    public bool DhcpRangeConfirmed { get; set; }

    public string PrimaryDnsServer { get; set; } = "";
    public string SecondaryDnsServer { get; set; } = "";
    public bool DnsConfirmed { get; set; }

    public string VlanId { get; set; } = "";
    public bool ScanEnabled { get; set; } = true;

    /// <summary>
    /// Shows only Name when the CIDR is blank or whitespace; otherwise it appends the CIDR in
    /// parentheses after Name.
    /// </summary>
    [JsonIgnore]
    public string DisplayName =>
        string.IsNullOrWhiteSpace(NetworkCidr)
            ? Name
            : Name + " (" + NetworkCidr + ")";
}

/// <summary>
/// Failover settings for a site. The target device, target port and backup router are optional Guid
/// references, and null means none is chosen.
/// </summary>
public class InternetBackupSettingsItem
{
    public bool Enabled { get; set; }

    public InternetBackupModeItem Mode { get; set; }

    public string Provider { get; set; } = "";

    public string MobileStandard { get; set; } = "Auto (LTE/5G)";

    public bool AutomaticFailover { get; set; } = true;

    public Guid? TargetDeviceId { get; set; }

    public Guid? TargetPortId { get; set; }

    public string TargetDeviceType { get; set; } = "";

    public string UsbDeviceDescription { get; set; } = "";

    public Guid? BackupRouterId { get; set; }

    public string Notes { get; set; } = "";
}

/// <summary>
/// Assigns a network role to a device, or to one of its sub-items, inside a network. All references
/// are nullable Guids, and DeviceType is a free-text tag for the referenced device.
/// </summary>
public class NetworkRoleAssignmentItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public NetworkRoleItem Role { get; set; }

    public Guid? NetworkId { get; set; }

    public Guid? DeviceId { get; set; }

    public string DeviceType { get; set; } = "";

    public Guid? SubItemId { get; set; }

    public string IpAddress { get; set; } = "";

    /// <summary>
    /// Plain integer with no range enforced here; it defaults to 0.
    /// </summary>
    public int Priority { get; set; }

    public string Notes { get; set; } = "";
}

/// <summary>
/// Router record. PortCount and the Ports list are independent properties, and this class does not
/// keep their sizes in step.
/// </summary>
public class RouterItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid NetworkId { get; set; }

    public string Name { get; set; } = "Router";

    public string Manufacturer { get; set; } = "AVM";

    public string Model { get; set; } = "";

    public DateTime? PurchaseDate { get; set; }

    public string SerialNumber { get; set; } = "";

    public string FirmwareVersion { get; set; } = "";

    public string PhysicalLocation { get; set; } = "";

    public string ManagementUrl { get; set; } = "";

    public int WarrantyYears { get; set; } = 5;

    public bool MonitoringEnabled { get; set; } = true;

    public int PortCount { get; set; } = 4;

    /// <summary>
    /// Starts as an empty list so callers can add ports without a null check. Credentials,
    /// WirelessNetworks, InternetConnections and VpnConnections start the same way.
    /// </summary>
    public List<NetworkPortItem> Ports { get; set; } = new();

    public Guid? SwitchId { get; set; }

    public int? SwitchPortNumber { get; set; }

    public string MyFritzEmailAddress { get; set; } = "";

    public string MyFritzPassword { get; set; } = "";

    public bool IsRegisteredWithMyFritz { get; set; }

    public bool MyFritzEmailConfirmed { get; set; }

    public DateTime? MyFritzEmailConfirmedAt { get; set; }

    public string LanIpAddress { get; set; } = "";

    public string SubnetCidr { get; set; } = "";

    public bool DhcpEnabled { get; set; } = true;

    public string DhcpRangeStart { get; set; } = "";

    public string DhcpRangeEnd { get; set; } = "";

    public string PrimaryDnsServer { get; set; } = "";

    public string SecondaryDnsServer { get; set; } = "";

    public List<RouterCredentialItem> Credentials { get; set; } = new();

    public List<WirelessNetworkItem> WirelessNetworks { get; set; } = new();

    public List<InternetConnectionItem> InternetConnections { get; set; } = new();

    public List<VpnConnectionItem> VpnConnections { get; set; } = new();

    /// <summary>
    /// Every new router starts with its own maintenance object with a preset plan name;
    /// deserialized JSON that contains Maintenance replaces it.
    /// </summary>
    public DeviceMaintenanceItem Maintenance { get; set; } = new()
    {
        PlanName = "Routerwartung"
    };

    /// <summary>
    /// Joins Name and Model with an en dash, or shows only Name when Model is blank.
    /// </summary>
    [JsonIgnore]
    public string DisplayName =>
        string.IsNullOrWhiteSpace(Model)
            ? Name
            : Name + " – " + Model;
    /// <summary>
    /// The end date is the purchase date's calendar day plus WarrantyYears. It is null when no
    /// purchase date is set or when WarrantyYears is zero or negative.
    /// </summary>
    [JsonIgnore] public DateTime? WarrantyEndDate => PurchaseDate.HasValue && WarrantyYears > 0 ? PurchaseDate.Value.Date.AddYears(WarrantyYears) : null;
    /// <summary>
    /// Compares the end date with today in whole days. A negative difference reports expiry; 0 to
    /// 90 days reports the end date plus the remaining days, e.g. "(30 Tage)"; anything above 90
    /// reports only the date. With no end date it returns the not-yet-recorded text.
    /// </summary>
    [JsonIgnore] public string WarrantyStatusText => !WarrantyEndDate.HasValue ? "Garantie noch nicht vollständig erfasst" : (WarrantyEndDate.Value.Date - DateTime.Today).Days < 0 ? "Garantie abgelaufen am " + WarrantyEndDate.Value.ToString("dd.MM.yyyy") : (WarrantyEndDate.Value.Date - DateTime.Today).Days <= 90 ? "Garantie endet am " + WarrantyEndDate.Value.ToString("dd.MM.yyyy") + " (" + (WarrantyEndDate.Value.Date - DateTime.Today).Days + " Tage)" : "Garantie bis " + WarrantyEndDate.Value.ToString("dd.MM.yyyy");
}

/// <summary>
/// Login entry used by both routers and switches. It holds the password string itself, and masked
/// and status texts are derived from it for display.
/// </summary>
public class RouterCredentialItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public CredentialPurposeItem Purpose { get; set; }

    public string Name { get; set; } = "";

    public string UserName { get; set; } = "";

    public string AccountType { get; set; } = "";

    public CredentialVisibilityItem Visibility { get; set; }

    public string Password { get; set; } = "";

    public bool IsStandardCredential { get; set; }

    public bool IsConfirmedOnDevice { get; set; }

    public DateTime? ConfirmedOnDeviceAt { get; set; }

    public string Notes { get; set; } = "";

    public bool TwoFactorEnabled { get; set; }

    public string TwoFactorMethod { get; set; } = "E-Mail";

    public string TwoFactorTarget { get; set; } = "";

    public string TwoFactorPhone { get; set; } = "";

    public string TwoFactorEmail { get; set; } = "";

    public bool TwoFactorConfirmed { get; set; }

    public DateTime? TwoFactorConfirmedAt { get; set; }

    public bool TwoFactorPhoneConfirmed { get; set; }

    public DateTime? TwoFactorPhoneConfirmedAt { get; set; }

    public bool TwoFactorEmailConfirmed { get; set; }

    public DateTime? TwoFactorEmailConfirmedAt { get; set; }

    public bool TwoFactorAldeRenAppConfirmed { get; set; }

    public DateTime? TwoFactorAldeRenAppConfirmedAt { get; set; }

    public bool TwoFactorCustomerAppConfirmed { get; set; }

    public DateTime? TwoFactorCustomerAppConfirmedAt { get; set; }

    /// <summary>
    /// Shows one bullet per character up to a cap of 20. A 32-character password therefore shows 20
    /// bullets, and lengths above 20 are not revealed. Blank passwords show the not-present text.
    /// </summary>
    [JsonIgnore]
    public string MaskedPassword =>
        string.IsNullOrWhiteSpace(Password)
            ? "Nicht vorhanden"
            : new string('●', Math.Min(Password.Length, 20));

    /// <summary>
    /// Only the two named visibility values get their own label; every other value falls through to
    /// the third label.
    /// </summary>
    [JsonIgnore]
    public string VisibilityText =>
        Visibility == CredentialVisibilityItem.InternalEmergency
            ? "Intern / Notfall"
            : Visibility == CredentialVisibilityItem.CustomerVisible
                ? "Kundensichtbar"
                : "Nur AldeRen-IT";
    /// <summary>
    /// Requires both the flag and a timestamp, so a confirmed flag without ConfirmedOnDeviceAt
    /// still reads as not confirmed.
    /// </summary>
    [JsonIgnore]

    public string ConfirmationText =>
        !IsConfirmedOnDevice || !ConfirmedOnDeviceAt.HasValue
            ? "Noch nicht im Router bestätigt"
            : "Im Router bestätigt am " + ConfirmedOnDeviceAt.Value.ToString("dd.MM.yyyy HH:mm");

    /// <summary>
    /// Phone and e-mail count as soon as they are non-blank, confirmed or not, while the two app
    /// methods count only when their confirmed flag is set. TwoFactorConfirmationText uses the same
    /// conditions, so it shows its empty text exactly when this is false.
    /// </summary>
    [JsonIgnore]
    public bool HasAnyTwoFactorMethod =>
        !string.IsNullOrWhiteSpace(TwoFactorPhone)
        || !string.IsNullOrWhiteSpace(TwoFactorEmail)
        || TwoFactorAldeRenAppConfirmed
        || TwoFactorCustomerAppConfirmed;

    [JsonIgnore]
    public string TwoFactorConfirmationText
    {
        get
        {
            // Entries are added in a fixed order (phone, e-mail, then the two apps) and joined
            // with " · ". For example, an unconfirmed phone plus a confirmed e-mail gives "Telefon
            // offen · E-Mail bestätigt".
            var items = new List<string>();

            if (!string.IsNullOrWhiteSpace(TwoFactorPhone))
            {
                items.Add(TwoFactorPhoneConfirmed ? "Telefon bestätigt" : "Telefon offen");
            }

            if (!string.IsNullOrWhiteSpace(TwoFactorEmail))
            {
                items.Add(TwoFactorEmailConfirmed ? "E-Mail bestätigt" : "E-Mail offen");
            }

            if (TwoFactorAldeRenAppConfirmed)
            {
                items.Add("AldeRen-IT 2FAGuard");
            }

            if (TwoFactorCustomerAppConfirmed)
            {
                items.Add("Kunden-App");
            }

            return items.Count == 0
                ? "2FA nicht hinterlegt"
                : string.Join(" · ", items);
        }
    }
}

/// <summary>
/// Router port. The link fields below are JsonIgnore, so they are never saved with the port and
/// hold values only while in memory.
/// </summary>
public class NetworkPortItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public int PortNumber { get; set; }

    public string Name { get; set; } = "";

    public string Role { get; set; } = "LAN";

    public string Speed { get; set; } = "Auto";

    public string Notes { get; set; } = "";

    public bool IsConfirmed { get; set; }

    public DateTime? ConfirmedAt { get; set; }

    [JsonIgnore]
    public Guid? LinkedDeviceId { get; set; }

    [JsonIgnore]
    public Guid? LinkedPortId { get; set; }

    /// <summary>
    /// True whenever a linked device id is present, whatever LinkedPortId holds.
    /// </summary>
    [JsonIgnore]
    public bool IsManagedConnection => LinkedDeviceId.HasValue;

    [JsonIgnore]
    public string ConnectedDevice { get; set; } = "";

    [JsonIgnore]
    public string LinkedDeviceType { get; set; } = "";

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            // Builds e.g. "Port 3 – NAS (LAN)". Without a Name it becomes "Port 3 (LAN)", and a
            // blank Role drops the parentheses.
            var baseLabel = string.IsNullOrWhiteSpace(Name)
                ? $"Port {PortNumber}"
                : $"Port {PortNumber} – {Name}";

            return string.IsNullOrWhiteSpace(Role)
                ? baseLabel
                : baseLabel + " (" + Role + ")";
        }
    }
}

/// <summary>
/// Link between two device ports. Each end is given as a device id, a port id and a device type
/// tag, and the A and B ends carry the same kind of data.
/// </summary>
public class NetworkPortLinkItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid DeviceIdA { get; set; }
    public Guid PortIdA { get; set; }
    public Guid DeviceIdB { get; set; }
    public Guid PortIdB { get; set; }
    public string DeviceTypeA { get; set; } = "";
    public string DeviceTypeB { get; set; } = "";
    public DateTime? ConfirmedAt { get; set; }
    public string Notes { get; set; } = "";
}

/// <summary>
/// Switch record. The upstream fields describe its uplink to another switch by id and port numbers,
/// and all are nullable for a switch without an upstream.
/// </summary>
public class SwitchItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid NetworkId { get; set; }

    public string Name { get; set; } = "Switch";

    public string Manufacturer { get; set; } = "Ubiquiti";

    public string Model { get; set; } = "";

    public DateTime? PurchaseDate { get; set; }

    public string SerialNumber { get; set; } = "";

    public string MacAddress { get; set; } = "";

    public string FirmwareVersion { get; set; } = "";

    public string PhysicalLocation { get; set; } = "";

    public string ManagementIpAddress { get; set; } = "";

    public string ManagementUrl { get; set; } = "";

    public int WarrantyYears { get; set; } = 5;

    public int PortCount { get; set; } = 24;

    public bool MonitoringEnabled { get; set; } = true;

    public string MonitoringPriority { get; set; } = "Wichtig";

    public bool SupportsPoe { get; set; }

    public int PoeBudgetWatts { get; set; }

    public bool IsMainSwitch { get; set; }

    public bool IsUniFi { get; set; } = true;

    public string UniFiControllerUrl { get; set; } = "";

    public string UniFiSiteName { get; set; } = "Default";

    public string UniFiDeviceAlias { get; set; } = "";

    public string UniFiDeviceId { get; set; } = "";

    public bool UniFiAdopted { get; set; }

    public Guid? UpstreamSwitchId { get; set; }

    public int? UpstreamSwitchPortNumber { get; set; }

    public int? LocalUplinkPortNumber { get; set; }

    public List<RouterCredentialItem> Credentials { get; set; } = new();

    public string Notes { get; set; } = "";

    public List<SwitchPortItem> Ports { get; set; } = new();

    public DeviceMaintenanceItem Maintenance { get; set; } = new()
    {
        PlanName = "Switchwartung"
    };

    [JsonIgnore]
    public string DisplayName =>
        string.IsNullOrWhiteSpace(Model)
            ? Name
            : Name + " – " + Model;
    /// <summary>
    /// Same rule as the router: the purchase date's calendar day plus WarrantyYears, or null
    /// without a purchase date or with a non-positive year count.
    /// </summary>
    [JsonIgnore] public DateTime? WarrantyEndDate => PurchaseDate.HasValue && WarrantyYears > 0 ? PurchaseDate.Value.Date.AddYears(WarrantyYears) : null;
    /// <summary>
    /// Same day-based thresholds as the router text: below 0 reports expiry, 0 to 90 shows the
    /// remaining days, and above 90 shows only the end date.
    /// </summary>
    [JsonIgnore] public string WarrantyStatusText => !WarrantyEndDate.HasValue ? "Garantie noch nicht vollständig erfasst" : (WarrantyEndDate.Value.Date - DateTime.Today).Days < 0 ? "Garantie abgelaufen am " + WarrantyEndDate.Value.ToString("dd.MM.yyyy") : (WarrantyEndDate.Value.Date - DateTime.Today).Days <= 90 ? "Garantie endet am " + WarrantyEndDate.Value.ToString("dd.MM.yyyy") + " (" + (WarrantyEndDate.Value.Date - DateTime.Today).Days + " Tage)" : "Garantie bis " + WarrantyEndDate.Value.ToString("dd.MM.yyyy");
}

/// <summary>
/// Switch port. Unlike the router port, LinkedDeviceId, LinkedSubItemId and LinkedDeviceType are
/// serialized here, so the link survives a save.
/// </summary>
public class SwitchPortItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public int PortNumber { get; set; }

    public string Name { get; set; } = "";

    public string ConnectedDevice { get; set; } = "";

    public SwitchPortModeItem Mode { get; set; }

    public string NativeVlan { get; set; } = "";

    public string TaggedVlans { get; set; } = "";

    public string PoeMode { get; set; } = "Auto";

    public string PortProfile { get; set; } = "";

    public string Speed { get; set; } = "Auto";

    public string LagGroup { get; set; } = "";

    public bool IsUplink { get; set; }

    public string Notes { get; set; } = "";

    public bool IsConfirmed { get; set; }

    public DateTime? ConfirmedAt { get; set; }

    public Guid? LinkedDeviceId { get; set; }

    public Guid? LinkedSubItemId { get; set; }

    /// <summary>
    /// Derived only from LinkedDeviceId and not serialized itself, so it reflects whatever id was
    /// loaded.
    /// </summary>
    [JsonIgnore]
    public bool IsManagedConnection => LinkedDeviceId.HasValue;

    public string LinkedDeviceType { get; set; } = "";

    /// <summary>
    /// Uses the ConnectedDevice text rather than Name, e.g. "Port 5 – Drucker", or just "Port 5"
    /// when that text is blank.
    /// </summary>
    [JsonIgnore]
    public string DisplayName =>
        string.IsNullOrWhiteSpace(ConnectedDevice)
            ? $"Port {PortNumber}"
            : $"Port {PortNumber} – {ConnectedDevice}";
}
