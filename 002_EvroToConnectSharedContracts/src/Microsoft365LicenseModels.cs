/*
 * Holds the local copy of a tenant's Microsoft 365 subscriptions with per-product billing
 * overrides, and derives each subscription's billing quantity and catalog code.
 * Microsoft365SubscriptionItem.CatalogCode calls Microsoft365CatalogCodes.ForSubscription, which
 * reads the item's part number, DisplayName, term and cycle. Business Standard and Exchange Online
 * Plan 1 get one of three term/cycle codes; every other product gets a code built from its SKU id.
 * Microsoft365SubscriptionRules separately flags free and store SKUs by part number or product
 * name.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Lokale Kopie aller vom Microsoft-Mandanten gemeldeten SKUs.
/// </summary>
public class Microsoft365TenantProfileItem
{
    public bool Enabled { get; set; }
    public string TenantIdentifier { get; set; } = "";
    public DateTime? LastSyncAt { get; set; }
    public string LastSyncStatus { get; set; } = "Noch nicht synchronisiert";
    public string LastSyncMessage { get; set; } = "";
    public List<Microsoft365SubscriptionItem> Subscriptions { get; set; } = [];
}

/// <summary>
/// Microsoft-365-Produkt/SKU mit Abrechnungsoverride.
/// </summary>
public class Microsoft365SubscriptionItem
{
    public string SkuId { get; set; } = "";
    public string SkuPartNumber { get; set; } = "";
    public string ProductName { get; set; } = "";
    public int PurchasedUnits { get; set; }
    public int ConsumedUnits { get; set; }
    public int EnabledUnits { get; set; }
    public int WarningUnits { get; set; }
    public int SuspendedUnits { get; set; }
    public int LockedOutUnits { get; set; }
    public string CapabilityStatus { get; set; } = "";
    public string AppliesTo { get; set; } = "";
    public DateTime? LastSeenAt { get; set; }
    public List<string> SubscriptionIds { get; set; } = [];

    /// <summary>
    /// The billing fields sit beside the tenant-reported counts. BillingEnabled starts true, so a
    /// new subscription counts as billable until it is switched off.
    /// </summary>
    public bool BillingEnabled { get; set; } = true;
    public int? BillingQuantityOverride { get; set; }
    public string ContractTerm { get; set; } = "Nicht festgelegt";
    public string BillingCycle { get; set; } = "Monatlich";
    public DateTime? ContractEndDate { get; set; }
    public bool? AutoRenew { get; set; }
    public string Notes { get; set; } = "";

    /// <summary>
    /// Clamped at zero: 5 purchased and 7 consumed gives 0 free, not -2.
    /// </summary>
    [JsonIgnore] public int FreeUnits => Math.Max(0, PurchasedUnits - ConsumedUnits);
    /// <summary>
    /// The override wins whenever it is set, including 0; without it PurchasedUnits is used. The
    /// result never drops below zero, so an override of -3 bills 0.
    /// </summary>
    [JsonIgnore] public int BillingQuantity => Math.Max(0, BillingQuantityOverride ?? PurchasedUnits);

    /// <summary>Katalogcode aus SKU, Laufzeit und Abrechnungszyklus.</summary>
    [JsonIgnore]
    public string CatalogCode => Microsoft365CatalogCodes.ForSubscription(this);

    /// <summary>
    /// Falls back from ProductName to SkuPartNumber to SkuId, skipping blank or whitespace values.
    /// The catalog product tests read this name, so a part number can match there when no product
    /// name is set.
    /// </summary>
    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(ProductName)) return ProductName;
            if (!string.IsNullOrWhiteSpace(SkuPartNumber)) return SkuPartNumber;
            return SkuId;
        }
    }

    [JsonIgnore] public string PurchasedText => PurchasedUnits.ToString();
    [JsonIgnore] public string ConsumedText => ConsumedUnits.ToString();
    [JsonIgnore] public string FreeText => FreeUnits.ToString();
    /// <summary>
    /// A disabled item reads "nicht abrechnen" whatever its quantity. Otherwise the text shows
    /// BillingQuantity, e.g. "3 abrechenbar" with an override of 3.
    /// </summary>
    [JsonIgnore] public string BillingText => BillingEnabled ? $"{BillingQuantity} abrechenbar" : "nicht abrechnen";
}

/// <summary>
/// Katalogcodes für Microsoft-365-Produkte.
///
/// Für Microsoft 365 Business Standard und Exchange Online (Plan 1) ist jede
/// Kombination aus Laufzeit und Abrechnungszyklus ein eigenständiger
/// Katalogcode. Alle übrigen Produkte erhalten einen produktbezogenen Code
/// aus der SKU.
/// </summary>
public static class Microsoft365CatalogCodes
{
    /// <summary>
    /// Every code this class returns starts with this prefix, both the fixed product codes and the
    /// SKU-based ones.
    /// </summary>
    public const string Prefix = "license.microsoft365.";

    public const string BusinessStandard1M1M = Prefix + "business_standard.1m1m";
    public const string BusinessStandard1M1J = Prefix + "business_standard.1m1j";
    public const string BusinessStandard1J1J = Prefix + "business_standard.1j1j";

    public const string ExchangePlan1_1M1M = Prefix + "exchange_plan1.1m1m";
    public const string ExchangePlan1_1M1J = Prefix + "exchange_plan1.1m1j";
    public const string ExchangePlan1_1J1J = Prefix + "exchange_plan1.1j1j";

    /// <summary>Produktbezogener Katalogcode ohne Kombination aus Laufzeit/Zyklus.</summary>
    public static string ForSku(string? skuId)
    {
        // Trims and lower-cases the id. A GUID in any format Guid.TryParse accepts is rewritten as
        // 32 hex digits without hyphens or braces, so braced and hyphenated spellings of one id
        // give the same code. Null or blank input becomes "unknown".
        var normalized = (skuId ?? "").Trim().ToLowerInvariant();
        if (Guid.TryParse(normalized, out var guid)) normalized = guid.ToString("N");
        if (string.IsNullOrWhiteSpace(normalized)) normalized = "unknown";
        return Prefix + normalized;
    }

    /// <summary>Microsoft-365-Katalogcode aus SKU + Laufzeit + Zyklus.</summary>
    public static string ForSubscription(Microsoft365SubscriptionItem? subscription)
    {
        // A null subscription yields the "unknown" SKU code.
        if (subscription is null) return ForSku(null);

        // The contract model is resolved up front, but only the two named products use it; other
        // SKUs get the same code whatever their term and cycle.
        var model = ResolveContractModel(subscription.ContractTerm, subscription.BillingCycle);
        // Business Standard is tested first, so an item matching both product tests gets a
        // Business Standard code. ResolveContractModel returns only three values, so the default
        // arm here means 1M1M.
        if (IsBusinessStandard(subscription.SkuPartNumber, subscription.DisplayName))
        {
            return model switch
            {
                "1M1J" => BusinessStandard1M1J,
                "1J1J" => BusinessStandard1J1J,
                _ => BusinessStandard1M1M
            };
        }

        if (IsExchangePlan1(subscription.SkuPartNumber, subscription.DisplayName))
        {
            return model switch
            {
                "1M1J" => ExchangePlan1_1M1J,
                "1J1J" => ExchangePlan1_1J1J,
                _ => ExchangePlan1_1M1M
            };
        }

        return ForSku(subscription.SkuId);
    }

    /// <summary>
    /// Decides by substring, not exact value: a term containing "12" or "Jahr" is annual, and a
    /// cycle containing "Jähr", "Jaehr" or "Jahr" is annual. Term "12 Monate" with cycle
    /// "Monatlich" gives 1M1J. The default term "Nicht festgelegt" gives 1M1M whatever the cycle.
    /// </summary>
    public static string ResolveContractModel(string? contractTerm, string? billingCycle)
    {
        var term = (contractTerm ?? "").Trim();
        var cycle = (billingCycle ?? "").Trim();
        var annualTerm = term.Contains("12", StringComparison.OrdinalIgnoreCase) ||
                         term.Contains("Jahr", StringComparison.OrdinalIgnoreCase);
        var annualCycle = cycle.Contains("Jähr", StringComparison.OrdinalIgnoreCase) ||
                          cycle.Contains("Jaehr", StringComparison.OrdinalIgnoreCase) ||
                          cycle.Contains("Jahr", StringComparison.OrdinalIgnoreCase);

        // An annual cycle with a non-annual term has no model of its own and falls through to
        // 1M1M.
        if (annualTerm && annualCycle) return "1J1J";
        if (annualTerm) return "1M1J";
        return "1M1M";
    }

    /// <summary>
    /// Only the two 1J1J codes count, compared case-insensitively. SKU-based codes and null give
    /// false.
    /// </summary>
    public static bool IsAnnualBillingCode(string? code)
        => string.Equals(code, BusinessStandard1J1J, StringComparison.OrdinalIgnoreCase) ||
           string.Equals(code, ExchangePlan1_1J1J, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Any one of the three tests suffices, and all three ignore case. Null inputs become empty
    /// strings, which match none of them.
    /// </summary>
    private static bool IsBusinessStandard(string? skuPartNumber, string? displayName)
    {
        var sku = (skuPartNumber ?? "").Trim();
        var name = (displayName ?? "").Trim();
        return sku.Equals("O365_BUSINESS_PREMIUM", StringComparison.OrdinalIgnoreCase) ||
               sku.Contains("BUSINESS_STANDARD", StringComparison.OrdinalIgnoreCase) ||
               name.Contains("Business Standard", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The part number must equal EXCHANGESTANDARD exactly. Otherwise only the two display-name
    /// spellings, with or without brackets around Plan 1, match.
    /// </summary>
    private static bool IsExchangePlan1(string? skuPartNumber, string? displayName)
    {
        var sku = (skuPartNumber ?? "").Trim();
        var name = (displayName ?? "").Trim();
        return sku.Equals("EXCHANGESTANDARD", StringComparison.OrdinalIgnoreCase) ||
               name.Contains("Exchange Online (Plan 1)", StringComparison.OrdinalIgnoreCase) ||
               name.Contains("Exchange Online Plan 1", StringComparison.OrdinalIgnoreCase);
    }
}

/// <summary>
/// Produkt-SKUs, die Microsoft als kostenlose oder Store-Einträge im Mandanten
/// aufführt und die deshalb ausgeblendet werden.
/// </summary>
public static class Microsoft365SubscriptionRules
{
    /// <summary>
    /// The part-number tests run first and return on a hit; the product name is consulted only when
    /// they miss, so either field alone can hide an item. Null or blank inputs match nothing.
    /// </summary>
    public static bool IsHiddenNoiseProduct(string? skuPartNumber, string? productName = null)
    {
        var sku = (skuPartNumber ?? "").Trim();
        var product = (productName ?? "").Trim();

        if (sku.Equals("FLOW_FREE", StringComparison.OrdinalIgnoreCase) ||
            sku.Equals("MSTORE", StringComparison.OrdinalIgnoreCase) ||
            sku.Equals("MICROSOFTSTORE", StringComparison.OrdinalIgnoreCase) ||
            sku.Contains("WINDOWS_STORE", StringComparison.OrdinalIgnoreCase) ||
            sku.Contains("MICROSOFT_STORE", StringComparison.OrdinalIgnoreCase))
            return true;

        return product.Equals("FLOW_FREE", StringComparison.OrdinalIgnoreCase) ||
               product.Equals("WINDOWS_STORE", StringComparison.OrdinalIgnoreCase) ||
               product.Equals("MSTORE", StringComparison.OrdinalIgnoreCase) ||
               product.Equals("MICROSOFTSTORE", StringComparison.OrdinalIgnoreCase) ||
               product.Equals("Flow Free", StringComparison.OrdinalIgnoreCase) ||
               product.Equals("Microsoft Flow Free", StringComparison.OrdinalIgnoreCase) ||
               product.Equals("Power Automate Free", StringComparison.OrdinalIgnoreCase) ||
               product.Contains("Power Automate Free", StringComparison.OrdinalIgnoreCase) ||
               product.Contains("Flow Free", StringComparison.OrdinalIgnoreCase) ||
               product.Contains("WINDOWS_STORE", StringComparison.OrdinalIgnoreCase) ||
               product.Contains("MICROSOFT_STORE", StringComparison.OrdinalIgnoreCase) ||
               product.StartsWith("Microsoft Store", StringComparison.OrdinalIgnoreCase) ||
               product.StartsWith("Windows Store", StringComparison.OrdinalIgnoreCase);
    }
}
