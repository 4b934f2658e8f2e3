/*
 * Models the work done on an accepted support request: dated sessions with type, duration,
 * billable flag and activities, material lines with sale and purchase prices, and an order that
 * adds labor, materials, travel and other costs. The order computes every total on read from its
 * lists, so no stored figure goes stale when sessions or materials change. Negative durations,
 * quantities, prices and counts are clamped to zero before use, and money values are rounded to
 * two decimals with midpoints away from zero.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Pick-list text; SessionType itself is a free string not checked against All.
/// </summary>
public static class BusinessSupportWorkSessionTypeValues
{
    public const string Phone = "Telefonat";
    public const string RemoteSupport = "Remote-Support";
    public const string RemoteMaintenance = "Remote-Wartung";
    public const string Diagnostic = "Analyse / Diagnose";
    public const string Configuration = "Konfiguration";
    public const string Software = "Software / Update";
    public const string Backup = "Datensicherung";
    public const string Network = "Netzwerk / VPN";
    public const string OnSite = "Vor Ort";
    public const string Documentation = "Dokumentation";
    public const string Other = "Sonstiges";

    public static IReadOnlyList<string> All { get; } = new[]
    {
        Phone, RemoteSupport, RemoteMaintenance, Diagnostic, Configuration, Software, Backup, Network, OnSite, Documentation, Other
    };
}

public static class BusinessSupportActivityValues
{
    public static IReadOnlyList<string> All { get; } = new[]
    {
        "Fehlerbild aufgenommen",
        "Ereignisprotokolle geprüft",
        "Windows-Updates geprüft",
        "Datenträger / SMART geprüft",
        "Virenschutz geprüft",
        "Backup geprüft",
        "Netzwerk geprüft",
        "Firewall / VPN geprüft",
        "Software installiert / aktualisiert",
        "Konfiguration geändert",
        "Neustart durchgeführt",
        "Funktionstest durchgeführt",
        "Kunde informiert",
        "Dokumentation erstellt"
    };
}

public sealed class BusinessSupportWorkSession
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public DateTime WorkDate { get; set; } = DateTime.Today;
    public string SessionType { get; set; } = BusinessSupportWorkSessionTypeValues.RemoteSupport;
    public string StartTime { get; set; } = "";
    public string EndTime { get; set; } = "";
    public int DurationMinutes { get; set; }
    public bool Billable { get; set; } = true;
    public List<string> Activities { get; set; } = new();
    public string Note { get; set; } = "";

    public string WorkDateText => WorkDate.ToString("dd.MM.yyyy");
    /// <summary>
    /// Shows only the minutes when both times are blank; otherwise both ends appear even if one of
    /// them is empty.
    /// </summary>
    public string TimeText => string.IsNullOrWhiteSpace(StartTime) && string.IsNullOrWhiteSpace(EndTime)
        ? $"{DurationMinutes} Min."
        : $"{StartTime}–{EndTime} · {DurationMinutes} Min.";
    public string ActivitiesText => Activities.Count == 0 ? "–" : string.Join(", ", Activities);
    public string BillingText => Billable ? "berechenbar" : "nicht berechnen";
}

public sealed class BusinessSupportMaterialItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid? SessionId { get; set; }
    public Guid? InventoryProductId { get; set; }
    public string ArticleNumber { get; set; } = "";
    public string Description { get; set; } = "";
    public decimal Quantity { get; set; } = 1m;
    public string Unit { get; set; } = "Stk.";
    public decimal UnitPriceNet { get; set; }
    public decimal PurchasePriceNet { get; set; }
    public string SerialNumber { get; set; } = "";
    public string Note { get; set; } = "";
    /// <summary>
    /// Example: quantity 2.5 at 3.99 gives 9.975, rounded to 9.98; a negative quantity or price
    /// counts as zero.
    /// </summary>
    public decimal TotalNet => decimal.Round(Math.Max(0, Quantity) * Math.Max(0, UnitPriceNet), 2, MidpointRounding.AwayFromZero);
    public decimal PurchaseTotalNet => decimal.Round(Math.Max(0, Quantity) * Math.Max(0, PurchasePriceNet), 2, MidpointRounding.AwayFromZero);
    /// <summary>
    /// Negative when the sale total is below the purchase total.
    /// </summary>
    public decimal MarginNet => TotalNet - PurchaseTotalNet;
}

public sealed class BusinessSupportWorkOrder
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public DateTimeOffset AcceptedAtUtc { get; set; } = DateTimeOffset.UtcNow;
    public DateTimeOffset? CompletedAtUtc { get; set; }
    public string TechnicianName { get; set; } = "";
    public string ClosingNote { get; set; } = "";
    public decimal HourlyRateNet { get; set; }
    /// <summary>
    /// Minutes per billing unit; values below 1 are treated as 1 in the calculations below.
    /// </summary>
    public int BillingIncrementMinutes { get; set; } = 15;
    public int TravelCount { get; set; }
    public decimal TravelUnitPriceNet { get; set; }
    public decimal OtherNet { get; set; }
    public string OtherPositionDescription { get; set; } = "";
    public List<BusinessSupportWorkSession> Sessions { get; set; } = new();
    public List<BusinessSupportMaterialItem> Materials { get; set; } = new();

    /// <summary>
    /// Counts every session; BillableMinutes counts only those flagged billable, with negative
    /// durations as zero.
    /// </summary>
    public int TotalMinutes => Sessions.Sum(x => Math.Max(0, x.DurationMinutes));
    public int BillableMinutes => Sessions.Where(x => x.Billable).Sum(x => Math.Max(0, x.DurationMinutes));
    /// <summary>
    /// Rounds up to whole units, e.g. 50 billable minutes at a 15-minute increment gives
    /// ceiling(3.33) = 4 units.
    /// </summary>
    public int BillingUnits => BillableMinutes <= 0
        ? 0
        : (int)Math.Ceiling((double)BillableMinutes / Math.Max(1, BillingIncrementMinutes));
    /// <summary>
    /// Bills whole units at the hourly rate: 4 units at 90 per hour and 15 minutes each cost 4 ×
    /// 22.50 = 90.00; a non-positive rate or no billable minutes gives zero.
    /// </summary>
    public decimal LaborNet => HourlyRateNet <= 0 || BillableMinutes <= 0
        ? 0m
        : decimal.Round(BillingUnits * (HourlyRateNet / 60m * Math.Max(1, BillingIncrementMinutes)), 2, MidpointRounding.AwayFromZero);
    public decimal MaterialNet => decimal.Round(Materials.Sum(x => x.TotalNet), 2, MidpointRounding.AwayFromZero);
    public decimal TravelNet => decimal.Round(Math.Max(0, TravelCount) * Math.Max(0, TravelUnitPriceNet), 2, MidpointRounding.AwayFromZero);
    /// <summary>
    /// OtherNet is clamped to zero, so it cannot reduce the total.
    /// </summary>
    public decimal TotalNet => decimal.Round(LaborNet + MaterialNet + TravelNet + Math.Max(0, OtherNet), 2, MidpointRounding.AwayFromZero);
    /// <summary>
    /// VAT is a fixed 19 percent of the rounded net, e.g. 90.00 net gives 17.10; the gross total
    /// adds the two without further rounding.
    /// </summary>
    public decimal Vat19 => decimal.Round(TotalNet * 0.19m, 2, MidpointRounding.AwayFromZero);
    public decimal TotalGross => TotalNet + Vat19;
}

public sealed class BusinessSupportWorkOrderSaveRequest
{
    public BusinessSupportWorkOrder WorkOrder { get; set; } = new();
}
