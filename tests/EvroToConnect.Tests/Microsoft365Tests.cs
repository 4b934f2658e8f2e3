/*
 * Covers the Microsoft 365 helpers: client-secret expiry grading for the Graph and calendar
 * settings, mapping subscriptions to catalog codes, hiding free and store products, and
 * desktop-app eligibility per employee. A fixed clock one minute before midnight shows that expiry
 * is counted in calendar days, not hours.
 */
using EvroTo.Connect.Shared.Contracts;

namespace EvroToConnect.Tests;

public class Microsoft365Tests
{
    private static readonly DateTime Now = new(2026, 12, 14, 23, 59, 0);

    [Fact]
    public void SecretMonitorsGradeRemainingDaysTheSameWay()
    {
        // Fixes state and message per remaining day count: 61 is Ok, 60 Warning, 30 Critical, 8
        // Alarm, and 1 and 0 both Urgent, with wording for tomorrow and today.
        foreach (var (days, state, text) in new (int, Microsoft365ClientSecretState, string)[]
        {
            (61, Microsoft365ClientSecretState.Ok, "OK: {0} – noch 61 Tage."),
            (60, Microsoft365ClientSecretState.Warning, "Hinweis: {0} – noch 60 Tage."),
            (30, Microsoft365ClientSecretState.Critical, "Warnung: {0} – noch 30 Tage."),
            (8, Microsoft365ClientSecretState.Alarm, "Kritisch: {0} – noch 8 Tage."),
            (1, Microsoft365ClientSecretState.Urgent, "ALARM: {0} – läuft morgen ab."),
            (0, Microsoft365ClientSecretState.Urgent, "ALARM: {0} – läuft heute ab.")
        })
        {
            // Expiry falls at 01:00 on the target date while now is 23:59, so the remaining days
            // match the date difference.
            var expires = Now.Date.AddDays(days).AddHours(1);
            var graph = Microsoft365ClientSecretMonitor.Evaluate(new Microsoft365GraphSettingsItem { Enabled = true, ClientSecret = "s", ClientSecretExpiresAt = expires }, Now);
            var calendar = ExchangeCalendarClientSecretMonitor.Evaluate(new ExchangeCalendarSettingsItem { Enabled = true, ClientSecret = "s", ClientSecretExpiresAt = expires }, Now);
            // Both monitors share grading and wording and differ only in the label inserted at
            // {0}.
            Assert.Equal((state, days, string.Format(text, "Microsoft-365 Client Secret")), (graph.State, graph.DaysRemaining!.Value, graph.Message));
            Assert.Equal((state, string.Format(text, "Kalender-App Client Secret")), (calendar.State, calendar.Message));
        }

        // Expired secrets report the days since expiry, with singular "Tag" for one day.
        Assert.Equal("ALARM: Microsoft-365 Client Secret ist seit 3 Tagen abgelaufen.",
            Microsoft365ClientSecretMonitor.Evaluate(new Microsoft365GraphSettingsItem { Enabled = true, ClientSecret = "s", ClientSecretExpiresAt = Now.AddDays(-3) }, Now).Message);
        Assert.Equal("ALARM: Kalender-App Client Secret ist seit 1 Tag abgelaufen.",
            ExchangeCalendarClientSecretMonitor.Evaluate(new ExchangeCalendarSettingsItem { Enabled = true, ClientSecret = "s", ClientSecretExpiresAt = Now.AddDays(-1) }, Now).Message);
        // A missing expiry gives MissingExpiry and no day count; null settings count as Disabled.
        var missingExpiry = ExchangeCalendarClientSecretMonitor.Evaluate(new ExchangeCalendarSettingsItem { Enabled = true, ClientSecret = "s" }, Now);
        Assert.Equal((Microsoft365ClientSecretState.MissingExpiry, (int?)null), (missingExpiry.State, missingExpiry.DaysRemaining));
        Assert.Equal(Microsoft365ClientSecretState.Disabled, ExchangeCalendarClientSecretMonitor.Evaluate(null, Now).State);
    }

    [Fact]
    public void CatalogCodesFollowProductTermAndCycle()
    {
        // An unset term gives 1M1M whatever the cycle, 12 months with monthly billing gives 1M1J,
        // and "jaehrlich" is accepted as yearly; nulls give 1M1M.
        Assert.Equal(("1M1M", "1M1J", "1J1J", "1M1M"), (
            Microsoft365CatalogCodes.ResolveContractModel("Nicht festgelegt", "Jährlich"),
            Microsoft365CatalogCodes.ResolveContractModel("12 Monate", "Monatlich"),
            Microsoft365CatalogCodes.ResolveContractModel("1 Jahr", "jaehrlich"),
            Microsoft365CatalogCodes.ResolveContractModel(null, null)));

        // A fixed SkuId keeps the id-based fallback code predictable.
        Microsoft365SubscriptionItem Subscription(string sku, string term = "12 Monate", string cycle = "Jährlich", string product = "") =>
            new() { SkuId = "3B555118-DA6A-4418-894F-7DF1E2096870", SkuPartNumber = sku, ProductName = product, ContractTerm = term, BillingCycle = cycle };
        Assert.Equal(Microsoft365CatalogCodes.BusinessStandard1J1J, Microsoft365CatalogCodes.ForSubscription(Subscription("O365_BUSINESS_PREMIUM")));
        // Without a SKU part number the product name selects the product.
        Assert.Equal(Microsoft365CatalogCodes.ExchangePlan1_1M1J, Microsoft365CatalogCodes.ForSubscription(Subscription("", cycle: "Monatlich", product: "Exchange Online (Plan 1)")));
        Assert.Equal(Microsoft365CatalogCodes.BusinessStandard1M1M, Microsoft365CatalogCodes.ForSubscription(Subscription("O365_BUSINESS_STANDARD", term: "1 Monat")));
        // An unmapped SKU falls back to the SkuId, lower-cased and without hyphens; a null
        // subscription gives "unknown", and ForSku trims and lower-cases.
        Assert.Equal("license.microsoft365.3b555118da6a4418894f7df1e2096870", Microsoft365CatalogCodes.ForSubscription(Subscription("SPB")));
        Assert.Equal(("license.microsoft365.unknown", "license.microsoft365.flow_free"), (Microsoft365CatalogCodes.ForSubscription(null), Microsoft365CatalogCodes.ForSku(" FLOW_FREE ")));
        // The annual-billing test ignores case and accepts the 1J1J form, not 1M1J.
        Assert.True(Microsoft365CatalogCodes.IsAnnualBillingCode("LICENSE.MICROSOFT365.EXCHANGE_PLAN1.1J1J"));
        Assert.False(Microsoft365CatalogCodes.IsAnnualBillingCode(Microsoft365CatalogCodes.BusinessStandard1M1J));
    }

    [Fact]
    public void FreeAndStoreProductsAreHidden()
    {
        // Either the SKU or the product name can mark a product as hidden, matched ignoring case;
        // both null is not hidden.
        Assert.True(Microsoft365SubscriptionRules.IsHiddenNoiseProduct("flow_free"));
        Assert.True(Microsoft365SubscriptionRules.IsHiddenNoiseProduct("X_WINDOWS_STORE_Y"));
        Assert.True(Microsoft365SubscriptionRules.IsHiddenNoiseProduct("", "Microsoft Store für Unternehmen"));
        Assert.True(Microsoft365SubscriptionRules.IsHiddenNoiseProduct(null, "Microsoft Power Automate Free"));
        Assert.False(Microsoft365SubscriptionRules.IsHiddenNoiseProduct("O365_BUSINESS_PREMIUM", "Microsoft 365 Business Standard"));
        Assert.False(Microsoft365SubscriptionRules.IsHiddenNoiseProduct(null, null));
    }

    [Fact]
    public void DesktopAppsFollowTheEmployeesLicense()
    {
        CustomerEmployeeItem Employee(string product, string sku) => new() { Microsoft365LicenseProductName = product, Microsoft365LicenseSkuPartNumber = sku };
        // The message prefers the product name and uses the SKU as given when the name is blank;
        // blank values for both mean no license.
        Assert.Equal((false, "Kein Mitarbeiter zugeordnet."), Result(null));
        Assert.Equal((false, "Dem Mitarbeiter ist keine Microsoft-365-Lizenz zugewiesen."), Result(Employee(" ", "")));
        Assert.Equal((true, "Microsoft 365 Business Premium (no Teams): Desktop-Apps vorgesehen."), Result(Employee("Microsoft 365 Business Premium (no Teams)", "")));
        Assert.Equal((true, "spe_e3: Desktop-Apps vorgesehen."), Result(Employee("", "spe_e3")));
        Assert.Equal((false, "Exchange Online (Plan 1): keine Desktop-Apps automatisch vorgesehen."), Result(Employee("Exchange Online (Plan 1)", "EXCHANGESTANDARD")));

        static (bool, string) Result(CustomerEmployeeItem? employee)
        {
            var result = Microsoft365DesktopAppsEligibility.Evaluate(employee);
            return (result.Eligible, result.Message);
        }
    }
}
