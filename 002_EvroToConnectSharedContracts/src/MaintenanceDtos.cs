/*
 * Builds a German maintenance checklist for a device by matching keywords in a free-text device
 * type, and adds on-site-only steps when the visit type equals the on-site visit constant. It also
 * builds normalized string keys for maintenance history, and defines the data objects for
 * maintenance tasks, visit groups, workshop orders and the monitor overview. Catalog code
 * constants come with two predicates that sort codes into fixed sets. Every helper here is a pure
 * static function, and the data objects hold no logic beyond their default values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts;

public static class MaintenanceChecklistCatalog
{
    /// <summary>
    /// Only the first branch whose keywords match runs, so the order of the branches decides
    /// overlaps. Matching is plain substring search, so "synology nas server" lands in the server
    /// branch because "server" is tested before "nas". A null or blank type matches nothing and
    /// falls through to the generic list.
    /// </summary>
    public static IReadOnlyList<string> GetTasks(string deviceType, string visitType)
    {
        // Null becomes an empty string, which contains none of the needles, so it reaches the
        // final generic branch rather than throwing.
        var normalized = (deviceType ?? "").Trim().ToLowerInvariant();
        // The comparison ignores case, and a null or unknown visit type counts as remote, so only
        // the always-steps are added.
        var onSite = string.Equals(visitType, MaintenanceVisitTypes.OnSite, StringComparison.OrdinalIgnoreCase);
        var tasks = new List<string>();

        // Printer steps add the on-site cleaning items first, so on an on-site visit they head the
        // list; most other branches append on-site steps last.
        if (ContainsAny(normalized, "drucker", "mfp"))
        {
            AddOnSite(new[] { "Gerät innen/außen gereinigt", "Papierweg, Einzug und Rollen geprüft/gereinigt" });
            AddAlways(new[] { "Firmwarestand geprüft / Firmware aktualisiert", "Testdruck durchgeführt", "Scan-/Kopierfunktion geprüft", "Netzwerkverbindung und Erreichbarkeit geprüft", "Verbrauchsmaterial und Zählerstände geprüft" });
        }
        else if (ContainsAny(normalized, "firewall"))
        {
            // Firewall is tested before the router keywords, so a type such as "firewall/router"
            // gets the firewall list.
            AddAlways(new[] { "Firmware / Systemupdates geprüft und ggf. installiert", "Konfigurationsbackup geprüft / erstellt", "Firewall-Regeln, NAT und Freigaben stichprobenartig geprüft", "VPN-Verbindungen geprüft", "Systemstatus, Auslastung und Ereignisse geprüft", "Schnittstellen / Internet-Failover geprüft" });
            AddOnSite(new[] { "Gerät, Lüftung und Verkabelung sichtgeprüft / gereinigt" });
        }
        else if (ContainsAny(normalized, "router", "gateway", "fritz"))
        {
            // "fritz" matches device names such as "FRITZ!Box" once lowercased. A type like
            // "wlan-router" lands here, not in the access point branch, because this branch is
            // tested earlier.
            AddAlways(new[] { "Firmwarestand geprüft / Firmware aktualisiert", "Konfiguration / Sicherung geprüft", "Internetverbindung und Leitungsstatus geprüft", "VPN-Verbindungen geprüft", "Ereignisprotokoll geprüft", "WLAN / DHCP / DNS geprüft" });
            AddOnSite(new[] { "Gerät und Verkabelung sichtgeprüft / gereinigt" });
        }
        else if (ContainsAny(normalized, "switch"))
        {
            // Any type containing "switch" ends here, for example "poe-switch", unless an earlier
            // keyword already matched.
            AddAlways(new[] { "Firmwarestand geprüft / Firmware aktualisiert", "Konfiguration / Sicherung geprüft", "Portstatus und Fehlerzähler geprüft", "VLAN-/Uplink-Konfiguration geprüft", "PoE-Status und PoE-Budget geprüft", "Systemstatus / Ereignisprotokoll geprüft" });
            AddOnSite(new[] { "Gerät, Lüftung und Verkabelung sichtgeprüft / gereinigt" });
        }
        else if (ContainsAny(normalized, "access point", "accesspoint", "wlan", "wi-fi", "wifi"))
        {
            // Because "wlan" is a needle here, "wlan-controller" stops in this branch and never
            // reaches the controller branch below.
            AddAlways(new[] { "Firmwarestand geprüft / Firmware aktualisiert", "SSID-, VLAN- und Sicherheitseinstellungen geprüft", "Kanalbelegung / Funkqualität geprüft", "Erreichbarkeit und Uplink geprüft", "PoE-Versorgung geprüft" });
            AddOnSite(new[] { "Montage, Gerät und Umgebung sichtgeprüft / gereinigt" });
        }
        else if (ContainsAny(normalized, "nvr", "recorder", "rekorder"))
        {
            // The recorder keywords are tested before the camera ones, so "kamera-rekorder" gets
            // the NVR list.
            AddAlways(new[] { "Firmwarestand geprüft / Firmware aktualisiert", "Aufzeichnung aller Kameras geprüft", "Wiedergabe / Export stichprobenartig getestet", "Datenträger-, SMART- und Speicherstatus geprüft", "Datum, Uhrzeit und NTP geprüft", "Ereignisse / Warnungen geprüft" });
            AddOnSite(new[] { "Gerät, Lüftung und Verkabelung sichtgeprüft / gereinigt" });
        }
        else if (ContainsAny(normalized, "kamera", "camera"))
        {
            // Camera cleaning and mounting checks come first on on-site visits, as in the printer
            // branch.
            AddOnSite(new[] { "Linse / Schutzglas und Gehäuse gereinigt", "Montage und Ausrichtung geprüft" });
            AddAlways(new[] { "Firmwarestand geprüft / Firmware aktualisiert", "Bild, Fokus und Bildausschnitt geprüft", "Nacht-/IR-Funktion geprüft", "Aufzeichnung im Recorder / NVR geprüft", "Netzwerk- und PoE-Verbindung geprüft" });
        }
        else if (ContainsAny(normalized, "telefonanlage", "pbx", "openscape", "octopus"))
        {
            // This branch must stay above the plain "telefon" branch, because "telefonanlage" also
            // contains "telefon" and would otherwise get the single-phone list.
            AddAlways(new[] { "Firmware / Systemupdates geprüft", "Konfigurationsbackup geprüft / erstellt", "SIP-Trunks / Amtsleitungen geprüft", "Nebenstellen und Rufverteilung stichprobenartig geprüft", "Systemstatus / Ereignisse geprüft", "Ein- und ausgehenden Testanruf durchgeführt" });
            AddOnSite(new[] { "Anlage und Verkabelung sichtgeprüft" });
        }
        else if (ContainsAny(normalized, "telefon", "ip-phone", "ip phone"))
        {
            // Reached only when no phone-system keyword matched, so "ip-telefon" lands here.
            AddAlways(new[] { "Firmwarestand geprüft / Firmware aktualisiert", "Provisionierung / Konfiguration geprüft", "SIP-Registrierung geprüft", "Ein- und ausgehenden Testanruf durchgeführt", "Netzwerk- und PoE-Verbindung geprüft" });
            AddOnSite(new[] { "Gerät, Hörer und Tasten sichtgeprüft / gereinigt" });
        }
        else if (ContainsAny(normalized, "ti-gerät", "ti gerät", "telematik", "konnektor"))
        {
            // The needles "ti-gerät" and "ti gerät" contain an umlaut. Ordinal ignore-case
            // matching still finds them in lowercased input.
            AddAlways(new[] { "Software-/Firmwarestand geprüft", "TI-Verbindung / Online-Status geprüft", "Zertifikate und Laufzeiten geprüft", "Dienste / Komponentenstatus geprüft", "Ereignisse und Warnungen geprüft", "Funktionstest durchgeführt" });
            AddOnSite(new[] { "Gerät und Verkabelung sichtgeprüft" });
        }
        else if (ContainsAny(normalized, "server"))
        {
            // Server is tested before NAS, so any type naming both gets the server checklist.
            AddAlways(new[] { "Betriebssystem- und Herstellerupdates geprüft / installiert", "RAID-, SMART- und Hardwarestatus geprüft", "Ereignisprotokolle geprüft", "Backupstatus und letzte Sicherungen geprüft", "Wichtige Dienste / Rollen geprüft", "Speicherplatz und Systemauslastung geprüft" });
            AddOnSite(new[] { "Hardware, Lüfter und Verkabelung sichtgeprüft / gereinigt" });
        }
        else if (ContainsAny(normalized, "nas", "synology", "qnap"))
        {
            // Short needles such as "nas" match inside longer words too, as long as no earlier
            // branch took the type.
            AddAlways(new[] { "DSM/QTS/Firmware und Paketupdates geprüft / installiert", "RAID-, Datenträger- und SMART-Status geprüft", "Backupaufgaben und letzte Sicherungen geprüft", "Freigaben / Berechtigungen stichprobenartig geprüft", "Snapshots / Speicherbelegung geprüft", "Systemprotokoll und Warnungen geprüft" });
            AddOnSite(new[] { "Gerät, Lüfter und Verkabelung sichtgeprüft / gereinigt" });
        }
        else if (ContainsAny(normalized, "usv", "ups"))
        {
            // "usv" and "ups" are substring matches, so any type containing either text that
            // survives the earlier branches gets the UPS list.
            AddAlways(new[] { "USV-Selbsttest durchgeführt", "Batteriestatus / Restlaufzeit geprüft", "Last und Eingangs-/Ausgangswerte geprüft", "Alarm- und Ereignisprotokoll geprüft", "Firmware / Managementschnittstelle geprüft", "Shutdown-/Benachrichtigungsfunktion geprüft" });
            AddOnSite(new[] { "USV, Batterie und Verkabelung sichtgeprüft / gereinigt" });
        }
        else if (ContainsAny(normalized, "cloudkey", "cloud key", "controller"))
        {
            // "controller" only reaches this branch if no earlier keyword matched, which is why a
            // WLAN controller goes to the access point list.
            AddAlways(new[] { "Firmware / Controller-Version geprüft / aktualisiert", "Konfigurationsbackup geprüft / erstellt", "Geräte- und Dienstestatus geprüft", "Speicherplatz / Datenträgerstatus geprüft", "Netzwerkverbindung und Erreichbarkeit geprüft", "Ereignisse / Warnungen geprüft" });
            AddOnSite(new[] { "Gerät und Verkabelung sichtgeprüft / gereinigt" });
        }
        else if (ContainsAny(normalized, "arbeitsplatz", "client", "pc", "notebook"))
        {
            // "pc" matches inside longer text, so "mini-pc" lands here.
            AddAlways(new[] { "Windows- und Herstellerupdates geprüft / installiert", "Datenträgerzustand / SMART geprüft", "Ereignisprotokolle geprüft", "Sicherheitssoftware geprüft", "Speicherplatz und Systemzustand geprüft", "Neustart / Funktionstest durchgeführt" });
            AddOnSite(new[] { "Gerät sichtgeprüft / gereinigt" });
        }
        else
        {
            // Generic fallback for every type that matched no keyword, including null or blank
            // input.
            AddAlways(new[] { "Firmware / Softwarestand geprüft", "Konfiguration / Sicherung geprüft", "Netzwerkverbindung und Erreichbarkeit geprüft", "Systemstatus / Ereignisse geprüft", "Funktionstest durchgeführt" });
            AddOnSite(new[] { "Gerät und Verkabelung sichtgeprüft / gereinigt" });
        }

        // Distinct keeps the first occurrence of each entry in source order, so the added order
        // survives. Comparison ignores case.
        return tasks.Distinct(StringComparer.OrdinalIgnoreCase).ToList();

        // Local helper that returns true if any needle occurs anywhere in the value, ignoring
        // case; with no needles it returns false.
        bool ContainsAny(string value, params string[] needles) =>
            needles.Any(needle => value.Contains(needle, StringComparison.OrdinalIgnoreCase));
        // Blank or null entries are dropped before they reach the shared task list.
        void AddAlways(IEnumerable<string> values) => tasks.AddRange(values.Where(value => !string.IsNullOrWhiteSpace(value)));
        // Uses the onSite flag captured from the enclosing method; on remote visits these entries
        // are ignored entirely.
        void AddOnSite(IEnumerable<string> values) { if (onSite) AddAlways(values); }
    }
}

/// <summary>
/// Each new instance gets a fresh Id. CompletedAt defaults to local time while CreatedAtUtc
/// defaults to UTC, so the two differ by the machine's time zone offset.
/// </summary>
public sealed class ManualMaintenanceHistoryItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public DateTime CompletedAt { get; set; } = DateTime.Now;
    public string VisitType { get; set; } = MaintenanceVisitTypes.Remote;
    public string TechnicianName { get; set; } = "";
    public List<string> PerformedTasks { get; set; } = new();
    public string Notes { get; set; } = "";
    public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;
}

public static class MaintenanceHistoryKeys
{
    /// <summary>
    /// Trims and lowercases the id so differing spellings share one key, for example " ABC-01 "
    /// gives "client:abc-01". A null id gives just "client:".
    /// </summary>
    public static string ForClient(string clientId) => "client:" + (clientId ?? "").Trim().ToLowerInvariant();
    /// <summary>
    /// The "D" format writes the Guid as 36 lowercase hex characters with hyphens. Kind "Access
    /// Point" becomes "accesspoint", giving "infra:accesspoint:" followed by the Guid.
    /// </summary>
    public static string ForInfrastructure(string kind, Guid deviceId) => $"infra:{NormalizeKind(kind)}:{deviceId:D}";
    /// <summary>
    /// Removes spaces, slashes and hyphens after lowercasing, so "Router/Gateway" and
    /// "router-gateway" both give "routergateway". Null becomes "device", but a blank kind gives an
    /// empty segment.
    /// </summary>
    private static string NormalizeKind(string kind) => (kind ?? "device").Trim().ToLowerInvariant().Replace(" ", "").Replace("/", "").Replace("-", "");
}

/// <summary>
/// A new item starts as State "Planned" with status text "Geplant" and sort order 5; both due dates
/// stay null until set.
/// </summary>
public sealed class MaintenanceTaskItem
{
    public string CustomerNumber { get; set; } = "";
    public string ClientId { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public string DeviceName { get; set; } = "";
    public string VisitType { get; set; } = MaintenanceVisitTypes.Remote;
    public DateTime? LastMaintenanceAt { get; set; }
    public DateTime? DueDate { get; set; }
    public string Interval { get; set; } = "";
    public string CalendarRuleText { get; set; } = "";
    public string State { get; set; } = "Planned";
    public string StatusText { get; set; } = "Geplant";
    public int SortOrder { get; set; } = 5;
}

/// <summary>
/// Counts and the summary texts are plain settable fields. Nothing here derives them from Tasks, so
/// whoever fills the group must keep them in line with the list.
/// </summary>
public sealed class MaintenanceVisitGroupItem
{
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string VisitType { get; set; } = MaintenanceVisitTypes.Remote;
    public DateTime? DueDate { get; set; }
    public string CalendarRuleText { get; set; } = "";
    public string State { get; set; } = "Planned";
    public string StatusText { get; set; } = "Geplant";
    public int SortOrder { get; set; } = 5;
    public int DeviceCount { get; set; }
    public int SiteCount { get; set; }
    public string SitesText { get; set; } = "";
    public string DeviceTypesText { get; set; } = "";
    public List<MaintenanceTaskItem> Tasks { get; set; } = new();
}

/// <summary>
/// AgeDays and AgeText are stored values and are not computed from CreatedAtUtc or UpdatedAtUtc
/// here.
/// </summary>
public sealed class WorkshopMonitorItem
{
    public string ServiceNumber { get; set; } = "";
    public string CustomerName { get; set; } = "";
    public string DeviceDisplay { get; set; } = "";
    public string Status { get; set; } = "";
    public string Priority { get; set; } = "";
    public DateTime CreatedAtUtc { get; set; }
    public DateTime UpdatedAtUtc { get; set; }
    public int AgeDays { get; set; }
    public string AgeText { get; set; } = "";
}

/// <summary>
/// GeneratedAt takes local now and ReferenceDate local midnight at construction. The week bounds
/// stay at DateTime.MinValue and every count stays zero until a producer sets them, independent of
/// the lists below.
/// </summary>
public sealed class MaintenanceMonitorOverviewResponse
{
    public DateTime GeneratedAt { get; set; } = DateTime.Now;
    public DateTime ReferenceDate { get; set; } = DateTime.Today;
    public DateTime WeekStart { get; set; }
    public DateTime WeekEnd { get; set; }
    public DateTime NextWeekStart { get; set; }
    public DateTime NextWeekEnd { get; set; }
    public int OverdueCount { get; set; }
    public int TodayCount { get; set; }
    public int ThisWeekCount { get; set; }
    public int NextWeekCount { get; set; }
    public int NoBaseDateCount { get; set; }
    public int WorkshopOpenCount { get; set; }
    public int WorkshopReadyCount { get; set; }
    public int WorkshopLongestDays { get; set; }
    public DailyTaskSummaryResponse DailyTasks { get; set; } = new();
    public List<WorkshopMonitorItem> WorkshopOrders { get; set; } = new();
    public List<MaintenanceTaskItem> Tasks { get; set; } = new();
    public List<MaintenanceVisitGroupItem> Visits { get; set; } = new();
}

/// <summary>
/// Codes are lowercase dotted strings. Some constant pairs share one string value, so comparing by
/// value cannot tell those names apart.
/// </summary>
public static class MaintenanceCatalogCodes
{
    public const string ClientRemote = "maintenance.client.remote";
    public const string ClientOnSite = "maintenance.client.onsite";
    public const string ServerRemote = "maintenance.server.remote";
    public const string ServerOnSite = "maintenance.server.onsite";
    public const string NasRemote = "maintenance.nas.remote";
    public const string NasOnSite = "maintenance.nas.onsite";
    public const string FirewallRemote = "maintenance.firewall.remote";
    public const string FirewallOnSite = "maintenance.firewall.onsite";
    public const string FirewallMonthly = "maintenance.firewall.monthly";
    public const string RouterAvmRemote = "maintenance.router.avm.remote";
    public const string RouterAvmOnSite = "maintenance.router.avm.onsite";
    public const string RouterLancomRemote = "maintenance.router.lancom.remote";
    public const string RouterLancomOnSite = "maintenance.router.lancom.onsite";
    public const string RouterGenericRemote = "maintenance.router.generic.remote";
    public const string RouterGenericOnSite  = "maintenance.router.generic.onsite";
    public const string SwitchRemote = "maintenance.switch.remote";
    public const string SwitchOnSite = "maintenance.switch.onsite";
    public const string AccessPointRemote = "maintenance.ap.remote";
    public const string AccessPointOnSite = "maintenance.ap.onsite";
    public const string PrinterRemote = "maintenance.printer.remote";
    public const string PrinterOnSite = "maintenance.printer.onsite";
    public const string NvrRemote = "maintenance.nvr.remote";
    public const string NvrOnSite = "maintenance.nvr.onsite";
    public const string CameraRemote = "maintenance.camera.remote";
    public const string CameraOnSite = "maintenance.camera.onsite";
    public const string PhoneSystemRemote = "maintenance.phonesystem.remote";
    public const string PhoneSystemOnSite = "maintenance.phonesystem.onsite";
    public const string TiDeviceRemote = "maintenance.ti.remote";
    public const string TiDeviceOnSite = "maintenance.ti.onsite";
    public const string UpsRemote = "maintenance.ups.remote";
    public const string UpsOnSite = "maintenance.ups.onsite";
    public const string ControllerRemote = "maintenance.controller.remote";
    public const string ControllerOnSite = "maintenance.controller.onsite";
    public const string OtherDeviceRemote = "maintenance.other.remote";
    public const string OtherDeviceOnSite = "maintenance.other.onsite";

    public const string InfrastructureDeviceMonthly = "management.infrastructure.device.monthly";
    public const string InfrastructureSiteBasisMonthly = "management.infrastructure.site.basis.monthly";
    public const string InfrastructureSiteStandardMonthly = "management.infrastructure.site.standard.monthly";
    public const string InfrastructureSitePlusMonthly = "management.infrastructure.site.plus.monthly";
    public const string InfrastructureSiteIndividualMonthly = "management.infrastructure.site.individual.monthly";
    public const string MiradoreDeviceMonthly = "management.miradore.device.monthly";
    public const string DomainMonitoringMonthly = "management.domain.monitoring.monthly";
    public const string WordPressMonitoringMonthly = "management.wordpress.monitoring.monthly";
    public const string WordPressBackupMonthly = "management.wordpress.backup.monthly";
    public const string WordPressCareMonthly = "management.wordpress.care.monthly";
    public const string GDataEnterpriseHostUpTo10Monthly = "license.gdata.enterprise_host.1_10.monthly";
    public const string GDataEnterpriseHostFrom11Monthly = "license.gdata.enterprise_host.11_plus.monthly";
    // Alternative Namen für dieselben Codes.
    public const string GDataEnterpriseHostUnder10Monthly = "license.gdata.enterprise_host.1_10.monthly";
    public const string GDataEnterpriseHostFrom10Monthly = "license.gdata.enterprise_host.11_plus.monthly";
    public const string SiteAgentStandardMonthly = "management.siteagent.standard.monthly";
    public const string SiteAgentOobMonthly = "management.siteagent.oob.monthly";
    public const string SiteAgentPurchase = "siteagent.hardware.purchase";
    public const string SiteAgentRentalMonthly = "siteagent.hardware.rental.monthly";
    public const string SiteAgentSetup = "setup.siteagent";
    public const string IpPhoneMonthly = "management.phone.monthly";
    public const string SynologyM365BackupUserMonthly = "backup.synology.m365.user.monthly";
    public const string TerraCloudBackup100GbMonthly = "backup.terra.cloud.100gb.monthly";
    public const string TerraCloudBackup500GbMonthly = "backup.terra.cloud.500gb.monthly";
    public const string TerraCloudBackupSetup = "setup.terra.cloud.backup";
    public const string Microsoft365TenantSetup = "setup.microsoft365.tenant";
    public const string GDataEnterpriseHostSetup = "setup.gdata.enterprise_host";
    public const string MiradoreSetup = "setup.miradore.mdm";
    public const string SupportWork15Minutes = "support.work.15min";
    public const string SupportAfterHoursIncident = "support.afterhours.incident";
    public const string SupportEmergencyBase = "support.emergency.base";
    public const string SupportEmergency15Minutes = "support.emergency.15min";

    public const string MobileDeviceMonthly = "management.mobile.monthly";

    /// <summary>
    /// The input is trimmed and compared ignoring case, and null gives false. The set is the remote
    /// code of every device kind except client, server, NAS and firewall, plus RouterLancomOnSite,
    /// fourteen codes in all.
    /// </summary>
    public static bool IsDeprecatedSingleAnnualCatalogCode(string? code)
    {
        var c = (code ?? "").Trim();
        return c.Equals(RouterAvmRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(RouterLancomRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(RouterLancomOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(RouterGenericRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(SwitchRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(AccessPointRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(PrinterRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(NvrRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(CameraRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(PhoneSystemRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(TiDeviceRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(UpsRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(ControllerRemote, StringComparison.OrdinalIgnoreCase)
            || c.Equals(OtherDeviceRemote, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Trims and ignores case, so " MAINTENANCE.SWITCH.ONSITE " returns true. Each of these twelve
    /// on-site codes has its remote counterpart in the set above. RouterLancomOnSite is not here
    /// because that set holds it.
    /// </summary>
    public static bool IsAnnualOnSiteOnlyCode(string? onSiteCode)
    {
        var c = (onSiteCode ?? "").Trim();
        return c.Equals(RouterAvmOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(RouterGenericOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(SwitchOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(AccessPointOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(PrinterOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(NvrOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(CameraOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(PhoneSystemOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(TiDeviceOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(UpsOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(ControllerOnSite, StringComparison.OrdinalIgnoreCase)
            || c.Equals(OtherDeviceOnSite, StringComparison.OrdinalIgnoreCase);
    }
}

/// <summary>
/// Properties are init-only, so values can only be given when the object is created. The customer
/// price fields are nullable, which keeps "not set" distinct from zero, whereas PriceNet and
/// SetupPriceNet default to 0.
/// </summary>
public sealed class MaintenanceCatalogDefaultItem
{
    public string Code { get; init; } = "";
    public string Name { get; init; } = "";
    public string Category { get; init; } = "Wartung";
    public string BillingUnit { get; init; } = "pro Termin";
    public decimal PriceNet { get; init; }
    public decimal? CustomerPriceNet { get; init; }
    public decimal SetupPriceNet { get; init; }
    public decimal? CustomerSetupPriceNet { get; init; }
    public int IncludedStorageGb { get; init; }
    public int MaxDevices { get; init; }
    public string Notes { get; init; } = "";
}
