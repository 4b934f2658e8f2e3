/*
 * Defines the German display strings stored as values for software maintenance settings. Each set
 * has a Normalize that trims input, matches it case-insensitively against its list and falls back
 * to a fixed default. SoftwareMaintenanceItem holds one maintained program's settings as these
 * strings, plus prices and a History of SoftwareMaintenanceHistoryItem records; its JSON-ignored
 * properties format these for display. SoftwareMaintenanceNotificationSchedule turns a close-by
 * time string into reminder start times on a maintenance day.
 * SoftwareMaintenanceScheduleCalculator derives the next due date from the item's schedule and a
 * completion time.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Schedule labels as stored in SoftwareMaintenanceItem.Schedule; All fixes both their order and
/// the set that Normalize accepts.
/// </summary>
public static class SoftwareMaintenanceScheduleValues
{
    public const string Monthly = "Monatlich";
    public const string Every2Months = "Alle 2 Monate";
    public const string Quarterly = "Quartalsweise";
    public const string SemiAnnual = "Halbjährlich";
    public const string Annual = "Jährlich";
    public const string EveryNWeeks = "Alle X Wochen";
    public const string FixedQuarterStart = "Fester Quartalsbeginn";

    public static IReadOnlyList<string> All { get; } =
    [
        Monthly,
        Every2Months,
        Quarterly,
        SemiAnnual,
        Annual,
        EveryNWeeks,
        FixedQuarterStart
    ];

    /// <summary>
    /// Returns the canonical constant, not the caller's spelling, so " quartalsweise " yields
    /// Quarterly. Null, blank or unknown input also yields Quarterly, which the calculator turns
    /// into a three-month interval.
    /// </summary>
    public static string Normalize(string? value) =>
        All.FirstOrDefault(item => item.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase)) ?? Quarterly;
}

public static class SoftwareMaintenanceExecutionValues
{
    public const string Remote = "Remote";
    public const string OnSite = "Vor Ort";

    public static IReadOnlyList<string> All { get; } = [Remote, OnSite];

    public static string Normalize(string? value) =>
        All.FirstOrDefault(item => item.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase)) ?? Remote;
}

public static class SoftwareMaintenanceWindowValues
{
    public const string BusinessHours = "Geschäftszeiten";
    public const string Evening = "Abends";
    public const string Weekend = "Wochenende";
    public const string Any = "Beliebig";

    public static IReadOnlyList<string> All { get; } = [BusinessHours, Evening, Weekend, Any];

    public static string Normalize(string? value) =>
        All.FirstOrDefault(item => item.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase)) ?? BusinessHours;
}

public static class SoftwareMaintenanceNotificationValues
{
    public const string Off = "Aus";
    public const string AllEmployees = "Alle Mitarbeiter";
    public const string Site = "Nur Standort";
    public const string SelectedEmployees = "Ausgewählte Mitarbeiter";

    public static IReadOnlyList<string> All { get; } = [Off, AllEmployees, Site, SelectedEmployees];

    /// <summary>
    /// The fallback here is AllEmployees rather than the first entry Off, so null or unknown input
    /// turns notifications on.
    /// </summary>
    public static string Normalize(string? value) =>
        All.FirstOrDefault(item => item.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase)) ?? AllEmployees;
}

public static class SoftwareMaintenanceNotificationSchedule
{
    /// <summary>
    /// Tries a two-field hh:mm string first, then any general TimeSpan form, and keeps a result
    /// only if it is from 00:00 up to but not including 24:00. Anything else, including null,
    /// becomes 18:00. For example, "8" parses as eight days and "1.02:00" as one day two hours;
    /// both are out of range, so 18:00 is returned.
    /// </summary>
    public static TimeSpan ParseCloseTime(string? value)
    {
        if (TimeSpan.TryParseExact((value ?? "").Trim(), @"hh\:mm", null, out var parsed) &&
            parsed >= TimeSpan.Zero && parsed < TimeSpan.FromDays(1))
            return parsed;

        if (TimeSpan.TryParse((value ?? "").Trim(), out parsed) &&
            parsed >= TimeSpan.Zero && parsed < TimeSpan.FromDays(1))
            return parsed;

        return TimeSpan.FromHours(18);
    }

    /// <summary>
    /// Round-trips through ParseCloseTime, so the result is always two-digit hh:mm and unparseable
    /// input is rewritten to "18:00".
    /// </summary>
    public static string NormalizeCloseTime(string? value)
        => ParseCloseTime(value).ToString(@"hh\:mm");

    /// <summary>
    /// Returns the earlier of 08:00 and four hours before close on the maintenance day; the time of
    /// day in maintenanceDate is discarded. Close 18:00 gives 14:00 against 08:00, so 08:00. Close
    /// 10:00 gives 06:00. Close 02:00 gives 22:00 on the previous day.
    /// </summary>
    public static DateTime GetReminderStart(DateTime maintenanceDate, string? closeTime)
    {
        var date = maintenanceDate.Date;
        var close = date.Add(ParseCloseTime(closeTime));
        var fourHoursBeforeClose = close.AddHours(-4);
        var eightOClock = date.AddHours(8);
        return fourHoursBeforeClose < eightOClock ? fourHoursBeforeClose : eightOClock;
    }

    /// <summary>
    /// Never earlier than GetReminderStart: later of one hour before close and the first reminder
    /// start.
    /// </summary>
    public static DateTime GetFinalReminderStart(DateTime maintenanceDate, string? closeTime)
    {
        var date = maintenanceDate.Date;
        var close = date.Add(ParseCloseTime(closeTime));
        var oneHourBeforeClose = close.AddHours(-1);
        // Reusing the first reminder's rule keeps the final start from preceding it. With close
        // 00:30 both candidates fall on the previous day (23:30 and 20:30), so 23:30 on that day
        // is returned.
        var reminderStart = GetReminderStart(date, closeTime);
        // Example: close 18:00 gives 17:00 vs 08:00, so 17:00.
        return oneHourBeforeClose > reminderStart ? oneHourBeforeClose : reminderStart;
    }
}

public static class SoftwareMaintenanceBillingValues
{
    public const string NoCharge = "Nicht berechnen";
    public const string Per15Minutes = "Separat pro 15 Minuten";
    public const string FlatRate = "Pauschale je Wartung";
    public const string IncludedQuota = "Vertragskontingent + Mehrzeit";

    /// <summary>
    /// IncludedQuota is not in All, so anything that lists All does not offer it, while Normalize
    /// still recognizes it through its own check before the list lookup.
    /// </summary>
    public static IReadOnlyList<string> All { get; } =
        [NoCharge, Per15Minutes, FlatRate];

    /// <summary>
    /// Trims and matches case-insensitively; null, blank or unknown values fall back to
    /// Per15Minutes, not NoCharge.
    /// </summary>
    public static string Normalize(string? value)
    {
        var normalized = value?.Trim() ?? "";
        if (IncludedQuota.Equals(normalized, StringComparison.OrdinalIgnoreCase))
            return IncludedQuota;

        return All.FirstOrDefault(item => item.Equals(normalized, StringComparison.OrdinalIgnoreCase))
               ?? Per15Minutes;
    }

    /// <summary>
    /// Gives the same result as Normalize except that IncludedQuota comes back as Per15Minutes, so
    /// every result of this method is one of the entries in All.
    /// </summary>
    public static string NormalizeActive(string? value)
    {
        var mode = Normalize(value);

        // Kontingentlogik ist derzeit nicht freigegeben.
        return mode == IncludedQuota ? Per15Minutes : mode;
    }
}

public static class SoftwareMaintenanceResultValues
{
    public const string Completed = "Durchgeführt";
    public const string NoUpdateAvailable = "Geprüft – kein Update verfügbar";
    public const string Deferred = "Verschoben";

    public static IReadOnlyList<string> All { get; } = [Completed, NoUpdateAvailable, Deferred];

    public static string Normalize(string? value) =>
        All.FirstOrDefault(item => item.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase)) ?? Completed;
}

/// <summary>
/// One maintained program with its schedule, execution, notification and billing settings and its
/// past runs. The string settings are not normalized on assignment, so they hold whatever text was
/// set until it is passed through the matching Normalize.
/// </summary>
public sealed class SoftwareMaintenanceItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public bool Enabled { get; set; } = true;

    public string SoftwareName { get; set; } = "Neue Software";
    public string Manufacturer { get; set; } = "";
    public Guid? SiteId { get; set; }
    public string LinkedDeviceName { get; set; } = "";
    public string CurrentVersion { get; set; } = "";
    public string MaintenanceType { get; set; } = "Update / Patch";

    public string Schedule { get; set; } = SoftwareMaintenanceScheduleValues.Quarterly;
    /// <summary>
    /// Read only for the EveryNWeeks schedule; values below 1 are treated as 1 both in
    /// ScheduleDisplay and in the next-due calculation.
    /// </summary>
    public int IntervalWeeks { get; set; } = 6;
    public DateTime? NextDueDate { get; set; }
    public DateTime? LastCompletedAt { get; set; }

    public string ExecutionType { get; set; } = SoftwareMaintenanceExecutionValues.Remote;
    public string PreferredWindow { get; set; } = SoftwareMaintenanceWindowValues.BusinessHours;
    public int DefaultDurationMinutes { get; set; } = 60;

    public string NotificationAudience { get; set; } = SoftwareMaintenanceNotificationValues.AllEmployees;
    public List<Guid> NotificationEmployeeIds { get; set; } = [];

    public bool RequireProgramClosed { get; set; }
    /// <summary>
    /// Stored as text in hh:mm form; when read through ParseCloseTime, an unparseable value counts
    /// as 18:00.
    /// </summary>
    public string CloseProgramByTime { get; set; } = "18:00";
    public bool SendEmailReminder { get; set; }

    public string BillingMode { get; set; } = SoftwareMaintenanceBillingValues.Per15Minutes;
    public string PriceTemplateName { get; set; } = "";
    public decimal PricePer15MinutesNet { get; set; }
    public decimal FlatRatePriceNet { get; set; }
    public decimal OveragePricePer15MinutesNet { get; set; }

    public string Notes { get; set; } = "";
    public List<SoftwareMaintenanceHistoryItem> History { get; set; } = [];

    /// <summary>
    /// Appends the manufacturer after a middle dot only when it is not blank, so an item without a
    /// manufacturer shows just its software name.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public string DisplayName =>
        string.IsNullOrWhiteSpace(Manufacturer)
            ? SoftwareName
            : $"{SoftwareName} · {Manufacturer}";

    /// <summary>
    /// Switches on the raw Schedule with exact, case-sensitive matches, so other values, including
    /// differently cased labels, are shown unchanged. An IntervalWeeks of 0 displays as "Alle 1
    /// Wochen".
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public string ScheduleDisplay => Schedule switch
    {
        SoftwareMaintenanceScheduleValues.EveryNWeeks =>
            $"Alle {Math.Max(1, IntervalWeeks)} Wochen",
        SoftwareMaintenanceScheduleValues.FixedQuarterStart =>
            "1. Arbeitstag Jan/Apr/Jul/Okt",
        _ => Schedule
    };

    /// <summary>
    /// A null due date shows a prompt to set an appointment instead of a date.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public string NextDueText => NextDueDate?.ToString("dd.MM.yyyy") ?? "Termin festlegen";

    /// <summary>
    /// Matches the raw BillingMode exactly. IncludedQuota therefore still shows its quota text
    /// although NormalizeActive maps it away, and any unmatched value, NoCharge included, falls to
    /// the no-charge text.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public string BillingDisplay => BillingMode switch
    {
        SoftwareMaintenanceBillingValues.Per15Minutes =>
            $"{PricePer15MinutesNet:N2} EUR / 15 Min.",
        SoftwareMaintenanceBillingValues.FlatRate =>
            $"{FlatRatePriceNet:N2} EUR pauschal",
        SoftwareMaintenanceBillingValues.IncludedQuota =>
            $"Kontingent, Mehrzeit {OveragePricePer15MinutesNet:N2} EUR / 15 Min.",
        _ => "Nicht berechnen"
    };
}

/// <summary>
/// Record of one maintenance run. The Snapshot price fields are properties separate from the item's
/// prices, so later price changes on the item do not alter them.
/// </summary>
public sealed class SoftwareMaintenanceHistoryItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    /// <summary>
    /// Defaults to local DateTime.Now at construction, so a record whose JSON lacks this field
    /// keeps the time it was created.
    /// </summary>
    public DateTime CompletedAt { get; set; } = DateTime.Now;
    public string Result { get; set; } = SoftwareMaintenanceResultValues.Completed;
    public string VersionBefore { get; set; } = "";
    public string VersionAfter { get; set; } = "";
    public bool BackupChecked { get; set; }
    public bool PreUpdateBackupCreated { get; set; }
    public bool UpdateAvailable { get; set; }
    public bool UpdateInstalled { get; set; }
    public bool ApplicationStartChecked { get; set; }
    public bool FunctionalTestChecked { get; set; }
    public int WorkMinutes { get; set; }
    public string Notes { get; set; } = "";

    public string BillingModeSnapshot { get; set; } = SoftwareMaintenanceBillingValues.NoCharge;
    public decimal PricePer15MinutesNetSnapshot { get; set; }
    public decimal FlatRatePriceNetSnapshot { get; set; }
    public decimal OveragePricePer15MinutesNetSnapshot { get; set; }
    public int IncludedMinutesPerMonthAtCompletion { get; set; }
    public int IncludedMinutesApplied { get; set; }
    public int BillableMinutes { get; set; }
    public decimal TotalPriceNet { get; set; }
    public int BillingPostingYear { get; set; }
    public int BillingPostingMonth { get; set; }
    public DateTime? BillingReleasedAtUtc { get; set; }

    [System.Text.Json.Serialization.JsonIgnore]
    public string DisplayText
    {
        get
        {
            // Shows whichever version is filled, or "before → after" when both are; if both are
            // blank, versionText is blank and the version part is dropped.
            var versionText = string.IsNullOrWhiteSpace(VersionAfter)
                ? VersionBefore
                : string.IsNullOrWhiteSpace(VersionBefore)
                    ? VersionAfter
                    : $"{VersionBefore} → {VersionAfter}";

            var versionPart = string.IsNullOrWhiteSpace(versionText) ? "" : $" · Version {versionText}";
            // The posting period is shown only when it is valid (year above 0, month 1 to 12) and
            // differs from the completion month. For example, completing in month 03 and posting
            // to 04 of the same year adds " · Abrechnung 04/" followed by the year.
            var billingPart = BillingPostingYear > 0
    && BillingPostingMonth is >= 1 and <= 12
    && (BillingPostingYear != CompletedAt.Year || BillingPostingMonth != CompletedAt.Month)

                ? $" · Abrechnung {BillingPostingMonth:00}/{BillingPostingYear}"
                : "";

            return $"{CompletedAt:dd.MM.yyyy} · {Result} · {WorkMinutes} Min.{versionPart}{billingPart} · {TotalPriceNet:N2} EUR netto";
        }
    }
}

/// <summary>
/// Derives the next due date from an item's schedule and a completion time; only the date part of
/// the completion counts.
/// </summary>
public static class SoftwareMaintenanceScheduleCalculator
{
    public static DateTime CalculateNextDueDate(SoftwareMaintenanceItem item, DateTime completedAt)
    {
        var baseDate = completedAt.Date;
        // Normalizing first makes differently cased schedules act as their canonical value and
        // treats anything unrecognized as Quarterly.
        var schedule = SoftwareMaintenanceScheduleValues.Normalize(item.Schedule);

        // AddMonths clamps to the target month's last day, so a completion on day 31 plus one
        // month into a 30-day month lands on day 30.
        return schedule switch
        {
            SoftwareMaintenanceScheduleValues.Monthly => baseDate.AddMonths(1),
            SoftwareMaintenanceScheduleValues.Every2Months => baseDate.AddMonths(2),
            SoftwareMaintenanceScheduleValues.Quarterly => baseDate.AddMonths(3),
            SoftwareMaintenanceScheduleValues.SemiAnnual => baseDate.AddMonths(6),
            SoftwareMaintenanceScheduleValues.Annual => baseDate.AddYears(1),
            SoftwareMaintenanceScheduleValues.EveryNWeeks => baseDate.AddDays(7 * Math.Max(1, item.IntervalWeeks)),
            SoftwareMaintenanceScheduleValues.FixedQuarterStart => GetNextQuarterWorkday(baseDate),
            _ => baseDate.AddMonths(3)
        };
    }

    /// <summary>
    /// Returns the first weekday (Monday to Friday) of January, April, July or October that lies
    /// strictly after afterDate, so completing on such a day moves the due date to the next
    /// quarter. Public holidays are not considered. The loops scan the given year and the next two
    /// years, and next January always falls in that span.
    /// </summary>
    public static DateTime GetNextQuarterWorkday(DateTime afterDate)
    {
        var date = afterDate.Date;
        int[] months = [1, 4, 7, 10];

        for (var year = date.Year; year <= date.Year + 2; year++)
        {
            foreach (var month in months)
            {
                var candidate = FirstWorkday(year, month);
                if (candidate > date)
                    return candidate;
            }
        }

        return FirstWorkday(date.Year + 1, 1);
    }

    /// <summary>
    /// Steps forward from the 1st past Saturdays and Sundays, so a month that starts on a Saturday
    /// yields the 3rd.
    /// </summary>
    private static DateTime FirstWorkday(int year, int month)
    {
        var date = new DateTime(year, month, 1);

        while (date.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday)
            date = date.AddDays(1);

        return date;
    }
}
