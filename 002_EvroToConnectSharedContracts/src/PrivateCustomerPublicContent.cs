/*
 * Defines the data shapes for the private-customer public portal: category labels, home-page and
 * shop-section settings, package, product and monthly offer entries, and the envelopes that carry
 * them. The editable configuration and the published snapshot both group these items. The snapshot
 * also adds company info, the price list, the portal overview, selected current and daily offers,
 * and revision metadata. Monthly offers compute German display texts for month, validity period,
 * price and inquiry button from their stored fields. Property initialisers supply defaults for
 * anything missing from incoming JSON.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// These are German display labels that also serve as stored category values. All fixes their
/// display order, and PrivateCustomerProductItem's default Category equals the Accessories value.
/// </summary>
public static class PrivateCustomerProductCategoryValues
{
    public const string Pc = "PCs";
    public const string Notebook = "Notebooks";
    public const string Printer = "Drucker / MFP";
    public const string Network = "Netzwerk & WLAN";
    public const string Backup = "Datensicherung";
    public const string SmartHome = "Smart Home";
    public const string Accessories = "Zubehör";

    public static IReadOnlyList<string> All { get; } =
    [
        Pc, Notebook, Printer, Network, Backup, SmartHome, Accessories
    ];
}

public sealed class PrivateCustomerHomeContentItem
{
    /// <summary>
    /// Every text has a default and every Show flag defaults to true. A home section missing from
    /// JSON, or missing single properties, therefore shows all areas with the built-in wording.
    /// </summary>
    public string Headline { get; set; } = "Willkommen bei EvroTo Services";
    public string IntroText { get; set; } = "Schnelle Hilfe, persönliche Beratung und ausgewählte Empfehlungen für Ihre IT zuhause.";
    public string AffiliateNotice { get; set; } = "Hinweis: Bei entsprechend gekennzeichneten Partner-/Amazon-Links kann EvroTo Services eine Provision erhalten. Für Sie ändert sich der Kaufpreis dadurch nicht.";
    public bool ShowRemoteSupport { get; set; } = true;
    public bool ShowQuickCheck { get; set; } = true;
    public bool ShowHelpRequest { get; set; } = true;
    public bool ShowPrices { get; set; } = true;
    public bool ShowTelekom { get; set; } = true;
    public bool ShowPackages { get; set; } = true;
    public bool ShowProducts { get; set; } = true;
    public bool ShowMonthlyOffer { get; set; } = true;
}

/// <summary>
/// Telekom ist ein eigenständiger, optionaler Hauptbereich. Die Shop-URL, der Button- und Anfragetext sowie
/// der separat abschaltbare Anbietertext bleiben im letzten Cloud-Stand erhalten, wenn diese API nicht erreichbar ist.
/// </summary>
public sealed class PrivateCustomerTelekomContentItem
{
    public bool Active { get; set; } = true;
    public string Headline { get; set; } = "Telekom – Mobilfunk & Festnetz";

    public string IntroText { get; set; } =
        "Sie möchten sich vorab einen Überblick verschaffen? In unserem Telekom-Shop können Sie sich aktuelle Angebote und Tarife schon einmal ansehen.";

    public string AdvisoryText { get; set; } =
        "Welche Lösung wirklich zu Ihnen passt, besprechen wir anschließend gerne persönlich mit Ihnen. EvroTo berät Sie zu Mobilfunk, Festnetz und Internet und unterstützt Sie auf Wunsch auch bei Einrichtung und Umstellung.";

    public string ShopUrl { get; set; } = "https://telekom-shop.example";
    public string ShopButtonText { get; set; } = "Telekom-Angebote vorab ansehen";
    public string InquiryButtonText { get; set; } = "Persönliche Beratung anfragen";
    public bool InquiryEnabled { get; set; } = true;
}

public sealed class PrivateCustomerPackageItem
{
    /// <summary>
    /// Id gets a fresh random Guid at construction. System.Text.Json replaces it when the JSON
    /// carries an Id, but an item read from JSON without one gets a new Id on every read.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Category { get; set; } = "Allgemein";
    public string Title { get; set; } = "";
    public string ShortDescription { get; set; } = "";
    public string Description { get; set; } = "";
    public string IncludedServices { get; set; } = "";
    public string ImageUrl { get; set; } = "";
    public string SelfPurchaseUrl { get; set; } = "";
    public string SelfPurchaseButtonText { get; set; } = "Produkt selbst bestellen";
    public bool SelfPurchaseIsAffiliate { get; set; } = true;
    public string SelfPurchaseServiceText { get; set; } = "Nach Erhalt richten wir die Lösung standardmäßig per Fernwartung ein.";
    /// <summary>
    /// Both purchase paths default to off, while InquiryEnabled and Active default to on. A new
    /// package therefore offers only an inquiry until a purchase path is enabled.
    /// </summary>
    public bool SelfPurchaseEnabled { get; set; }
    public bool EvroToSupplyEnabled { get; set; }
    /// <summary>
    /// Null means no hardware price is shown; it is independent of EvroToSupplyEnabled.
    /// </summary>
    public decimal? EvroToHardwarePrice { get; set; }
    public string EvroToSupplyButtonText { get; set; } = "Über EvroTo beziehen";
    public string EvroToSupplyServiceText { get; set; } = "Auf Wunsch bringen wir die passende Hardware zur persönlichen Einrichtung mit.";
    public string ServiceCatalogCode { get; set; } = "";
    public string ServicePriceText { get; set; } = "";
    public bool Featured { get; set; }
    public bool InquiryEnabled { get; set; } = true;
    public bool Active { get; set; } = true;
    public int SortOrder { get; set; } = 100;
}

public sealed class PrivateCustomerProductItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Category { get; set; } = "Zubehör";
    public string Title { get; set; } = "";
    public string ShortDescription { get; set; } = "";
    public string Description { get; set; } = "";
    public string ImageUrl { get; set; } = "";
    public string RecommendationLabel { get; set; } = "EvroTo Empfehlung";
    public string AmazonUrl { get; set; } = "";
    public string AmazonButtonText { get; set; } = "Bei Amazon ansehen";
    public bool AmazonIsAffiliate { get; set; } = true;
    public string EvroToButtonText { get; set; } = "Von EvroTo liefern lassen";
    /// <summary>
    /// The external purchase link and the direct supply option both default to off. This is
    /// independent of the affiliate flag, which defaults to on.
    /// </summary>
    public bool AmazonPurchaseEnabled { get; set; }
    public bool EvroToSupplyEnabled { get; set; }
    /// <summary>
    /// Null means no delivery price is shown, even when EvroToSupplyEnabled is true.
    /// </summary>
    public decimal? EvroToPrice { get; set; }
    public string ServiceCatalogCode { get; set; } = "";
    public string ServicePriceText { get; set; } = "";
    public bool Featured { get; set; }
    public bool InquiryEnabled { get; set; } = true;
    public bool Active { get; set; } = true;
    public int SortOrder { get; set; } = 100;
}

public sealed class PrivateCustomerMonthlyOfferItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Title { get; set; } = "";
    public string ShortDescription { get; set; } = "";
    public string Description { get; set; } = "";
    public string ImageUrl { get; set; } = "";
    /// <summary>
    /// The JsonIgnore members are read-only texts computed from stored fields and are never
    /// serialised, so they are recomputed wherever the object is read. A recurring offer needs
    /// RepeatYearly true and Month from 1 to 12: Month 3 gives "März". Month 0, the default, or
    /// RepeatYearly false gives "Einmalig".
    /// </summary>
    [JsonIgnore]
    public string MonthDisplay => RepeatYearly is true && Month is >= 1 and <= 12
        ? CultureInfo.GetCultureInfo("de-DE").DateTimeFormat.GetMonthName(Month)
        : "Einmalig";
    /// <summary>
    /// A recurring offer shows the first day of its next month occurrence. A one-off offer shows
    /// ValidFrom converted to local time, so near midnight the shown date can differ from the UTC
    /// date.
    /// </summary>
    [JsonIgnore]
    public string PeriodFromDisplay => RepeatYearly is true && Month is >= 1 and <= 12
        ? GetNextStartDate().ToString("dd.MM.yyyy")
        : ValidFrom.ToLocalTime().ToString("dd.MM.yyyy");
    /// <summary>
    /// The recurring end is the start plus one month minus one day, which is the last day of that
    /// month. Month 4 ends on the 30th; Month 2 ends on the 28th or 29th, depending on the year
    /// chosen by GetNextStartDate.
    /// </summary>
    [JsonIgnore]
    public string PeriodUntilDisplay => RepeatYearly is true && Month is >= 1 and <= 12
        ? GetNextStartDate().AddMonths(1).AddDays(-1).ToString("dd.MM.yyyy")
        : ValidUntil.ToLocalTime().ToString("dd.MM.yyyy");
    /// <summary>
    /// A non-blank PriceText wins. Otherwise OfferPrice is formatted with two decimals in German
    /// style plus a euro sign, so 1234.5 becomes "1.234,50 €". With neither set, the result is
    /// empty, and RegularPrice plays no part.
    /// </summary>
    [JsonIgnore]
    public string PriceDisplay => string.IsNullOrWhiteSpace(PriceText)
        ? OfferPrice.HasValue ? OfferPrice.Value.ToString("N2", CultureInfo.GetCultureInfo("de-DE")) + " €" : ""
        : PriceText;
    public string PriceText { get; set; } = "";
    public decimal? RegularPrice { get; set; }
    public decimal? OfferPrice { get; set; }
    public string NoticeText { get; set; } = "";
    /// <summary>
    /// Any Month outside 1 to 12 makes the month and period displays fall back to "Einmalig" and
    /// the ValidFrom/ValidUntil dates.
    /// </summary>
    public int Month { get; set; }
    public bool RepeatYearly { get; set; }
    public bool IsStandardOffer { get; set; }
    public bool IsAiGeneratedImage { get; set; }
    /// <summary>
    /// ValidFrom and ValidUntil default to construction time and one month later, in UTC. They are
    /// shown only for non-recurring offers.
    /// </summary>
    public DateTimeOffset ValidFrom { get; set; } = DateTimeOffset.UtcNow;
    public DateTimeOffset ValidUntil { get; set; } = DateTimeOffset.UtcNow.AddMonths(1);
    public string LinkUrl { get; set; } = "";
    public string LinkButtonText { get; set; } = "Angebot ansehen";
    public bool LinkIsAffiliate { get; set; }
    public string InquiryButtonText { get; set; } = "";
    /// <summary>
    /// With no inquiry text and no link URL, a customised LinkButtonText is reused, so "Jetzt
    /// sichern" yields "Jetzt sichern". If it still reads "Angebot ansehen" (compared trimmed and
    /// case-insensitively), it is ignored and the result is "Angebot anfragen". A non-blank
    /// InquiryButtonText always wins, trimmed.
    /// </summary>
    [JsonIgnore]
    public string EffectiveInquiryButtonText =>
        string.IsNullOrWhiteSpace(InquiryButtonText) &&
            string.IsNullOrWhiteSpace(LinkUrl) &&
            (!string.IsNullOrWhiteSpace(LinkButtonText) &&
                !string.Equals(LinkButtonText.Trim(), "Angebot ansehen", StringComparison.OrdinalIgnoreCase))
            ? LinkButtonText.Trim()
            : string.IsNullOrWhiteSpace(InquiryButtonText) ? "Angebot anfragen" : InquiryButtonText.Trim();
    public bool InquiryEnabled { get; set; } = true;
    public bool Active { get; set; } = true;
    public int SortOrder { get; set; } = 100;

    /// <summary>
    /// Returns the first of Month in the current year, or in the next year if Month lies before
    /// today's local month. In October, Month 3 gives 1 March next year, while Month 10 gives 1
    /// October this year. Month must be 1 to 12 or the DateTime constructor throws; all three
    /// callers check this first.
    /// </summary>
    private DateTime GetNextStartDate()
    {
        var today = DateTime.Today;
        return new DateTime(Month < today.Month ? today.Year + 1 : today.Year, Month, 1);
    }
}

public sealed class PrivateCustomerPublicContentConfiguration : ApiResult
{
    public PrivateCustomerHomeContentItem Home { get; set; } = new();
    public PrivateCustomerTelekomContentItem Telekom { get; set; } = new();
    public List<PrivateCustomerPackageItem> Packages { get; set; } = [];
    public List<PrivateCustomerProductItem> Products { get; set; } = [];
    public List<PrivateCustomerMonthlyOfferItem> Offers { get; set; } = [];
    public DateTimeOffset LastChangedUtc { get; set; } = DateTimeOffset.UtcNow;
}

public sealed class DailyOfferPreviewResponse : ApiResult
{
    public string TodayDate { get; set; } = "";
    public string TomorrowDate { get; set; } = "";
    public PrivateCustomerDailyOfferItem? Today { get; set; }
    public PrivateCustomerDailyOfferItem? Tomorrow { get; set; }
}

/// <summary>
/// Der öffentliche Vertrag des Cloud-Portals enthält ausschließlich veröffentlichte Inhalte. Hintergrundjobs im
/// Config-Server lassen die Inhalte vom weiterhin geschlossenen Datenbankmodul kontrolliert abrufen; das öffentliche
/// Portal bekommt daraus einen schreibgeschützten, versionierten Datenstand.
/// </summary>
public sealed class PrivateCustomerPublicContentSnapshot : ApiResult
{
    /// <summary>
    /// SchemaVersion starts at 1 and Revision is empty until set. Comparing Revision values tells
    /// whether the published content changed.
    /// </summary>
    public int SchemaVersion { get; set; } = 1;
    public string Revision { get; set; } = "";
    public DateTimeOffset GeneratedUtc { get; set; } = DateTimeOffset.UtcNow;
    public PrivateSupportCompanyInfoResponse Company { get; set; } = new();
    public PrivateSupportPriceListResponse PriceList { get; set; } = new();
    public PrivateCustomerPortalOverviewResponse Portal { get; set; } = new();
    public PrivateCustomerHomeContentItem Home { get; set; } = new();
    public PrivateCustomerTelekomContentItem Telekom { get; set; } = new();
    public List<PrivateCustomerPackageItem> Packages { get; set; } = [];
    public List<PrivateCustomerProductItem> Products { get; set; } = [];

    /// <summary>
    /// Alle veröffentlichten Monatsangebote. Die Cloud wählt anhand der unveränderbaren Monatsnummern das
    /// im laufenden Monat passende Angebot bzw. fällt automatisch auf das Standardangebot zurück.
    /// </summary>
    public List<PrivateCustomerMonthlyOfferItem> Offers { get; set; } = [];
    /// <summary>
    /// CurrentOffer and DailyOffer are nullable, so readers must handle a snapshot with no selected
    /// offer.
    /// </summary>
    public PrivateCustomerMonthlyOfferItem? CurrentOffer { get; set; }
    public PrivateCustomerDailyOfferItem? DailyOffer { get; set; }
    public List<string> ProductCategories { get; set; } = [];
    public List<ShopPublicProductItem> ShopProducts { get; set; } = [];
}

/// <summary>Lokaler Status des WerkzeugApi Public Cloud Relay; niemals mit SERVERKEY oder Listenerkennung ausgeben.</summary>
public sealed class PrivateCustomerPublicRelayStatusResponse : ApiResult
{
    /// <summary>
    /// Enabled and Configured are separate flags, and every timestamp here stays null until a value
    /// is recorded. CurrentRevision differing from LastPublishedRevision shows that the latest
    /// content has not been published.
    /// </summary>
    public bool Enabled { get; set; }
    public bool Configured { get; set; }
    public string BaseUrl { get; set; } = "";
    public string CurrentRevision { get; set; } = "";
    public string LastPublishedRevision { get; set; } = "";
    public DateTimeOffset? LastAttemptUtc { get; set; }
    public DateTimeOffset? LastSuccessUtc { get; set; }
    public bool RelayReachable { get; set; }
    public DateTimeOffset? RelayLastSeenUtc { get; set; }
    public string RelayVersion { get; set; } = "";
    public string RelayMachineName { get; set; } = "";
}

public class PrivateCustomerDailyOfferItem
{
}

public class ShopPublicProductItem
{
}

public sealed class PrivateSupportCompanyInfoResponse : ApiResult
{
    public string CompanyName { get; set; } = "";
    public string Phone { get; set; } = "";
    public string Email { get; set; } = "";
    public string Website { get; set; } = "";
}
