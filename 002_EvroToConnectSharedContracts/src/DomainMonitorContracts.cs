/*
 * Defines the data shapes for domain monitoring and WordPress maintenance: per-domain check
 * results, WordPress connection, check and backup requests and responses, and per-IP reputation
 * entries. DomainMonitorResultItem holds the raw results and also has computed properties that
 * turn flags, counts, dates and state strings into short German display texts. Both the
 * service-level name and whether backups are included come from DomainServiceLevels.
 * WordPressCheckResponse and WordPressBackupRunResponse can carry a refreshed
 * DomainMonitorResultItem back with their result. Other than these computed texts and the two
 * FormatBytes helpers, the types only hold data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Monitoring output for one domain. Every state string starts as "Unbekannt" until a check sets
/// it. Every list starts empty rather than null, so the text properties can count and join lists
/// without null checks.
/// </summary>
public class DomainMonitorResultItem
{
    public Guid DomainId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string Domain { get; set; } = "";
    public bool IsPrimary { get; set; }

    public bool WebsiteMonitoringEnabled { get; set; }
    public bool MailMonitoringEnabled { get; set; }
    public bool ReputationMonitoringEnabled { get; set; }
    public bool WordPressEnabled { get; set; }
    public bool WordPressConnectionConfigured { get; set; }
    public string WordPressConnectionText { get; set; } = "";

    public bool BillingEnabled { get; set; }
    /// <summary>
    /// This key goes through DomainServiceLevels for both ServiceLevelText and
    /// WordPressBackupConfigured, so changing it affects the display name and every backup text.
    /// </summary>
    public string ServiceLevel { get; set; } = "BasisMonitoring";
    public decimal BillingMonthlyPriceNet { get; set; }

    /// <summary>
    /// BackupScheduleText shows both of these values clamped to at least 1, so a stored 0 or a
    /// negative value still displays as 1.
    /// </summary>
    public int WordPressBackupIntervalDays { get; set; } = 30;
    public int WordPressBackupRetentionCount { get; set; } = 6;
    public bool WordPressBackupBeforeUpdates { get; set; } = true;
    /// <summary>
    /// BackupCompactText only treats "OK" and "Fehler" specially. Any other value, including this
    /// default, falls through to the checks on last success and local fallback.
    /// </summary>
    public string WordPressBackupState { get; set; } = "Unbekannt";
    public string WordPressBackupLastMessage { get; set; } = "";
    public string WordPressBackupStorageText { get; set; } = "";
    public DateTime? WordPressBackupLastAttemptAt { get; set; }
    public DateTime? WordPressBackupLastSuccessAt { get; set; }
    public DateTime? WordPressBackupNextDueAt { get; set; }
    public long WordPressBackupLastSizeBytes { get; set; }
    public bool WordPressBackupUsedLocalFallback { get; set; }

    public bool ReputationChecked { get; set; }
    public bool WordPressCoreUpdateAvailable { get; set; }
    public int WordPressPluginUpdateCount { get; set; }
    public int WordPressThemeUpdateCount { get; set; }
    public DateTime? WordPressCheckedAt { get; set; }

    public string OverallState { get; set; } = "Unbekannt";
    public string DnsState { get; set; } = "Unbekannt";
    public string WebsiteState { get; set; } = "Unbekannt";
    public string TlsState { get; set; } = "Unbekannt";
    public string MailState { get; set; } = "Unbekannt";
    public string ReputationState { get; set; } = "Unbekannt";
    public string WordPressState { get; set; } = "Unbekannt";
    public string WordPressInstalledVersion { get; set; } = "";
    public string WordPressLatestVersion { get; set; } = "";
    public string WordPressMessage { get; set; } = "";
    public List<WordPressUpdateItem> WordPressUpdates { get; set; } = new();
    public List<string> IpAddresses { get; set; } = new();
    public int? HttpStatusCode { get; set; }
    public long? ResponseTimeMs { get; set; }
    public string FinalUrl { get; set; } = "";
    public DateTime? CertificateValidTo { get; set; }
    public int? CertificateDaysRemaining { get; set; }
    public string CertificateSubject { get; set; } = "";
    public List<string> MxRecords { get; set; } = new();
    public string SpfRecord { get; set; } = "";
    public string DmarcRecord { get; set; } = "";
    public List<string> MailServerPtrRecords { get; set; } = new();
    public List<string> MailServerIpAddresses { get; set; } = new();
    public bool HetrixToolsChecked { get; set; }
    public bool HetrixToolsDomainMonitored { get; set; }
    public int HetrixToolsMonitoredTargetCount { get; set; }
    public int HetrixToolsAccountMonitorUsage { get; set; }
    public int HetrixToolsAccountMonitorLimit { get; set; }
    public List<string> HetrixToolsFindings { get; set; } = new();
    public bool SpamhausChecked { get; set; }
    public bool SpamhausDomainListed { get; set; }
    public List<string> SpamhausFindings { get; set; } = new();
    public bool AbuseIpDbChecked { get; set; }
    public int AbuseIpDbHighestScore { get; set; }
    public List<DomainIpReputationItem> IpReputation { get; set; } = new();
    public DateTime? CheckedAt { get; set; }
    public string Summary { get; set; } = "Noch nicht geprüft.";
    public List<string> Details { get; set; } = new();

    /// <summary>
    /// Produces one slot per service and removes the empty slots of disabled services before
    /// joining. With web and WordPress enabled the result is "Web / WP". With nothing enabled it is
    /// an empty string.
    /// </summary>
    public string ServicesText =>
        string.Join(" / ", new[]
        {
            WebsiteMonitoringEnabled ? "Web" : "",
            MailMonitoringEnabled ? "Mail" : "",
            ReputationMonitoringEnabled ? "Rep" : "",
            WordPressEnabled ? "WP" : ""
        }.Where(x => !string.IsNullOrWhiteSpace(x)));

    /// <summary>
    /// Shows a dash when no check time has been recorded.
    /// </summary>
    public string CheckedAtText => CheckedAt?.ToString("dd.MM.yyyy HH:mm") ?? "–";

    /// <summary>
    /// A missing day count renders as 0 Tage instead of failing, as long as a valid-to date exists.
    /// </summary>
    public string CertificateText => CertificateValidTo == null
        ? "–"
        : $"bis {CertificateValidTo.Value:dd.MM.yyyy} ({CertificateDaysRemaining ?? 0} Tage)";

    public string MxText => MxRecords.Count == 0
        ? "–"
        : string.Join(", ", MxRecords);

    /// <summary>
    /// Counts an available core update as one and clamps negative plugin and theme counts to zero.
    /// Example: core available, 3 plugins and -1 themes gives 1 + 3 + 0 = 4.
    /// </summary>
    public int WordPressTotalUpdateCount =>
        (WordPressCoreUpdateAvailable ? 1 : 0) +
        Math.Max(0, WordPressPluginUpdateCount) +
        Math.Max(0, WordPressThemeUpdateCount);

    /// <summary>
    /// The cases are checked in order: disabled, never checked, updates pending, failed check,
    /// otherwise up to date. A "Fehler" state therefore only shows when the total update count is
    /// zero.
    /// </summary>
    public string WordPressText =>
        !WordPressEnabled
            ? "aus"
            : WordPressCheckedAt == null
                ? "noch nicht verbunden"
                : WordPressTotalUpdateCount > 0
                    ? $"{WordPressTotalUpdateCount} Update(s)"
                    : WordPressState == "Fehler"
                        ? "Prüfung fehlgeschlagen"
                        : "aktuell";

    public string ServiceLevelText => DomainServiceLevels.GetDisplayName(ServiceLevel);

    /// <summary>
    /// Every backup text below depends on this. When the service level excludes backups, they show
    /// a placeholder whatever backup state is stored.
    /// </summary>
    public bool WordPressBackupConfigured => DomainServiceLevels.IncludesBackup(ServiceLevel);

    public string BackupScheduleText =>
        WordPressBackupConfigured
            ? $"alle {Math.Max(1, WordPressBackupIntervalDays)} Tage · {Math.Max(1, WordPressBackupRetentionCount)} Stände{(WordPressBackupBeforeUpdates ? " · vor Updates immer" : "")}"
            : "nicht Bestandteil der Leistung";

    /// <summary>
    /// Explicit "OK" and "Fehler" states come first. After that, a missing last success gives
    /// "fehlt" even when the local fallback flag is set. A success with fallback gives "nur lokal",
    /// and anything else gives "fällig".
    /// </summary>
    public string BackupCompactText =>
        !WordPressBackupConfigured
            ? "–"
            : WordPressBackupState switch
            {
                "OK" => "OK",
                "Fehler" => "Fehler",
                _ when WordPressBackupLastSuccessAt == null => "fehlt",
                _ when WordPressBackupUsedLocalFallback => "nur lokal",
                _ => "fällig"
            };

    public string BackupStatusText
    {
        get
        {
            if (!WordPressBackupConfigured)
                return "nicht Bestandteil der Leistung";

            // Without any successful backup, this separates "never attempted" from "attempted but
            // failed" and appends the last message only in the second case.
            if (WordPressBackupLastSuccessAt == null)
                return WordPressBackupLastAttemptAt == null ? "noch keine Sicherung vorhanden" : "noch keine erfolgreiche Sicherung · " + WordPressBackupLastMessage;

            // Starts with the last success time, then appends the next due date, the size and the
            // storage text, each only if present. The number of " · " segments therefore varies.
            var result = $"zuletzt {WordPressBackupLastSuccessAt.Value:dd.MM.yyyy HH:mm}";
            if (WordPressBackupNextDueAt != null)
                result += $" · nächstes Soll {WordPressBackupNextDueAt.Value:dd.MM.yyyy}";
            // A size of zero or less counts as unknown and is left out.
            if (WordPressBackupLastSizeBytes > 0)
                result += " · " + FormatBytes(WordPressBackupLastSizeBytes);
            if (!string.IsNullOrWhiteSpace(WordPressBackupStorageText))
                result += " · " + WordPressBackupStorageText;
            return result;
        }
    }

    /// <summary>
    /// The price uses the N2 format of the current culture, so its separators follow that culture.
    /// </summary>
    public string BillingText =>
        !BillingEnabled
            ? "nicht berechnen"
            : $"{ServiceLevelText} · {BillingMonthlyPriceNet:N2} EUR/Monat";

    /// <summary>
    /// Picks the largest binary unit the value reaches, dividing by 1024 at each step. For example,
    /// 1536 bytes gives 1.5 KB with one decimal, and 3221225472 bytes gives 3.00 GB with two.
    /// Negative values reach the last branch and print as 0 B.
    /// </summary>
    private static string FormatBytes(long bytes)
    {
        if (bytes >= 1024L * 1024L * 1024L) return $"{bytes / 1024.0 / 1024.0 / 1024.0:N2} GB";
        if (bytes >= 1024L * 1024L) return $"{bytes / 1024.0 / 1024.0:N1} MB";
        if (bytes >= 1024L) return $"{bytes / 1024.0:N1} KB";
        return $"{Math.Max(0, bytes)} B";
    }

    public string ReputationText
    {
        get
        {
            // An unchecked reputation shows a dash even when the finding lists are filled.
            if (!ReputationChecked)
                return "–";

            // In the OK state only the number of HetrixTools findings is shown, as an
            // informational note. Spamhaus and IP data are not shown.
            if (ReputationState == "OK")
            {
                var info = HetrixToolsFindings.Count;
                return info > 0
                    ? $"OK · {info} Info"
                    : "unauffällig";
            }

            // For any state other than OK, this collects up to two HetrixTools findings, two
            // Spamhaus findings, and the two IPs with the highest positive abuse score. That gives
            // at most six examples, and blank finding strings are dropped.
            var examples = HetrixToolsFindings.Take(2)
                .Concat(SpamhausFindings.Take(2))
                .Concat(IpReputation
                    .Where(x => x.AbuseConfidenceScore > 0)
                    .OrderByDescending(x => x.AbuseConfidenceScore)
                    .Take(2)
                    .Select(x => $"{x.IpAddress}: Abuse {x.AbuseConfidenceScore}%"))
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .ToList();

            // With no examples, the fallback text separates a failed check ("Fehler") from any
            // other state that is not OK.
            return examples.Count == 0
                ? ReputationState == "Fehler" ? "Prüfung fehlgeschlagen / Konfiguration prüfen" : "Prüfung mit Hinweis"
                : string.Join(" · ", examples);
        }
    }
}

/// <summary>
/// One pending WordPress update. Kind defaults to "Plugin" and Status to an update-available text
/// when the sender leaves them unset.
/// </summary>
public class WordPressUpdateItem
{
    public string Kind { get; set; } = "Plugin";
    public string Name { get; set; } = "";
    public string InstalledVersion { get; set; } = "";
    public string AvailableVersion { get; set; } = "";
    public string Status { get; set; } = "Update verfügbar";
}

public class WordPressStatusUpdateRequest
{
    public Guid DomainId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string Domain { get; set; } = "";
    public bool Success { get; set; } = true;
    public bool CoreUpdateAvailable { get; set; }
    public int PluginUpdateCount { get; set; }
    public int ThemeUpdateCount { get; set; }
    public string InstalledVersion { get; set; } = "";
    public string LatestVersion { get; set; } = "";
    /// <summary>
    /// Defaults to local time when the object is created, not UTC, so a request built without
    /// setting it carries the time it was created.
    /// </summary>
    public DateTime CheckedAt { get; set; } = DateTime.Now;
    public string Message { get; set; } = "";
    public List<WordPressUpdateItem> Updates { get; set; } = new();
}

/// <summary>
/// Connection settings as returned to a client. The password is not a member here; only whether one
/// is configured.
/// </summary>
public class WordPressConnectionInfo
{
    public Guid DomainId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string Domain { get; set; } = "";
    public string Host { get; set; } = "";
    public int Port { get; set; } = 22;
    public string UserName { get; set; } = "";
    public string RemotePath { get; set; } = "";
    public string WpCliPath { get; set; } = "wp";
    public bool PasswordConfigured { get; set; }
    /// <summary>
    /// True only when host, user name and remote path are non-blank, the port is positive and a
    /// password is stored. WpCliPath is not checked.
    /// </summary>
    public bool IsConfigured => !string.IsNullOrWhiteSpace(Host) && Port > 0 && !string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(RemotePath) && PasswordConfigured;
}

public class WordPressConnectionSaveRequest
{
    public Guid DomainId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string Domain { get; set; } = "";
    public string Host { get; set; } = "";
    public int Port { get; set; } = 22;
    public string UserName { get; set; } = "";
    public string RemotePath { get; set; } = "";
    public string WpCliPath { get; set; } = "wp";
    /// <summary>
    /// Unlike WordPressConnectionInfo, this request carries the password itself.
    /// </summary>
    public string Password { get; set; } = "";
}

public class WordPressConnectionResponse
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public WordPressConnectionInfo? Settings { get; set; }
}

public class WordPressCheckRequest
{
    public Guid DomainId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string Domain { get; set; } = "";
}

public class WordPressCheckResponse
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public DomainMonitorResultItem? Status { get; set; }
}

public static class WordPressBackupReasons
{
    public const string Manual = "Manual";
    public const string Scheduled = "Scheduled";
    public const string BeforeUpdate = "BeforeUpdate";

    /// <summary>
    /// Trims the reason and compares it case-sensitively with the constants. Null, empty, "Manual",
    /// differently cased names and unknown values all display as "Manuell".
    /// </summary>
    public static string GetDisplayName(string? reason) => (reason ?? "").Trim() switch
    {
        Scheduled => "Zeitplan",
        BeforeUpdate => "Vor Update",
        _ => "Manuell"
    };
}

public class WordPressBackupRequest
{
    public Guid DomainId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string Domain { get; set; } = "";
    public string Reason { get; set; } = WordPressBackupReasons.Manual;
}

public class WordPressBackupInfoItem
{
    /// <summary>
    /// Each new instance gets a random Id and a local-time CreatedAt when created, unless they are
    /// overwritten afterwards.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid DomainId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string Domain { get; set; } = "";
    public DateTime CreatedAt { get; set; } = DateTime.Now;
    public string Reason { get; set; } = WordPressBackupReasons.Manual;
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public long FilesArchiveBytes { get; set; }
    public long DatabaseBytes { get; set; }
    public long ArchiveBytes { get; set; }
    public string FilesSha256 { get; set; } = "";
    public string DatabaseSha256 { get; set; } = "";
    public string ArchiveSha256 { get; set; } = "";
    public bool UsedLocalFallback { get; set; }
    public string BackupPath { get; set; } = "";
    public string StorageText { get; set; } = "";
    public string WordPressVersion { get; set; } = "";
    public string CreatedAtText => CreatedAt.ToString("dd.MM.yyyy HH:mm");
    public string ReasonText => WordPressBackupReasons.GetDisplayName(Reason);
    /// <summary>
    /// Shows only the combined archive size, not the separate file and database sizes.
    /// </summary>
    public string SizeText => FormatBytes(ArchiveBytes);
    public string ResultText => !Success
        ? "Fehler"
        : UsedLocalFallback
            ? "OK (lokal)"
            : "OK";

    /// <summary>
    /// Uses the same unit steps and clamping as DomainMonitorResultItem.FormatBytes.
    /// </summary>
    private static string FormatBytes(long bytes)
    {
        if (bytes >= 1024L * 1024L * 1024L) return $"{bytes / 1024.0 / 1024.0 / 1024.0:N2} GB";
        if (bytes >= 1024L * 1024L) return $"{bytes / 1024.0 / 1024.0:N1} MB";
        if (bytes >= 1024L) return $"{bytes / 1024.0:N1} KB";
        return $"{Math.Max(0, bytes)} B";
    }
}

public class WordPressBackupStatusItem
{
    public Guid DomainId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string Domain { get; set; } = "";
    public DateTime? LastAttemptAt { get; set; }
    public DateTime? LastSuccessAt { get; set; }
    public bool LastAttemptSuccess { get; set; }
    public string LastMessage { get; set; } = "";
    public string LastBackupPath { get; set; } = "";
    public long LastArchiveBytes { get; set; }
    public bool LastUsedLocalFallback { get; set; }
    public string LastStorageText { get; set; } = "";
}

public class WordPressBackupOverviewResponse
{
    /// <summary>
    /// Starts as an empty item, so Status is not null even when no backup data is filled in.
    /// </summary>
    public WordPressBackupStatusItem Status { get; set; } = new();
    public List<WordPressBackupInfoItem> Backups { get; set; } = new();
}

public class WordPressBackupRunResponse
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public WordPressBackupInfoItem? Backup { get; set; }
    public DomainMonitorResultItem? Status { get; set; }
}

/// <summary>
/// Reputation data for one IP address. ReputationText sorts entries by AbuseConfidenceScore and
/// skips entries with a score of zero or below.
/// </summary>
public class DomainIpReputationItem
{
    public string IpAddress { get; set; } = "";
    public string Source { get; set; } = "";
    public bool HetrixToolsListed { get; set; }
    public List<string> HetrixToolsRbls { get; set; } = new();
    public string HetrixToolsReportId { get; set; } = "";
    public bool SpamhausListed { get; set; }
    public List<string> SpamhausCodes { get; set; } = new();
    public int AbuseConfidenceScore { get; set; }
    public int AbuseTotalReports { get; set; }
    public DateTime? AbuseLastReportedAt { get; set; }
    public string AbuseUsageType { get; set; } = "";
    public string AbuseIsp { get; set; } = "";
}
