/*
 * Plain data contracts for release-storage maintenance. An overview lists stored releases with
 * their total size and current settings. A settings request and a cleanup request carry what to
 * change or remove, and a cleanup result reports deleted releases and deleted backups as separate
 * counts and byte totals.
 */
namespace EvroTo.Connect.Shared.Contracts;

public sealed class UpdateReleaseInfoItem
{
    public string FileName { get; set; } = "";
    public string Version { get; set; } = "";
    public long SizeBytes { get; set; }
    public DateTime LastWriteAt { get; set; }
    public bool IsCurrent { get; set; }
    /// <summary>
    /// Builds a one-line label: the "AKTUELL" marker only for the current release, then version, a
    /// human-readable size and the write time as day.month.year hours:minutes, joined by middle
    /// dots.
    /// </summary>
    public string DisplayName => $"{(IsCurrent ? "AKTUELL · " : "")}{Version} · {FormatBytes(SizeBytes)} · {LastWriteAt:dd.MM.yyyy HH:mm}";

    /// <summary>
    /// Picks the largest binary unit the value reaches, dividing by 1024 per step. For example,
    /// 1,572,864 bytes reaches the MB threshold but not GB, so it prints "1.5 MB" with one decimal
    /// (N adds culture-specific separators). GB gets two decimals, and values below 1024 print as
    /// the raw integer with "B".
    /// </summary>
    private static string FormatBytes(long bytes) =>
        bytes >= 1024L * 1024L * 1024L ? $"{bytes / 1024d / 1024d / 1024d:N2} GB" :
        bytes >= 1024L * 1024L ? $"{bytes / 1024d / 1024d:N1} MB" :
        bytes >= 1024L ? $"{bytes / 1024d:N1} KB" : $"{bytes} B";
}

public sealed class UpdateMaintenanceOverview
{
    public string Channel { get; set; } = "Stable";
    public UpdateMaintenanceSettingsItem Settings { get; set; } = new();
    public long TotalBytes { get; set; }
    public List<UpdateReleaseInfoItem> Releases { get; set; } = [];
}

public sealed class UpdateMaintenanceSettingsRequest
{
    public bool AutoCleanupEnabled { get; set; } = true;
    public int KeepReleases { get; set; } = 5;
    public string ProtectedReleaseVersion { get; set; } = "";
}

public sealed class UpdateCleanupRequest
{
    public string Channel { get; set; } = "Stable";
    /// <summary>
    /// Nullable, so a cleanup request can leave the count out instead of sending zero.
    /// </summary>
    public int? KeepReleases { get; set; }
}

public sealed class UpdateCleanupResult
{
    public bool Success { get; set; }
    public int DeletedCount { get; set; }
    public long FreedBytes { get; set; }
    public int DeletedBackupCount { get; set; }
    public long FreedBackupBytes { get; set; }
    public string Message { get; set; } = "";
    public List<string> DeletedFiles { get; set; } = [];
}
