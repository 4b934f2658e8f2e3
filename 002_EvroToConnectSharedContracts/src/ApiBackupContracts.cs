/*
 * Carries API backup configuration, status and results between server and clients: retention and
 * NAS settings, lists of local and NAS backups, run, cleanup and restore outcomes, and a
 * password-based access grant with an audit trail. Settings come in two forms:
 * ApiBackupSettingsItem is the full view and reports secrets only as configured flags, while
 * ApiBackupSettingsRequest carries the passwords themselves but none of the daily or
 * full-resolution retention counts. Several items build a DisplayName for lists from their own
 * fields, with sizes in 1024-based units.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public sealed class ApiBackupSettingsItem
{
    public bool Enabled { get; set; } = true;
    public int IntervalHours { get; set; } = 4;
    public int FullResolutionDays { get; set; } = 7;
    public int DailyRetentionDays { get; set; } = 30;
    public int DailyKeepCount { get; set; } = 30;
    public int WeeklyRetentionMonths { get; set; } = 6;
    public bool KeepMonthlyIndefinitely { get; set; } = true;

    public bool NasEnabled { get; set; } = false;
    public bool NasRepositorySyncEnabled { get; set; } = true;
    public string NasPath { get; set; } = "/mnt/nas-backup/API";
    public int NasKeepCount { get; set; } = 60;
    /// <summary>
    /// The item has no password field, just this flag; the password itself travels in
    /// ApiBackupSettingsRequest.NasEncryptionPassword.
    /// </summary>
    public bool NasEncryptionConfigured { get; set; }

    public bool AutoReduceLocalWhenDiskLow { get; set; } = true;
    /// <summary>
    /// Whole percentages of disk use, with the warning level below the critical one by default (80
    /// against 90).
    /// </summary>
    public int DiskWarningPercent { get; set; } = 80;
    public int DiskCriticalPercent { get; set; } = 90;
    public bool WordPressExportPasswordConfigured { get; set; }
}

public sealed class ApiNasBackupInfoItem
{
    public string Name { get; set; } = "";
    public string Path { get; set; } = "";
    public DateTime CreatedAt { get; set; }
    public long SizeBytes { get; set; }
    public bool Sha256Present { get; set; }
    /// <summary>
    /// CreatedAt is formatted as stored, without conversion to local time.
    /// </summary>
    public string DisplayName => $"{CreatedAt:dd.MM.yyyy HH:mm} · {FormatBytes(SizeBytes)} · {Name}";

    /// <summary>
    /// Divides by 1024 per step and uses the largest unit the size reaches: 1536 bytes gives 1.5 KB
    /// and 1023 stays 1023 B; GB shows two decimals, MB and KB one. N formatting follows the
    /// current culture, so the decimal separator may be a comma.
    /// </summary>
    private static string FormatBytes(long bytes)
    {
        if (bytes >= 1024L * 1024L * 1024L) return $"{bytes / 1024d / 1024d / 1024d:N2} GB";
        if (bytes >= 1024L * 1024L) return $"{bytes / 1024d / 1024d:N1} MB";
        if (bytes >= 1024L) return $"{bytes / 1024d:N1} KB";
        return $"{bytes} B";
    }
}

public sealed class ApiBackupOverview
{
    public ApiBackupSettingsItem Settings { get; set; } = new();
    public DateTime? LastSuccessUtc { get; set; }
    public string LastBackupPath { get; set; } = "";
    public long TotalBytes { get; set; }
    /// <summary>
    /// Starts as a "no API backup run yet" message, so an overview built before any run still reads
    /// sensibly.
    /// </summary>
    public string Message { get; set; } = "Noch keine API-Sicherung ausgeführt.";
    public List<ApiBackupInfoItem> Daily { get; set; } = new();
    public List<ApiBackupInfoItem> Weekly { get; set; } = new();
    public List<ApiBackupInfoItem> Monthly { get; set; } = new();
    public List<ApiNasBackupInfoItem> NasBackups { get; set; } = new();
    public DateTime? NasLastSuccessUtc { get; set; }
    public string NasMessage { get; set; } = "NAS-Sicherung ist nicht konfiguriert.";
    public string NasResolvedPath { get; set; } = "";
}

public sealed class ApiBackupSettingsRequest
{
    public bool Enabled { get; set; } = true;
    public int IntervalHours { get; set; } = 4;
    public bool NasEnabled { get; set; } = false;
    public int WeeklyRetentionMonths { get; set; } = 6;
    public bool NasRepositorySyncEnabled { get; set; } = true;
    public string NasPath { get; set; } = "/mnt/nas-backup/API";
    public string NasEncryptionPassword { get; set; } = "";
    public string WordPressExportPassword { get; set; } = "";
    public bool AutoReduceLocalWhenDiskLow { get; set; } = true;
    public int DiskWarningPercent { get; set; } = 80;
    public int DiskCriticalPercent { get; set; } = 90;
}

public sealed class ApiBackupRunResult
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public string BackupPath { get; set; } = "";
    public bool NasCopyAttempted { get; set; }
    public bool NasCopySuccess { get; set; }
    public string NasMessage { get; set; } = "";
    public string NasBackupPath { get; set; } = "";
}

public sealed class ApiBackupCleanupResult
{
    public bool Success { get; set; }
    public int DeletedDailyCount { get; set; }
    public int DeletedWeeklyCount { get; set; }
    public long FreedBytes { get; set; }
    public string Message { get; set; } = "";
}

public sealed class ApiBackupRestoreStatus
{
    public bool Pending { get; set; }
    public string RestoreId { get; set; } = "";
    public string LastMessage { get; set; } = "";
    /// <summary>
    /// Nullable so that "no result yet" stays apart from success and failure; it is null until set.
    /// </summary>
    public bool? LastSuccess { get; set; }
    public DateTime? LastCompletedAtUtc { get; set; }
    public string LastSource { get; set; } = "";
    public string LastName { get; set; } = "";
    public string PreRestoreBackupPath { get; set; } = "";
}

public sealed class ApiBackupExplorerFileRequest : ApiBackupExplorerRequest
{
    public string RelativePath { get; set; } = "";
}

public sealed class ApiBackupExplorerFileItem
{
    public string RelativePath { get; set; } = "";
    public long SizeBytes { get; set; }
    public DateTime LastWriteTimeUtc { get; set; }
    public bool CanExport { get; set; } = true;
    public string RestrictionReason { get; set; } = "";
    /// <summary>
    /// Entries that cannot be exported get a lock prefix and their restriction reason appended.
    /// </summary>
    public string DisplayName => CanExport
        ? $"{RelativePath} · {FormatBytes(SizeBytes)}"
        : $"🔒 {RelativePath} · {FormatBytes(SizeBytes)} · {RestrictionReason}";

    /// <summary>
    /// Same unit steps and decimals as the NAS backup item's formatter.
    /// </summary>
    private static string FormatBytes(long bytes)
    {
        if (bytes >= 1024L * 1024L * 1024L) return $"{bytes / 1024d / 1024d / 1024d:N2} GB";
        if (bytes >= 1024L * 1024L) return $"{bytes / 1024d / 1024d:N1} MB";
        if (bytes >= 1024L) return $"{bytes / 1024d:N1} KB";
        return $"{bytes} B";
    }
}

public sealed class ApiBackupAccessRequest
{
    public string Purpose { get; set; } = "read";
    public string Password { get; set; } = "";
    public string RequestedBy { get; set; } = "";
    public string MachineName { get; set; } = "";
}

public sealed class ApiBackupAccessGrant
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public string Purpose { get; set; } = "";
    public DateTime? ExpiresAtUtc { get; set; }
    public string AccessToken { get; set; } = "";
}

public sealed class ApiBackupAuditEntry
{
    public DateTime AtUtc { get; set; }
    public string Action { get; set; } = "";
    public string Purpose { get; set; } = "";
    public string User { get; set; } = "";
    public string Machine { get; set; } = "";
    public string Detail { get; set; } = "";
    /// <summary>
    /// The timestamp is kept in UTC and converted to local time only for this text.
    /// </summary>
    public string DisplayName =>
        $"{AtUtc.ToLocalTime():dd.MM.yyyy HH:mm:ss} · {Action} · {User} @ {Machine} · {Detail}";
}

public class ApiBackupInfoItem
{
}

public class ApiBackupExplorerRequest
{
}
