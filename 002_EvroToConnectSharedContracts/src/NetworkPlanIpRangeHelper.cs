/*
 * Parses customer DHCP exclusion entries that name only the last octet, either as one host or as
 * an inclusive range of hosts, and writes them back in a single canonical text form.
 * Normalisation, sort keys, plan validation and the occupied-host set all go through TryParse,
 * which is built on TryParseHost. A change to the accepted input therefore changes all of them
 * together. Plan validation rewrites each rule's text in place, then checks the active rules for
 * overlap across the whole plan.
 */
using System.Collections.Generic;
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Parst und normalisiert kundenbezogene DHCP-Ausschlussbereiche.
///
/// Zulässig sind ausschließlich die letzten Oktette (.1 bis .254), entweder
/// als Einzel-IP (.10) oder als Bereich (.10 - .19).
/// </summary>
public static class NetworkPlanIpRangeHelper
{
    /// <summary>
    /// Inclusive range of host numbers. TryParse only produces values with MinHost &lt;= Start
    /// &lt;= End &lt;= MaxHost.
    /// </summary>
    public readonly record struct HostRange(int Start, int End)
    {
        public bool IsSingle => Start == End;
        /// <summary>
        /// A single host prints as ".10" and a range as ".10 - .19". TryParse reads either form
        /// back to the same values.
        /// </summary>
        public string CanonicalText => IsSingle
            ? $".{Start}"
            : $".{Start} - .{End}";
    }

    public const int MinHost = 1;
    public const int MaxHost = 254;

    public static bool TryParse(string? text, out HostRange range)
    {
        range = default;

        var trimmed = (text ?? "").Trim();
        if (trimmed.Length == 0) return false;

        // Unicode-Minuszeichen aus Eingabemasken tolerieren.
        trimmed = trimmed.Replace("–", "-").Replace("—", "-");

        // Empty pieces are dropped, so ".10 -" or "- .10" leaves one part and parses as the single
        // host 10. ".10 - .19 - .30" leaves three parts and fails.
        var parts = trimmed.Split('-', System.StringSplitOptions.TrimEntries | System.StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length is < 1 or > 2) return false;

        if (!TryParseHost(parts[0], out var start)) return false;
        var end = start;

        if (parts.Length == 2 && !TryParseHost(parts[1], out end)) return false;

        // Reversed input such as ".19 - .10" is rejected, not swapped.
        if (end < start) return false;

        range = new HostRange(start, end);
        return true;
    }

    public static bool TryNormalize(string? text, out string normalized)
    {
        normalized = "";
        if (!TryParse(text, out var range)) return false;
        normalized = range.CanonicalText;
        return true;
    }

    /// <summary>
    /// Text that does not parse returns int.MaxValue for both sort keys, so such entries sort after
    /// every valid one.
    /// </summary>
    public static int GetSortStart(string? text)
        => TryParse(text, out var range) ? range.Start : int.MaxValue;

    public static int GetSortEnd(string? text)
        => TryParse(text, out var range) ? range.End : int.MaxValue;

    /// <summary>
    /// Both bounds are inclusive, so .10 - .19 and .19 - .25 overlap on host 19, while .10 - .19
    /// and .20 do not.
    /// </summary>
    public static bool Overlaps(HostRange left, HostRange right)
        => left.Start <= right.End && right.Start <= left.End;

    /// <summary>
    /// Validiert alle aktiven DHCP-Ausschlussbereiche des Kunden und erkennt
    /// doppelte oder überlappende Einträge über alle Kategorien hinweg.
    /// Für diese Prüfung darf grundsätzlich jede Hostnummer 1..254 vorgesehen
    /// werden; die feinere Prüfung innerhalb eines konkreten Netzwerks erfolgt
    /// später anhand der tatsächlichen aktiven Netzwerk-Plan-Einträge.
    /// </summary>
    public static bool TryValidateAndNormalizeCustomerPlan(CustomerNetworkPlanItem plan, out string message)
    {
        message = "";
        if (plan == null || !plan.IsInitialized) return true;

        plan.Rules ??= new List<CustomerNetworkPlanRuleItem>();
        var active = new List<(CustomerNetworkPlanRuleItem Rule, HostRange Range)>();

        foreach (var rule in plan.Rules)
        {
            if (!TryParse(rule.IpRange, out var range))
            {
                message =
                    $"Die Vorgabe ‚{RuleName(rule)}‘ enthält den ungültigen IP-Eintrag ‚{rule.IpRange}‘. " +
                    "Erlaubt sind nur Hostnummern .1 bis .254, entweder als Einzel-IP (z. B. .10) oder als Bereich (z. B. .10 - .19).";
                return false;
            }

            // Each rule, active or not, gets its canonical text here. If a later rule is invalid,
            // the method returns false, but the rules before it stay rewritten.
            rule.IpRange = range.CanonicalText;
            if (rule.Active) active.Add((rule, range));
        }

        // Once the list is sorted by start, a later entry can only overlap if its start is at most
        // the current end, so the inner loop stops at the first start beyond it. Example: for .10
        // - .19, .15 and .30, the first pair compared (.10 - .19 against .15) overlaps and is
        // reported.
        var ordered = active.OrderBy(item => item.Range.Start).ThenBy(item => item.Range.End).ToList();
        for (var i = 0; i < ordered.Count; i++)
        {
            for (var k = i + 1; k < ordered.Count; k++)
            {
                if (ordered[k].Range.Start > ordered[i].Range.End) break;

                if (Overlaps(ordered[i].Range, ordered[k].Range))
                {
                    message =
                        $"IP-Bereich doppelt bzw. überlappend: ‚{RuleName(ordered[i].Rule)}‘ " +
                        $"({ordered[i].Range.CanonicalText}) " +
                        $"überschneidet sich mit ‚{RuleName(ordered[k].Rule)}‘ ({ordered[k].Range.CanonicalText}).";
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Expands each matching range into single host numbers, and overlapping rules simply merge in
    /// the set. exceptRuleId skips one rule by Id, and entries that do not parse are ignored rather
    /// than reported.
    /// </summary>
    public static HashSet<int> GetOccupiedHosts(IEnumerable<CustomerNetworkPlanRuleItem>? rules, System.Guid? exceptRuleId = null, bool onlyActive = true)
    {
        var result = new HashSet<int>();
        if (rules == null) return result;

        foreach (var rule in rules)
        {
            if (exceptRuleId.HasValue && rule.Id == exceptRuleId.Value) continue;
            if (onlyActive && !rule.Active) continue;
            if (!TryParse(rule.IpRange, out var range)) continue;

            for (var host = range.Start; host <= range.End; host++) result.Add(host);
        }

        return result;
    }

    private static bool TryParseHost(string text, out int host)
    {
        host = 0;
        var trimmed = (text ?? "").Trim();

        // Tolerant gegenüber .10 und 10.
        while (trimmed.StartsWith('.')) trimmed = trimmed[1..].TrimStart();

        if (!int.TryParse(trimmed, out host)) return false;
        // Only 1 to 254 pass, so .0 and .255 fail just like text that is not a number.
        return host is >= MinHost and <= MaxHost;
    }

    private static string RuleName(CustomerNetworkPlanRuleItem rule)
    {
        // Label used in error messages: the trimmed category, else the trimmed standard name, else
        // a fixed placeholder.
        if (!string.IsNullOrWhiteSpace(rule.Category)) return rule.Category.Trim();
        if (!string.IsNullOrWhiteSpace(rule.StandardName)) return rule.StandardName.Trim();
        return "Unbenannte Vorgabe";
    }
}
