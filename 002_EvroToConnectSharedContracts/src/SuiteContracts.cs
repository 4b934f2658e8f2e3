/*
 * Shared request, response and item types for the G Data package check, the Microsoft 365
 * desktop-apps check, the suite version and client rollout overview, and client support tickets.
 * Most types only hold data, and their computed properties build German display text from that
 * data. Properties marked JsonIgnore are left out when System.Text.Json serializes these types.
 * The static value classes hold the fixed German strings used for ticket category, status, work
 * plan and billing mode, and compare input against them after trimming and ignoring case.
 * Microsoft365DesktopAppsEligibility.Evaluate reads only its argument and two fixed token arrays,
 * so no state is shared between calls.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Status of one customer's package, with the flag, file name, URL and optional size shown to the
/// user.
/// </summary>
public sealed class GDataCustomerPackageStatusItem
{
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public bool Exists { get; set; }
    public string FileName { get; set; } = "";
    public string Url { get; set; } = "";
    public long? SizeBytes { get; set; }
    public string Status { get; set; } = "";

    /// <summary>
    /// Builds "number · company: vorhanden" and adds the formatted size only when SizeBytes has a
    /// value, for example "4711 · Muster: vorhanden · 1.5 KB" for 1536 bytes; when Exists is false
    /// it builds "…: fehlt" and ignores the size.
    /// </summary>
    [JsonIgnore]
    public string DisplayText => Exists
        ? $"{CustomerNumber} · {CompanyName}: vorhanden{(SizeBytes.HasValue ? " · " + FormatBytes(SizeBytes.Value) : "")}"
        : $"{CustomerNumber} · {CompanyName}: fehlt";

    /// <summary>
    /// Picks the largest unit the value reaches, using 1024 steps: 1536 gives 1.5 KB, 5242880 gives
    /// 5.0 MB, and 1023 stays "1023 B". The N1 and N2 formats follow the current culture, so a
    /// German culture prints "1,5 KB". A negative input falls through every threshold and Math.Max
    /// turns it into "0 B".
    /// </summary>
    private static string FormatBytes(long bytes)
    {
        if (bytes >= 1024L * 1024L * 1024L)
            return $"{bytes / 1024d / 1024d / 1024d:N2} GB";
        if (bytes >= 1024L * 1024L)
            return $"{bytes / 1024d / 1024d:N1} MB";
        if (bytes >= 1024L)
            return $"{bytes / 1024d:N1} KB";
        return $"{Math.Max(0, bytes)} B";
    }
}

/// <summary>
/// Result of one availability check: the settings used, the state of the general package, one entry
/// per customer, and the time of the check.
/// </summary>
public sealed class GDataPackageAvailabilityResult : ApiResult
{
    public GDataDownloadSettingsItem Settings { get; set; } = new();
    public bool GeneralPackageExists { get; set; }
    public string GeneralPackageStatus { get; set; } = "";
    public long? GeneralPackageSizeBytes { get; set; }
    public List<GDataCustomerPackageStatusItem> Customers { get; set; } = new();
    public DateTime CheckedAtUtc { get; set; }
}


/// <summary>
/// Outcome of Evaluate; Message is the German text shown with the decision.
/// </summary>
public sealed class Microsoft365DesktopAppsEligibilityResult
{
    public bool Eligible { get; init; }
    public string Message { get; init; } = "";
}

public static class Microsoft365DesktopAppsEligibility
{
    /// <summary>
    /// Matched as substrings of the upper-cased product name, so "Microsoft 365 Business Standard"
    /// matches through "BUSINESS STANDARD".
    /// </summary>
    private static readonly string[] DesktopProductTokens =
    [
        "BUSINESS STANDARD", "BUSINESS PREMIUM", "APPS FOR BUSINESS", "APPS FOR ENTERPRISE", "OFFICE 365 E3", "OFFICE 365 E5", "MICROSOFT 365 E3", "MICROSOFT 365 E5"
    ];

    /// <summary>
    /// Matched against the upper-cased SKU part number by equality or substring, so a short token
    /// such as "SPB" matches any SKU that contains those three letters.
    /// </summary>
    private static readonly string[] DesktopSkuTokens =
    [
        "O365_BUSINESS_PREMIUM", "O365_BUSINESS", "SMB_BUSINESS_PREMIUM", "SPB", "SPE_E3", "SPE_E5", "ENTERPRISEPACK", "ENTERPRISEPREMIUM", "OFFICESUBSCRIPTION"
    ];

    /// <summary>
    /// Gives a negative result with its own message for a null employee and for an employee with
    /// neither a product name nor a SKU. Otherwise the license counts as eligible when either the
    /// product name or the SKU matches a token list.
    /// </summary>
    public static Microsoft365DesktopAppsEligibilityResult Evaluate(CustomerEmployeeItem? employee)
    {
        if (employee is null)
            return new Microsoft365DesktopAppsEligibilityResult { Eligible = false, Message = "Kein Mitarbeiter zugeordnet." };

        // Null values become empty strings and are trimmed, so the later checks and Contains calls
        // never see null.
        var productName = (employee.Microsoft365LicenseProductName ?? "").Trim();
        var sku = (employee.Microsoft365LicenseSkuPartNumber ?? "").Trim();
        if (string.IsNullOrWhiteSpace(productName) && string.IsNullOrWhiteSpace(sku))
            return new Microsoft365DesktopAppsEligibilityResult { Eligible = false, Message = "Dem Mitarbeiter ist keine Microsoft-365-Lizenz zugewiesen." };

        // Upper-casing with the invariant culture, followed by ordinal comparison, makes the match
        // ignore case without depending on the current culture.
        var productUpper = productName.ToUpperInvariant();
        var skuUpper = sku.ToUpperInvariant();
        // A match in either list is enough. A product of "Exchange Online" with SKU
        // "EXCHANGESTANDARD" matches neither list, so the result is not eligible.
        var matchesDesktopLicense =
            DesktopProductTokens.Any(token => productUpper.Contains(token, StringComparison.Ordinal))
            || DesktopSkuTokens.Any(token => skuUpper.Equals(token, StringComparison.Ordinal) || skuUpper.Contains(token, StringComparison.Ordinal));
        // The message names the product name when there is one and otherwise falls back to the
        // SKU.
        var license = !string.IsNullOrWhiteSpace(productName) ? productName : sku;
        return new Microsoft365DesktopAppsEligibilityResult
        {
            Eligible = matchesDesktopLicense,
            Message = matchesDesktopLicense
                ? $"{license}: Desktop-Apps vorgesehen."
                : $"{license}: keine Desktop-Apps automatisch vorgesehen."
        };
    }
}

/// <summary>
/// Report sent for one program on one machine, giving the version it runs.
/// </summary>
public class SuiteVersionReportRequest
{
    public string ProgramName { get; set; } = "";
    public string MachineName { get; set; } = "";
    public string Version { get; set; } = "";
}

/// <summary>
/// Names the program and machine whose version entry should be removed.
/// </summary>
public class SuiteVersionRemoveRequest
{
    public string ProgramName { get; set; } = "";
    public string MachineName { get; set; } = "";
}

public class DisplayVersionReportRequest
{
    public string MachineName { get; set; } = "";
    public string Version { get; set; } = "";
}

/// <summary>
/// One row of the suite version overview. Status starts as "Unbekannt" until a value is set.
/// </summary>
public class SuiteVersionItem
{
    public string ProgramName { get; set; } = "";
    public string InstanceName { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string InstalledVersion { get; set; } = "";
    public string TargetVersion { get; set; } = "";
    public string Status { get; set; } = "Unbekannt";
    public DateTime? LastSeenAt { get; set; }
    public string Detail { get; set; } = "";
    public bool CanRemove { get; set; }

    /// <summary>
    /// Gives "-" when there is no timestamp. ToLocalTime treats a value of Unspecified kind as UTC,
    /// so the stored time is expected to be UTC. This property has no JsonIgnore, so
    /// System.Text.Json writes it out as well.
    /// </summary>
    public string LastSeenText => LastSeenAt.HasValue
        ? LastSeenAt.Value.ToLocalTime().ToString("dd.MM.yyyy HH:mm")
        : "-";
}

/// <summary>
/// Rollout state of one client computer: its versions, online state, queue place, batch and
/// earliest install time.
/// </summary>
public class ClientUpdateRolloutOverviewItem
{
    public string ClientId { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string ComputerName { get; set; } = "";
    public string InstalledVersion { get; set; } = "";
    public string TargetVersion { get; set; } = "";
    public string RolloutStatus { get; set; } = "";
    public string StatusGroup { get; set; } = "";
    public string Message { get; set; } = "";
    public DateTime? LastSeenAt { get; set; }
    public bool IsOnline { get; set; }
    public int QueuePosition { get; set; }
    public int QueueLength { get; set; }
    public int? BatchNumber { get; set; }
    public DateTime? InstallNotBeforeUtc { get; set; }

    /// <summary>
    /// Shows "Company (number)" when there is a company name, for example "Muster GmbH (4711)", and
    /// only the customer number otherwise.
    /// </summary>
    public string CustomerDisplayText => !string.IsNullOrWhiteSpace(CompanyName)
        ? $"{CompanyName} ({CustomerNumber})"
        : CustomerNumber;

    public string LastSeenText => LastSeenAt.HasValue
        ? LastSeenAt.Value.ToLocalTime().ToString("dd.MM.yyyy HH:mm")
        : "-";

    public string OnlineText => IsOnline ? "Online" : "Offline";

    /// <summary>
    /// Gives "Batch 3" for BatchNumber 3 and "-" when the client has no batch.
    /// </summary>
    public string BatchText => BatchNumber.HasValue ? $"Batch {BatchNumber.Value}" : "-";

    /// <summary>
    /// Converts the UTC install time to local time, using the same format and "-" fallback as
    /// LastSeenText.
    /// </summary>
    public string InstallNotBeforeText => InstallNotBeforeUtc.HasValue
        ? InstallNotBeforeUtc.Value.ToLocalTime().ToString("dd.MM.yyyy HH:mm")
        : "-";
}

/// <summary>
/// Totals and rollout settings for one target version, together with the per-client rows. The
/// counters are stored as received and are not computed from Items here.
/// </summary>
public class ClientUpdateRolloutOverview
{
    public string TargetVersion { get; set; } = "";
    public int TotalClients { get; set; }
    public int CurrentClients { get; set; }
    public int MissingClients { get; set; }
    public int OnlineMissingClients { get; set; }
    public int OfflineMissingClients { get; set; }
    public int PilotClientCount { get; set; }
    public int BatchSize { get; set; }
    public int BatchIntervalMinutes { get; set; }
    public int MaintenanceWindowStartHour { get; set; }
    public int MaintenanceWindowEndHour { get; set; }
    public bool AutomaticRolloutEnabled { get; set; }
    public bool AutomaticInstallEnabled { get; set; }
    public bool RolloutPaused { get; set; }
    public DateTime? PublishedAtUtc { get; set; }
    public List<ClientUpdateRolloutOverviewItem> Items { get; set; } = new();
}

/// <summary>
/// Joins the suite program rows and the client rollout view into one API result.
/// </summary>
public class SuiteVersionOverviewResponse : ApiResult
{
    public string TargetVersion { get; set; } = "";
    public List<SuiteVersionItem> Items { get; set; } = new();
    public ClientUpdateRolloutOverview ClientRollout { get; set; } = new();
}

/// <summary>
/// The constant strings are the German values that are stored and sent for a ticket category; All
/// lists them in display order.
/// </summary>
public static class SupportTicketCategoryValues
{
    public const string Info = "Info";
    public const string Question = "Frage";
    public const string Problem = "Probleme";
    public const string Critical = "Kritisch";

    public static IReadOnlyList<string> All { get; } = [Info, Question, Problem, Critical];

    /// <summary>
    /// Trims the input and compares it to each value ignoring case, so " frage " is valid. A null
    /// input gives a null comparand, which matches nothing and yields false.
    /// </summary>
    public static bool IsValid(string? value) => All.Any(item => item.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase));
}

public static class SupportTicketStatusValues
{
    public const string Open = "Offen";
    public const string InProgress = "In Bearbeitung";
    public const string Waiting = "Wartet auf Rückmeldung";
    public const string Completed = "Erledigt";
    public const string Cancelled = "Storniert";

    public static IReadOnlyList<string> All { get; } = [Open, InProgress, Waiting, Completed, Cancelled];

    public static bool IsValid(string? value) => All.Any(item => item.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Only Offen, In Bearbeitung and Wartet auf Rückmeldung count as open. Erledigt, Storniert,
    /// unknown text and null all return false.
    /// </summary>
    public static bool IsOpen(string? value) =>
        Open.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase)
        || InProgress.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase)
        || Waiting.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase);
}

/// <summary>
/// Work plan values that DisplayStatus switches on. The switch compares them exactly, whereas
/// IsValid ignores case.
/// </summary>
public static class SupportWorkPlanValues
{
    public const string Normal = "Normal";
    public const string NextOnSite = "Nächster Vor-Ort-Termin";
    public const string EveningRemote = "Abends Remote";

    public static IReadOnlyList<string> All { get; } = [Normal, NextOnSite, EveningRemote];

    public static bool IsValid(string? value) =>
        All.Any(item => item.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase));
}

/// <summary>
/// Billing mode values, checked the same way as the other value sets.
/// </summary>
public static class SupportBillingModeValues
{
    public const string NoCharge = "Nicht berechnen";
    public const string IncludedQuota = "Vom Kontingent";
    public const string Separate = "Separat berechnen";

    public static IReadOnlyList<string> All { get; } = [NoCharge, IncludedQuota, Separate];

    public static bool IsValid(string? value) =>
        All.Any(item => item.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase));
}

/// <summary>
/// Fields that identify the calling client and Windows user. Each client-side ticket request below
/// inherits them.
/// </summary>
public class SupportTicketClientRequest
{
    public string ClientId { get; set; } = "";
    public string Token { get; set; } = "";
    public string WindowsUser { get; set; } = "";
}

/// <summary>
/// Adds nothing to the base request; the derived type only gives the overview call its own request
/// type.
/// </summary>
public sealed class SupportTicketOverviewRequest : SupportTicketClientRequest;

public sealed class SupportTicketSubmitRequest : SupportTicketClientRequest
{
    public string DeviceKey { get; set; } = "";
    /// <summary>
    /// A new ticket starts in the Probleme category with a single workstation as its scope until
    /// the client changes them.
    /// </summary>
    public string Category { get; set; } = SupportTicketCategoryValues.Problem;
    public string Message { get; set; } = "";
    public string RequesterName { get; set; } = "";
    public string AffectedScope { get; set; } = "Einzelner Arbeitsplatz";
    public bool AllowAfterHoursSupport { get; set; }
    public bool RequestEmergencySupport { get; set; }
}

/// <summary>
/// Everything the client ticket screen loads in one call. CanSubmitSupportRequests starts as true,
/// so it stays true unless the sender sets it.
/// </summary>
public sealed class SupportTicketOverviewResponse : ApiResult
{
    public bool RequiresRequesterName { get; set; }
    public bool CanApproveAfterHoursSupport { get; set; }
    public bool CanRequestEmergencySupport { get; set; }
    public string CompanyName { get; set; } = "";
    public string EmployeeName { get; set; } = "";
    public bool CanSubmitSupportRequests { get; set; } = true;
    public string AfterHoursPriceText { get; set; } = "";
    public string EmergencyPriceText { get; set; } = "";
    public string CurrentDeviceKey { get; set; } = "";
    public List<SupportDeviceCatalogItem> Devices { get; set; } = [];
    public List<SupportClientTicketItem> MyTickets { get; set; } = [];
    public List<SupportDeviceOpenIssueItem> OpenDeviceIssues { get; set; } = [];
    public int UnreadUpdateCount { get; set; }
    public DateTime? LatestUnreadUpdateAtUtc { get; set; }
    public SupportUpcomingOnSiteVisitItem? NextOnSiteVisit { get; set; }
}

public sealed class SupportUpcomingOnSiteVisitItem
{
    public DateTime PlannedFor { get; set; }
    public bool HasPlannedTime { get; set; }
    public int TaskCount { get; set; }

    /// <summary>
    /// The dddd day name follows the current culture. The quoted 'um' and 'Uhr' are literal text,
    /// and the time is left out when HasPlannedTime is false.
    /// </summary>
    [JsonIgnore]
    public string DisplayText => HasPlannedTime
        ? $"Nächster geplanter Vor-Ort-Termin: {PlannedFor:dddd, dd.MM.yyyy 'um' HH:mm 'Uhr'}"
        : $"Nächster geplanter Vor-Ort-Termin: {PlannedFor:dddd, dd.MM.yyyy}";
}

public sealed class SupportUpcomingOnSiteVisitResponse : ApiResult
{
    public SupportUpcomingOnSiteVisitItem? Visit { get; set; }
}

public sealed class SupportTicketSubmitResponse : ApiResult
{
    public SupportClientTicketItem? Ticket { get; set; }
}

public sealed class SupportTicketAcknowledgeRequest : SupportTicketClientRequest
{
    public List<Guid> TicketIds { get; set; } = [];
}

public sealed class SupportTicketClientReplyRequest : SupportTicketClientRequest
{
    public Guid TicketId { get; set; }
    public string Message { get; set; } = "";
}

public sealed class SupportTicketPublicReplyRequest
{
    public string Message { get; set; } = "";
}

public sealed class SupportDeviceCatalogItem
{
    public string DeviceKey { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public string DeviceName { get; set; } = "";
    public string SiteName { get; set; } = "";
    public bool IsCurrentDevice { get; set; }
    public string Detail { get; set; } = "";
    public int OpenIssueCount { get; set; }

    /// <summary>
    /// Joins only the parts that are present. A current device of type "PC" named "WS01" at site
    /// "Büro" with 2 open issues gives "Dieser PC · PC: WS01 · Büro · 2 offen".
    /// </summary>
    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            var current = IsCurrentDevice ? "Dieser PC · " : "";
            var site = string.IsNullOrWhiteSpace(SiteName) ? "" : " · " + SiteName;
            var issues = OpenIssueCount > 0 ? $" · {OpenIssueCount} offen" : "";
            return $"{current}{DeviceType}: {DeviceName}{site}{issues}";
        }
    }
}

public sealed class SupportDeviceOpenIssueItem
{
    public Guid TicketId { get; set; }
    public string TicketNumber { get; set; } = "";
    public string DeviceKey { get; set; } = "";
    public string Category { get; set; } = "";
    public string Status { get; set; } = "";
    public string WorkPlan { get; set; } = SupportWorkPlanValues.Normal;
    public string PublicStatusNote { get; set; } = "";
    public DateTime? PlannedFor { get; set; }
    public bool HasPlannedTime { get; set; }
    public DateTime CreatedAt { get; set; }

    /// <summary>
    /// The switch tests the date-and-time case before the date-only case. Values other than the two
    /// special work plans show the raw Status. This version does not check whether the status is
    /// still open.
    /// </summary>
    [JsonIgnore]
    public string DisplayStatus => WorkPlan switch
    {
        SupportWorkPlanValues.NextOnSite when PlannedFor.HasValue && HasPlannedTime => $"Vor-Ort-Termin: {PlannedFor.Value:dd.MM.yyyy HH:mm} Uhr",
        SupportWorkPlanValues.NextOnSite when PlannedFor.HasValue => $"Vor-Ort-Termin: {PlannedFor.Value:dd.MM.yyyy}",
        SupportWorkPlanValues.NextOnSite => "Für nächsten Vor-Ort-Termin eingeplant",
        SupportWorkPlanValues.EveningRemote => "Für eine Abend-Remote-Aufgabe eingeplant",
        _ => Status
    };
}

public sealed class SupportOnSiteSuggestionItem
{
    public DateTime PlannedFor { get; set; }
    public bool HasPlannedTime { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string Source { get; set; } = "";
    public string Description { get; set; } = "";

    [JsonIgnore]
    public string DisplayText
    {
        get
        {
            // Uses the abbreviated day name, and includes the time only when HasPlannedTime is
            // true; a non-empty Description is appended after " · ".
            var date = HasPlannedTime
                ? PlannedFor.ToString("ddd., dd.MM.yyyy 'um' HH:mm 'Uhr'")
                : PlannedFor.ToString("ddd., dd.MM.yyyy");
            return string.IsNullOrWhiteSpace(Description) ? date : $"{date} · {Description}";
        }
    }
}

public sealed class SupportPublicMessageItem
{
    /// <summary>
    /// A new instance gets a fresh Id and the current UTC time. Deserialization replaces them when
    /// the JSON has those properties.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;
    public string AuthorType { get; set; } = "AldeRen-IT";
    public string AuthorName { get; set; } = "";
    public string Message { get; set; } = "";

    [JsonIgnore]
    public string DisplayAuthor => !string.IsNullOrWhiteSpace(AuthorName) ? AuthorName : AuthorType;
}

/// <summary>
/// Ticket as shown to the client, including its public message thread and the unread flag.
/// </summary>
public sealed class SupportClientTicketItem
{
    public Guid Id { get; set; }
    public string TicketNumber { get; set; } = "";
    public string DeviceKey { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public string DeviceName { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string Category { get; set; } = "";
    public string Message { get; set; } = "";
    public string AffectedScope { get; set; } = "";
    public string Status { get; set; } = SupportTicketStatusValues.Open;
    public string WorkPlan { get; set; } = SupportWorkPlanValues.Normal;
    public string PublicStatusNote { get; set; } = "";
    public string CompletionNote { get; set; } = "";
    public bool AfterHoursAuthorized { get; set; }
    public bool EmergencyServiceRequested { get; set; }
    public DateTime? PlannedFor { get; set; }
    public bool HasPlannedTime { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public DateTime? CompletedAt { get; set; }
    public DateTime? LastPublicUpdateAtUtc { get; set; }
    public bool HasUnreadUpdate { get; set; }
    public List<SupportPublicMessageItem> PublicMessages { get; set; } = [];

    [JsonIgnore]
    public string UnreadText => HasUnreadUpdate ? "NEU" : "";

    [JsonIgnore]
    public bool IsOpen => SupportTicketStatusValues.IsOpen(Status);

    [JsonIgnore]
    public string DisplayStatus => IsOpen
        ? WorkPlan switch
        {
            SupportWorkPlanValues.NextOnSite when PlannedFor.HasValue && HasPlannedTime => $"Vor-Ort-Termin: {PlannedFor.Value:dd.MM.yyyy HH:mm} Uhr",
            SupportWorkPlanValues.NextOnSite when PlannedFor.HasValue => $"Vor-Ort-Termin: {PlannedFor.Value:dd.MM.yyyy}",
            SupportWorkPlanValues.NextOnSite => "Für nächsten Vor-Ort-Termin eingeplant",
            SupportWorkPlanValues.EveningRemote => "Für eine Abend-Remote-Aufgabe eingeplant",
            _ => Status
        }
        : Status;

    [JsonIgnore]
    public string DeviceDisplay => string.IsNullOrWhiteSpace(SiteName)
        ? $"{DeviceType}: {DeviceName}"
        : $"{DeviceType}: {DeviceName} · {SiteName}";
}
