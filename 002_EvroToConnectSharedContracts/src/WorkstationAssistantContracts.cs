/*
 * Describes the workstation assistant messages. An admin request carries a mode and action keys
 * and is answered with a request id and status. An agent polls with a client id and token to
 * receive commands and reports progress under the same pair. Maintenance finalisation returns a
 * report. Modes are normalised to Setup, Maintenance or Tool, and action keys can be checked
 * against a fixed case-insensitive set. Status defaults to "Pending" and visit types to "Remote",
 * both as string literals.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Fachlich getrennte Aktionsmodi.
/// </summary>
public static class WorkstationAssistantModes
{
    public const string Setup = "Setup";
    public const string Maintenance = "Maintenance";
    public const string Tool = "Tool";

    /// <summary>
    /// Trims the value and compares it ignoring case, then returns the canonical constant. "
    /// maintenance " becomes "Maintenance", while null, empty or an unknown value such as "repair"
    /// becomes Setup, so unknown modes are never rejected.
    /// </summary>
    public static string Normalize(string? value)
    {
        var text = (value ?? "").Trim();
        if (text.Equals(Maintenance, StringComparison.OrdinalIgnoreCase)) return Maintenance;
        if (text.Equals(Tool, StringComparison.OrdinalIgnoreCase)) return Tool;
        return Setup;
    }
}

/// <summary>
/// Feste Liste der im Windows-Assistenten erlaubten Aktionsschlüssel.
/// </summary>
public static class WorkstationAssistantActionKeys
{
    /// <summary>
    /// Keys are lower-case and hyphenated, and they fall into ensure, check and tool groups.
    /// </summary>
    public const string EnsureLocalAdmins = "ensure-local-admins";
    public const string EnsurePcVisit = "ensure-pcvisit";
    public const string EnsureGData = "ensure-gdata";
    public const string EnsureSevenZip = "ensure-sevenzip";
    public const string EnsureAdobeReader = "ensure-adobe-reader";
    public const string EnsureMicrosoft365Apps = "ensure-microsoft365-apps";
    public const string EnsureCrystalDiskInfo = "ensure-crystaldiskinfo";
    public const string RequestKeePassInstall = "request-keepass-install";

    public const string CheckLocalAdmins = "check-local-admins";
    public const string CheckPcVisit = "check-pcvisit";
    public const string CheckGData = "check-gdata";
    public const string CheckBackups = "check-backups";
    public const string CheckDrives = "check-drives";
    public const string CheckDiskHealth = "check-disk-health";
    public const string CheckWindowsSecurity = "check-windows-security";
    public const string CheckWindowsUpdate = "check-windows-update";
    public const string CheckEventLogs = "check-event-logs";

    public const string CleanupTemp = "cleanup-temp";
    public const string RestartPrintSpooler = "restart-print-spooler";
    public const string ClearPrintQueue = "clear-print-queue";

    /// <summary>
    /// All 20 constants above are listed here. A new key must be added both as a constant and in
    /// this set, or it will not be allowed. Lookups ignore case, so "CHECK-DRIVES" matches, but
    /// they do not trim, so " cleanup-temp" does not.
    /// </summary>
    public static readonly IReadOnlySet<string> Allowed = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        EnsureLocalAdmins, EnsurePcVisit, EnsureGData, EnsureSevenZip, EnsureAdobeReader, EnsureMicrosoft365Apps, EnsureCrystalDiskInfo, RequestKeePassInstall,
        CheckLocalAdmins, CheckPcVisit, CheckGData, CheckBackups, CheckDrives, CheckDiskHealth,
        CheckWindowsSecurity, CheckWindowsUpdate, CheckEventLogs,
        CleanupTemp, RestartPrintSpooler, ClearPrintQueue
    };
}

/// <summary>
/// Antrag vom webConnect-Frontend an den Business-Core.
/// Die Core-Schicht muss passende Kundenberechtigungen und Sitegrenzen prüfen.
/// </summary>
public class WorkstationAssistantAdminRequest
{
    /// <summary>
    /// Stored as free text, so any string can arrive here. WorkstationAssistantModes.Normalize maps
    /// it back to one of the three modes.
    /// </summary>
    public string Mode { get; set; } = WorkstationAssistantModes.Setup;
    /// <summary>
    /// Empty by default. Entries are plain strings, to be checked against
    /// WorkstationAssistantActionKeys.Allowed.
    /// </summary>
    public List<string> Actions { get; set; } = new();
    public bool RequireManualMaintenanceFinalize { get; set; }
    public WorkstationSoftwareConfigurationItem? SoftwareConfiguration { get; set; }
    public string RequestedBy { get; set; } = "";
    /// <summary>
    /// The literal "Remote" equals MaintenanceVisitTypes.Remote and must stay in step with it.
    /// </summary>
    public string MaintenanceVisitType { get; set; } = "Remote";
}

/// <summary>
/// Antwort nach dem Einreihen einer Agentenaufgabe.
/// </summary>
public class WorkstationAssistantRequestResponse : ApiResult
{
    public Guid RequestId { get; set; }
    /// <summary>
    /// Starts as the literal "Pending", the same default as
    /// WorkstationAssistantRequestStatusItem.Status.
    /// </summary>
    public string Status { get; set; } = "Pending";
}

/// <summary>
/// Laufender oder abgeschlossener Auftrag.
/// </summary>
public class WorkstationAssistantRequestStatusItem
{
    public Guid RequestId { get; set; }
    /// <summary>
    /// Nullable, so a request can exist without a site id.
    /// </summary>
    public Guid? SiteId { get; set; }
    public string ClientId { get; set; } = "";
    public string ClientName { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string CustomerName { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string Mode { get; set; } = WorkstationAssistantModes.Setup;
    public string Status { get; set; } = "Pending";
    public List<string> Actions { get; set; } = new();
    public string Message { get; set; } = "";
    public string CurrentActionKey { get; set; } = "";
    public string CurrentActionTitle { get; set; } = "";
    public string RequestedBy { get; set; } = "";
    /// <summary>
    /// Request and expiry times are non-nullable UTC values, while the delivery and completion
    /// times below stay null until they are set.
    /// </summary>
    public DateTime RequestedAtUtc { get; set; }
    public DateTime ExpiresAtUtc { get; set; }
    public DateTime? DeliveredAtUtc { get; set; }
    public DateTime? LastDeliveredAtUtc { get; set; }
    /// <summary>
    /// DeliveryCount is kept alongside the first and last delivery stamps.
    /// </summary>
    public int DeliveryCount { get; set; }
    public DateTime? CompletedAtUtc { get; set; }
    public bool MaintenanceFinalized { get; set; }
    public DateTime? MaintenanceFinalizedAtUtc { get; set; }
    /// <summary>
    /// Unlike the neighbouring fields, this one has no Utc suffix. It mirrors the finalize
    /// request's CompletedAt, which defaults to a local date.
    /// </summary>
    public DateTime? MaintenanceCompletedAt { get; set; }
    public string MaintenanceVisitType { get; set; } = "Remote";
    public string MaintenanceTechnicianName { get; set; } = "";
    public string MaintenanceTechnicianNotes { get; set; } = "";
    public bool MaintenanceOnSiteRequired { get; set; }
    public bool MaintenanceReportMailRequested { get; set; }
    public bool MaintenanceReportMailSent { get; set; }
    public string MaintenanceReportMailRecipients { get; set; } = "";
    public string MaintenanceReportFileName { get; set; } = "";
    /// <summary>
    /// Results share their element type with the agent's progress request.
    /// </summary>
    public List<WorkstationAssistantActionResultItem> Results { get; set; } = new();
}

/// <summary>
/// Arbeitsliste eines Kunden für die Administration.
/// </summary>
public class WorkstationAssistantQueueResponse : ApiResult
{
    /// <summary>
    /// Empty by default, so a customer with no requests gets an empty list.
    /// </summary>
    public List<WorkstationAssistantRequestStatusItem> Items { get; set; } = new();
}

/// <summary>
/// Kundenverantwortlicher Wartungsabschluss im AMP.
/// </summary>
public class WorkstationMaintenanceFinalizeRequest
{
    /// <summary>
    /// Any string is accepted here. MaintenanceVisitTypes uses "Remote" and "Vor-Ort" as its
    /// values.
    /// </summary>
    public string VisitType { get; set; } = "Remote";
    /// <summary>
    /// DateTime.Today is read when each instance is created, giving local midnight of that day.
    /// </summary>
    public DateTime CompletedAt { get; set; } = DateTime.Today;
    public string TechnicianName { get; set; } = "";
    public string TechnicianNotes { get; set; } = "";
    public bool OnSiteRequired { get; set; }
    public bool SendReportEmail { get; set; }
    /// <summary>
    /// AcknowledgeProblems is a separate flag, false by default.
    /// </summary>
    public bool AcknowledgeProblems { get; set; }
}

/// <summary>
/// Ergebnis des Wartungsabschlusses inklusive PDF für den Browserdownload.
/// </summary>
public class WorkstationMaintenanceFinalizeResponse : ApiResult
{
    public bool MailRequested { get; set; }
    public bool MailSent { get; set; }
    public string ReportFileName { get; set; } = "";
    /// <summary>
    /// Carries the PDF bytes as Base64 text. It is an empty string by default rather than null.
    /// </summary>
    public string ReportPdfBase64 { get; set; } = "";
    public string MailRecipients { get; set; } = "";
    public string MailMessage { get; set; } = "";
}


/// <summary>
/// Poll-Antrag vom Agenten an das webConnect-Backend.
/// </summary>
public class WorkstationAssistantAgentPollRequest
{
    /// <summary>
    /// ClientId and Token are the agent's credentials for polling and default to empty strings.
    /// </summary>
    public string ClientId { get; set; } = "";
    public string Token { get; set; } = "";
}

/// <summary>
/// Antwort des Dienstes mit den anstehenden Aufgaben.
/// </summary>
public class WorkstationAssistantAgentPollResponse
{
    /// <summary>
    /// Does not derive from ApiResult and so declares its own Success and Message. Success is false
    /// by default.
    /// </summary>
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public List<WorkstationAssistantAgentCommandItem> Commands { get; set; } = new();
}

/// <summary>
/// Verschlüsselte Admin-Zielpasswörter für administrativen Assistenten.
/// Klartext bleibt ausschließlich im SYSTEM-Dienst auf dem Kunden-PC.
/// </summary>
public class WorkstationAssistantLocalAdminPayload
{
    /// <summary>
    /// The default account names are fixed literals. The password fields hold encrypted text and
    /// default to empty.
    /// </summary>
    public string PrimaryUserName { get; set; } = "ServiceAdmin";
    public string PrimaryPasswordEncrypted { get; set; } = "";
    public string BackupUserName { get; set; } = "ServiceBackup";
    public string BackupPasswordEncrypted { get; set; } = "";
}

/// <summary>
/// Laufender Fortschritt eines Schritts; der Abschluss erfolgt
/// über die komplette Zielwertübergabe.
/// </summary>
public class WorkstationAssistantAgentProgressRequest
{
    /// <summary>
    /// Reuses the poll credentials (ClientId and Token) and adds the RequestId of the task being
    /// reported.
    /// </summary>
    public Guid RequestId { get; set; }
    public string ClientId { get; set; } = "";
    public string Token { get; set; } = "";
    public string CurrentActionKey { get; set; } = "";
    public string CurrentActionTitle { get; set; } = "";
    public string Message { get; set; } = "";
    /// <summary>
    /// Only reports interim progress. Completion goes through the full target-value handover
    /// described above.
    /// </summary>
    public List<WorkstationAssistantActionResultItem> Results { get; set; } = new();
}

public class WorkstationAssistantActionResultItem
{
}

public class WorkstationAssistantAgentCommandItem
{
}
