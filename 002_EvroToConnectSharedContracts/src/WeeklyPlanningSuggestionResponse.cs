/*
 * Reports the parameters used for a weekly planning suggestion search, whether the Exchange
 * calendar was required and checked, and the resulting suggestions, on top of the ApiResult
 * fields.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Passende Lücken nach Wochenpuffer- und Exchange-Prüfung.
/// </summary>
public sealed class WeeklyPlanningSuggestionResponse : ApiResult
{
    public string RequestedType { get; set; } = "";
    public string RequestedLocation { get; set; } = "";
    public int DurationMinutes { get; set; }
    public int MinimumLeadDays { get; set; }
    /// <summary>
    /// This is a DateTime, while WeeklyPlanningMatcher.GetEarliestAllowedDate returns a DateOnly.
    /// </summary>
    public DateTime EarliestAllowedDate { get; set; }
    public bool ExchangeCalendarRequired { get; set; }
    public bool ExchangeCalendarChecked { get; set; }
    public int HorizonDays { get; set; }
    /// <summary>
    /// Starts as an empty list, so a response with no matches carries an empty list rather than
    /// null.
    /// </summary>
    public List<WeeklyPlanningSuggestionItem> Suggestions { get; set; } = new();
}

public class WeeklyPlanningSuggestionItem
{
}
