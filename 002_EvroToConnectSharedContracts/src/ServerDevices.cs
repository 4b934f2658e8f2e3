/*
 * Defines the server-side records for storage volumes, backup jobs, maintenance plans, monitoring
 * switches, server roles, network interfaces and hardware management access. DeviceMaintenanceItem
 * is also used by FirewallItem, which presets its plan name. Only DeviceStorageItem computes a
 * display name, and the other types hold plain stored values with defaults.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public class DeviceStorageItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = "Datenträger";

    public string RaidType { get; set; } = string.Empty;

    /// <summary>
    /// Capacity and free space are decimals in GB, and nothing checks that free space stays at or
    /// below capacity.
    /// </summary>
    public decimal CapacityGb { get; set; }

    public decimal FreeGb { get; set; }

    public int DiskCount { get; set; }

    public string FileSystem { get; set; } = string.Empty;

    public string HealthStatus { get; set; } = "OK";

    public string Notes { get; set; } = string.Empty;

    [JsonIgnore]
    public string DisplayName =>
        string.IsNullOrWhiteSpace(RaidType)
            ? Name
            : $"{Name} – {RaidType}";
}

public class DeviceBackupJobItem
{
    // Quelle oder Ziel dürfen bei einem noch nicht vollständig
    // erfassten Backup leer sein.
    public DateTime? LastRunAt { get; set; }

    /// <summary>
    /// Null means no run has been recorded, which is distinct from a failed run (false).
    /// </summary>
    public bool? LastRunSuccessful { get; set; }

    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = "Backup";

    public string Product { get; set; } = string.Empty;

    public string Source { get; set; } = string.Empty;

    public string Target { get; set; } = string.Empty;

    public string Schedule { get; set; } = "Täglich";

    public string Notes { get; set; } = string.Empty;
}

public class DeviceMaintenanceItem
{
    /// <summary>
    /// Maintenance is off by default, and both intervals are free-text strings rather than
    /// schedules.
    /// </summary>
    public bool Enabled { get; set; }

    public string PlanName { get; set; } = string.Empty;

    public string RemoteInterval { get; set; } =
        "Quartalsweise";

    public string OnSiteInterval { get; set; } =
        "Jährlich";

    public DateTime? LastRemoteMaintenanceAt { get; set; }

    public DateTime? LastOnSiteMaintenanceAt { get; set; }

    public string Notes { get; set; } = string.Empty;

    public List<ManualMaintenanceHistoryItem>
        History { get; set; } = new();
}

public class DeviceMonitoringItem
{
    public bool CheckPing { get; set; } = true;

    /// <summary>
    /// Only ping, storage and RAID checks are on by default; HTTPS, RDP and SMB start off.
    /// </summary>
    public bool CheckHttps { get; set; }

    public bool CheckRdp { get; set; }

    public bool CheckSmb { get; set; }

    public bool CheckStorage { get; set; } = true;

    public bool CheckRaid { get; set; } = true;

    public int CheckIntervalSeconds { get; set; } = 60;

    public bool EmailOnFailure { get; set; } = true;

    public bool EmailOnRecovery { get; set; } = true;

    public string Notes { get; set; } = string.Empty;
}

public class ServerRoleItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = "Serverrolle";

    public string Type { get; set; } = "Sonstiges";

    public string ServiceOrPort { get; set; } = string.Empty;

    public string Purpose { get; set; } = string.Empty;

    public bool IsConfirmed { get; set; }

    public DateTime? ConfirmedAt { get; set; }
}

public class DeviceNetworkInterfaceItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// This is an optional link to a registered adapter, and null means none.
    /// </summary>
    public Guid? RegisteredClientAdapterId { get; set; }

    public string AgentInterfaceId { get; set; } = string.Empty;

    /// <summary>
    /// The agent-related fields and IsPresent are set independently, and IsPresent starts true even
    /// for entries entered by hand.
    /// </summary>
    public bool IsAgentManaged { get; set; }

    public bool IsPresent { get; set; } = true;

    public DateTime? AgentLastSeenAt { get; set; }

    public string Name { get; set; } = "LAN 1";

    public string IpAddress { get; set; } = string.Empty;

    public string NetworkCidr { get; set; } = string.Empty;

    public string MacAddress { get; set; } = string.Empty;

    public string Purpose { get; set; } = "LAN";

    public string ConnectionType { get; set; } = "Switch";

    public string LinkSpeed { get; set; } = string.Empty;

    public string Vlan { get; set; } = string.Empty;

    public string BondGroup { get; set; } = string.Empty;

    public string BondMode { get; set; } = string.Empty;

    public string PeerDevice { get; set; } = string.Empty;

    /// <summary>
    /// The free-text SwitchPort coexists with SwitchId and SwitchPortNumber, and nothing keeps them
    /// consistent.
    /// </summary>
    public string SwitchPort { get; set; } = string.Empty;

    public Guid? SwitchId { get; set; }

    public int? SwitchPortNumber { get; set; }

    /// <summary>
    /// Nothing here stops several interfaces of one device from being marked primary.
    /// </summary>
    public bool IsPrimary { get; set; }

    public bool IsConfirmed { get; set; }

    public DateTime? ConfirmedAt { get; set; }
}

public class ServerHardwareManagementItem
{
    public string Type { get; set; } = "Kein";

    public string IpAddress { get; set; } = string.Empty;

    public string ManagementUrl { get; set; } = string.Empty;

    public string FirmwareVersion { get; set; } = string.Empty;

    /// <summary>
    /// Each instance gets its own credential object with a preset name and Internal visibility; a
    /// Credential read from JSON replaces it.
    /// </summary>
    public RouterCredentialItem Credential { get; set; } = new()
    {
        Name = "Hardware-Management",
        Visibility = CredentialVisibilityItem.Internal
    };

    public bool IsConfirmed { get; set; }

    public DateTime? ConfirmedAt { get; set; }
}
