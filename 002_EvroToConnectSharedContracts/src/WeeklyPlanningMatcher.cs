/*
 * Selects the weekly planning windows that may be offered as automatic suggestions for one
 * weekday, and derives the earliest bookable date from a clamped minimum lead time. Both candidate
 * methods return an empty array when settings are null or disabled. They keep only active windows
 * that allow automatic suggestions on the given day and sort by descending Priority, then
 * ascending StartMinutes. IsDateAllowed simply compares against GetEarliestAllowedDate.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Prueft, ob ein Privatkunden-Termin zu den aktiven Wochenpuffern passt.
/// </summary>
public static class WeeklyPlanningMatcher
{
    /// <summary>
    /// Keeps windows whose normalised type equals the normalised requested type, ignoring case. For
    /// example, Monday windows (priority 5, start 600), (5, 480) and (9, 720) come back in the
    /// order 720, 480, 600.
    /// </summary>
    public static IReadOnlyList<WeeklyPlanningWindowItem> GetCandidateWindows(
        WeeklyPlanningSettingsItem? settings,
        DayOfWeek day,
        string? requestedType)
    {
        // Comparing against true makes null settings and Enabled == false behave the same way.
        if (settings?.Enabled != true)
            return Array.Empty<WeeklyPlanningWindowItem>();

        var normalizedType = WeeklyPlanningWindowTypeValues.Normalize(requestedType);
        // A null Windows list is treated as empty, so the result is an empty list rather than an
        // exception.
        return (settings.Windows ?? [])
            .Where(x => x.Active
                && x.AllowAutomaticSuggestions
                && x.Day == day
                && WeeklyPlanningWindowTypeValues.Normalize(x.Type).Equals(normalizedType, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(x => x.Priority)
            .ThenBy(x => x.StartMinutes)
            .ToList();
    }


    /// <summary>
    /// Filters by a normalised private maintenance mode, and each mode admits different window
    /// types and locations.
    /// </summary>
    public static IReadOnlyList<WeeklyPlanningWindowItem> GetPrivateMaintenanceCandidateWindows(
        WeeklyPlanningSettingsItem? settings,
        DayOfWeek day,
        string? maintenanceMode)
    {
        if (settings?.Enabled != true)
            return Array.Empty<WeeklyPlanningWindowItem>();

        // Any normalised mode other than OnSite or Otti falls into the final branch.
        var mode = PrivateMaintenanceModeValues.Normalize(maintenanceMode);
        var candidates = (settings.Windows ?? [])
            .Where(x => x.Active && x.AllowAutomaticSuggestions && x.Day == day)
            .AsEnumerable();

        // These comparisons are exact and case-sensitive against the normalized mode and location,
        // so they use the same constants that Normalize returns.
        if (mode == PrivateMaintenanceModeValues.OnSite)
        {
            // Vor-Ort-Wartungen werden freitags nicht vorgeschlagen.
            if (day == DayOfWeek.Friday)
                return Array.Empty<WeeklyPlanningWindowItem>();

            // On-site mode keeps only PrivateAppointments windows whose location is Customer or
            // Flexible.
            candidates = candidates.Where(x =>
                WeeklyPlanningWindowTypeValues.Normalize(x.Type) == WeeklyPlanningWindowTypeValues.PrivateAppointments &&
                (WeeklyPlanningLocationValues.Normalize(x.Location) == WeeklyPlanningLocationValues.Customer ||
                 WeeklyPlanningLocationValues.Normalize(x.Location) == WeeklyPlanningLocationValues.Flexible));
        }
        else if (mode == PrivateMaintenanceModeValues.Otti)
        {
            // Otti mode keeps only PrivateAppointments windows whose location is Otti or Flexible.
            candidates = candidates.Where(x =>
                WeeklyPlanningWindowTypeValues.Normalize(x.Type) == WeeklyPlanningWindowTypeValues.PrivateAppointments &&
                (WeeklyPlanningLocationValues.Normalize(x.Location) == WeeklyPlanningLocationValues.Otti ||
                 WeeklyPlanningLocationValues.Normalize(x.Location) == WeeklyPlanningLocationValues.Flexible));
        }
        else
        {
            // Every other mode accepts both PrivateRemote and PrivateAppointments windows at any
            // location.
            candidates = candidates.Where(x =>
                WeeklyPlanningWindowTypeValues.Normalize(x.Type) == WeeklyPlanningWindowTypeValues.PrivateRemote ||
                WeeklyPlanningWindowTypeValues.Normalize(x.Type) == WeeklyPlanningWindowTypeValues.PrivateAppointments);
        }

        // The filters above are deferred; ToList runs them once and returns a fixed list.
        return candidates.OrderByDescending(x => x.Priority).ThenBy(x => x.StartMinutes).ToList();
    }

    /// <summary>
    /// Berechnet den fruehesten Termintag zentral. Verhindert kurzfristige Privatkunden-Buchungen.
    /// </summary>
    public static DateOnly GetEarliestAllowedDate(WeeklyPlanningSettingsItem? settings, DateTime? now = null)
    {
        // Passing now makes the result repeatable. Otherwise local time is used.
        var localNow = now ?? DateTime.Now;
        // Null settings give 0 days. Values are clamped, so 45 becomes 30 and -3 becomes 0.
        // Because the time is dropped via Date, a call on Thursday at 17:30 with 2 lead days
        // yields Saturday.
        var leadDays = Math.Clamp(settings?.MinimumLeadDays ?? 0, 0, 30);
        return DateOnly.FromDateTime(localNow.Date.AddDays(leadDays));
    }

    /// <summary>
    /// Prueft den Mindestvorlauf.
    /// </summary>
    public static bool IsDateAllowed(WeeklyPlanningSettingsItem? settings, DateOnly proposedDate, DateTime? now = null)
        => proposedDate >= GetEarliestAllowedDate(settings, now);
}
