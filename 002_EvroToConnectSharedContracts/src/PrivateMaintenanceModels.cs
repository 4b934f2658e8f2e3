/*
 * Defines string constants for maintenance due bands, visit types, device kinds and backup
 * provider codes. No normalisation is shown here, so matching depends on the exact spellings
 * below.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>Einheitliche Fälligkeitsbänder für Privatkunden- und Firmenaufgaben im AMP.</summary>
public static class MaintenanceTaskStates
{
    /// <summary>
    /// The bands run from Overdue through Planned. NoBaseDate is its own value rather than one of
    /// the bands.
    /// </summary>
    public const string Overdue = "Overdue";
    public const string Today = "Today";
    public const string ThisWeek = "ThisWeek";
    public const string NextWeek = "NextWeek";
    public const string ThisMonth = "ThisMonth";
    public const string Planned = "Planned";
    public const string NoBaseDate = "NoBaseDate";
}

/// <summary>Art eines Wartungseinsatzes.</summary>
public static class MaintenanceVisitTypes
{
    public const string Remote = "Remote";
    /// <summary>
    /// The stored value is "Vor-Ort", not the member name, so code must compare against the
    /// constant. Remote, by contrast, equals the literal "Remote" used as a default in the
    /// workstation assistant contracts.
    /// </summary>
    public const string OnSite = "Vor-Ort";
}

/// <summary>Gerätearten, die in Wartungen erfasst werden.</summary>
public static class MaintenanceDeviceKinds
{
    public const string Client = "Client";
    public const string Server = "Server";
    /// <summary>
    /// Casing is mixed: NAS, NVR and TI are upper case, while most other values match their member
    /// names.
    /// </summary>
    public const string Nas = "NAS";
    public const string Firewall = "Firewall";
    public const string Router = "Router";
    public const string Switch = "Switch";
    public const string AccessPoint = "AccessPoint";
    public const string Printer = "Printer";
    public const string Nvr = "NVR";
    public const string Camera = "Camera";
    public const string PhoneSystem = "PhoneSystem";
    public const string Ti = "TI";
    public const string Other = "Other";
}

/// <summary>Codes der unterstützten Backup-Anbieter.</summary>
public static class BackupProviderCodes
{
    /// <summary>
    /// Provider codes are lower-case and hyphenated.
    /// </summary>
    public const string VeeamAgent = "veeam-agent";
    public const string SynologyDrive = "synology-drive";
    public const string TerraCloudBackup = "terra-cloud-backup";
}
