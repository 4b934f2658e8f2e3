/*
 * Defines the serializable records for a firewall device and its configuration, plus a printer
 * supply record. Defaults are set on every property so that a new instance is usable at once.
 * Every list and nested settings object on FirewallItem starts as an empty instance rather than
 * null. Properties marked JsonIgnore are computed from stored fields for display and never go
 * through JSON. FirewallItem gathers interfaces, VLANs, rules, NAT rules, aliases, VPN
 * connections, ports, credentials and backup, monitoring and maintenance settings, and it derives
 * its warranty end date and status text from PurchaseDate and WarrantyYears.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public class PrinterSupplyItem
{
    /// <summary>
    /// A fresh Guid is made on construction, and a stored Id in JSON overwrites it, so a record
    /// saved without an Id gets a different random one on each load.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();

    public bool IdentityAutomaticallyDetected { get; set; } = false;

    /// <summary>
    /// Null means no level is known; when set, DisplayName appends it as a percentage, and no 0–100
    /// range is enforced.
    /// </summary>
    public int? CurrentLevelPercent { get; set; }

    public DateTime? LastLevelCheckAt { get; set; }

    public string Category { get; set; } = "Toner";

    public string Color { get; set; } = "Schwarz";

    public string Name { get; set; } = string.Empty;

    public string ArticleNumber { get; set; } = string.Empty;

    public string AlternativeArticleNumber { get; set; } = string.Empty;

    public bool IsOrderable { get; set; } = true;

    public string Notes { get; set; } = string.Empty;

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            // An empty or whitespace-only Name falls back to Category, so Name "" with Category
            // "Toner" starts as "Toner".
            var productName = string.IsNullOrWhiteSpace(Name)
                ? Category
                : Name;

            // Color is appended unless it is blank or one of the two "none" words, compared
            // case-insensitively, so "keine" also suppresses it.
            if (
                !string.IsNullOrWhiteSpace(Color) &&
                !Color.Equals(
                    "Keine",
                    StringComparison.OrdinalIgnoreCase) &&
                !Color.Equals(
                    "Ohne",
                    StringComparison.OrdinalIgnoreCase))
            {
                productName += $" – {Color}";
            }

            // The article number is added in parentheses only when it is non-blank.
            var articleSuffix = string.IsNullOrWhiteSpace(
                    ArticleNumber)
                ? string.Empty
                : $" ({ArticleNumber})";

            var displayName = productName + articleSuffix;

            // Example: Name "", Category "Toner", Color "Schwarz", ArticleNumber "X1" and level 40
            // give "Toner – Schwarz (X1) · 40%".
            return CurrentLevelPercent.HasValue
                ? $"{displayName} · {CurrentLevelPercent}%"
                : displayName;
        }
    }
}

public class FirewallItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// There is no initializer, so this is Guid.Empty until a caller assigns the owning network.
    /// </summary>
    public Guid NetworkId { get; set; }

    public string Name { get; set; } = "OPNsense";

    public string Manufacturer { get; set; } = "OPNsense";

    public string Model { get; set; } = string.Empty;

    public string SerialNumber { get; set; } = string.Empty;

    public string FirmwareVersion { get; set; } = string.Empty;

    public FirewallHardwareTypeItem HardwareType { get; set; } =
        FirewallHardwareTypeItem.MiniPc;

    public DateTime? PurchaseDate { get; set; }

    public string PhysicalLocation { get; set; } = string.Empty;

    public string ManagementUrl { get; set; } = string.Empty;

    // Deutschland: Verbraucherrecht mindestens 2 Jahre,
    // viele Hersteller bieten bis zu 5 Jahre an.
    public int WarrantyYears { get; set; } = 5;

    public bool MonitoringEnabled { get; set; } = true;

    /// <summary>
    /// The priority is free text and not an enum, so any value passes.
    /// </summary>
    public string MonitoringPriority { get; set; } = "Kritisch";

    /// <summary>
    /// Both are nullable and set independently; nothing here requires them to be set together.
    /// </summary>
    public Guid? SwitchId { get; set; }

    public int? SwitchPortNumber { get; set; }

    /// <summary>
    /// PortCount is stored apart from Ports, and nothing keeps Ports.Count in step with it.
    /// </summary>
    public int PortCount { get; set; } = 4;

    public List<NetworkPortItem> Ports { get; set; } = new();

    public List<RouterCredentialItem> Credentials { get; set; } = new();

    public List<FirewallInterfaceItem> Interfaces { get; set; } = new();

    public List<FirewallVlanItem> Vlans { get; set; } = new();

    public List<FirewallRuleItem> Rules { get; set; } = new();

    public List<FirewallNatRuleItem> NatRules { get; set; } = new();

    public List<FirewallAliasItem> Aliases { get; set; } = new();

    public List<VpnConnectionItem> VpnConnections { get; set; } = new();

    public FirewallBackupSettingsItem Backup { get; set; } = new();

    public FirewallMonitoringSettingsItem Monitoring { get; set; } = new();

    /// <summary>
    /// Each firewall gets its own maintenance object with a preset plan name, whereas a plain
    /// DeviceMaintenanceItem starts with an empty name.
    /// </summary>
    public DeviceMaintenanceItem Maintenance { get; set; } = new()
    {
        PlanName = "Firewallwartung"
    };

    [JsonIgnore]
    public string DisplayName =>
        string.IsNullOrWhiteSpace(Model)
            ? Name
            : $"{Name} – {Model}";

    [JsonIgnore]
    public DateTime? WarrantyEndDate =>
        PurchaseDate.HasValue && WarrantyYears > 0
            ? PurchaseDate.Value.Date.AddYears(WarrantyYears)
            : null;

    [JsonIgnore]
    public string WarrantyStatusText
    {
        get
        {
            // A null end date means the purchase date or the years are missing, so the text
            // reports incomplete data instead of a date.
            if (!WarrantyEndDate.HasValue)
            {
                return "Garantie noch nicht vollständig erfasst";
            }

            // Both sides are dates on the local clock, so on the end day itself the count is 0.
            var remainingDays =
                (WarrantyEndDate.Value.Date - DateTime.Today).Days;

            // Only a negative count counts as expired; day 0 still falls into the next branch.
            if (remainingDays < 0)
            {
                return $"Garantie abgelaufen am {WarrantyEndDate:dd.MM.yyyy}";
            }

            // From 0 to 90 days inclusive, the count is shown, so 30 days left gives "… (30
            // Tage)"; beyond 90 days only the date appears, formatted dd.MM.yyyy.
            if (remainingDays <= 90)
            {
                return $"Garantie endet am {WarrantyEndDate:dd.MM.yyyy} ({remainingDays} Tage)";
            }

            return $"Garantie bis {WarrantyEndDate:dd.MM.yyyy}";
        }
    }
}

public class FirewallInterfaceItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = "LAN";

    public string Role { get; set; } = "LAN";

    public string DeviceName { get; set; } = string.Empty;

    public string IpAddress { get; set; } = string.Empty;

    public string NetworkCidr { get; set; } = string.Empty;

    public string Gateway { get; set; } = string.Empty;

    /// <summary>
    /// VlanId is a string here, unlike the int VlanId on FirewallVlanItem.
    /// </summary>
    public string VlanId { get; set; } = string.Empty;

    public bool IsManagementInterface { get; set; }

    /// <summary>
    /// IsConfirmed and ConfirmedAt are independent, and nothing stamps the time when the flag is
    /// set.
    /// </summary>
    public bool IsConfirmed { get; set; }

    public DateTime? ConfirmedAt { get; set; }

    public string Notes { get; set; } = string.Empty;

    [JsonIgnore]
    public string DisplayName =>
        string.IsNullOrWhiteSpace(IpAddress)
            ? Name
            : $"{Name} – {IpAddress}";
}

public class FirewallVlanItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// A value of zero or less is treated as untagged by DisplayName.
    /// </summary>
    public int VlanId { get; set; }

    public string Name { get; set; } = "VLAN";

    public string NetworkCidr { get; set; } = string.Empty;

    public string GatewayIpAddress { get; set; } = string.Empty;

    public string DhcpRangeStart { get; set; } = string.Empty;

    public string DhcpRangeEnd { get; set; } = string.Empty;

    public bool DhcpEnabled { get; set; }

    public string Purpose { get; set; } = string.Empty;

    public bool IsConfirmed { get; set; }

    public DateTime? ConfirmedAt { get; set; }

    [JsonIgnore]
    public string DisplayName =>
        VlanId <= 0
            ? Name
            : $"VLAN {VlanId} – {Name}";
}

public class FirewallRuleItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = "Firewallregel";

    public string Interface { get; set; } = "LAN";

    public string Action { get; set; } = "Pass";

    public string Protocol { get; set; } = "TCP/UDP";

    public string Source { get; set; } = string.Empty;

    public string Destination { get; set; } = string.Empty;

    /// <summary>
    /// Ports are kept as strings, so no numeric check applies here.
    /// </summary>
    public string DestinationPort { get; set; } = string.Empty;

    public string Purpose { get; set; } = string.Empty;

    public bool IsImportant { get; set; } = true;

    public bool IsConfirmed { get; set; }

    public DateTime? ConfirmedAt { get; set; }

    [JsonIgnore]
    public string DisplayName =>
        string.IsNullOrWhiteSpace(Purpose)
            ? Name
            : $"{Name} – {Purpose}";
}

public class FirewallNatRuleItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = "Portfreigabe";

    public string Interface { get; set; } = "WAN";

    public string Protocol { get; set; } = "TCP";

    /// <summary>
    /// ExternalPort is a string too, and DisplayName appends it when it is non-blank.
    /// </summary>
    public string ExternalPort { get; set; } = string.Empty;

    public string TargetIpAddress { get; set; } = string.Empty;

    public string TargetPort { get; set; } = string.Empty;

    public string SourceRestriction { get; set; } = string.Empty;

    public string Purpose { get; set; } = string.Empty;

    public bool IsConfirmed { get; set; }

    public DateTime? ConfirmedAt { get; set; }

    [JsonIgnore]
    public string DisplayName =>
        string.IsNullOrWhiteSpace(ExternalPort)
            ? Name
            : $"{Name} – {ExternalPort}";
}

public class FirewallAliasItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = "Alias";

    public string Type { get; set; } = "Host(s)";

    /// <summary>
    /// All values sit in one string, and any separator convention is left to callers.
    /// </summary>
    public string Values { get; set; } = string.Empty;

    public string Notes { get; set; } = string.Empty;

    public bool IsConfirmed { get; set; }

    public DateTime? ConfirmedAt { get; set; }

    [JsonIgnore]
    public string DisplayName => Name;
}

public class FirewallBackupSettingsItem
{
    /// <summary>
    /// Backup is off by default even though Method, Port and Schedule already carry defaults.
    /// </summary>
    public bool Enabled { get; set; }

    public string Method { get; set; } = "SFTP";

    public string Host { get; set; } = string.Empty;

    public int Port { get; set; } = 22;

    public string UserName { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;

    public string TargetPath { get; set; } = string.Empty;

    // Bewährte Empfehlung für Firewalls:
    // täglich automatisch sichern, vor Updates zusätzlich manuell.
    public string Schedule { get; set; } = "Täglich";

    public DateTime? LastBackupAt { get; set; }

    /// <summary>
    /// Null means no result is recorded, which is distinct from a recorded failure (false).
    /// </summary>
    public bool? LastBackupSuccessful { get; set; }

    public string LastBackupFirmwareVersion { get; set; } = string.Empty;

    public string Notes { get; set; } = string.Empty;
}

public class FirewallMonitoringSettingsItem
{
    public bool CheckPing { get; set; } = true;

    public bool CheckHttps { get; set; } = true;

    public bool CheckWireGuard { get; set; } = true;

    /// <summary>
    /// The interval is in seconds, and no lower bound is enforced.
    /// </summary>
    public int CheckIntervalSeconds { get; set; } = 60;

    public bool EmailOnFailure { get; set; } = true;

    public bool EmailOnRecovery { get; set; } = true;

    public string Notes { get; set; } = string.Empty;
}
