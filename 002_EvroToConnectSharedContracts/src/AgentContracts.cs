/*
 * Defines the data contracts that a client agent and the server share. ClientAgentSyncRequest is
 * the agent's sync payload, and each of its optional sections follows its own Include flag. The
 * snapshot, request and display item types fill those sections or back the administration screens.
 * ClientHealthEvaluator reads a registered client's stored sync data and threshold settings,
 * collects critical issues and warnings, and derives a single health level from them.
 * ClientNetworkAdapterFilter marks virtual and system adapters as noise, and GDataBillingModes
 * maps free-text billing modes onto three constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Sync payload identified by ClientId and Token. Each optional block is a bool Include flag
/// followed by the fields for that block. On a new instance every list starts empty and every
/// nested object is created, except Hardware, which stays null until set.
/// </summary>
public class ClientAgentSyncRequest
{
    public string ClientId { get; set; } = "";
    public string Token { get; set; } = "";
    public string ComputerName { get; set; } = "";
    public string MachineName { get; set; } = "";
    public string WindowsUser { get; set; } = "";
    public string ClientVersion { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public bool RemoteSupportInstalled { get; set; }
    public string RemoteSupportVersion { get; set; } = "";
    public bool IncludeGDataStatus { get; set; }
    public bool GDataDetected { get; set; }
    public string GDataProductName { get; set; } = "";
    public string GDataVersion { get; set; } = "";
    public string GDataDetectionSource { get; set; } = "";
    public bool IncludeBackupStatus { get; set; }
    public List<ClientBackupStatusItem> BackupStatuses { get; set; } = new();
    public bool IncludeInventory { get; set; }
    /// <summary>
    /// Hardware is the only section object that can be null, so readers must check it, unlike
    /// HealthStatus, TiCheckStatus or KeePassStatus.
    /// </summary>
    public ClientHardwareSnapshot? Hardware { get; set; }
    public List<ClientNetworkAdapterSnapshot> NetworkAdapters { get; set; } = new();
    public List<ClientDriveSnapshot> Drives { get; set; } = new();
    public bool IncludePrinterInventory { get; set; }
    public List<ClientPrinterSnapshot> Printers { get; set; } = new();
    public string DefaultPrinterName { get; set; } = "";
    public bool IncludeHealthStatus { get; set; }
    public ClientHealthSnapshot HealthStatus { get; set; } = new();
    public bool IncludeTiCheckStatus { get; set; }
    public TiLocalCheckResult TiCheckStatus { get; set; } = new();
    public bool IncludeManagedSoftwareStatus { get; set; }
    public List<ClientManagedSoftwareSnapshot> ManagedSoftware { get; set; } = new();
    public bool IncludeDiskHealthStatus { get; set; }
    public bool CrystalDiskInfoDetected { get; set; }
    public string CrystalDiskInfoVersion { get; set; } = "";
    public bool DiskHealthCollectionSucceeded { get; set; }
    public string DiskHealthCollectionError { get; set; } = "";
    public List<ClientDiskHealthSnapshot> DiskHealthDrives { get; set; } = new();
    /// <summary>
    /// Under this flag the agent reports three booleans, exists, administrator and password valid,
    /// for each of the GalnoTec and AnBackup accounts.
    /// </summary>
    public bool IncludeLocalAdminAccountStatus { get; set; }
    public bool GalnoTecAccountExists { get; set; }
    public bool GalnoTecIsAdministrator { get; set; }
    public bool GalnoTecPasswordValid { get; set; }
    public bool AnBackupAccountExists { get; set; }
    public bool AnBackupIsAdministrator { get; set; }
    public bool AnBackupPasswordValid { get; set; }
    public bool IncludeLocalAccountInventory { get; set; }
    public List<LocalAccountSnapshotItem> LocalAccounts { get; set; } = new();
    /// <summary>
    /// Per-account verification outcomes. These sit next to the flat GalnoTec and AnBackup flags
    /// above and carry an Error text and a check time.
    /// </summary>
    public List<LocalAccountVerificationResultItem> LocalAccountVerificationResults { get; set; } = new();
    public bool IncludeKeePassStatus { get; set; }
    public KeePassAgentStatusItem KeePassStatus { get; set; } = new();
    public string ProvisioningPublicKey { get; set; } = "";
}

/// <summary>
/// The three billing mode strings. Normalize always returns one of these exact constants, so
/// callers can compare its result with ordinal equality.
/// </summary>
public static class GDataBillingModes
{
    public const string Auto = "Auto";
    public const string Include = "Include";
    public const string Exclude = "Exclude";

    /// <summary>
    /// Trims the input and compares it case-insensitively. Null, empty, whitespace and any
    /// unrecognised text all fall back to Auto. For example, " include " becomes "Include", while
    /// "yes" becomes "Auto".
    /// </summary>
    public static string Normalize(string? value)
    {
        var normalized = (value ?? "").Trim();
        if (normalized.Equals(Include, StringComparison.OrdinalIgnoreCase)) return Include;
        if (normalized.Equals(Exclude, StringComparison.OrdinalIgnoreCase)) return Exclude;
        return Auto;
    }
}

/// <summary>
/// KeePass status reported by the agent. The two message fields start with German placeholder text,
/// not empty strings, so a fresh instance reads as not yet checked and not yet backed up.
/// </summary>
public class KeePassAgentStatusItem
{
    public bool Enabled { get; set; }
    public string Scope { get; set; } = "";
    public string RecoveryId { get; set; } = "";
    public bool KeePassXcInstalled { get; set; }
    public string KeePassXcVersion { get; set; } = "";
    public bool DatabaseExists { get; set; }
    public long DatabaseSizeBytes { get; set; }
    public DateTime? DatabaseLastWriteAt { get; set; }
    public string DatabasePath { get; set; } = "";
    public string DatabaseSha256 { get; set; } = "";
    public bool RecoveryCheckSucceeded { get; set; }
    public string RecoveryCheckMessage { get; set; } = "Noch nicht geprüft";
    public DateTime? CheckedAt { get; set; }
    public string LastBackupStatus { get; set; } = "Noch nicht gesichert";
    public DateTime? LastBackupAt { get; set; }
}

public class LocalAccountSnapshotItem
{
    public string UserName { get; set; } = "";
    public string Sid { get; set; } = "";
    public bool Enabled { get; set; }
    public bool IsAdministrator { get; set; }
    public bool IsBuiltIn { get; set; }
}

public class LocalAccountVerificationResultItem
{
    public string UserName { get; set; } = "";
    public bool Exists { get; set; }
    public bool IsAdministrator { get; set; }
    public bool PasswordValid { get; set; }
    public string Error { get; set; } = "";
    /// <summary>
    /// CheckedAt is not nullable, so an unset result carries DateTime.MinValue rather than null.
    /// </summary>
    public DateTime CheckedAt { get; set; }
}

public class ClientHardwareSnapshot
{
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string BiosVersion { get; set; } = "";
    public string Cpu { get; set; } = "";
    public decimal RamGb { get; set; }
    public string OperatingSystem { get; set; } = "";
    public string OperatingSystemVersion { get; set; } = "";
    public bool Is64BitOperatingSystem { get; set; }
    /// <summary>
    /// Details is created up front, so it is never null on a new instance.
    /// </summary>
    public ClientHardwareDetailsSnapshot Details { get; set; } = new();
}

public class ClientNetworkAdapterSnapshot
{
    public string InterfaceId { get; set; } = "";
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string Gateway { get; set; } = "";
    public string Dns { get; set; } = "";
    public string MacAddress { get; set; } = "";
    public string InterfaceType { get; set; } = "";
    public bool? DhcpEnabled { get; set; }
    public long LinkSpeedBitsPerSecond { get; set; }
    public bool IsOperational { get; set; }
}

public class ClientDriveSnapshot
{
    public string Name { get; set; } = "";
    public string VolumeLabel { get; set; } = "";
    public long TotalBytes { get; set; }
    public long FreeBytes { get; set; }
}

/// <summary>
/// SMART-style disk health for one drive. The nullable numbers tell "not reported" apart from a
/// real zero. HealthState starts as "Unknown", and CheckedAt defaults to local time at
/// construction.
/// </summary>
public class ClientDiskHealthSnapshot
{
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string Firmware { get; set; } = "";
    public string DriveLetter { get; set; } = "";
    public int? HealthPercent { get; set; }
    public int? TemperatureC { get; set; }
    public string HealthStatus { get; set; } = "";
    public string HealthState { get; set; } = "Unknown";
    public DateTime CheckedAt { get; set; } = DateTime.Now;
    public ulong? ReallocatedSectors { get; set; }
    public ulong? PendingSectors { get; set; }
    public ulong? UncorrectableSectors { get; set; }
    public ulong? ReportedUncorrectableErrors { get; set; }
    public long? PowerOnHours { get; set; }
}

/// <summary>
/// Stored or displayed form of a network adapter. Each new instance gets a fresh Guid Id and starts
/// with IsPresent true. The switch, primary and confirmed fields hold administrative assignments
/// that the snapshot type does not have.
/// </summary>
public class ClientNetworkAdapterItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string InterfaceId { get; set; } = "";
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string Gateway { get; set; } = "";
    public string Dns { get; set; } = "";
    public string MacAddress { get; set; } = "";
    public string InterfaceType { get; set; } = "";
    public bool IsPresent { get; set; } = true;
    public bool? DhcpEnabled { get; set; }
    public long LinkSpeedBitsPerSecond { get; set; }
    public bool IsOperational { get; set; }
    public DateTime? LastSeenAt { get; set; }
    public Guid? SwitchId { get; set; }
    public int? SwitchPortNumber { get; set; }
    public string SwitchPortText { get; set; } = "";
    public bool IsPrimary { get; set; }
    public bool IsConfirmed { get; set; }
    public DateTime? ConfirmedAt { get; set; }

    /// <summary>
    /// Three-state DHCP text: null (not reported) gives "-", false gives "Nein", and true gives
    /// "Ja".
    /// </summary>
    public string DhcpText => DhcpEnabled switch
    {
        null => "-",
        false => "Nein",
        _ => "Ja"
    };

    /// <summary>
    /// Uses decimal megabits (divisor 1,000,000) rounded to whole numbers. For example,
    /// 1,000,000,000 bit/s shows as "1000 Mbit/s". Zero or a negative speed shows "-".
    /// </summary>
    public string LinkSpeedText => LinkSpeedBitsPerSecond > 0
        ? $"{LinkSpeedBitsPerSecond / 1000000.0:0} Mbit/s"
        : "-";

    /// <summary>
    /// Three display states: present and operational, present but not operational, or not present.
    /// When IsPresent is false, IsOperational is ignored.
    /// </summary>
    public string PresentText => IsPresent
        ? IsOperational ? "Aktiv" : "Erkannt"
        : "Derzeit nicht erkannt";
}

public class ClientDriveItem
{
    public string Name { get; set; } = "";
    public string VolumeLabel { get; set; } = "";
    public long TotalBytes { get; set; }
    public long FreeBytes { get; set; }

    public string TotalText => FormatBytes(TotalBytes);
    public string FreeText => FormatBytes(FreeBytes);

    /// <summary>
    /// Divides by 1024 three times, so the unit is binary gigabytes labelled GB, with one decimal.
    /// For example, 536,870,912,000 bytes gives "500.0 GB". Zero or negative values give "-".
    /// </summary>
    private static string FormatBytes(long value)
    {
        if (value <= 0) return "-";
        return $"{value / 1024d / 1024d / 1024d:0.0} GB";
    }
}

/// <summary>
/// Sent by the agent after deregistration cleanup. ErrorMessage goes with a false CleanupSucceeded.
/// </summary>
public class ClientDeregistrationCompleteRequest
{
    public string ClientId { get; set; } = "";
    public string Token { get; set; } = "";
    public bool CleanupSucceeded { get; set; }
    public string ErrorMessage { get; set; } = "";
}

/// <summary>
/// Administrative update of a client. Defaults on a new instance are form factor "PC", 3 warranty
/// years, "Normal" priority and billing mode Auto. The billing mode and software configuration each
/// have an Include flag, like the sync request.
/// </summary>
public class UpdateClientDetailsRequest
{
    public Guid? SiteId { get; set; }
    public Guid? EmployeeId { get; set; }
    public bool ExpectedWindowsUserIsAdministrator { get; set; }
    public string DeviceFormFactor { get; set; } = "PC";
    public DateTime? PurchaseDate { get; set; }
    public string PhysicalLocation { get; set; } = "";
    public int WarrantyYears { get; set; } = 3;
    public bool MonitoringEnabled { get; set; }
    public string MonitoringPriority { get; set; } = "Normal";
    /// <summary>
    /// Pre-creates the maintenance item with plan name "Clientwartung", so Maintenance is never
    /// null on a new request.
    /// </summary>
    public DeviceMaintenanceItem Maintenance { get; set; } = new DeviceMaintenanceItem { PlanName = "Clientwartung" };
    public string RustDeskId { get; set; } = "";
    public bool GalnoTecConfigured { get; set; }
    public bool AnBackupConfigured { get; set; }
    public bool IncludeGDataBillingMode { get; set; }
    public string GDataBillingMode { get; set; } = GDataBillingModes.Auto;
    public bool IncludeSoftwareConfiguration { get; set; }
    public WorkstationSoftwareConfigurationItem SoftwareConfiguration { get; set; } = new();
    public List<ClientNetworkAdapterAdministrationItem> NetworkAdapters { get; set; } = new();
}

public class UpdateClientEmployeeAssignmentRequest
{
    public Guid? EmployeeId { get; set; }
    public bool ExpectedWindowsUserIsAdministrator { get; set; }
}

/// <summary>
/// Carries an adapter Id together with the editable switch, port, primary and confirmed values that
/// ClientNetworkAdapterItem also holds.
/// </summary>
public class ClientNetworkAdapterAdministrationItem
{
    public Guid Id { get; set; }
    public Guid? SwitchId { get; set; }
    public int? SwitchPortNumber { get; set; }
    public bool IsPrimary { get; set; }
    public bool IsConfirmed { get; set; }
}

/// <summary>
/// Live health metrics. CollectedAt defaults to local time at construction, the percentages are
/// doubles, and the disk event counters are named for a seven-day window.
/// </summary>
public sealed class ClientHealthSnapshot
{
    public DateTime CollectedAt { get; set; } = DateTime.Now;
    public long UptimeSeconds { get; set; }
    public double CpuLoadPercent { get; set; }
    public double MemoryUsedPercent { get; set; }
    public bool PendingReboot { get; set; }
    public string LatestHotFix { get; set; } = "";
    public DateTime? LatestHotFixInstalledAt { get; set; }
    public int DiskErrorEvents7Days { get; set; }
    public int DiskWarningEvents7Days { get; set; }
    public DateTime? LastDiskEventAt { get; set; }
    public string LastDiskEventSummary { get; set; } = "";
    public string LastDiskEventDescription { get; set; } = "";
}

public sealed class ClientManagedSoftwareSnapshot
{
    public string Key { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public bool Installed { get; set; }
    public string Version { get; set; } = "";
}

/// <summary>
/// Result of ClientHealthEvaluator. Level is a plain string, and IsCritical and HasWarning compare
/// it case-sensitively with "Critical" and "Warning".
/// </summary>
public sealed class ClientHealthEvaluation
{
    public string Level { get; set; } = "Unknown";
    public List<string> CriticalIssues { get; set; } = new();
    public List<string> Warnings { get; set; } = new();
    public bool IsCritical => Level == "Critical";
    public bool HasWarning => Level == "Warning";
    /// <summary>
    /// Critical issues take precedence: warnings appear in the summary only when there are no
    /// critical issues, and items are joined with " · ". With no items at all, the text depends on
    /// whether Level is "Healthy".
    /// </summary>
    public string Summary => CriticalIssues.Count > 0
        ? string.Join(" · ", CriticalIssues)
        : Warnings.Count > 0
            ? string.Join(" · ", Warnings)
            : Level == "Healthy" ? "Keine Auffälligkeiten" : "Noch keine Health-Daten";
}

public static class ClientHealthEvaluator
{
    /// <summary>
    /// Binary gigabyte (1,073,741,824 bytes), used to turn free bytes into GB before comparing them
    /// with the GB thresholds.
    /// </summary>
    private const long OneGb = 1024L * 1024 * 1024;

    /// <summary>
    /// Runs every check in a fixed order, appending to CriticalIssues or Warnings, and sets Level
    /// only at the end from the list counts. It never throws on null thresholds, drives, health,
    /// software configuration or backup lists.
    /// </summary>
    public static ClientHealthEvaluation Evaluate(
        RegisteredClientItem client,
        ClientHealthThresholdSettingsItem? thresholds = null)
    {
        // Null thresholds fall back to ClientHealthThresholdSettingsItem.CreateDefault().
        var settings = thresholds ?? ClientHealthThresholdSettingsItem.CreateDefault();
        var result = new ClientHealthEvaluation();
        // The disk health alert level is matched case-insensitively, and the stored alert message
        // is prefixed with "Festplatte: ". A null level or any other value adds nothing.
        if ((client.DiskHealthAlertLevel ?? "").Equals("Critical", StringComparison.OrdinalIgnoreCase))
            result.CriticalIssues.Add("Festplatte: " + client.DiskHealthAlertMessage);
        else if ((client.DiskHealthAlertLevel ?? "").Equals("Warning", StringComparison.OrdinalIgnoreCase))
            result.Warnings.Add("Festplatte: " + client.DiskHealthAlertMessage);

        foreach (var drive in client.Drives ?? new List<ClientDriveItem>())
        {
            // Drives with zero or negative total size are skipped, which also avoids dividing by
            // zero when computing the percentage.
            if (drive.TotalBytes <= 0) continue;

            // Either the percentage or the absolute GB value alone can trigger a result. Critical
            // uses <= while warning uses <, so a value exactly at a critical threshold is
            // critical, but one exactly at a warning threshold is not flagged. For example, 8 GB
            // free of 100 GB is 8%.
            var freePercent = drive.FreeBytes * 100d / drive.TotalBytes;
            var freeGb = drive.FreeBytes / (double)OneGb;
            // The trailing backslash is trimmed from the drive name, so "C:\" is shown as "C:". A
            // blank name uses the generic label.
            var label = string.IsNullOrWhiteSpace(drive.Name) ? "Laufwerk" : drive.Name.TrimEnd('\\');
            if (freePercent <= settings.DiskCriticalFreePercent
                || freeGb <= settings.DiskCriticalFreeGb)
                result.CriticalIssues.Add($"{label}: nur {freeGb:0.0} GB / {freePercent:0}% frei");
            else if (freePercent < settings.DiskWarningFreePercent
                     || freeGb < settings.DiskWarningFreeGb)
                result.Warnings.Add($"{label}: nur {freeGb:0.0} GB / {freePercent:0}% frei");
        }

        var health = client.HealthStatus ?? new ClientHealthSnapshot();
        // Health metrics are evaluated only when HealthLastCheckedAt has a value. Without it, even
        // a filled HealthStatus is ignored.
        if (client.HealthLastCheckedAt.HasValue)
        {
            if (health.MemoryUsedPercent >= settings.MemoryCriticalPercent)
                result.CriticalIssues.Add($"RAM {health.MemoryUsedPercent:0}% belegt");
            else if (health.MemoryUsedPercent >= settings.MemoryWarningPercent)
                result.Warnings.Add($"RAM {health.MemoryUsedPercent:0}% belegt");

            // CPU load can only produce a warning, never a critical issue, and it reflects the
            // last sampled value.
            if (health.CpuLoadPercent >= settings.CpuWarningPercent)
                result.Warnings.Add($"CPU zuletzt {health.CpuLoadPercent:0}%");
            if (health.PendingReboot) result.Warnings.Add("Windows-Neustart ausstehend");
            // Compares calendar dates only, and the age must be strictly greater than the setting.
            // With 30 days, a hotfix installed 30 days ago is not flagged, but one installed 31
            // days ago is. Without a hotfix date there is no warning.
            if (health.LatestHotFixInstalledAt.HasValue
                && DateTime.Today - health.LatestHotFixInstalledAt.Value.Date
                > TimeSpan.FromDays(settings.LatestHotFixWarningDays))
            {
                result.Warnings.Add($"Letzter Hotfix vom {health.LatestHotFixInstalledAt:dd.MM.yyyy}");
            }
            // The day threshold is converted to seconds, so 14 days is 1,209,600 seconds. The
            // message rounds the uptime to whole days.
            if (health.UptimeSeconds
                >= TimeSpan.FromDays(settings.UptimeWarningDays).TotalSeconds)
                result.Warnings.Add($"Uptime {TimeSpan.FromSeconds(health.UptimeSeconds).TotalDays:0} Tage");
            // This else-if chain emits at most one disk event message. The warning-event count is
            // checked only when the error count is below both error thresholds.
            if (health.DiskErrorEvents7Days >= settings.DiskErrorCriticalCount)
                result.CriticalIssues.Add($"Windows-Systemprotokoll: {health.DiskErrorEvents7Days} Datenträgerfehler in 7 Tagen");
            else if (health.DiskErrorEvents7Days >= settings.DiskErrorWarningCount)
                result.Warnings.Add($"Windows-Systemprotokoll: {health.DiskErrorEvents7Days} Datenträgerfehler in 7 Tagen");
            else if (health.DiskWarningEvents7Days >= settings.DiskWarningWarningCount)
                result.Warnings.Add($"Windows-Systemprotokoll: {health.DiskWarningEvents7Days} Datenträgerwarnungen in 7 Tagen");
        }

        // A missing G DATA is critical only when the configuration explicitly asks for it, and a
        // null configuration counts as not wanted. Remote support is checked unconditionally.
        if ((client.SoftwareConfiguration?.InstallGData ?? false) && !client.GDataDetected)
            result.CriticalIssues.Add("G DATA fehlt");
        if (!client.RemoteSupportInstalled) result.Warnings.Add("pcvisit fehlt");
        // The CrystalDiskInfo default is true when the configuration is null, so a client without
        // a configuration still gets this warning if the tool is not detected.
        if ((client.SoftwareConfiguration?.InstallCrystalDiskInfo ?? true)
            && !client.CrystalDiskInfoDetected)
            result.Warnings.Add("CrystalDiskInfo fehlt");
        // These three packages default to not desired when the configuration is null, so they then
        // produce no warning.
        AddDesiredSoftwareWarning(result, client, "7zip",
            client.SoftwareConfiguration?.InstallSevenZip ?? false);
        AddDesiredSoftwareWarning(result, client, "adobe-reader",
            client.SoftwareConfiguration?.InstallAdobeReader ?? false);
        AddDesiredSoftwareWarning(result, client, "microsoft365-apps",
            client.SoftwareConfiguration?.InstallMicrosoft365Apps ?? false);

        // Backups not installed are skipped. The state goes through BackupHealthStates.Normalize
        // before being compared with "Error" and "Warning", and the label falls back to
        // ProductName when ProviderName is blank.
        foreach (var backup in client.BackupStatuses ?? new List<ClientBackupStatusItem>())
        {
            if (!backup.Installed) continue;
            var state = BackupHealthStates.Normalize(backup.HealthState);
            var label = string.IsNullOrWhiteSpace(backup.ProviderName)
                ? backup.ProductName : backup.ProviderName;
            if (state == "Error") result.CriticalIssues.Add(label + ": Backup-Fehler");
            else if (state == "Warning") result.Warnings.Add(label + ": Backup-Warnung");
        }

        // Any critical issue makes the level Critical, otherwise any warning makes it Warning.
        // With neither, the client is Healthy only if a health check or hardware sync has
        // happened, and Unknown otherwise.
        if (result.CriticalIssues.Count > 0) result.Level = "Critical";
        else if (result.Warnings.Count > 0) result.Level = "Warning";
        else if (client.HealthLastCheckedAt.HasValue || client.HardwareLastSyncAt.HasValue)
            result.Level = "Healthy";
        else result.Level = "Unknown";

        return result;
    }

    /// <summary>
    /// Adds a "missing" warning for a desired package unless a managed software entry with that
    /// key, matched case-insensitively, reports Installed. The first matching entry wins.
    /// </summary>
    private static void AddDesiredSoftwareWarning(
        ClientHealthEvaluation result,
        RegisteredClientItem client,
        string key,
        bool desired)
    {
        if (!desired) return;
        var status = (client.ManagedSoftware ?? new List<ClientManagedSoftwareSnapshot>())
            .FirstOrDefault(item => item.Key.Equals(key, StringComparison.OrdinalIgnoreCase));
        // A missing entry (null) and Installed false both lead to the warning, because only an
        // explicit true passes.
        if (status?.Installed != true)
            result.Warnings.Add($"{SoftwarePackageKeys.DisplayName(key)} fehlt");
    }
}

public static class ClientNetworkAdapterFilter
{
    /// <summary>
    /// The tokens are lowercase because they are matched with ordinal Contains against lowercased
    /// text. A token added with capital letters would never match.
    /// </summary>
    private static readonly string[] NoiseTokens =
    {
        "wfp native mac layer lightweight filter",
        "lightweight filter",
        "qos packet scheduler",
        "kerneldebugger",
        "kernel debugger",
        "wan miniport",
        "microsoft wi-fi direct virtual adapter",
        "microsoft wifi direct virtual adapter",
        "hosted network virtual adapter",
        "virtual wifi miniport adapter",
        "microsoft kernel debug network adapter",
        "bluetooth device (personal area network)",
        "teredo",
        "isatap",
        "6to4 adapter",
        "km-test loopback",
        "npcap loopback"
    };

    /// <summary>
    /// Checks in this order: a Loopback or Tunnel interface type, then system-generated connection
    /// name prefixes, then any noise token in the name and description. The first hit returns true,
    /// and null arguments are treated as empty.
    /// </summary>
    public static bool IsNoise(string? name, string? description, string? interfaceType = null)
    {
        var type = (interfaceType ?? "").Trim();
        if (type.Equals("Loopback", StringComparison.OrdinalIgnoreCase)
            || type.Equals("Tunnel", StringComparison.OrdinalIgnoreCase))
            return true;

        var itemName = (name ?? "").Trim();
        // The asterisk is part of the literal prefix, not a wildcard. These patterns match the
        // German and English names Windows gives to its numbered virtual connections.
        if (itemName.StartsWith("LAN-Verbindung*", StringComparison.OrdinalIgnoreCase)
            || itemName.StartsWith("Local Area Connection*", StringComparison.OrdinalIgnoreCase))
            return true;

        // Name and description are combined, so a token found in either field marks the adapter as
        // noise.
        var text = ((name ?? "") + " " + (description ?? "")).Trim();
        var lower = text.ToLowerInvariant();
        return NoiseTokens.Any(token => lower.Contains(token, StringComparison.Ordinal));
    }

    /// <summary>
    /// Overloads let both the agent-side snapshot and the stored item use the same rules.
    /// </summary>
    public static bool IsNoise(ClientNetworkAdapterSnapshot snapshot) =>
        IsNoise(snapshot.Name, snapshot.Description, snapshot.InterfaceType);

    public static bool IsNoise(ClientNetworkAdapterItem item) =>
        IsNoise(item.Name, item.Description, item.InterfaceType);
}

public class ClientPrinterSnapshot
{
    public string Name { get; set; } = "";
    public string DriverName { get; set; } = "";
    public string DriverVersion { get; set; } = "";
    public string PortName { get; set; } = "";
    public bool IsDefault { get; set; }
    public bool IsNetwork { get; set; }
    public bool IsShared { get; set; }
    public bool IsVirtual { get; set; }
    /// <summary>
    /// Display-only text properties are excluded from System.Text.Json serialization, so they never
    /// appear in the payload.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore] public string DefaultText => IsDefault ? "Ja" : "";
    [System.Text.Json.Serialization.JsonIgnore] public string TypeText => IsVirtual ? "Virtuell" : "Physisch";
}

public class ClientExpectedPrinterItem
{
    public string Name { get; set; } = "";
    public string DriverName { get; set; } = "";
    public string DriverVersion { get; set; } = "";
}

/// <summary>
/// Expected printer baseline for monitoring. The baseline time is shown as "dd.MM.yyyy HH:mm", or
/// "-" if no baseline has been captured.
/// </summary>
public class ClientPrinterMonitoringConfigurationItem
{
    public bool Enabled { get; set; }
    public string ExpectedDefaultPrinterName { get; set; } = "";
    public List<ClientExpectedPrinterItem> ExpectedPrinters { get; set; } = new();
    public DateTime? BaselineCapturedAt { get; set; }
    [System.Text.Json.Serialization.JsonIgnore] public string BaselineCapturedText => BaselineCapturedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
}
