/*
 * Models one registered client machine as a single serializable record: registration data,
 * hardware and network inventory, and the results of health, disk, printer, backup and
 * local-account checks. The settable properties carry the state. The get-only text properties
 * derive German UI labels from that state, mostly by formatting nullable timestamps as dd.MM.yyyy
 * HH:mm or returning "-". System.Text.Json leaves out the properties marked JsonIgnore; it writes
 * the other get-only properties but skips them when reading, because they have no setter. Several
 * labels compare LastSeen or dates against the local clock, so their values change over time even
 * when no property is set.
 */
using System.Linq;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public class RegisteredClientItem
{
    public string ClientId { get; set; } = "";

    /// <summary>
    /// Excluded from JSON, so the raw token never appears in serialized output, while TokenHash
    /// next to it is written.
    /// </summary>
    [JsonIgnore]
    public string Token { get; set; } = "";

    public string TokenHash { get; set; } = "";
    /// <summary>
    /// When true, OnlineText reports "Deregistrierung" whatever the value of LastSeen.
    /// </summary>
    public bool DeregistrationRequested { get; set; }
    public DateTime? DeregistrationRequestedAt { get; set; }

    public string CustomerNumber { get; set; } = "";

    public string CompanyName { get; set; } = "";

    public string RegistrationCode { get; set; } = "";

    public string PlannedClientName { get; set; } = "";

    public string PlannedUserName { get; set; } = "";

    public string PlannedIpAddress { get; set; } = "";

    public string DeviceType { get; set; } = "Arbeitsplatz";
    public string DeviceFormFactor { get; set; } = "PC";

    /// <summary>
    /// The match is exact and case-sensitive: "Server" gives "Server", while "server", an empty
    /// string or the default "Arbeitsplatz" all fall through to "Arbeitsplatz".
    /// </summary>
    [JsonIgnore]
    public string RegistrationTypeText =>
        DeviceType switch
        {
            "VPN_PC" => "VPN-Zugriffs-PC",
            "VPN_Client" => "VPN-Client",
            "Server" => "Server",
            _ => "Arbeitsplatz"
        };

    public string ComputerName { get; set; } = "";

    public string MachineName { get; set; } = "";

    public string WindowsUser { get; set; } = "";

    public string ClientVersion { get; set; } = "";

    public string HardwareId { get; set; } = "";

    public string IpAddress { get; set; } = "";

    /// <summary>
    /// Both timestamps default to local DateTime.Now at construction, and that default also applies
    /// when deserialized JSON omits them; OnlineText and LastSeenText measure LastSeen against
    /// DateTime.Now.
    /// </summary>
    public DateTime RegisteredAt { get; set; } = DateTime.Now;

    public DateTime LastSeen { get; set; } = DateTime.Now;

    public bool IsActive { get; set; } = true;
    public string DeregistrationCleanupError { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string BiosVersion { get; set; } = "";
    public string Cpu { get; set; } = "";
    public decimal RamGb { get; set; } = 0;
    public string OperatingSystem { get; set; } = "";
    public bool Is64BitOperatingSystem { get; set; }
    public string OperatingSystemVersion { get; set; } = "";
    public ClientHardwareDetailsSnapshot HardwareDetails { get; set; } = new();
    public List<ClientNetworkAdapterItem> NetworkAdapters { get; set; } = new();
    public List<ClientDriveItem> Drives { get; set; } = new();
    public List<ClientPrinterSnapshot> Printers { get; set; } = new();
    public string DefaultPrinterName { get; set; } = "";
    public DateTime? HardwareLastSyncAt { get; set; }
    public DateTime? PrinterInventoryLastCheckedAt { get; set; }
    public DateTime? PrinterMonitoringChangedAt { get; set; }
    public ClientPrinterMonitoringConfigurationItem PrinterMonitoring { get; set; } = new();
    public string PrinterMonitoringAlertLevel { get; set; } = "Unknown";
    public string PrinterMonitoringAlertMessage { get; set; } = "Druckerüberwachung nicht aktiviert.";
    public bool WakeOnLanConfirmed { get; set; }
    public DateTime? WakeOnLanLastSuccessAt { get; set; }
    public int WakeOnLanSuccessCount { get; set; }
    public ClientHealthSnapshot HealthStatus { get; set; } = new();
    public DateTime? HealthLastCheckedAt { get; set; }
    public TiLocalCheckResult TiCheckStatus { get; set; } = new();
    public DateTime? TiCheckLastCheckedAt { get; set; }
    public List<ClientManagedSoftwareSnapshot> ManagedSoftware { get; set; } = new();
    public DateTime? ManagedSoftwareLastCheckedAt { get; set; }
    public bool CrystalDiskInfoDetected { get; set; }
    public string CrystalDiskInfoVersion { get; set; } = "";
    public bool DiskHealthCollectionSucceeded { get; set; }
    public string DiskHealthCollectionError { get; set; } = "";
    public DateTime? DiskHealthLastCheckedAt { get; set; }
    public DateTime? DiskHealthChangedAt { get; set; }
    public List<ClientDiskHealthSnapshot> DiskHealthDrives { get; set; } = new();
    public string DiskHealthAlertLevel { get; set; } = "Unknown";
    public string DiskHealthAlertMessage { get; set; } = "Noch nicht geprüft";
    /// <summary>
    /// Has no JsonIgnore, so this label and the other formatted texts without the attribute appear
    /// in serialized JSON; a null timestamp gives "-".
    /// </summary>
    public string DiskHealthLastCheckedText => DiskHealthLastCheckedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public string DiskHealthChangedText => DiskHealthChangedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";

    public Guid? SiteId { get; set; }
    [JsonIgnore]
    public string SiteDisplayName { get; set; } = "";
    [JsonIgnore]
    public string SiteDisplayText =>
        string.IsNullOrWhiteSpace(SiteDisplayName) ? (SiteId.HasValue ? "Standort unbekannt" : "Nicht zugeordnet") : SiteDisplayName;

    public Guid? EmployeeId { get; set; }

    public bool ExpectedWindowsUserIsAdministrator { get; set; }

    public DateTime? PurchaseDate { get; set; }
    public string PhysicalLocation { get; set; } = "";
    public int WarrantyYears { get; set; } = 3;
    public string MonitoringPriority { get; set; } = "Normal";
    /// <summary>
    /// Each new item gets its own maintenance entry, preset with PlanName "Clientwartung".
    /// </summary>
    public DeviceMaintenanceItem Maintenance { get; set; } = new() { PlanName = "Clientwartung" };
    /// <summary>
    /// Skips blank parts: Manufacturer "X" with an empty Model gives "X", and two blank parts give
    /// an empty string.
    /// </summary>
    public string HardwareDisplayName =>
        string.Join(" ", new[] { Manufacturer, Model }.Where(x => !string.IsNullOrWhiteSpace(x)));

    public bool MonitoringEnabled { get; set; }

    public string AccessPassword { get; set; } = "";

    public string RemoteSupportVersion { get; set; } = "";
    public bool RemoteSupportInstalled { get; set; }
    public DateTime? RemoteSupportInstalledAt { get; set; }
    public DateTime? RemoteSupportLastCheckedAt { get; set; }

    public string RemoteSupportInstalledText =>
        RemoteSupportInstalled ? "Installiert" : "Nicht installiert";

    public string GDataProductName { get; set; } = "";
    public string GDataVersion { get; set; } = "";
    public string GDataDetectionSource { get; set; } = "";
    public bool GDataDetected { get; set; }
    public string GDataBillingMode { get; set; } = "Auto";
    [JsonIgnore]
    public bool GDataBillable => GDataBillingModes.Normalize(GDataBillingMode) switch
    {
        "Include" => true,
        "Exclude" => false,
        _ => GDataDetected
    };
    public DateTime? GDataLastCheckedAt { get; set; }
    [JsonIgnore]
    public string GDataDetectedText => GDataDetected ? "Erkannt" : "Nicht erkannt";
    [JsonIgnore]
    public string GDataLastCheckedText => GDataLastCheckedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public DateTime? BackupStatusLastCheckedAt { get; set; }
    public bool ElriVoAdminConfigured { get; set; }
    public DateTime? ElriVoAdminConfiguredAt { get; set; }
    public bool AnBackupConfigured { get; set; }
    public DateTime? AnBackupConfiguredAt { get; set; }
    public bool ElriVoAdminAccountExists { get; set; }
    public bool ElriVoAdminIsAdministrator { get; set; }
    public bool ElriVoAdminPasswordValid { get; set; }
    public bool AnBackupAccountExists { get; set; }
    public bool AnBackupIsAdministrator { get; set; }
    public bool AnBackupPasswordValid { get; set; }
    public DateTime? AdminAccountsLastCheckedAt { get; set; }
    public DateTime? LocalAccountAuditLastCheckedAt { get; set; }
    public string BackupStatusLastCheckedText => BackupStatusLastCheckedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public WorkstationSoftwareConfigurationItem SoftwareConfiguration { get; set; } = new();
    public List<ClientBackupStatusItem> BackupStatuses { get; set; } = new();

    /// <summary>
    /// Shows one '●' per character, capped at 20, so a 25-character password shows 20 dots; a null,
    /// empty or whitespace-only value shows "Nicht vorhanden".
    /// </summary>
    public string MaskedAccessPassword =>
        string.IsNullOrWhiteSpace(AccessPassword) ? "Nicht vorhanden" : new string('●', Math.Min(AccessPassword.Length, 20));

    public string RemoteSupportInstalledAtText =>
        RemoteSupportInstalledAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";

    public string RemoteSupportLastCheckedAtText =>
        RemoteSupportLastCheckedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public string ElriVoAdminConfiguredText => ElriVoAdminConfigured ? "Bestätigt" : "Offen";
    public string AnBackupConfiguredText => AnBackupConfigured ? "Bestätigt" : "Offen";
    public string AdminAccountProvisioningStatus { get; set; } = "";
    public List<LocalAccountSnapshotItem> LocalAccounts { get; set; } = new();
    public List<LocalAccountVerificationResultItem> LocalAccountVerificationResults { get; set; } = new();
    public List<string> ExpectedLocalUserNames { get; set; } = new();
    public List<string> UnknownLocalUserNames { get; set; } = new();
    public List<string> UnknownLocalAdministratorNames { get; set; } = new();
    public List<string> UnexpectedAdministratorNames { get; set; } = new();
    public List<string> MissingExpectedAdministratorRightsNames { get; set; } = new();
    public List<string> MissingExpectedLocalUserNames { get; set; } = new();
    public string LocalAccountVerificationStatus { get; set; } = "";
    public string LocalAccountSecurityLevel { get; set; } = "Pending";
    public string LocalAccountSecurityMessage { get; set; } = "";
    public string AdminAccountsLastCheckedText => AdminAccountsLastCheckedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public string LocalAccountAuditLastCheckedText => LocalAccountAuditLastCheckedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public string HardwareLastSyncText => HardwareLastSyncAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public string HealthLastCheckedText => HealthLastCheckedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public string ManagedSoftwareLastCheckedText => ManagedSoftwareLastCheckedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public string PrinterInventoryLastCheckedText => PrinterInventoryLastCheckedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public string PrinterMonitoringChangedText => PrinterMonitoringChangedAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    [JsonIgnore]
    public string PrinterMonitoringStatusText =>
        PrinterMonitoring?.Enabled != true
            ? "Nicht aktiviert"
            : PrinterMonitoringAlertLevel?.Equals("Warning", StringComparison.OrdinalIgnoreCase) == true
                ? "Abweichung erkannt"
                : PrinterMonitoringAlertLevel?.Equals("Healthy", StringComparison.OrdinalIgnoreCase) == true
                    ? "Sollzustand OK"
                    : "Noch nicht geprüft";
    /// <summary>
    /// The version is appended after " · " only when it is not blank.
    /// </summary>
    public string CrystalDiskInfoStatusText =>
        CrystalDiskInfoDetected
            ? "Installiert" + (string.IsNullOrWhiteSpace(CrystalDiskInfoVersion) ? "" : " · " + CrystalDiskInfoVersion)
            : "Nicht erkannt";
    [JsonIgnore]
    public bool HasWakeOnLanAddress =>
        (NetworkAdapters ?? new List<ClientNetworkAdapterItem>())
            .Where(adapter => !ClientNetworkAdapterFilter.IsNoise(adapter))
            .Select(adapter => new string((adapter.MacAddress ?? "").Where(Uri.IsHexDigit).ToArray()))
            .Any(mac => mac.Length == 12 && mac != "000000000000");
    [JsonIgnore]
    public string WakeOnLanCapabilityText =>
        HasWakeOnLanAddress
            ? (WakeOnLanConfirmed ? "Aufweckbar" : "Nicht bestätigt")
            : "Nicht verfügbar";
    [JsonIgnore]
    public string WakeOnLanLastSuccessText =>
        WakeOnLanLastSuccessAt.HasValue
            ? $"Zuletzt bestätigt: {WakeOnLanLastSuccessAt:dd.MM.yyyy HH:mm}"
            : "Noch kein erfolgreicher Wake bestätigt";

    /// <summary>
    /// Null unless a purchase date exists and WarrantyYears is positive; the time of day is dropped
    /// before AddYears is applied.
    /// </summary>
    public DateTime? WarrantyEndDate =>
        PurchaseDate.HasValue && WarrantyYears > 0
            ? PurchaseDate.Value.Date.AddYears(WarrantyYears)
            : null;

    /// <summary>
    /// The end date itself still counts as covered, because the comparison with DateTime.Today uses
    /// &gt;=.
    /// </summary>
    public string WarrantyStatusText =>
        WarrantyEndDate is null
            ? "Nicht vollständig erfasst"
            : WarrantyEndDate.Value.Date >= DateTime.Today
                ? $"Bis {WarrantyEndDate:dd.MM.yyyy}"
                : $"Abgelaufen am {WarrantyEndDate:dd.MM.yyyy}";

    public string OnlineText
    {
        get
        {
            if (DeregistrationRequested)
            {
                return "Deregistrierung";
            }

            // Uses local time on both sides, so a LastSeen in the future gives a negative age and
            // therefore "Online". Example: a client last seen 90 minutes ago is past the 10-minute
            // limit but within 24 hours, so the label is "Heute".
            var age = DateTime.Now - LastSeen;

            if (age.TotalMinutes <= 10)
            {
                return "Online";
            }

            if (age.TotalHours <= 24)
            {
                return "Heute";
            }

            return "Offline";
        }
    }

    public string LastSeenText
    {
        get
        {
            // MinValue means never seen; because the default is construction time, this case
            // appears only when MinValue is assigned or deserialized.
            if (LastSeen == DateTime.MinValue)
            {
                return "-";
            }

            var age = DateTime.Now - LastSeen;

            if (age.TotalMinutes < 1)
            {
                return "gerade eben";
            }

            // Minutes and hours are truncated: 45.9 minutes reads "vor 45 Min." and 5.5 hours
            // reads "vor 5 Std.". An age of exactly 24 hours already falls through to the date,
            // while the <= in OnlineText still reports "Heute".
            if (age.TotalMinutes < 60)
            {
                return $"vor {(int)age.TotalMinutes} Min.";
            }

            if (age.TotalHours < 24)
            {
                return $"vor {(int)age.TotalHours} Std.";
            }

            return LastSeen.ToString("dd.MM.yyyy HH:mm");
        }
    }
    /// <summary>
    /// Fallback order: PlannedClientName first, then ComputerName, then the literal "Client" when
    /// both are blank.
    /// </summary>
    public string DisplayName => string.IsNullOrWhiteSpace(PlannedClientName) ? (string.IsNullOrWhiteSpace(ComputerName) ? "Client" : ComputerName) : PlannedClientName;
    public string RustDeskId { get; set; } = "";
    public string ProvisioningPublicKey { get; set; } = "";
}
