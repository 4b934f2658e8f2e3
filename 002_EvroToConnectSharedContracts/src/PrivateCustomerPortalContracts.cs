/*
 * Describes the private-customer portal content: editable page texts, a list of entries of three
 * kinds, and service options taken from a service catalog. Entries may point to a catalog service
 * by code. The resolved name and price then appear only on the entry item, not on its save
 * request, and feed ServiceDisplay. The overview response bundles settings, entries and service
 * options. An inquiry result returns a request number. Both entry types share defaults for
 * category, link text, activity and sort order.
 */
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts;

public static class PrivateCustomerPortalEntryTypeValues
{
    public const string ServiceInfo = "Leistung / Info";
    public const string PartnerOffer = "Partner / Tarif";
    public const string ProductRecommendation = "Produktempfehlung";

    public static IReadOnlyList<string> All { get; } =
    [
        ServiceInfo,
        PartnerOffer,
        ProductRecommendation
    ];

    /// <summary>
    /// Returns the canonical spelling from All that matches the trimmed input case-insensitively,
    /// so "produktempfehlung " becomes "Produktempfehlung". Null and unknown text fall back to
    /// ServiceInfo.
    /// </summary>
    public static string Normalize(string? value)
        => All.FirstOrDefault(x => string.Equals(x, (value ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
           ?? ServiceInfo;
}

public sealed class PrivateCustomerPortalSettingsItem
{
    /// <summary>
    /// The page texts start with these defaults. PrivateCustomerPortalSettingsSaveRequest defaults
    /// the same fields to empty strings, so a request that never sets them carries empty texts, not
    /// these defaults.
    /// </summary>
    public string Headline { get; set; } = "IT-Service für Zuhause – persönlich, verständlich und zuverlässig";
    public string IntroText { get; set; } = "EvroTo Services unterstützt Privatkunden rund um PC, Notebook, Internet, WLAN, Drucker, Datensicherung und IT-Sicherheit.";
    public string ServicesText { get; set; } = "Von der Einrichtung eines neuen PCs über Fehlerdiagnose und Datenübernahme bis zur regelmäßigen Jahreswartung: Wir beraten, richten ein und helfen bei technischen Problemen – vor Ort, in unserer Werkstatt oder per Fernwartung, je nach Aufgabe.";
    public string AffiliateNotice { get; set; } = "Hinweis: Als Partner-/Werbelinks gekennzeichnete Links können eine Provision für EvroTo Services auslösen, wenn darüber ein qualifizierter Kauf oder Vertragsabschluss erfolgt. Für Sie ändert sich der Preis dadurch nicht.";
    public string FooterText { get; set; } = "Sie sind unsicher, welche Lösung zu Ihnen passt? Senden Sie uns einfach eine Anfrage – wir melden uns persönlich bei Ihnen.";
    public bool ShowPriceOverview { get; set; } = true;
}

public sealed class PrivateCustomerPortalEntryItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string EntryType { get; set; } = PrivateCustomerPortalEntryTypeValues.ServiceInfo;
    public string Category { get; set; } = "Allgemein";
    public string Title { get; set; } = "";
    public string Description { get; set; } = "";
    public string LinkUrl { get; set; } = "";
    public string LinkText { get; set; } = "Mehr erfahren";
    public string LogoUrl { get; set; } = "";
    public bool IsAffiliate { get; set; }
    /// <summary>
    /// Only the code is sent in save requests; ResolvedServiceName and ResolvedServicePriceText
    /// exist only on this item and drive ServiceDisplay.
    /// </summary>
    public string ServiceCatalogCode { get; set; } = "";
    public string ResolvedServiceName { get; set; } = "";
    public string ResolvedServicePriceText { get; set; } = "";
    public bool InquiryEnabled { get; set; } = true;
    public bool Active { get; set; } = true;
    /// <summary>
    /// Defaults to 100 here and in the save request.
    /// </summary>
    public int SortOrder { get; set; } = 100;

    public string ServiceDisplay
    {
        get
        {
            // Returns "–" without a resolved name, the name alone without a price, and otherwise
            // "name · price", for example "Jahreswartung · 89 €".
            if (string.IsNullOrWhiteSpace(ResolvedServiceName))
            {
                return "–";
            }

            return string.IsNullOrWhiteSpace(ResolvedServicePriceText)
                ? ResolvedServiceName
                : ResolvedServiceName + " · " + ResolvedServicePriceText;
        }
    }

    public string LinkDisplay
        => string.IsNullOrWhiteSpace(LinkUrl) ? "–" : LinkUrl;
}

public sealed class PrivateCustomerPortalServiceOption
{
    public string Code { get; set; } = "";
    public string Name { get; set; } = "";
    public string PriceText { get; set; } = "";

    /// <summary>
    /// Unlike ServiceDisplay, there is no fallback for a blank Name, so an empty Name with a price
    /// yields " · price".
    /// </summary>
    public string DisplayName
        => string.IsNullOrWhiteSpace(PriceText) ? Name : Name + " · " + PriceText;
}

public sealed class PrivateCustomerPortalOverviewResponse : ApiResult
{
    public PrivateCustomerPortalSettingsItem Settings { get; set; } = new();
    public List<PrivateCustomerPortalEntryItem> Entries { get; set; } = [];
    public List<PrivateCustomerPortalServiceOption> ServiceOptions { get; set; } = [];
}

public sealed class PrivateCustomerPortalSettingsSaveRequest
{
    public string Headline { get; set; } = "";
    public string IntroText { get; set; } = "";
    public string ServicesText { get; set; } = "";
    public string AffiliateNotice { get; set; } = "";
    public string FooterText { get; set; } = "";
    /// <summary>
    /// Defaults to true, matching the settings item, so the price overview stays shown unless it is
    /// switched off explicitly.
    /// </summary>
    public bool ShowPriceOverview { get; set; } = true;
}

public sealed class PrivateCustomerPortalEntrySaveRequest
{
    public Guid? Id { get; set; }
    public string EntryType { get; set; } = PrivateCustomerPortalEntryTypeValues.ServiceInfo;
    public string Category { get; set; } = "Allgemein";
    public string Title { get; set; } = "";
    public string Description { get; set; } = "";
    public string LinkUrl { get; set; } = "";
    public string LinkText { get; set; } = "Mehr erfahren";
    public string LogoUrl { get; set; } = "";
    public bool IsAffiliate { get; set; }
    public string ServiceCatalogCode { get; set; } = "";
    public bool InquiryEnabled { get; set; } = true;
    public bool Active { get; set; } = true;
    public int SortOrder { get; set; } = 100;
}

public sealed class PrivateCustomerPortalInquiryResult : ApiResult
{
    public string RequestNumber { get; set; } = "";
}
