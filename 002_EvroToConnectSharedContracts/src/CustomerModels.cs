/*
 * Defines the customer record and the price-group rules it relies on. Price groups normalize like
 * the other value sets: input is trimmed and matched ignoring case, and anything unknown is
 * treated as Customer. ResolvePrice picks a price based on that group. CustomerItem adds read-only
 * text properties for display, derived from its stored fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts;

public static class CustomerPriceGroupValues
{
    public const string ExistingCustomer = "Bestandskunde";
    public const string Customer = "Kunde";

    public static IReadOnlyList<string> All { get; } = [ExistingCustomer, Customer];

    public static string Normalize(string? value)
    {
        var text = (value ?? "").Trim();
        return All.FirstOrDefault(item => item.Equals(text, StringComparison.OrdinalIgnoreCase)) ?? Customer;
    }

    public static bool IsExistingCustomer(string? value) => Normalize(value).Equals(ExistingCustomer, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Existing customers get existingCustomerPrice. Everyone else gets customerPrice, or
    /// existingCustomerPrice when customerPrice is null. Either way, negative results clamp to 0.
    /// Examples: ("Kunde", 50, null) gives 50, ("Bestandskunde", 50, 80) gives 50, ("x", 50, -5)
    /// gives 0.
    /// </summary>
    public static decimal ResolvePrice(string? priceGroup, decimal existingCustomerPrice, decimal? customerPrice)
        => IsExistingCustomer(priceGroup) ? Math.Max(0, existingCustomerPrice) : Math.Max(0, customerPrice ?? existingCustomerPrice);
}

public class CustomerItem
{
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string ContactPerson { get; set; } = "";
    public string Phone { get; set; } = "";
    public string Email { get; set; } = "";
    public string SupportContract { get; set; } = "Standard";
    public string PriceGroup { get; set; } = "";
    public bool ExcludeFromRevenueStatistics { get; set; }
    public string NetworkPrefix { get; set; } = "192.168.10";
    public DateTime CreatedAt { get; set; } = DateTime.Now;
    public bool RemoteSupportEnabled { get; set; } = true;
    public string CompanyAccountId { get; set; } = "YOUR_COMPANY_ACCOUNT_ID";
    public string SettingsPassword { get; set; } = "";

    public string DisplayName => $"{CompanyName} ({CustomerNumber})";
    public string CreatedAtText => CreatedAt.ToString("dd.MM.yyyy HH:mm");
    public string RemoteSupportEnabledText => RemoteSupportEnabled ? "Aktiv" : "Inaktiv";
    /// <summary>
    /// An empty PriceGroup normalizes to Kunde, so this text always shows a valid group.
    /// </summary>
    public string PriceGroupText => CustomerPriceGroupValues.Normalize(PriceGroup);
    public string RevenueStatisticsText => ExcludeFromRevenueStatistics ? "Ausgeschlossen" : "Enthalten";
    /// <summary>
    /// Shows at most 20 dots regardless of password length; an empty or whitespace-only password
    /// shows the placeholder text instead.
    /// </summary>
    public string MaskedSettingsPassword => string.IsNullOrWhiteSpace(SettingsPassword) ? "Nicht vorhanden" : new string('●', Math.Min(SettingsPassword.Length, 20));
}
