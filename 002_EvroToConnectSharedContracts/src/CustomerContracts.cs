/*
 * Holds the shared contracts for customer maintenance, pricing, reminders and mail settings, plus
 * the static logic that turns interval names into visit counts, prices and due dates. Interval
 * names such as "Quartalsweise" are trimmed and matched case-insensitively, and any other text
 * counts as unscheduled. MaintenanceIntervalPricing.Calculate takes a DeviceMaintenanceItem and
 * derives yearly remote and on-site visit counts, which the visit calculation item then prices.
 * MaintenanceScheduleCalculator computes next due dates and can snap them to a customer's
 * weekday-in-month slot once NormalizeCalendarRule has clamped the rule.
 * MaintenanceTemplateCatalog writes a template's per-device-kind intervals into existing
 * maintenance records, and those records feed the calculations above.
 */
namespace EvroTo.Connect.Shared.Contracts;

using System.Text.Json.Serialization;

public sealed class MaintenanceVisitCalculationItem
{
    /// <summary>
    /// Holds the raw count from the remote interval, before on-site visits are subtracted.
    /// RemoteVisitsPerYear is the billed remainder.
    /// </summary>
    public int ScheduledRemoteVisitsPerYear { get; init; }
    public int RemoteVisitsPerYear { get; init; }
    public int OnSiteVisitsPerYear { get; init; }
    public decimal RemoteUnitPriceNet { get; init; }
    public decimal OnSiteUnitPriceNet { get; init; }

    /// <summary>
    /// Derived from the stored counts and prices and left out of JSON, so a deserialized item
    /// recomputes it. Example: 3 remote visits at 50 and 1 on-site visit at 120 give 3*50 + 1*120 =
    /// 270.
    /// </summary>
    [JsonIgnore]
    public decimal AnnualPriceNet => RemoteVisitsPerYear * RemoteUnitPriceNet + OnSiteVisitsPerYear * OnSiteUnitPriceNet;

    /// <summary>
    /// One twelfth of the annual price, rounded to cents with halves away from zero. For example,
    /// 270 / 12 gives 22.50, and 100 / 12 = 8.333… gives 8.33.
    /// </summary>
    [JsonIgnore]
    public decimal MonthlyPriceNet => Math.Round(AnnualPriceNet / 12m, 2, MidpointRounding.AwayFromZero);
}

public static class MaintenanceIntervalPricing
{
    /// <summary>
    /// Maps an interval name to visits per year, which is 12 divided by the months that
    /// MaintenanceScheduleCalculator.GetIntervalMonths returns for the same name. Null, blank,
    /// "Nach Bedarf" or any unknown text yields 0, which Calculate treats as no visits.
    /// </summary>
    public static int GetScheduledVisitsPerYear(string? interval)
    {
        string value = (interval ?? string.Empty).Trim();
        if (value.Equals("Monatlich", StringComparison.OrdinalIgnoreCase)) return 12;
        if (value.Equals("Alle 2 Monate", StringComparison.OrdinalIgnoreCase)) return 6;
        if (value.Equals("Quartalsweise", StringComparison.OrdinalIgnoreCase)) return 4;
        if (value.Equals("Halbjährlich", StringComparison.OrdinalIgnoreCase)) return 2;
        if (value.Equals("Jährlich", StringComparison.OrdinalIgnoreCase)) return 1;
        return 0;
    }

    /// <summary>
    /// A null maintenance record yields zero counts for both visit kinds instead of throwing,
    /// because the null-conditional access hands null to the interval lookup.
    /// </summary>
    public static MaintenanceVisitCalculationItem Calculate(DeviceMaintenanceItem maintenance, decimal remoteUnitPriceNet, decimal onSiteUnitPriceNet)
    {
        int scheduledRemote = GetScheduledVisitsPerYear(maintenance?.RemoteInterval);
        int onSiteVisitsPerYear = GetScheduledVisitsPerYear(maintenance?.OnSiteInterval);

        // Inkludierte Vor-Ort-Besuche ersetzen je einen Remote-Termin;
        // übrige Remote-Zeitpunkte bleiben zusätzlich kostenpflichtig.
        int remoteVisitsPerYear = Math.Max(0, scheduledRemote - onSiteVisitsPerYear);
        // Example: a "Quartalsweise" remote interval with a "Jährlich" on-site interval gives 4 -
        // 1 = 3 billed remote visits. A monthly on-site interval with a yearly remote one would
        // give 1 - 12, which is clamped to 0. Negative unit prices are clamped to 0 as well, so
        // the derived prices never fall below zero.
        return new MaintenanceVisitCalculationItem
        {
            ScheduledRemoteVisitsPerYear = scheduledRemote,
            RemoteVisitsPerYear = remoteVisitsPerYear,
            OnSiteVisitsPerYear = onSiteVisitsPerYear,
            RemoteUnitPriceNet = Math.Max(0, remoteUnitPriceNet),
            OnSiteUnitPriceNet = Math.Max(0, onSiteUnitPriceNet)
        };
    }
}

/// <summary>
/// Kundenindividueller Leistungspreis. ServiceCode ist bewusst ein stabiler
/// Fachschlüssel und muss nicht exakt einem Service in dieser Datenbank
/// entsprechen.
/// </summary>
public class CustomerServicePriceOverrideItem
{
    public string ServiceCode { get; set; } = "";
    public decimal UnitPriceNet { get; set; }
    public string Notes { get; set; } = "";
}

public sealed class ClientMaintenanceReminderItem
{
    public string ReminderKey { get; set; } = "";
    public DateTime? MaintenanceDate { get; set; }
    public bool Active { get; set; }
    public DateTime? VisibleFrom { get; set; }
    public DateTime? VisibleUntil { get; set; }
    /// <summary>
    /// Defaults to "Remote". MarkCompleted in this file treats only "Vor-Ort" as on-site, so any
    /// other string, including this default, is handled as remote there.
    /// </summary>
    public string VisitType { get; set; } = "Remote";
    public string CompanyName { get; set; } = "";
    public string DeviceName { get; set; } = "";
    public string Title { get; set; } = "";
    public string Message { get; set; } = "";
}

public sealed class MaintenanceReminderMailDispatchItem
{
    public string DispatchKey { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public DateTime MaintenanceDate { get; set; }
    public DateTime SentAt { get; set; }
}

public sealed class MaintenanceReminderTestMailRequest
{
    public string Recipients { get; set; } = "";
}

public sealed class WeeklyOperationsReportTestMailRequest
{
    public string Recipients { get; set; } = "";
}

/// <summary>
/// Kundenindividuelle Wartungstermine. Wenn Enabled true ist, werden die
/// Folgetermine auf dieses feste Wochentags-Muster ausgerichtet.
/// </summary>
public sealed class CustomerMaintenanceCalendarRuleItem
{
    /// <summary>
    /// When false, NormalizeCalendarRule still clamps the other fields, but GetNextDueDate ignores
    /// the rule and GetUpcomingCustomerSlots returns an empty list.
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Montag bis Sonntag.
    /// </summary>
    public string Weekday { get; set; } = "Freitag";

    /// <summary>Woche im Monat: 1, 2, 3 oder 4 für feste Wochen, 5 für "letzter".</summary>
    public int WeekOfMonth { get; set; } = 1;

    /// <summary>
    /// Monat innerhalb des Kundenquartals: 1 = erster Monat, 2 = zweiter,
    /// 3 = dritter. Dadurch wird pro Quartal nur ein einziger Wartungstermin gebildet.
    /// </summary>
    public int MonthInQuarter { get; set; } = 1;
}

/// <summary>
/// Berechnet fällige Wartungstermine. Monatliche und zweimonatliche Intervalle
/// werden auf den gewählten Wochentag im Zielmonat ausgerichtet;
/// quartalsweise, halbjährliche und jährliche Intervalle auf den Kundenslot
/// innerhalb des Quartals.
/// </summary>
public static class MaintenanceScheduleCalculator
{
    /// <summary>
    /// German weekday names in Monday-to-Sunday order. NormalizeWeekday returns these exact
    /// spellings, and the switch in ToDayOfWeek depends on them.
    /// </summary>
    private static readonly string[] SupportedWeekdays =
    [
        "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Samstag", "Sonntag"
    ];

    /// <summary>
    /// Exposes the same array through a read-only list interface.
    /// </summary>
    public static IReadOnlyList<string> WeekdayNames => SupportedWeekdays;

    /// <summary>
    /// Only the five known interval names count as scheduled; "Nach Bedarf" and blank values do
    /// not.
    /// </summary>
    public static bool IsScheduledInterval(string? interval)
    {
        return GetIntervalMonths(interval) > 0;
    }

    /// <summary>
    /// Returns the months between visits for the five known names, trimmed and case-insensitive,
    /// and 0 for anything else. A 0 makes GetNextDueDate return null.
    /// </summary>
    public static int GetIntervalMonths(string? interval)
    {
        string value = (interval ?? string.Empty).Trim();
        if (value.Equals("Monatlich", StringComparison.OrdinalIgnoreCase)) return 1;
        if (value.Equals("Alle 2 Monate", StringComparison.OrdinalIgnoreCase)) return 2;
        if (value.Equals("Quartalsweise", StringComparison.OrdinalIgnoreCase)) return 3;
        if (value.Equals("Halbjährlich", StringComparison.OrdinalIgnoreCase)) return 6;
        if (value.Equals("Jährlich", StringComparison.OrdinalIgnoreCase)) return 12;
        return 0;
    }

    /// <summary>
    /// Without a customer rule, the next due date is plain month addition to the last visit.
    /// </summary>
    public static DateTime? GetNextDueDate(DateTime? lastMaintenanceAt, string? interval)
    {
        return GetNextDueDate(lastMaintenanceAt, interval, null);
    }

    /// <summary>
    /// Uses today's date as the reference, which only matters when there is no maintenance history.
    /// </summary>
    public static DateTime? GetNextDueDate(DateTime? lastMaintenanceAt, string? interval, CustomerMaintenanceCalendarRuleItem? customerRule)
    {
        return GetNextDueDate(lastMaintenanceAt, interval, customerRule, DateTime.Today);
    }

    public static DateTime? GetNextDueDate(DateTime? lastMaintenanceAt, string? interval, CustomerMaintenanceCalendarRuleItem? customerRule, DateTime referenceDate)
    {
        int intervalMonths = GetIntervalMonths(interval);
        if (intervalMonths <= 0) return null;
        // Without a completed visit there is no date to add months to. Only an enabled customer
        // rule can then produce a first slot, and it is counted from the reference date.
        if (!lastMaintenanceAt.HasValue)
        {
            if (customerRule?.Enabled != true) return null;
            var ruleWithoutHistory = NormalizeCalendarRule(customerRule);
            return GetInitialDueDate(referenceDate.Date, intervalMonths, ruleWithoutHistory);
        }

        // The time of day is dropped so that the comparisons below work on whole days. AddMonths
        // clamps to the month's end, so 31 January plus one month gives 28 or 29 February.
        DateTime last = lastMaintenanceAt.Value.Date;
        DateTime target = last.AddMonths(intervalMonths);
        // Without an enabled rule, the due date is the last visit plus the interval; for example,
        // 15 March with a quarterly interval gives 15 June.
        if (customerRule?.Enabled != true) return target;

        // The rule is normalized first so that weekday, week and month-in-quarter are within the
        // ranges the helper methods expect.
        var rule = NormalizeCalendarRule(customerRule);
        return AlignToCustomerCalendar(target, last, intervalMonths, rule);
    }

    /// <summary>
    /// Returns a new, clamped copy and never changes the input; null becomes a disabled default
    /// rule with Freitag, week 1 and month 1. An unknown weekday falls back to Freitag, WeekOfMonth
    /// is forced into 1–5 and MonthInQuarter into 1–3.
    /// </summary>
    public static CustomerMaintenanceCalendarRuleItem NormalizeCalendarRule(CustomerMaintenanceCalendarRuleItem? rule)
    {
        var source = rule ?? new CustomerMaintenanceCalendarRuleItem();
        return new CustomerMaintenanceCalendarRuleItem
        {
            Enabled = source.Enabled,
            Weekday = NormalizeWeekday(source.Weekday),
            WeekOfMonth = Math.Clamp(source.WeekOfMonth, 1, 5),
            MonthInQuarter = Math.Clamp(source.MonthInQuarter, 1, 3)
        };
    }

    /// <summary>
    /// Example: WeekOfMonth 5, Montag and month 2 give "letzter Montag im 2. Monat jedes Quartals",
    /// while week 2 would give "2. Montag …".
    /// </summary>
    public static string GetCalendarRuleDisplayText(CustomerMaintenanceCalendarRuleItem? rule)
    {
        var normalized = NormalizeCalendarRule(rule);
        if (!normalized.Enabled) return "Kein fester Kundenslot";
        string week = normalized.WeekOfMonth == 5 ? "letzter" : $"{normalized.WeekOfMonth}.";
        return $"{week} {normalized.Weekday} im {normalized.MonthInQuarter}. Monat jedes Quartals";
    }

    /// <summary>
    /// Lists up to count slot dates on or after fromDate in ascending order, one per quarter; a
    /// disabled rule or a count of zero or less returns an empty array. The scan starts one quarter
    /// before fromDate's quarter and covers 16 quarters. That first quarter's slot always lies
    /// before fromDate, so at most 15 dates come back even when a larger count is requested.
    /// </summary>
    public static IReadOnlyList<DateTime> GetUpcomingCustomerSlots(CustomerMaintenanceCalendarRuleItem? rule, DateTime fromDate, int count = 4)
    {
        var normalized = NormalizeCalendarRule(rule);
        if (!normalized.Enabled || count <= 0) return Array.Empty<DateTime>();

        var slots = new List<DateTime>();
        var quarterStart = GetQuarterStart(fromDate.Date).AddMonths(-3);
        for (int index = 0; index < 16 && slots.Count < count; index++)
        {
            // Example: fromDate 20 May 2024 with the second Friday in month 2 scans February (9
            // Feb, skipped) and May (10 May, skipped), then adds 9 August 2024.
            var month = quarterStart.AddMonths((index * 3) + normalized.MonthInQuarter - 1);
            var slot = GetWeekdayInMonth(month.Year, month.Month, ToDayOfWeek(normalized.Weekday), normalized.WeekOfMonth);
            if (slot.Date >= fromDate.Date) slots.Add(slot.Date);
        }

        return slots;
    }

    /// <summary>
    /// Chooses the first slot for a device that has no maintenance history, counted from the
    /// reference date.
    /// </summary>
    private static DateTime GetInitialDueDate(DateTime referenceDate, int intervalMonths, CustomerMaintenanceCalendarRuleItem rule)
    {
        var weekday = ToDayOfWeek(rule.Weekday);
        // For monthly and bimonthly intervals, this month's slot is used if it has not passed,
        // otherwise next month's slot. Example: reference 20 June 2024 with the first Friday gives
        // 7 June, which has passed, so the result is 5 July.
        if (intervalMonths < 3)
        {
            var monthStart = new DateTime(referenceDate.Year, referenceDate.Month, 1);
            var candidate = GetWeekdayInMonth(monthStart.Year, monthStart.Month, weekday, rule.WeekOfMonth).Date;
            if (candidate >= referenceDate) return candidate;
            var nextMonthStart = monthStart.AddMonths(1);
            return GetWeekdayInMonth(nextMonthStart.Year, nextMonthStart.Month, weekday, rule.WeekOfMonth).Date;
        }

        // Longer intervals take the first quarterly slot on or after the reference date. The
        // branches below run only if that list comes back empty.
        var firstUpcomingSlot = GetUpcomingCustomerSlots(rule, referenceDate, 1);
        if (firstUpcomingSlot.Count > 0) return firstUpcomingSlot[0].Date;

        var quarterStart = GetQuarterStart(referenceDate);
        var month = quarterStart.AddMonths(rule.MonthInQuarter - 1);
        var calculated = GetWeekdayInMonth(month.Year, month.Month, weekday, rule.WeekOfMonth).Date;
        if (calculated >= referenceDate) return calculated;

        month = quarterStart.AddMonths(3 + rule.MonthInQuarter - 1);
        return GetWeekdayInMonth(month.Year, month.Month, weekday, rule.WeekOfMonth).Date;
    }

    /// <summary>
    /// Moves a computed target date onto the customer's slot while keeping it strictly after the
    /// last visit.
    /// </summary>
    private static DateTime AlignToCustomerCalendar(DateTime target, DateTime last, int intervalMonths, CustomerMaintenanceCalendarRuleItem rule)
    {
        var weekday = ToDayOfWeek(rule.Weekday);

        // Für monatliche und zweimonatliche Wartung wird der taggenaue
        // letzte Termin + Monatsserie nur auf dieselbe Wochentags-Monatswoche
        // innerhalb desselben Monats normalisiert.
        if (intervalMonths < 3)
        {
            // Monthly and bimonthly intervals keep the target month and only choose the slot day.
            // Example: last visit 31 May 2024, monthly interval, target 30 June, first Friday
            // gives 7 June. If that day were not after the last visit, the next month's slot is
            // used instead.
            var aligned = GetWeekdayInMonth(target.Year, target.Month, weekday, rule.WeekOfMonth);
            if (aligned.Date > last.Date) return aligned.Date;

            var nextMonth = new DateTime(target.Year, target.Month, 1).AddMonths(1);
            return GetWeekdayInMonth(nextMonth.Year, nextMonth.Month, weekday, rule.WeekOfMonth).Date;
        }

        // For quarterly and longer intervals, the slot months of five quarters centred on the
        // target's quarter are collected. Only slots after the last visit are kept.
        var quarterStart = GetQuarterStart(target);
        var candidates = new List<DateTime>();
        for (int quarterDelta = -2; quarterDelta <= 2; quarterDelta++)
        {
            var month = quarterStart.AddMonths((quarterDelta * 3) + rule.MonthInQuarter - 1);
            var candidate = GetWeekdayInMonth(month.Year, month.Month, weekday, rule.WeekOfMonth).Date;
            if (candidate > last.Date) candidates.Add(candidate);
        }

        // If no candidate falls after the last visit, the slot in the quarter after the target's
        // quarter is used.
        if (candidates.Count == 0)
        {
            var nextQuarterStart = quarterStart.AddMonths(3);
            var month = nextQuarterStart.AddMonths(rule.MonthInQuarter - 1);
            return GetWeekdayInMonth(month.Year, month.Month, weekday, rule.WeekOfMonth).Date;
        }

        // The candidate closest to the target wins, and ties go to the earlier date. Example: last
        // visit 15 March 2024, quarterly, target 15 June, rule second Friday in month 3. The
        // candidates are 14 June, 13 September and 13 December 2024, because 8 March is not after
        // the last visit, so 14 June is returned.
        return candidates.OrderBy(candidate => Math.Abs((candidate - target.Date).TotalDays))
                         .ThenBy(candidate => candidate)
                         .First();
    }

    /// <summary>
    /// Integer division gives the quarter's first month; for example, August is month 8, and (7 /
    /// 3) * 3 + 1 = 7, so the result is 1 July.
    /// </summary>
    private static DateTime GetQuarterStart(DateTime date)
    {
        int quarterMonth = ((date.Month - 1) / 3 * 3) + 1;
        return new DateTime(date.Year, quarterMonth, 1);
    }

    /// <summary>
    /// A weekOfMonth of 5 or more means the last such weekday of the month. Otherwise the method
    /// takes the first occurrence and adds whole weeks, with the week clamped to 1–4 so the date
    /// stays inside the month. Example: 1 June 2024 is a Saturday, so the first Friday is 6 days
    /// later on 7 June, and the second Friday is 14 June.
    /// </summary>
    private static DateTime GetWeekdayInMonth(int year, int month, DayOfWeek weekday, int weekOfMonth)
    {
        if (weekOfMonth >= 5)
        {
            var lastDay = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            // Steps back from the month's last day to the wanted weekday. 31 March 2024 is a
            // Sunday, so Friday is (0 - 5 + 7) % 7 = 2 days back, which gives 29 March.
            int back = ((int)lastDay.DayOfWeek - (int)weekday + 7) % 7;
            return lastDay.AddDays(-back);
        }

        var first = new DateTime(year, month, 1);
        int forward = ((int)weekday - (int)first.DayOfWeek + 7) % 7;
        return first.AddDays(forward + 7 * (Math.Clamp(weekOfMonth, 1, 4) - 1));
    }

    /// <summary>
    /// Matches case-insensitively against the supported names and returns the canonical spelling;
    /// null, blank or unknown text becomes Freitag.
    /// </summary>
    private static string NormalizeWeekday(string? weekday)
    {
        string value = (weekday ?? string.Empty).Trim();
        return SupportedWeekdays.FirstOrDefault(item => item.Equals(value, StringComparison.OrdinalIgnoreCase)) ?? "Freitag";
    }

    /// <summary>
    /// The default arm matches the Freitag fallback in NormalizeWeekday.
    /// </summary>
    private static DayOfWeek ToDayOfWeek(string? weekday)
    {
        return NormalizeWeekday(weekday) switch
        {
            "Montag" => DayOfWeek.Monday,
            "Dienstag" => DayOfWeek.Tuesday,
            "Mittwoch" => DayOfWeek.Wednesday,
            "Donnerstag" => DayOfWeek.Thursday,
            "Freitag" => DayOfWeek.Friday,
            "Samstag" => DayOfWeek.Saturday,
            "Sonntag" => DayOfWeek.Sunday,
            _ => DayOfWeek.Friday,
        };
    }

    /// <summary>
    /// Remote- und Vor-Ort-Termin gelten derselben Wartung, wenn sie exakt oder
    /// innerhalb von vierzehn Tagen liegen.
    /// </summary>
    public static bool OnSiteReplacesRemote(DateTime? remoteDue, DateTime? onSiteDue)
    {
        // Two missing dates count as the same visit, but a single missing date never does. The
        // 14-day window is inclusive, so 14 June and 28 June match, while 14 June and 29 June do
        // not.
        if (!remoteDue.HasValue && !onSiteDue.HasValue) return true;
        if (!remoteDue.HasValue || !onSiteDue.HasValue) return false;
        return Math.Abs((remoteDue.Value.Date - onSiteDue.Value.Date).TotalDays) <= 14;
    }

    /// <summary>
    /// Records a finished visit on the date of completedAt and discards the time; a null record
    /// throws. "Vor-Ort" (case-insensitive) sets the on-site date and, when a remote interval is
    /// scheduled, the remote date too, so the next remote due date counts from the on-site visit.
    /// Any other visit type, including null, sets only the remote date.
    /// </summary>
    public static void MarkCompleted(DeviceMaintenanceItem maintenance, string? visitType, DateTime completedAt)
    {
        ArgumentNullException.ThrowIfNull(maintenance);
        DateTime value = completedAt.Date;
        if (string.Equals(visitType, "Vor-Ort", StringComparison.OrdinalIgnoreCase))
        {
            maintenance.LastOnSiteMaintenanceAt = value;
            if (IsScheduledInterval(maintenance.RemoteInterval)) maintenance.LastRemoteMaintenanceAt = value;
        }
        else
        {
            maintenance.LastRemoteMaintenanceAt = value;
        }
    }
}

/// <summary>
/// Display names of the customer templates. All fixes their order and is the list that Normalize
/// and the catalog match against.
/// </summary>
public static class CustomerMaintenanceTemplateNames
{
    public const string NotSet = "Nicht festgelegt";
    public const string Medical = "Arzt / Praxis – kritisch";
    public const string OfficeCritical = "Mittelstand – intensiv";
    public const string SmeStandard = "Handwerk / KMU – Standard";
    public const string SmallBusiness = "Kleinstbetrieb – Basis";
    public static IReadOnlyList<string> All { get; } = new[] { NotSet, Medical, OfficeCritical, SmeStandard, SmallBusiness };

    /// <summary>
    /// Trims the value, matches it case-insensitively and returns the canonical constant. The extra
    /// name "Kanzlei / kritisches Büro" maps to OfficeCritical, and null, blank or unknown names
    /// become NotSet.
    /// </summary>
    public static string Normalize(string? value)
    {
        string name = (value ?? string.Empty).Trim();
        if (name.Equals("Kanzlei / kritisches Büro", StringComparison.OrdinalIgnoreCase)) return OfficeCritical;
        return All.FirstOrDefault(item => string.Equals(item, name, StringComparison.OrdinalIgnoreCase)) ?? NotSet;
    }
}

public sealed class MaintenanceTemplateRuleItem
{
    public string DeviceKind { get; init; } = "";
    public bool Enabled { get; init; } = true;
    public string RemoteInterval { get; init; } = "Halbjährlich";
    public string OnSiteInterval { get; init; } = "Jährlich";
}

public sealed class MaintenanceTemplateDefinitionItem
{
    public string Name { get; init; } = CustomerMaintenanceTemplateNames.NotSet;
    public string Description { get; init; } = "";
    public IReadOnlyList<MaintenanceTemplateRuleItem> Rules { get; init; } = Array.Empty<MaintenanceTemplateRuleItem>();

    /// <summary>
    /// Looks up a rule by device kind, case-insensitively. The first matching rule wins, and null
    /// means the template leaves that device kind unchanged.
    /// </summary>
    public MaintenanceTemplateRuleItem? FindRule(string deviceKind)
    {
        return Rules.FirstOrDefault(rule => string.Equals(rule.DeviceKind, deviceKind, StringComparison.OrdinalIgnoreCase));
    }
}

public static class MaintenanceTemplateCatalog
{
    /// <summary>
    /// Holds one entry for each name in CustomerMaintenanceTemplateNames.All, and Get relies on
    /// that. "Nach Bedarf" is not a scheduled interval, so those rules produce no due date and no
    /// billed visits for that visit type.
    /// </summary>
    public static IReadOnlyList<MaintenanceTemplateDefinitionItem> All { get; } = new[]
    {
        new MaintenanceTemplateDefinitionItem
        {
            Name = CustomerMaintenanceTemplateNames.NotSet,
            Description = "Keine automatische Vorgabe. Wartungsintervalle bleiben vollständig individuell.",
            Rules = Array.Empty<MaintenanceTemplateRuleItem>()
        },
        new MaintenanceTemplateDefinitionItem
        {
            Name = CustomerMaintenanceTemplateNames.Medical,
            Description = "Für Arztpraxen und vergleichbar kritische Umgebungen. Client, Server, NAS und Firewall erhalten die festgelegten Remote-/Vor-Ort-Intervalle; übrige Infrastruktur wird einmal jährlich vor Ort gewartet.",
            Rules = new[]
            {
                Rule("Client", "Quartalsweise", "Jährlich"),
                Rule("Server", "Quartalsweise", "Jährlich"),
                Rule("NAS", "Quartalsweise", "Jährlich"),
                Rule("Firewall", "Quartalsweise", "Jährlich"),
                Rule("Router", "Nach Bedarf", "Jährlich"),
                Rule("Switch", "Nach Bedarf", "Jährlich"),
                Rule("AccessPoint", "Nach Bedarf", "Jährlich"),
                Rule("Printer", "Nach Bedarf", "Jährlich"),
                Rule("NVR", "Nach Bedarf", "Jährlich"),
                Rule("Camera", "Nach Bedarf", "Jährlich"),
                Rule("PhoneSystem", "Nach Bedarf", "Jährlich"),
                Rule("TI", "Nach Bedarf", "Jährlich"),
                Rule("Other", "Nach Bedarf", "Jährlich")
            }
        },
        new MaintenanceTemplateDefinitionItem
        {
            Name = CustomerMaintenanceTemplateNames.OfficeCritical,
            Description = "Für größere oder betreuungsintensive Kunden. Client, Server, NAS und Firewall behalten Remote-/Vor-Ort-Intervalle; übrige Infrastruktur wird einmal jährlich vor Ort gewartet.",
            Rules = new[]
            {
                Rule("Client", "Quartalsweise", "Jährlich"),
                Rule("Server", "Quartalsweise", "Jährlich"),
                Rule("NAS", "Quartalsweise", "Jährlich"),
                Rule("Firewall", "Quartalsweise", "Jährlich"),
                Rule("Router", "Nach Bedarf", "Jährlich"),
                Rule("Switch", "Nach Bedarf", "Jährlich"),
                Rule("AccessPoint", "Nach Bedarf", "Jährlich"),
                Rule("Printer", "Nach Bedarf", "Jährlich"),
                Rule("NVR", "Nach Bedarf", "Jährlich"),
                Rule("Camera", "Nach Bedarf", "Jährlich"),
                Rule("PhoneSystem", "Nach Bedarf", "Jährlich"),
                Rule("TI", "Nach Bedarf", "Jährlich"),
                Rule("Other", "Nach Bedarf", "Jährlich")
            }
        },
        new MaintenanceTemplateDefinitionItem
        {
            Name = CustomerMaintenanceTemplateNames.SmeStandard,
            Description = "Preisbewusster Standard für Handwerk und KMU. Client, Server, NAS und Firewall behalten ihre Wartungsintervalle; übrige Infrastruktur wird einmal jährlich vor Ort gewartet.",
            Rules = new[]
            {
                Rule("Client", "Halbjährlich", "Jährlich"),
                Rule("Server", "Halbjährlich", "Jährlich"),
                Rule("NAS", "Halbjährlich", "Jährlich"),
                Rule("Firewall", "Halbjährlich", "Jährlich"),
                Rule("Router", "Nach Bedarf", "Jährlich"),
                Rule("Switch", "Nach Bedarf", "Jährlich"),
                Rule("AccessPoint", "Nach Bedarf", "Jährlich"),
                Rule("Printer", "Nach Bedarf", "Jährlich"),
                Rule("NVR", "Nach Bedarf", "Jährlich"),
                Rule("Camera", "Nach Bedarf", "Jährlich"),
                Rule("PhoneSystem", "Nach Bedarf", "Jährlich"),
                Rule("TI", "Nach Bedarf", "Jährlich"),
                Rule("Other", "Nach Bedarf", "Jährlich")
            }
        },
        new MaintenanceTemplateDefinitionItem
        {
            Name = CustomerMaintenanceTemplateNames.SmallBusiness,
            Description = "Minimaler planbarer Aufwand für Kleinstbetriebe. Client, Server, NAS und Firewall bleiben separat steuerbar; übrige Infrastruktur wird einmal jährlich vor Ort gewartet.",
            Rules = new[]
            {
                Rule("Client", "Jährlich", "Nach Bedarf"),
                Rule("Server", "Halbjährlich", "Jährlich"),
                Rule("NAS", "Halbjährlich", "Jährlich"),
                Rule("Firewall", "Halbjährlich", "Jährlich"),
                Rule("Router", "Nach Bedarf", "Jährlich"),
                Rule("Switch", "Nach Bedarf", "Jährlich"),
                Rule("AccessPoint", "Nach Bedarf", "Jährlich"),
                Rule("Printer", "Nach Bedarf", "Jährlich"),
                Rule("NVR", "Nach Bedarf", "Jährlich"),
                Rule("Camera", "Nach Bedarf", "Jährlich"),
                Rule("PhoneSystem", "Nach Bedarf", "Jährlich"),
                Rule("TI", "Nach Bedarf", "Jährlich"),
                Rule("Other", "Nach Bedarf", "Jährlich")
            }
        }
    };

    /// <summary>
    /// Normalize always returns one of the five names, and the catalog holds an entry for each, so
    /// First finds a match. An unknown name yields the NotSet template, which has no rules.
    /// </summary>
    public static MaintenanceTemplateDefinitionItem Get(string? name)
    {
        var normalized = CustomerMaintenanceTemplateNames.Normalize(name);
        return All.First(item => string.Equals(item.Name, normalized, StringComparison.Ordinal));
    }

    /// <summary>
    /// Wendet den Wartungsrhythmus nur auf Geräteklassen an, für die die Vorlage
    /// eine Regel enthält; übrige Wartungsdaten bleiben unverändert.
    /// </summary>
    public static bool Apply(DeviceMaintenanceItem? maintenance, string deviceKind, string? templateName)
    {
        // Returns false when the record is missing or the template has no rule for the device
        // kind. Only Enabled and the two intervals are overwritten; the last-maintenance dates
        // stay as they are, so due dates are later computed from the existing history.
        if (maintenance is null) return false;
        var rule = Get(templateName).FindRule(deviceKind);
        if (rule is null) return false;
        maintenance.Enabled = rule.Enabled;
        maintenance.RemoteInterval = rule.RemoteInterval;
        maintenance.OnSiteInterval = rule.OnSiteInterval;
        return true;
    }

    /// <summary>
    /// Applies the template to each listed device collection on every site and returns how many
    /// maintenance records were changed. Null infrastructure or a null site list gives 0, and a
    /// null collection inside a site is skipped.
    /// </summary>
    public static int ApplyToInfrastructure(CustomerInfrastructureItem? infrastructure, string? templateName)
    {
        if (infrastructure?.Sites is null) return 0;
        int changed = 0;
        foreach (var site in infrastructure.Sites)
        {
            // Each collection is paired with the device-kind key used in the template rules. A key
            // must match a rule's DeviceKind, case-insensitively, for those devices to change.
            changed += ApplyList(site.Routers, "Router", templateName, item => item.Maintenance);
            changed += ApplyList(site.Firewalls, "Firewall", templateName, item => item.Maintenance);
            changed += ApplyList(site.Switches, "Switch", templateName, item => item.Maintenance);
            changed += ApplyList(site.AccessPoints, "AccessPoint", templateName, item => item.Maintenance);
            changed += ApplyList(site.Printers, "Printer", templateName, item => item.Maintenance);
            changed += ApplyList(site.VideoRecorders, "NVR", templateName, item => item.Maintenance);
            changed += ApplyList(site.Cameras, "Camera", templateName, item => item.Maintenance);
            changed += ApplyList(site.OtherNetworkDevices, "Other", templateName, item => item.Maintenance);
            changed += ApplyList(site.TiDevices, "TI", templateName, item => item.Maintenance);
            changed += ApplyList(site.PhoneSystems, "PhoneSystem", templateName, item => item.Maintenance);
            changed += ApplyList(site.Servers, "Server", templateName, item => item.Maintenance);
            changed += ApplyList(site.NasDevices, "NAS", templateName, item => item.Maintenance);
        }
        return changed;
    }

    /// <summary>
    /// Counts only the items whose maintenance record is present and whose device kind has a rule;
    /// a null selector result makes Apply return false.
    /// </summary>
    private static int ApplyList<T>(IEnumerable<T>? items, string deviceKind, string? templateName, Func<T, DeviceMaintenanceItem?> selector)
    {
        if (items is null) return 0;
        int changed = 0;
        foreach (var item in items)
        {
            if (Apply(selector(item), deviceKind, templateName)) changed++;
        }
        return changed;
    }

    /// <summary>
    /// Every rule built here is enabled.
    /// </summary>
    private static MaintenanceTemplateRuleItem Rule(string kind, string remote, string onsite)
    {
        return new MaintenanceTemplateRuleItem
        {
            DeviceKind = kind,
            RemoteInterval = remote,
            OnSiteInterval = onsite,
            Enabled = true
        };
    }
}

public class Microsoft365GraphSettingsItem
{
    public bool Enabled { get; set; }
    public string ClientId { get; set; } = "";
    public string ClientSecret { get; set; } = "";
    public DateTime? ClientSecretExpiresAt { get; set; }
    public string ConsentRedirectUri { get; set; } = "https://api.service-desk.example:5121/api/microsoft365/consent-complete";
    public bool AutomaticSyncEnabled { get; set; } = true;
    public int AutomaticSyncIntervalHours { get; set; } = 12;
    public bool IncludeExchangeCalendarSettings { get; set; }
    public ExchangeCalendarSettingsItem ExchangeCalendar { get; set; } = new();

    /// <summary>
    /// Configured only when the settings are enabled, the client id parses as a GUID and a
    /// non-blank secret is present. It is derived, so it is left out of JSON.
    /// </summary>
    [JsonIgnore]
    public bool IsConfigured => Enabled && Guid.TryParse(ClientId, out _) && !string.IsNullOrWhiteSpace(ClientSecret);
}

/// <summary>
/// Describes the state of the stored client secret, together with its expiry date, the days
/// remaining and a message.
/// </summary>
public sealed class Microsoft365ClientSecretStatus
{
    public Microsoft365ClientSecretState State { get; init; }
    public DateTime? ExpiresAt { get; init; }
    public int? DaysRemaining { get; init; }
    public string Message { get; init; } = "";

    /// <summary>
    /// True for the seven listed states; any other value of the enum counts as needing no
    /// attention.
    /// </summary>
    [JsonIgnore]
    public bool NeedsAttention => State is Microsoft365ClientSecretState.Urgent
        or Microsoft365ClientSecretState.Alarm
        or Microsoft365ClientSecretState.Critical
        or Microsoft365ClientSecretState.Warning
        or Microsoft365ClientSecretState.Expired
        or Microsoft365ClientSecretState.MissingExpiry
        or Microsoft365ClientSecretState.Missing;
}
