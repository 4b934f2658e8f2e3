/*
 * Defines which customer group a service catalog entry targets and the shape of default
 * private-customer catalog entries. Normalize maps any input onto three canonical values and falls
 * back to the business value. The two inclusion checks build on it, so "Beide" counts for both
 * groups. The default item uses init-only properties, so its values are fixed once it is created.
 */
namespace EvroTo.Connect.Shared.Contracts;

public static class ServiceCatalogAudienceValues
{
    public const string Business = "Firmenkunde";
    public const string Private = "Privatkunde";
    public const string Both = "Beide";

    public static IReadOnlyList<string> All { get; } = [Business, Private, Both];

    /// <summary>
    /// Recognizes only the private and both values (trimmed, case-insensitive), so "beide" becomes
    /// "Beide". Null, empty and unknown text become Business.
    /// </summary>
    public static string Normalize(string? value)
    {
        var text = (value ?? "").Trim();

        if (text.Equals(Private, StringComparison.OrdinalIgnoreCase))
        {
            return Private;
        }

        if (text.Equals(Both, StringComparison.OrdinalIgnoreCase))
        {
            return Both;
        }

        return Business;
    }

    /// <summary>
    /// Because of Normalize's fallback, unknown text counts as business only: IncludesBusiness
    /// returns true and IncludesPrivate returns false.
    /// </summary>
    public static bool IncludesPrivate(string? value)
    {
        var normalized = Normalize(value);
        return normalized == Private || normalized == Both;
    }

    public static bool IncludesBusiness(string? value)
    {
        var normalized = Normalize(value);
        return normalized == Business || normalized == Both;
    }
}

public sealed class PrivateCustomerCatalogDefaultItem
{
    /// <summary>
    /// Init-only, so values can be set in an object initializer but not changed afterwards.
    /// </summary>
    public string Code { get; init; } = "";
    public string Name { get; init; } = "";
    public string Category { get; init; } = "Privatkunden";
    public string BillingUnit { get; init; } = "pauschal";
    public string PublicPriceText { get; init; } = "";
    public decimal? GrossPrice { get; init; }
    public int SortOrder { get; init; }
    public string Description { get; init; } = "";
    public bool ShowInPrivateSupport { get; init; } = true;
    public bool ShowInPrivatePriceList { get; init; } = true;
    public bool ShowInEmergencyPriceList { get; init; }
}
