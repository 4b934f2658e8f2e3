/*
 * Describes one backup product found on a client and turns its raw fields into German display
 * text. BackupHealthStates supplies the four state strings and folds any input onto them, and
 * HealthText relies on that to map differently cased, empty or unknown states to a label. Unset
 * nullable values show as a dash throughout, so missing data is shown apart from zero or false.
 */
namespace EvroTo.Connect.Shared.Contracts;

public static class BackupHealthStates
{
    public const string Success = "Success";
    public const string Warning = "Warning";
    public const string Error = "Error";
    public const string Unknown = "Unknown";

    /// <summary>
    /// Compares the trimmed input ignoring case and returns the constant's spelling, so " warning"
    /// gives Warning; null, empty or any other text gives Unknown.
    /// </summary>
    public static string Normalize(string? value)
    {
        var normalized = (value ?? "").Trim();

        if (normalized.Equals(Success, StringComparison.OrdinalIgnoreCase))
            return Success;

        if (normalized.Equals(Warning, StringComparison.OrdinalIgnoreCase))
            return Warning;

        if (normalized.Equals(Error, StringComparison.OrdinalIgnoreCase))
            return Error;

        return Unknown;
    }
}

public class ClientBackupStatusItem
{
    public string ProviderCode { get; set; } = "";
    public string ProviderName { get; set; } = "";
    public string ProductName { get; set; } = "";
    public string Version { get; set; } = "";
    public string JobName { get; set; } = "";
    public bool Installed { get; set; }
    /// <summary>
    /// Null means the state was not determined and shows as a dash in RunningText, apart from
    /// stopped.
    /// </summary>
    public bool? ServiceOrDaemonRunning { get; set; }
    public bool JobConfigured { get; set; }
    public string HealthState { get; set; } = BackupHealthStates.Unknown;
    public string Message { get; set; } = "";
    public string DetectionSource { get; set; } = "";
    public DateTime? LastRunAt { get; set; }
    public DateTime? LastSuccessAt { get; set; }
    public DateTime? LastActivityAt { get; set; }
    public long? OriginalSizeBytes { get; set; }
    public int? ErrorCount { get; set; }
    public int? WarningCount { get; set; }
    public bool? RansomwareDetectionEnabled { get; set; }
    /// <summary>
    /// Defaults to local construction time; CheckedText still treats the default DateTime as unset.
    /// </summary>
    public DateTime CheckedAt { get; set; } = DateTime.Now;

    /// <summary>
    /// Prefers the product name, falls back to the provider name, and adds the version only when
    /// one is present.
    /// </summary>
    public string ProductDisplayText
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(Version))
                return $"{(string.IsNullOrWhiteSpace(ProductName) ? ProviderName : ProductName)} · {Version}";

            if (!string.IsNullOrWhiteSpace(ProductName))
                return ProductName;

            return ProviderName;
        }
    }

    public string ProviderDisplayText
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(JobName))
                return $"{ProviderName} · {JobName}";

            return ProviderName;
        }
    }

    public string JobDisplayText
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(JobName))
                return JobName;

            return "-";
        }
    }

    /// <summary>
    /// Uses decimal units of 1000, not 1024: 1,500,000 bytes shows as 1.5 MB, with the current
    /// culture's decimal separator; negative sizes show as a dash.
    /// </summary>
    public string OriginalSizeText
    {
        get
        {
            if (!OriginalSizeBytes.HasValue || OriginalSizeBytes.Value < 0)
                return "-";

            double value = OriginalSizeBytes.Value;

            if (value >= 1000.0 * 1000.0 * 1000.0)
                return $"{value / (1000.0 * 1000.0 * 1000.0):0.00} GB";

            if (value >= 1000.0 * 1000.0)
                return $"{value / (1000.0 * 1000.0):0.0} MB";

            if (value >= 1000.0)
                return $"{value / 1000.0:0.0} KB";

            return $"{value:0} B";
        }
    }

    /// <summary>
    /// Shows a dash only when both counts are missing; one missing count shows as 0 and negatives
    /// are clamped, e.g. 3 errors and no warning count gives 3 / 0.
    /// </summary>
    public string ErrorWarningText
    {
        get
        {
            if (!ErrorCount.HasValue && !WarningCount.HasValue)
                return "-";

            return $"{Math.Max(0, ErrorCount ?? 0)} / {Math.Max(0, WarningCount ?? 0)}";
        }
    }

    public string RansomwareDetectionText
    {
        get
        {
            if (!RansomwareDetectionEnabled.HasValue)
                return "-";

            return RansomwareDetectionEnabled.Value ? "Aktiv" : "Deaktiviert";
        }
    }

    public string InstalledText => Installed ? "Installiert" : "Nicht installiert";

    public string RunningText
    {
        get
        {
            if (!ServiceOrDaemonRunning.HasValue)
                return "-";

            return ServiceOrDaemonRunning.Value ? "Läuft" : "Gestoppt";
        }
    }

    public string HealthText => BackupHealthStates.Normalize(HealthState) switch
    {
        BackupHealthStates.Success => "OK",
        BackupHealthStates.Warning => "Warnung",
        BackupHealthStates.Error => "Fehler",
        _ => "Unbekannt"
    };

    /// <summary>
    /// Times are formatted as stored, with no zone conversion.
    /// </summary>
    public string LastRunText => LastRunAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public string LastSuccessText => LastSuccessAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public string LastActivityText => LastActivityAt?.ToString("dd.MM.yyyy HH:mm") ?? "-";
    public string CheckedText => CheckedAt == default ? "-" : CheckedAt.ToString("dd.MM.yyyy HH:mm");
}
