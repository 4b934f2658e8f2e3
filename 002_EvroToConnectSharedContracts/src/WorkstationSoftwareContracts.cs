/*
 * Declares the contracts for deploying managed software to workstations. These are stable package
 * keys with display names, per-workstation install switches, uploaded package definitions with
 * readiness checks and size formatting, a package overview with its vendor refresh status, upload
 * and vendor download results built on ApiResult, and G DATA download settings wrapped in a
 * request object. Beyond plain data, the only logic is the key-to-name mapping and the computed,
 * JSON-ignored display properties of SoftwarePackageDefinitionItem.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Lower-case keys identifying packages; Managed lists the five keys that have fixed display names.
/// </summary>
public static class SoftwarePackageKeys
{
    public const string SevenZip = "7zip";
    public const string AdobeReader = "adobe-reader";
    public const string GDataClient = "gdata-client";
    public const string Microsoft365Apps = "microsoft365-apps";
    public const string CrystalDiskInfo = "crystaldiskinfo";

    public static IReadOnlyList<string> Managed { get; } =
        [SevenZip, AdobeReader, GDataClient, Microsoft365Apps, CrystalDiskInfo];

    /// <summary>
    /// Trims and lower-cases before matching, so " 7ZIP " yields "7-Zip". An unknown key is
    /// returned trimmed in its own casing, and null or blank gives the generic "Softwarepaket".
    /// </summary>
    public static string DisplayName(string? key) =>
        (key ?? "").Trim().ToLowerInvariant() switch
        {
            SevenZip => "7-Zip",
            AdobeReader => "Adobe Acrobat Reader",
            GDataClient => "G DATA Client",
            Microsoft365Apps => "Microsoft 365 Apps",
            CrystalDiskInfo => "CrystalDiskInfo",
            _ => string.IsNullOrWhiteSpace(key) ? "Softwarepaket" : key.Trim()
        };
}

/// <summary>
/// Per-workstation install switches; CrystalDiskInfo is the only package switched on by default.
/// </summary>
public sealed class WorkstationSoftwareConfigurationItem
{
    public bool InstallSevenZip { get; set; }
    public bool InstallAdobeReader { get; set; }
    public bool InstallGData { get; set; }
    public bool InstallMicrosoft365Apps { get; set; }
    public bool InstallCrystalDiskInfo { get; set; } = true;

    // Immer aktiv: Microsoft 365 wird aus dem hinterlegten Mitarbeiter-Lizenzstatus
    // ausgewertet. Der Agent installiert die Apps daher nur bei vorhandener Lizenz.
    public bool Microsoft365AppsAutoFromEmployeeLicense { get; set; } = true;
}

public sealed class SoftwarePackageDefinitionItem
{
    public string Key { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public string Version { get; set; } = "";
    public string OriginalFileName { get; set; } = "";
    public string StoredFileName { get; set; } = "";
    public long SizeBytes { get; set; }
    public string Sha256 { get; set; } = "";
    public string SilentArguments { get; set; } = "";
    public DateTime UpdatedAt { get; set; }
    public string UpdatedBy { get; set; } = "";
    public string Source { get; set; } = "";
    public string VersionSource { get; set; } = "";
    public string SilentArgumentsSource { get; set; } = "";
    public string SilentArgumentsHint { get; set; } = "";

    /// <summary>
    /// A package counts as ready once it has a key, a stored file, a positive size and a SHA-256
    /// value; Version is not required, and VersionText covers its absence.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public bool Ready => !string.IsNullOrWhiteSpace(Key)
        && !string.IsNullOrWhiteSpace(StoredFileName)
        && SizeBytes > 0
        && !string.IsNullOrWhiteSpace(Sha256);

    [System.Text.Json.Serialization.JsonIgnore]
    public string StatusText => Ready
        ? $"Bereit · {VersionText} · {SizeText}"
        : "Noch kein Paket hinterlegt";

    [System.Text.Json.Serialization.JsonIgnore]
    public string VersionText => string.IsNullOrWhiteSpace(Version) ? "Version nicht angegeben" : Version;

    [System.Text.Json.Serialization.JsonIgnore]
    public string SizeText => FormatBytes(SizeBytes);

    /// <summary>
    /// Uses 1024-based units and the current culture's number format. For example, 1536 bytes gives
    /// "1.5 KB" under an English culture. Values below 1024 stay in bytes, and negative sizes show
    /// as "0 B".
    /// </summary>
    private static string FormatBytes(long bytes)
    {
        if (bytes >= 1024L * 1024L * 1024L) return $"{bytes / 1024d / 1024d / 1024d:N2} GB";
        if (bytes >= 1024L * 1024L) return $"{bytes / 1024d / 1024d:N1} MB";
        if (bytes >= 1024L) return $"{bytes / 1024d:N1} KB";
        return $"{Math.Max(0L, bytes)} B";
    }
}

public sealed class SoftwarePackageOverview
{
    public List<SoftwarePackageDefinitionItem> Packages { get; set; } = [];
    public string StoragePath { get; set; } = "";
    public SoftwarePackageVendorRefreshStatus VendorRefresh { get; set; } = new();
}

public sealed class SoftwarePackageVendorRefreshStatus
{
    public bool Enabled { get; set; } = true;
    /// <summary>
    /// Days between vendor refresh checks, 30 by default; LastCheckUtc and NextCheckUtc stay null
    /// until set.
    /// </summary>
    public int IntervalDays { get; set; } = 30;
    public DateTime? LastCheckUtc { get; set; }
    public DateTime? NextCheckUtc { get; set; }
    public string Message { get; set; } = "";
}

public sealed class SoftwarePackageUploadResult : ApiResult
{
    public SoftwarePackageDefinitionItem? Package { get; set; }
}

public sealed class SoftwarePackageVendorDownloadResult : ApiResult
{
    public SoftwarePackageDefinitionItem? Package { get; set; }
    public bool Updated { get; set; }
    public string SourceUrl { get; set; } = "";
}

public sealed class GDataDownloadSettingsItem
{
    // Fester Standardserver für die Downloads
    public string BaseUrl { get; set; } = "https://downloads.provider.example";
    public string UserName { get; set; } = "DownloadUser";

    // Passwort wird im Response normalerweise NICHT zurückgegeben.
    public string Password { get; set; } = "";
    /// <summary>
    /// Lets a response show that a password is stored without carrying it, since Password is
    /// normally left empty there.
    /// </summary>
    public bool PasswordConfigured { get; set; }

    public string GeneralFileName { get; set; } = "windowsfullagent.exe";
    /// <summary>
    /// The file name contains a {customerNumber} placeholder, while GeneralFileName is the name
    /// without any customer part.
    /// </summary>
    public string CustomerFilePattern { get; set; } = "windowsfullagent_{customerNumber}.exe";
}

public sealed class GDataDownloadSettingsRequest
{
    public GDataDownloadSettingsItem Settings { get; set; } = new();
}
