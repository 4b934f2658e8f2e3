/*
 * Defines the data shapes for income and expense bookkeeping: entry and settings items, plus the
 * requests and responses that carry them. Entry types are two fixed German strings, and Normalize
 * turns anything that is not the income value into expense. Default category lists are offered per
 * type. EconomicsEntryItem.AppliesToMonth decides month by month whether a one-off or monthly
 * recurring entry counts for a given month.
 */
using System;
using System.Collections.Generic;

namespace EvroTo.Connect.Shared.Contracts;

public static class EconomicsEntryTypeValues
{
    public const string Income = "Einnahme";
    public const string Expense = "Ausgabe";

    /// <summary>
    /// Trims the value and compares it case-insensitively, so " einnahme " becomes Income. Null,
    /// blank or any other spelling becomes Expense.
    /// </summary>
    public static string Normalize(string? value) =>
        string.Equals((value ?? "").Trim(), Income, StringComparison.OrdinalIgnoreCase) ? Income : Expense;

    public static IReadOnlyList<string> All { get; } = new[] { Income, Expense };
}

public static class EconomicsCategoryValues
{
    public static IReadOnlyList<string> IncomeDefaults { get; } = new[]
    {
        "Dienstleistung", "Hardware / Verkauf", "Werkstatt / Service", "Provision / Sonstiges"
    };

    public static IReadOnlyList<string> ExpenseDefaults { get; } = new[]
    {
        "Microsoft 365 / Lizenzen", "G DATA / Security", "Miradore / MDM", "Hosting / Domains",
        "Hardware / Wareneinsatz", "Infrastruktur / Server", "Strom / Energie", "Telekommunikation",
        "Fahrzeug / Fahrtkosten", "Büro / Werkstatt", "Versicherungen", "Sonstiges"
    };
}

public sealed class EconomicsEntryItem
{
    public Guid Id { get; set; }
    public string Type { get; set; } = EconomicsEntryTypeValues.Expense;
    public string Category { get; set; } = "Sonstiges";
    public string Description { get; set; } = "";
    public DateTime Date { get; set; } = DateTime.Today;
    public decimal AmountNet { get; set; }
    public bool Active { get; set; } = true;
    public bool RecurringMonthly { get; set; }
    public DateTime? EndDate { get; set; }
    public string Note { get; set; } = "";
    public DateTime CreatedAtUtc { get; set; }
    public DateTime UpdatedAtUtc { get; set; }
    public string Actor { get; set; } = "";

    /// <summary>
    /// Compares the first day of each month, so day and time are ignored. An inactive entry applies
    /// to no month. Example: a recurring entry dated in March with EndDate in May applies to March,
    /// April and May, but not February or June. A non-recurring entry dated in March applies only
    /// to March, and its EndDate is ignored.
    /// </summary>
    public bool AppliesToMonth(DateTime month)
    {
        var item = new DateTime(month.Year, month.Month, 1);
        var itemDate = new DateTime(Date.Year, Date.Month, 1);
        if (!Active) return false;
        if (!RecurringMonthly) return item == itemDate;
        if (item < itemDate) return false;
        if (!EndDate.HasValue) return true;
        var end = new DateTime(EndDate.Value.Year, EndDate.Value.Month, 1);
        return item <= end;
    }
}

public sealed class EconomicsSettingsItem
{
    public decimal DefaultVatPercent { get; set; } = 19m;
}

public sealed class EconomicsOverviewResponse : ApiResult
{
    public EconomicsSettingsItem Settings { get; set; } = new();
    public List<EconomicsEntryItem> Entries { get; set; } = new();
}

public sealed class EconomicsSaveEntryRequest
{
    public EconomicsEntryItem Entry { get; set; } = new();
    public string Actor { get; set; } = "";
}

public sealed class EconomicsEntryResponse : ApiResult
{
    public EconomicsEntryItem? Entry { get; set; }
}

public sealed class EconomicsSaveSettingsRequest
{
    public decimal DefaultVatPercent { get; set; } = 19m;
}
