/*
 * Turns the levels of a snapshot's checks into a 0–100 health score and a German rating, both
 * stored back on the snapshot.
 */
using EvroTo.Connect.Shared.Contracts;

namespace EvroTo.Connect.PrivateSupport.Services;

public static class PrivateHealthScoringService
{
    public static void Apply(PrivatePcDiagnosticSnapshot d)
    {
        var critical = d.Checks.Count(x => x.Level == "Critical");
        var warnings = d.Checks.Count(x => x.Level == "Warning");
        var info = d.Checks.Count(x => x.Level == "Info");
        // Info checks cost at most 10 points: 1 critical, 2 warnings and 12 info give 100 − 18 −
        // 16 − 10 = 56, rated "Wartung empfohlen".
        var score = 100 - critical * 18 - warnings * 8 - Math.Min(10, info);
        d.HealthScore = Math.Clamp(score, 0, 100);
        d.HealthRating = d.HealthScore >= 90 ? "Sehr gut"
            : d.HealthScore >= 75 ? "Gut"
            : d.HealthScore >= 55 ? "Wartung empfohlen"
            : "Handlungsbedarf";
    }
}
