/*
 * Defines the allowed domain service levels and derives display names, feature checks and catalog
 * codes from a level string. Every helper first passes its input through Normalize, so null, blank
 * or unknown text is handled as BasicMonitoring rather than rejected.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Serverseitig freigegebene Dienstleistungsstufen einer kunden-/mandantenweiten Domain.
/// </summary>
public static class DomainServiceLevels
{
    public const string BasicMonitoring = "BasisMonitoring";
    public const string WordPressMonitoring = "WordPressMonitoring";
    public const string WordPressBackup = "WordPressBackup";
    public const string WordPressCare = "WordPressCare";

    public static IReadOnlyList<string> All { get; } = new[]
    {
        BasicMonitoring, WordPressMonitoring, WordPressBackup, WordPressCare
    };

    public static string Normalize(string? value)
    {
        // Matching ignores case and surrounding spaces but returns the canonical constant; for
        // example, " wordpresscare " gives WordPressCare.
        var text = (value ?? "").Trim();
        return All.FirstOrDefault(item => item.Equals(text, StringComparison.OrdinalIgnoreCase))
            ?? BasicMonitoring;
    }

    public static string ResolveForDomain(string? value, bool wordpressEnabled)
    {
        var normalized = Normalize(value);
        // An enabled WordPress flag raises only the basic level, to WordPressMonitoring. Higher
        // levels stay as they are, and a disabled flag never lowers a level.
        return wordpressEnabled && normalized == BasicMonitoring
            ? WordPressMonitoring
            : normalized;
    }

    public static string GetDisplayName(string? value) => Normalize(value) switch
    {
        WordPressMonitoring => "WordPress-Monitoring",
        WordPressBackup => "WordPress-Backup",
        WordPressCare => "WordPress-Betreuung",
        _ => "Basis-Monitoring"
    };

    /// <summary>
    /// Unknown text normalizes to the basic level, so it yields false here and the domain
    /// monitoring code in GetCatalogCode.
    /// </summary>
    public static bool IncludesWordPress(string? value) => Normalize(value) != BasicMonitoring;
    public static bool IncludesBackup(string? value) => Normalize(value) is WordPressBackup or WordPressCare;
    public static string GetCatalogCode(string? value) => Normalize(value) switch
    {
        WordPressMonitoring => "management.wordpress.monitoring.monthly",
        WordPressBackup => "management.wordpress.backup.monthly",
        WordPressCare => "management.wordpress.care.monthly",
        _ => "management.domain.monitoring.monthly"
    };
}
