/*
 * Shared support-ticket data contracts, serialized as JSON through System.Text.Json, carrying a
 * ticket's state along with the admin create, update, overview, timer and daily-summary messages
 * built around it. SupportTicketItem holds the stored fields for customer, device, scheduling,
 * calendar sync, public messages, timer and billing. Its JsonIgnore members are derived from those
 * fields on whichever side reads the object. Timer history lives in SupportWorkTimeEntryItem
 * records, and RecordedTimerMinutes sums their AppliedMinutes. Status, plan and billing values are
 * plain German strings, so the two sides must agree on their exact spelling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public sealed class SupportTicketItem
{
    /// <summary>
    /// Each new instance gets a fresh Guid, which deserialized data replaces whenever it carries an
    /// Id.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string TicketNumber { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public Guid EmployeeId { get; set; }
    public string EmployeeName { get; set; } = "";
    public string ClientId { get; set; } = "";
    public string ClientName { get; set; } = "";
    public string WindowsUser { get; set; } = "";
    public string RequesterName { get; set; } = "";
    public string DeviceKey { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public string DeviceName { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string DeviceDetail { get; set; } = "";
    /// <summary>
    /// These string defaults are the starting values for a new ticket. The WorkPlan values are
    /// compared ordinally in DisplayStatus, so spelling, case and umlauts must match exactly.
    /// </summary>
    public string Category { get; set; } = "Probleme";
    public string Message { get; set; } = "";
    public string AffectedScope { get; set; } = "";

    public bool IsInternalTask { get; set; }

    public bool AfterHoursAuthorized { get; set; }

    public bool EmergencyServiceRequested { get; set; }

    public DateTime? SpecialSupportAuthorizedAt { get; set; }

    public Guid SpecialSupportAuthorizedByEmployeeId { get; set; }

    public string SpecialSupportAuthorizedByName { get; set; } = "";

    /// <summary>
    /// Status feeds IsOpen, and IsOpen gates every scheduled text in DisplayStatus.
    /// </summary>
    public string Status { get; set; } = "Offen";
    public string WorkPlan { get; set; } = "Normal";
    public DateTime? PlannedFor { get; set; }
    public bool HasPlannedTime { get; set; }
    /// <summary>
    /// The duration defaults to 60 minutes and stays a plain count, independent of PlannedFor.
    /// </summary>
    public int PlannedDurationMinutes { get; set; } = 60;
    public bool ExchangeCalendarEnabled { get; set; } = true;
    public string ExchangeCalendarEventId { get; set; } = "";
    public string ExchangeCalendarWebLink { get; set; } = "";
    public string ExchangeCalendarSyncStatus { get; set; } = "Noch nicht synchronisiert";
    public string ExchangeCalendarSyncMessage { get; set; } = "";
    public DateTime? ExchangeCalendarLastSyncAt { get; set; }

    public string PublicStatusNote { get; set; } = "";
    public string InternalNote { get; set; } = "";
    public string CompletionNote { get; set; } = "";

    public List<SupportPublicMessageItem> PublicMessages { get; set; } = new();

    public DateTime? LastPublicUpdateAtUtc { get; set; }

    public DateTime? ClientLastReadAtUtc { get; set; }

    public string ClientLastReadBy { get; set; } = "";

    public int WorkMinutes { get; set; }

    public DateTime? ActiveTimerStartedAtUtc { get; set; }

    public string ActiveTimerStartedBy { get; set; } = "";

    public List<SupportWorkTimeEntryItem> WorkTimeEntries { get; set; } = new();

    public int IncludedMinutesApplied { get; set; }

    public int BillableMinutes { get; set; }

    public string BillingMode { get; set; } = "Nicht berechnen";

    public int IncludedMinutesPerMonthAtCompletion { get; set; }

    public int BillingPostingYear { get; set; }

    public int BillingPostingMonth { get; set; }

    public DateTime? BillingReleasedAtUtc { get; set; }

    /// <summary>
    /// CreatedAt and UpdatedAt default to local time, unlike the fields ending in Utc.
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.Now;
    public DateTime UpdatedAt { get; set; } = DateTime.Now;
    public string UpdatedBy { get; set; } = "";
    public DateTime? CompletedAt { get; set; }

    /// <summary>
    /// Members marked JsonIgnore are left out of serialization and are recomputed from the stored
    /// fields after deserializing.
    /// </summary>
    [JsonIgnore]
    public bool IsOpen => SupportTicketStatusValues.IsOpen(Status);

    [JsonIgnore]
    public string DisplayStatus
    {
        get
        {
            // The dated on-site case is checked first. An on-site ticket without PlannedFor falls
            // through to the generic on-site text below. When HasPlannedTime is false, only the
            // date is shown, for example "Vor-Ort-Termin: dd.MM.yyyy".
            if (string.Equals(WorkPlan, "Nächster Vor-Ort-Termin", StringComparison.Ordinal) && IsOpen && PlannedFor.HasValue)
            {
                return HasPlannedTime ? $"Vor-Ort-Termin: {PlannedFor.Value:dd.MM.yyyy HH:mm} Uhr" : $"Vor-Ort-Termin: {PlannedFor.Value:dd.MM.yyyy}";
            }

            if (string.Equals(WorkPlan, "Abends Remote", StringComparison.Ordinal) && IsOpen)
            {
                return "Für eine Abend-Remote-Aufgabe eingeplant";
            }

            if (string.Equals(WorkPlan, "Nächster Vor-Ort-Termin", StringComparison.Ordinal) && IsOpen)
            {
                return "Für nächsten Vor-Ort-Termin eingeplant";
            }

            // Closed tickets and any other WorkPlan, such as "Normal", show the raw Status.
            return Status;
        }
    }

    [JsonIgnore]
    public string SourceText => IsInternalTask ? "Intern" : "Kunde";

    [JsonIgnore]
    public bool TimerRunning => ActiveTimerStartedAtUtc.HasValue;

    [JsonIgnore]
    public string TimerStatusText => ActiveTimerStartedAtUtc.HasValue
        ? $"Läuft seit {ToLocal(ActiveTimerStartedAtUtc.Value):dd.MM.yyyy HH:mm:ss}"
        : "Gestoppt";

    /// <summary>
    /// A null entry list counts as zero, and negative entries are clamped to zero. For example,
    /// entries of 15, -5 and 30 minutes give 45.
    /// </summary>
    [JsonIgnore]
    public int RecordedTimerMinutes => (WorkTimeEntries ?? new List<SupportWorkTimeEntryItem>()).Sum(entry => Math.Max(0, entry.AppliedMinutes));

    [JsonIgnore]
    public string DeviceDisplay => string.IsNullOrWhiteSpace(SiteName)
        ? $"{DeviceType}: {DeviceName}"
        : $"{DeviceType}: {DeviceName} · {SiteName}";

    /// <summary>
    /// Any value whose Kind is not Utc, including Local, is relabelled as UTC before conversion.
    /// Stored timestamps are therefore always read as UTC, whatever their Kind says.
    /// </summary>
    private static DateTime ToLocal(DateTime value)
    {
        return value.Kind == DateTimeKind.Utc
            ? value.ToLocalTime()
            : DateTime.SpecifyKind(value, DateTimeKind.Utc).ToLocalTime();
    }
}


/// <summary>
/// A single recorded stretch of timer work. AppliedMinutes is the figure that RecordedTimerMinutes
/// sums.
/// </summary>
public sealed class SupportWorkTimeEntryItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public DateTime StartedAtUtc { get; set; }
    public DateTime StoppedAtUtc { get; set; }
    public int DurationSeconds { get; set; }
    public int AppliedMinutes { get; set; }
    public string CreatedBy { get; set; } = "EvroTo Control Center";

    /// <summary>
    /// This repeats the ToLocal conversion inline because ToLocal is private to SupportTicketItem.
    /// The stop part shows only the time, so an entry running past midnight displays no second
    /// date.
    /// </summary>
    [JsonIgnore]
    public string DisplayText => $"{(StartedAtUtc.Kind == DateTimeKind.Utc ? StartedAtUtc.ToLocalTime() : DateTime.SpecifyKind(StartedAtUtc, DateTimeKind.Utc).ToLocalTime()):dd.MM.yyyy HH:mm:ss} – {(StoppedAtUtc.Kind == DateTimeKind.Utc ? StoppedAtUtc.ToLocalTime() : DateTime.SpecifyKind(StoppedAtUtc, DateTimeKind.Utc).ToLocalTime()):HH:mm:ss} · {AppliedMinutes} Min.";
}

/// <summary>
/// Reply to a timer action, returning the ticket together with the minutes and seconds reported for
/// that action.
/// </summary>
public sealed class SupportTicketTimerResponse : ApiResult
{
    public SupportTicketItem? Ticket { get; set; }
    public int AddedMinutes { get; set; }
    public int DurationSeconds { get; set; }
}

/// <summary>
/// A new ticket defaults to the "general" device key and to billing "Vom Kontingent", whereas a
/// SupportTicketItem itself defaults to "Nicht berechnen".
/// </summary>
public sealed class SupportTicketAdminCreateRequest
{
    public string CustomerNumber { get; set; } = "";
    public string DeviceKey { get; set; } = "general";
    public string Category { get; set; } = "Probleme";
    public string Message { get; set; } = "";
    public string InternalNote { get; set; } = "";
    public string WorkPlan { get; set; } = "Normal";
    public string BillingMode { get; set; } = "Vom Kontingent";
}

public sealed class SupportTicketAdminCreateResponse : ApiResult
{
    public SupportTicketItem? Ticket { get; set; }
}

public sealed class SupportTicketAdminDeviceCatalogResponse : ApiResult
{
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public List<SupportDeviceCatalogItem> Devices { get; set; } = new();
}

/// <summary>
/// The editable fields an admin sends to change a ticket. Its defaults match those of
/// SupportTicketItem.
/// </summary>
public sealed class SupportTicketAdminUpdateRequest
{
    public string Status { get; set; } = "Offen";
    public string WorkPlan { get; set; } = "Normal";
    public DateTime? PlannedFor { get; set; }
    public bool HasPlannedTime { get; set; }
    public int PlannedDurationMinutes { get; set; } = 60;
    public bool ExchangeCalendarEnabled { get; set; } = true;
    public string PublicStatusNote { get; set; } = "";
    public string InternalNote { get; set; } = "";
    public string CompletionNote { get; set; } = "";
    public string BillingMode { get; set; } = "Nicht berechnen";
    public int WorkMinutes { get; set; }
}

/// <summary>
/// One customer's tickets, together with this month's included, used, remaining and billable minute
/// totals and the calendar configuration state.
/// </summary>
public sealed class SupportTicketAdminOverviewResponse
{
    public string CustomerNumber { get; set; } = "";
    public int IncludedMinutesPerMonth { get; set; }
    public int UsedIncludedMinutesThisMonth { get; set; }
    public int RemainingIncludedMinutesThisMonth { get; set; }
    public int BillableMinutesThisMonth { get; set; }
    public bool ExchangeCalendarConfigured { get; set; }
    public bool ExchangeCalendarSupportSyncEnabled { get; set; }
    public string ExchangeCalendarStatusMessage { get; set; } = "";
    public List<SupportTicketItem> Tickets { get; set; } = new();
    public List<SupportOnSiteSuggestionItem> OnSiteSuggestions { get; set; } = new();
}

/// <summary>
/// Counts for the daily task view. GeneratedAt defaults to local time when the instance is created.
/// </summary>
public sealed class DailyTaskSummaryResponse
{
    public int OpenSupportCount { get; set; }
    public int CriticalSupportCount { get; set; }
    public int OnSiteSupportCount { get; set; }
    public int EveningRemoteSupportCount { get; set; }
    public int OpenPrinterOrderCount { get; set; }
    public int DueSoftwareMaintenanceCount { get; set; }
    public int OpenPrivateSupportCount { get; set; }
    public int OpenPrivateServiceCount { get; set; }
    public int OpenWorkshopServiceCount { get; set; }
    public int TodayPrivateMaintenanceCount { get; set; }
    public DateTime GeneratedAt { get; set; } = DateTime.Now;
}
