/*
 * Holds the schema version of the public private-customer file and a fixed set of string codes for
 * private-customer catalog entries, so that consumers can match products by code rather than by
 * display text. The codes are plain constants, and nothing here checks them.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Versionskennung der öffentlichen Privatkunden-Datei.
/// </summary>
public static class PrivateCustomerPublicContentSchema
{
    /// <summary>
    /// Because this is a const, its value is copied into consuming assemblies when they are
    /// compiled, so a change only reaches callers once they are rebuilt.
    /// </summary>
    public const int CurrentVersion = 1;
}

/// <summary>
/// Stabile Codes verhindern, dass das Webfrontend bei Textanpassungen
/// fachliche Produkte erraten muss. Weitere Tarife erhalten neue Codes;
/// bestehende Codes behalten ihre Bedeutung.
/// </summary>
public static class PrivateCustomerCatalogCodes
{
    /// <summary>
    /// Every code uses upper case with underscores and the PRIVATE_ prefix. A code's string value
    /// is what gets matched, so renaming the member is harmless but changing the string breaks
    /// matches against the old code.
    /// </summary>
    public const string QuickDiagnostic = "PRIVATE_QUICK_DIAGNOSTIC";
    public const string ExpressDiagnostic = "PRIVATE_EXPRESS_DIAGNOSTIC";
    /// <summary>
    /// The two travel codes are separate entries, and nothing here decides which one applies to a
    /// given distance.
    /// </summary>
    public const string TravelUpTo25Km = "PRIVATE_TRAVEL_UP_TO_25KM";
    public const string TravelOver25Km = "PRIVATE_TRAVEL_OVER_25KM";
    public const string WindowsInstallation = "PRIVATE_WINDOWS_INSTALLATION";
    public const string AnnualMaintenance = "PRIVATE_ANNUAL_MAINTENANCE";
    public const string HealthVirusCheck = "PRIVATE_HEALTH_VIRUS_CHECK";
    public const string PcCleaning = "PRIVATE_PC_CLEANING";
    public const string NotebookCleaning = "PRIVATE_NOTEBOOK_CLEANING";
    public const string DataTransfer = "PRIVATE_DATA_TRANSFER";
    public const string BackupSetup = "PRIVATE_BACKUP_SETUP";
    public const string RouterSetup = "PRIVATE_ROUTER_SETUP";
    public const string PrinterSetup = "PRIVATE_PRINTER_SETUP";
    public const string GDataAntivirus = "PRIVATE_GDATA_ANTIVIRUS";
    public const string PhoneShortSupport = "PRIVATE_PHONE_SHORT_SUPPORT";
    public const string OnSiteWork = "PRIVATE_ONSITE_WORK";
    /// <summary>
    /// The flat-fee and hourly emergency rates are separate codes, so one order line refers to
    /// exactly one of them.
    /// </summary>
    public const string EmergencyFlatFee = "PRIVATE_EMERGENCY_FLAT_FEE";
    public const string EmergencyHourly = "PRIVATE_EMERGENCY_HOURLY";
}
