/*
 * Shared data contracts for servers, NAS devices, default router, switch and firewall creation
 * requests, KeePass recovery admin views and a Lexware Office customer exchange, plus one routine
 * that repairs a site's internet-backup references. Most classes are property bags whose
 * initializers give defaults, so a newly constructed instance has non-null strings and lists. The
 * display and warranty values on ServerItem, NasItem and KeePassRecoveryAdminVersionItem are
 * computed on every read and marked JsonIgnore, so System.Text.Json neither writes nor reads them.
 * InternetBackupSynchronizer.NormalizeSite changes the site passed to it in place and returns
 * whether anything was cleared.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public class ServerItem
{
    /// <summary>
    /// Each construction draws a new Guid; when System.Text.Json deserializes a stored record, the
    /// setter overwrites it with the saved Id.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string RegisteredClientId { get; set; } = "";
    public Guid NetworkId { get; set; }
    public string Name { get; set; } = "Server";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string HostName { get; set; } = "";
    public string OperatingSystem { get; set; } = "Windows Server";
    public string OperatingSystemVersion { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string ManagementUrl { get; set; } = "";
    public string PhysicalLocation { get; set; } = "";
    public DateTime? PurchaseDate { get; set; }
    public int WarrantyYears { get; set; } = 5;
    public string ServerType { get; set; } = "Physischer Host";
    public bool IsVirtualMachine { get; set; }
    public string VirtualizationPlatform { get; set; } = "Keine";
    public string Hypervisor { get; set; } = "";
    public Guid? ParentHostId { get; set; }
    public int VirtualCpuCount { get; set; }
    public int MemoryGb { get; set; }
    public string Cpu { get; set; } = "";
    public bool MonitoringEnabled { get; set; } = true;
    public string MonitoringPriority { get; set; } = "Kritisch";
    public string Notes { get; set; } = "";
    /// <summary>
    /// The audit fields below are independent values; nothing in this class keeps the name lists
    /// consistent with LocalAccounts or with the status and level strings.
    /// </summary>
    public DateTime? LocalAccountAuditLastCheckedAt { get; set; }
    public List<RouterCredentialItem> Credentials { get; set; } = [];
    public List<LocalAccountSnapshotItem> LocalAccounts { get; set; } = [];
    public List<LocalAccountVerificationResultItem> LocalAccountVerificationResults { get; set; } = [];
    public List<string> ExpectedLocalUserNames { get; set; } = [];
    public List<string> UnknownLocalUserNames { get; set; } = [];
    public List<string> UnknownLocalAdministratorNames { get; set; } = [];
    public List<string> UnexpectedAdministratorNames { get; set; } = [];
    public List<string> MissingExpectedLocalUserNames { get; set; } = [];
    public string LocalAccountVerificationStatus { get; set; } = "";
    public string LocalAccountSecurityLevel { get; set; } = "Pending";
    public string LocalAccountSecurityMessage { get; set; } = "";
    public List<DeviceNetworkInterfaceItem> NetworkInterfaces { get; set; } = [];
    public ServerHardwareManagementItem HardwareManagement { get; set; } = new();
    public List<ServerRoleItem> Roles { get; set; } = [];
    public List<DeviceStorageItem> Storage { get; set; } = [];
    public List<DeviceBackupJobItem> BackupJobs { get; set; } = [];
    /// <summary>
    /// The object initializer turns on only the RDP and SMB checks; every other monitoring setting
    /// keeps DeviceMonitoringItem's own default.
    /// </summary>
    public DeviceMonitoringItem Monitoring { get; set; } = new() { CheckRdp = true, CheckSmb = true };
    public DeviceMaintenanceItem Maintenance { get; set; } = new() { PlanName = "Serverwartung" };

    /// <summary>
    /// HostName that is null, empty or whitespace yields just Name; otherwise Name "DC01" and
    /// HostName "dc01" give "DC01 – dc01".
    /// </summary>
    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(HostName) ? Name : $"{Name} – {HostName}";

    /// <summary>
    /// Only the date part of PurchaseDate is used, so the time of day never shifts the end date; a
    /// missing date or WarrantyYears of zero or less yields null.
    /// </summary>
    [JsonIgnore]
    public DateTime? WarrantyEndDate => PurchaseDate.HasValue && WarrantyYears > 0
        ? PurchaseDate.Value.Date.AddYears(WarrantyYears)
        : null;

    [JsonIgnore]
    public string WarrantyStatusText
    {
        get
        {
            if (!WarrantyEndDate.HasValue)
                return "Garantie noch nicht vollständig erfasst";

            // Both operands are midnight values (WarrantyEndDate is built from .Date and
            // DateTime.Today is the local date), so Days is an exact whole-day count.
            var daysLeft = (WarrantyEndDate.Value.Date - DateTime.Today).Days;

            // On the end day itself daysLeft is 0, which falls through to the 90-day branch and
            // shows "(0 Tage)".
            if (daysLeft < 0)
                return $"Garantie abgelaufen am {WarrantyEndDate:dd.MM.yyyy}";

            // The window is inclusive: 90 days left shows the countdown, 91 days shows the plain
            // "Garantie bis" text.
            if (daysLeft <= 90)
                return $"Garantie endet am {WarrantyEndDate:dd.MM.yyyy} ({daysLeft} Tage)";

            return $"Garantie bis {WarrantyEndDate:dd.MM.yyyy}";
        }
    }
}

public class NasShareItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; } = "Freigabe";
    public string Path { get; set; } = "";
    public string Purpose { get; set; } = "";
    public bool SmbEnabled { get; set; } = true;
    public bool CustomerVisible { get; set; } = true;
    public string Notes { get; set; } = "";

    /// <summary>
    /// IsConfirmed and ConfirmedAt are set independently; nothing here forces a timestamp when the
    /// flag is true.
    /// </summary>
    public bool IsConfirmed { get; set; }
    public DateTime? ConfirmedAt { get; set; }
}

/// <summary>
/// Index is kept as a string, and TemperatureC stays null when no temperature value is set.
/// </summary>
public class NasSnmpDiskItem
{
    public string Index { get; set; } = "";
    public string Model { get; set; } = "";
    public string Type { get; set; } = "";
    public string Status { get; set; } = "";
    public int? TemperatureC { get; set; }
}

/// <summary>
/// Inventory record for a NAS whose warranty and display logic matches ServerItem, but with a
/// three-year warranty default and Synology-oriented defaults.
/// </summary>
public class NasItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid NetworkId { get; set; }
    public string Name { get; set; } = "NAS";
    public string Manufacturer { get; set; } = "Synology";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string HostName { get; set; } = "";
    public string OperatingSystem { get; set; } = "DSM";
    public string OperatingSystemVersion { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string ManagementUrl { get; set; } = "";
    public string PhysicalLocation { get; set; } = "";
    public DateTime? PurchaseDate { get; set; }
    public int WarrantyYears { get; set; } = 3;
    public bool MonitoringEnabled { get; set; } = true;
    public string MonitoringPriority { get; set; } = "Wichtig";
    public int BayCount { get; set; }
    public bool IsSynology { get; set; } = true;
    public int DsmHttpsPort { get; set; } = 5001;
    public string QuickConnectId { get; set; } = "";
    public string SynologyAccountEmail { get; set; } = "";
    public bool IsMainNas { get; set; }
    public bool ActiveInsightEnabled { get; set; }
    public bool HyperBackupEnabled { get; set; }
    public bool SnapshotReplicationEnabled { get; set; }
    public string SnmpProtocol { get; set; } = "";
    public string SnmpSystemStatus { get; set; } = "";
    public string SnmpPowerStatus { get; set; } = "";
    public string SnmpSystemFanStatus { get; set; } = "";
    public string SnmpCpuFanStatus { get; set; } = "";
    /// <summary>
    /// The SNMP fields are plain stored readings; this class does no querying and never updates
    /// them.
    /// </summary>
    public DateTime? SnmpLastReadAt { get; set; }
    public int? SnmpSystemTemperatureC { get; set; }
    public string SnmpSystemObjectId { get; set; } = "";
    public string SnmpSystemDescription { get; set; } = "";
    public List<NasSnmpDiskItem> SnmpDisks { get; set; } = [];
    public string Notes { get; set; } = "";
    public List<RouterCredentialItem> Credentials { get; set; } = [];
    public List<DeviceNetworkInterfaceItem> NetworkInterfaces { get; set; } = [];
    public List<DeviceStorageItem> StoragePools { get; set; } = [];
    public List<NasShareItem> Shares { get; set; } = [];
    public List<DeviceBackupJobItem> BackupJobs { get; set; } = [];
    /// <summary>
    /// Only the HTTPS and SMB checks are switched on here; other monitoring settings keep their
    /// class defaults.
    /// </summary>
    public DeviceMonitoringItem Monitoring { get; set; } = new() { CheckHttps = true, CheckSmb = true };
    public DeviceMaintenanceItem Maintenance { get; set; } = new() { PlanName = "NAS-Wartung" };

    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(HostName) ? Name : $"{Name} – {HostName}";

    [JsonIgnore]
    public DateTime? WarrantyEndDate => PurchaseDate.HasValue && WarrantyYears > 0
        ? PurchaseDate.Value.Date.AddYears(WarrantyYears)
        : null;

    /// <summary>
    /// Same rules as ServerItem.WarrantyStatusText: null end date, negative days, an inclusive 0 to
    /// 90 day countdown, then the plain end date.
    /// </summary>
    [JsonIgnore]
    public string WarrantyStatusText
    {
        get
        {
            if (!WarrantyEndDate.HasValue) return "Garantie noch nicht vollständig erfasst";
            var daysLeft = (WarrantyEndDate.Value.Date - DateTime.Today).Days;
            if (daysLeft < 0) return $"Garantie abgelaufen am {WarrantyEndDate:dd.MM.yyyy}";
            if (daysLeft <= 90) return $"Garantie endet am {WarrantyEndDate:dd.MM.yyyy} ({daysLeft} Tage)";
            return $"Garantie bis {WarrantyEndDate:dd.MM.yyyy}";
        }
    }
}

public class CreateDefaultRouterRequest
{
    public Guid SiteId { get; set; }
    public Guid NetworkId { get; set; }
    public string Name { get; set; } = "Router";
    public string Manufacturer { get; set; } = "AVM";
    public string Model { get; set; } = "";
}

public class CreateDefaultSwitchRequest
{
    public Guid SiteId { get; set; }
    public Guid NetworkId { get; set; }
    public string Name { get; set; } = "Switch";
    public string Manufacturer { get; set; } = "Ubiquiti";
    public string Model { get; set; } = "";
    public int PortCount { get; set; } = 24;
    public bool IsUniFi { get; set; } = true;
}

/// <summary>
/// Unlike the router and switch requests, this request has no Manufacturer property.
/// </summary>
public class CreateDefaultFirewallRequest
{
    public Guid SiteId { get; set; }
    public Guid NetworkId { get; set; }
    public string Name { get; set; } = "OPNsense";
    public string Model { get; set; } = "";
}

public static class InternetBackupSynchronizer
{
    /// <summary>
    /// Checks are applied in sequence, and later steps see what earlier ones cleared; for example,
    /// a target device removed in the first step leaves TargetDeviceId null, so the last step can
    /// no longer match it against BackupRouterId.
    /// </summary>
    public static bool NormalizeSite(CustomerSiteItem site)
    {
        // Null collections are replaced first so the Any, All and FirstOrDefault calls below
        // cannot throw on a missing list.
        site.InternetBackup ??= new InternetBackupSettingsItem();
        site.Routers ??= [];
        site.Firewalls ??= [];
        var changed = false;
        var backup = site.InternetBackup;

        if (backup.TargetDeviceId.HasValue)
        {
            // TargetDeviceType decides which list is searched; any other value, including an empty
            // string, makes exists false, so the target is cleared.
            var exists = backup.TargetDeviceType.Equals("Router", StringComparison.OrdinalIgnoreCase)
                ? site.Routers.Any(x => x.Id == backup.TargetDeviceId.Value)
                : backup.TargetDeviceType.Equals("Firewall", StringComparison.OrdinalIgnoreCase)
                    && site.Firewalls.Any(x => x.Id == backup.TargetDeviceId.Value);
            if (!exists)
            {
                // The port is cleared together with the device because the port is only looked up
                // on that device.
                backup.TargetDeviceType = "";
                backup.TargetDeviceId = null;
                backup.TargetPortId = null;
                changed = true;
            }
        }

        if (backup.TargetPortId.HasValue && backup.TargetDeviceId.HasValue)
        {
            // The "?. … == true" pattern turns a missing device (null) into false, so the port is
            // dropped both when the device or the port cannot be found.
            var portExists = backup.TargetDeviceType.Equals("Router", StringComparison.OrdinalIgnoreCase)
                ? site.Routers.FirstOrDefault(x => x.Id == backup.TargetDeviceId.Value)?.Ports.Any(x => x.Id == backup.TargetPortId.Value) == true
                : backup.TargetDeviceType.Equals("Firewall", StringComparison.OrdinalIgnoreCase)
                    && site.Firewalls.FirstOrDefault(x => x.Id == backup.TargetDeviceId.Value)?.Ports.Any(x => x.Id == backup.TargetPortId.Value) == true;
            if (!portExists)
            {
                backup.TargetPortId = null;
                changed = true;
            }
        }

        // All returns true on an empty list, so a backup router id on a site without routers is
        // always cleared.
        if (backup.BackupRouterId.HasValue && site.Routers.All(x => x.Id != backup.BackupRouterId.Value))
        {
            backup.BackupRouterId = null;
            changed = true;
        }

        // In UsbMobile mode neither a target port nor a separate backup router is kept, even when
        // both refer to existing devices.
        if (backup.Mode == InternetBackupModeItem.UsbMobile && (backup.TargetPortId.HasValue || backup.BackupRouterId.HasValue))
        {
            backup.TargetPortId = null;
            backup.BackupRouterId = null;
            changed = true;
        }

        // A router selected as the target device cannot also be the backup router; with both ids
        // equal and type "Router", only BackupRouterId is cleared and the target stays.
        if (backup.BackupRouterId.HasValue && backup.TargetDeviceId == backup.BackupRouterId
            && backup.TargetDeviceType.Equals("Router", StringComparison.OrdinalIgnoreCase))
        {
            backup.BackupRouterId = null;
            changed = true;
        }

        // True when at least one field was cleared or a reference was reset in the steps above;
        // the null-collection replacements at the top do not count.
        return changed;
    }
}

public class KeePassRecoveryDownloadResult
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public string FileName { get; set; } = "";
    /// <summary>
    /// Data starts as an empty array, never null, so callers can check Length without a null test.
    /// </summary>
    public byte[] Data { get; set; } = [];
}

public class KeePassRecoveryAdminOverview
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public string EmployeeName { get; set; } = "";
    public string RecoveryId { get; set; } = "";
    public DateTime? LastGoodRecoveryAt { get; set; }
    /// <summary>
    /// Versions starts empty; the list holds one entry per stored recovery version.
    /// </summary>
    public List<KeePassRecoveryAdminVersionItem> Versions { get; set; } = [];
}

public class KeePassRecoveryAdminVersionItem
{
    public string VersionKey { get; set; } = "";
    public DateTime StoredAt { get; set; }
    public DateTime? LastSeenAt { get; set; }
    public long DatabaseSizeBytes { get; set; }
    public DateTime? DatabaseLastWriteAt { get; set; }
    public string DatabaseSha256 { get; set; } = "";
    public bool IsGoodRecovery { get; set; }
    public bool Quarantined { get; set; }
    public bool RecoveryCheckSucceeded { get; set; }
    public string RecoveryCheckMessage { get; set; } = "";
    public string KeePassXcVersion { get; set; } = "";
    public bool NetworkArchiveSucceeded { get; set; }
    public string NetworkArchivePath { get; set; } = "";
    public string NetworkArchiveMessage { get; set; } = "";
    public string EncryptionMode { get; set; } = "";

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            // IsGoodRecovery wins over Quarantined; a version that is neither is shown as
            // "Hinweis".
            var status = IsGoodRecovery ? "OK" : Quarantined ? "QUARANTÄNE" : "Hinweis";
            // Units step at 1024: 512 gives "512 B", 1536 gives "1.5 KB" and 1048576 gives "1.0
            // MB"; the decimal separator follows the current culture.
            var size = DatabaseSizeBytes < 1024
                ? $"{DatabaseSizeBytes} B"
                : DatabaseSizeBytes < 1024L * 1024
                ? $"{DatabaseSizeBytes / 1024.0:0.0} KB"
                : $"{(DatabaseSizeBytes / 1024.0 / 1024.0):0.0} MB";
            // The " · " separator is added only when EncryptionMode has content, so no trailing
            // separator appears otherwise.
            var encryption = string.IsNullOrWhiteSpace(EncryptionMode) ? "" : $" · {EncryptionMode}";
            // StoredAt is formatted as stored, with no time-zone conversion.
            return $"{StoredAt:dd.MM.yyyy HH:mm} · {status} · {size}{encryption}";
        }
    }
}

public sealed class LexwareConnectionSaveRequest
{
    public string ApiKey { get; set; } = "";
    public bool ClearApiKey { get; set; }
    /// <summary>
    /// The expiry is carried as a string, not a DateTime, so its format is not checked by this
    /// contract.
    /// </summary>
    public string KeyExpiresOn { get; set; } = "";
    public bool UpdateExpiryOnly { get; set; }
}

/// <summary>
/// Inherits whatever ApiResult carries; the import and export timestamps here are strings, not
/// DateTime values.
/// </summary>
public sealed class LexwareOfficeStatusResponse : ApiResult
{
    public bool KeyConfigured { get; set; }
    public string KeyExpiresOn { get; set; } = "";
    public bool InitialImportCompleted { get; set; }
    public bool AutomaticSyncEnabled { get; set; }
    public string LastImportUtc { get; set; } = "";
    public string LastExportUtc { get; set; } = "";
    public int LinkedCustomers { get; set; }
    public int PendingCustomers { get; set; }
    public string LastError { get; set; } = "";
}

public sealed class LexwareImportPreviewRow
{
    public Guid? ConnectCustomerId { get; set; }
    public string LexwareContactId { get; set; } = "";
    public string LexwareCustomerNumber { get; set; } = "";
    public string Name { get; set; } = "";
    public string Email { get; set; } = "";
    public string Status { get; set; } = "";
    public string Explanation { get; set; } = "";
}

/// <summary>
/// The four counts are separate properties and are not derived from Rows.
/// </summary>
public sealed class LexwareImportPreviewResponse : ApiResult
{
    public List<LexwareImportPreviewRow> Rows { get; set; } = [];
    public int NewCount { get; set; }
    public int LinkCount { get; set; }
    public int ConflictCount { get; set; }
    public int ExistingCount { get; set; }
    public string PreviewToken { get; set; } = "";
}

public sealed class LexwareImportConfirmRequest
{
    /// <summary>
    /// PreviewToken has the same name and type as the token returned in
    /// LexwareImportPreviewResponse.
    /// </summary>
    public bool SkipConflicts { get; set; }
    public string PreviewToken { get; set; } = "";
}

public sealed class LexwareImportResult : ApiResult
{
    public int Created { get; set; }
    public int Linked { get; set; }
    public int Skipped { get; set; }
    public int Errors { get; set; }
}

/// <summary>
/// Problems is a free-text list separate from the Errors count; nothing here ties their sizes
/// together.
/// </summary>
public sealed class LexwareExportResult : ApiResult
{
    public int Created { get; set; }
    public int Updated { get; set; }
    public int Skipped { get; set; }
    public int Errors { get; set; }
    public List<string> Problems { get; set; } = [];
}
