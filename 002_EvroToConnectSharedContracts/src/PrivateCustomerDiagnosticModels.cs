/*
 * Defines string constants for diagnostic rating levels and for recommendation kinds. The level
 * values are English words, while the recommendation values are German labels.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>Bewertungsstufen der Diagnose.</summary>
public static class PrivateDiagnosticLevelValues
{
    public const string Ok = "Ok";
    public const string Info = "Info";
    public const string Warning = "Warning";
    public const string Critical = "Critical";
}

/// <summary>Übersetzte Hinweisarten.</summary>
public static class PrivateRecommendationLevelValues
{
    public const string Info = "Info";
    /// <summary>
    /// "Info" appears in both classes, so a string alone does not tell which set it came from.
    /// </summary>
    public const string Recommendation = "Empfehlung";
    public const string ActionRequired = "Handlungsbedarf";
}
