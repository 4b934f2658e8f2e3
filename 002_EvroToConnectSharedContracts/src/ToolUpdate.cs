/*
 * Plain data contracts for tool update metadata, client administration flags and release cleanup
 * settings. No type here holds logic, so the property initializers set the values that a new or
 * deserialized object carries when a field is absent.
 */
namespace EvroTo.Connect.Shared.Contracts;

public sealed class ToolUpdateInfo
{
    public string ToolId { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public string Version { get; set; } = "";
    public string Channel { get; set; } = "Stable";
    public string PackageName { get; set; } = "";
    public long Size { get; set; }
    public string Sha256 { get; set; } = "";
    public string DownloadUrl { get; set; } = "";
    public DateTime PublishedAtUtc { get; set; }
    public List<string> ReleaseNotes { get; set; } = new();
}

public class UpdateClientAdministrationRequest
{
    public bool AnBrAdminConfigured { get; set; }
    public bool AnBackupConfigured { get; set; }
    public string RustDeskId { get; set; } = "";
}

public sealed class UpdateMaintenanceSettingsItem
{
    /// <summary>
    /// By default cleanup is on and five releases are kept.
    /// </summary>
    public bool AutoCleanupEnabled { get; set; } = true;
    public int KeepReleases { get; set; } = 5;
    public string ProtectedReleaseVersion { get; set; } = "";
}
