/*
 * Defines the string values for reminder entry kinds, priorities, recurrences and history actions,
 * plus the reminder item and the request and response shapes around it. Helpers map loose input
 * onto those values and onto German display text. Normalize is the gate: unknown, null or
 * differently cased input falls back to the default (Reminder, Normal, Once), and ToDisplay and
 * GetNextDueDate call it first, so stored strings need no exact casing. AdminReminderItem uses
 * these helpers to tell notes from reminders and to pick the date an entry is shown under.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public static class AdminEntryKindValues
{
    public const string Reminder = "Reminder";
    public const string Note = "Note";

    /// <summary>
    /// Only "Note" in any casing yields Note; everything else, including null and empty, becomes
    /// Reminder.
    /// </summary>
    public static string Normalize(string? value)
        => string.Equals(value, Note, StringComparison.OrdinalIgnoreCase) ? Note : Reminder;

    public static string ToDisplay(string? value)
        => Normalize(value) == Note ? "Notiz" : "Erinnerung";
}

public static class AdminReminderPriorityValues
{
    public const string Normal = "Normal";
    public const string Important = "Important";
    public const string Critical = "Critical";

    public static string Normalize(string? value)
    {
        if (string.Equals(value, Critical, StringComparison.OrdinalIgnoreCase)) return Critical;
        if (string.Equals(value, Important, StringComparison.OrdinalIgnoreCase)) return Important;
        return Normal;
    }

    /// <summary>
    /// Normal has no German text of its own: the default arm returns the constant "Normal"
    /// unchanged.
    /// </summary>
    public static string ToDisplay(string? value) => Normalize(value) switch
    {
        Critical => "Kritisch",
        Important => "Wichtig",
        _ => Normal
    };
}

public static class AdminReminderRecurrenceValues
{
    public const string Once = "Once";
    public const string Daily = "Daily";
    public const string Weekly = "Weekly";
    public const string Monthly = "Monthly";
    public const string Quarterly = "Quarterly";
    public const string HalfYearly = "HalfYearly";
    public const string Yearly = "Yearly";

    public static string Normalize(string? value)
    {
        if (string.Equals(value, Daily, StringComparison.OrdinalIgnoreCase)) return Daily;
        if (string.Equals(value, Weekly, StringComparison.OrdinalIgnoreCase)) return Weekly;
        if (string.Equals(value, Monthly, StringComparison.OrdinalIgnoreCase)) return Monthly;
        if (string.Equals(value, Quarterly, StringComparison.OrdinalIgnoreCase)) return Quarterly;
        if (string.Equals(value, HalfYearly, StringComparison.OrdinalIgnoreCase)) return HalfYearly;
        if (string.Equals(value, Yearly, StringComparison.OrdinalIgnoreCase)) return Yearly;
        return Once;
    }

    public static string ToDisplay(string? value) => Normalize(value) switch
    {
        Daily => "Täglich",
        Weekly => "Wöchentlich",
        Monthly => "Monatlich",
        Quarterly => "Quartalsweise",
        HalfYearly => "Halbjährlich",
        Yearly => "Jährlich",
        _ => "Einmalig"
    };

    /// <summary>
    /// Steps forward from the current due date by the recurrence interval until the date lies
    /// strictly after the completion day, so a late completion skips every missed period. Example:
    /// due on the 10th, Weekly, completed on the 25th gives the 17th, the 24th, then the 31st. The
    /// do-loop runs at least once, so an early completion still advances one step. Times of day are
    /// dropped from both dates. Once returns null, meaning no next occurrence.
    /// </summary>
    public static DateTime? GetNextDueDate(DateTime currentDueDate, string? recurrence, DateTime completedOn)
    {
        var normalized = Normalize(recurrence);
        if (normalized == Once) return null;

        var next = currentDueDate.Date;
        var today = completedOn.Date;
        do
        {
            // AddMonths clamps to the month's end, so a due date on the 31st moves to the 28th or
            // 29th of February, and later steps keep that smaller day.
            next = normalized switch
            {
                Daily => next.AddDays(1),
                Weekly => next.AddDays(7),
                Monthly => next.AddMonths(1),
                Quarterly => next.AddMonths(3),
                HalfYearly => next.AddMonths(6),
                Yearly => next.AddYears(1),
                _ => next.AddYears(100)
            };
        }
        while (next <= today);

        return next;
    }
}

public static class AdminReminderActionValues
{
    public const string Created = "Created";
    public const string Updated = "Updated";
    public const string Completed = "Completed";
    public const string Snoozed = "Snoozed";
    public const string Skipped = "Skipped";
    public const string Deleted = "Deleted";

    /// <summary>
    /// Unlike the other helpers this compares exactly, without normalizing; an unknown action is
    /// shown as given and null as empty.
    /// </summary>
    public static string ToDisplay(string? value) => value switch
    {
        Created => "Angelegt",
        Updated => "Geändert",
        Completed => "Erledigt",
        Snoozed => "Später erinnert",
        Skipped => "Übersprungen",
        Deleted => "Gelöscht",
        _ => value ?? ""
    };
}

public sealed class AdminReminderItem
{
    public Guid Id { get; set; }
    public string EntryKind { get; set; } = AdminEntryKindValues.Reminder;
    public string Title { get; set; } = "";
    public string Description { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string CustomerName { get; set; } = "";
    public string Priority { get; set; } = AdminReminderPriorityValues.Normal;
    public string Recurrence { get; set; } = AdminReminderRecurrenceValues.Once;
    /// <summary>
    /// Initialized to the local date at construction, so a deserialized item without a due date
    /// gets the day it was read.
    /// </summary>
    public DateTime DueDate { get; set; } = DateTime.Today;
    public DateTime? SnoozedUntil { get; set; }
    // Bei einer Notiz gibt DueDate nur aus Kompatibilitätsgründen das
    // Erstellungsdatum wieder; die führende Zeit ist CreatedAtUtc.
    // Alte Notizen ohne CreatedAtUtc dürfen nicht plötzlich wandern.

    [JsonIgnore]
    public bool IsNote => AdminEntryKindValues.Normalize(EntryKind) == AdminEntryKindValues.Note;

    /// <summary>
    /// Notes are dated by their local creation day, or by DueDate when CreatedAtUtc was never set.
    /// For reminders a snooze counts only while SnoozedUntil is today or later; an expired snooze
    /// falls back to DueDate. Example: due on the 3rd and snoozed to the 8th, asked on the 6th
    /// gives the 8th; asked on the 9th gives the 3rd, so it shows as overdue again.
    /// </summary>
    public DateTime EffectiveDueDate(DateTime today)
    {
        if (IsNote)
            return CreatedAtUtc != default
                ? CreatedAtUtc.ToLocalTime().Date
                : DueDate.Date;

        var dueDate = DueDate.Date;
        return SnoozedUntil.HasValue && SnoozedUntil.Value.Date >= today.Date
            ? SnoozedUntil.Value.Date
            : dueDate;
    }
    public string TargetPageKey { get; set; } = "";
    public string TargetLabel { get; set; } = "";
    public string SourceKey { get; set; } = "";
    public bool Enabled { get; set; } = true;
    public DateTime CreatedAtUtc { get; set; }
    public DateTime UpdatedAtUtc { get; set; }
    public DateTime? LastCompletedAtUtc { get; set; }
    public string LastCompletedBy { get; set; } = "";
}

public sealed class AdminReminderOverviewResponse
{
    public bool Success { get; set; } = true;
    public string Message { get; set; } = "";
    public int OverdueCount { get; set; }
    public int DueTodayCount { get; set; }
    public int UpcomingCount { get; set; }
    public List<AdminReminderItem> Reminders { get; set; } = new();
    public List<AdminReminderHistoryItem> History { get; set; } = new();
}

public sealed class AdminReminderSaveResponse
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public AdminReminderItem? Reminder { get; set; }
}

public sealed class SaveAdminReminderRequest
{
    /// <summary>
    /// Defaults to a fresh item, so a request without a reminder still holds a non-null one dated
    /// today.
    /// </summary>
    public AdminReminderItem Reminder { get; set; } = new();
    public string Actor { get; set; } = "";
}

public class AdminReminderHistoryItem
{
}
