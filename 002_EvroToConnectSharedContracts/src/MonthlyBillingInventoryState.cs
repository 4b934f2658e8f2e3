/*
 * Records, per customer and calendar month, the highest and the latest measured quantity of each
 * billed inventory category. It also holds per-SKU Microsoft 365 high-water marks and a log of
 * quantity changes. The state carries an open/closed flag with close time and reason, and derives
 * a status text from it. Times are held as UTC and turned into local time only for display.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public sealed class MonthlyBillingInventoryStateItem
{
    public int Year { get; set; }
    public int Month { get; set; }

    /// <summary>
    /// Year 0 or a month outside 1-12, as in an unset item with both fields zero, gives
    /// DateTime.MinValue instead of a first-of-month date.
    /// </summary>
    [JsonIgnore]
    public DateTime Period => Year > 0 && Month is >= 1 and <= 12
        ? new DateTime(Year, Month, 1)
        : DateTime.MinValue;

    public string CustomerNumber { get; set; } = "";
    public DateTime CreatedAtUtc { get; set; }
    public DateTime LastObservedAtUtc { get; set; }

    public bool IsClosed { get; set; }
    public DateTime? ClosedAtUtc { get; set; }
    public string CloseReason { get; set; } = "";

    // Höchststand und zuletzt gemessene Menge je Kategorie.
    public int ManagedDeviceHighWater { get; set; }
    public int ManagedDeviceLastQuantity { get; set; }

    public int SiteAgentRentalHighWater { get; set; }
    public int SiteAgentRentalLastQuantity { get; set; }

    public int MiradoreHighWater { get; set; }
    public int MiradoreLastQuantity { get; set; }

    public int GDataHighWater { get; set; }
    public int GDataLastQuantity { get; set; }

    public int SynologyM365BackupHighWater { get; set; }
    public int SynologyM365BackupLastQuantity { get; set; }

    public List<MonthlyBillingMicrosoft365HighWaterItem> Microsoft365 { get; set; } = [];
    public List<MonthlyBillingInventoryChangeItem> Changes { get; set; } = [];

    /// <summary>
    /// A closed state shows its close time, or its last observation when ClosedAtUtc is null. An
    /// open state whose LastObservedAtUtc is still default shows the placeholder text.
    /// </summary>
    [JsonIgnore]
    public string StatusText => IsClosed
        ? $"Abgeschlossen am {ToLocal(ClosedAtUtc ?? LastObservedAtUtc):dd.MM.yyyy HH:mm}"
        : LastObservedAtUtc == default
            ? "Noch keine Bestandsmessung"
            : $"Laufend · zuletzt {ToLocal(LastObservedAtUtc):dd.MM.yyyy HH:mm}";

    /// <summary>
    /// Values of unspecified or local kind are relabelled as UTC without shifting them. A stored
    /// 10:00 with Kind Unspecified is read as 10:00 UTC, which shows as 11:00 in a UTC+1 zone.
    /// </summary>
    private static DateTime ToLocal(DateTime value)
        => value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : DateTime.SpecifyKind(value, DateTimeKind.Utc).ToLocalTime();
}

public sealed class MonthlyBillingMicrosoft365HighWaterItem
{
    public string SkuId { get; set; } = "";
    public string SkuPartNumber { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public string ServiceCode { get; set; } = "";

    public int HighWaterQuantity { get; set; }
    public int LastQuantity { get; set; }
    public int PurchasedUnitsAtHighWater { get; set; }
    public int ConsumedUnitsAtHighWater { get; set; }
    public DateTime FirstSeenAtUtc { get; set; }
    public DateTime LastChangedAtUtc { get; set; }
}

public sealed class MonthlyBillingInventoryChangeItem
{
    public DateTime AtUtc { get; set; }
    public string Area { get; set; } = "";
    public string Key { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public int PreviousQuantity { get; set; }
    public int NewQuantity { get; set; }

    /// <summary>
    /// Uses the same UTC-to-local rule as the state item, then joins the time, the name and the old
    /// and new quantity with separators.
    /// </summary>
    [JsonIgnore]
    public string DisplayText => $"{ToLocal(AtUtc):dd.MM.yyyy HH:mm} · {DisplayName} · {PreviousQuantity} → {NewQuantity}";

    private static DateTime ToLocal(DateTime value)
        => value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : DateTime.SpecifyKind(value, DateTimeKind.Utc).ToLocalTime();
}

public sealed class MonthlyBillingInventoryStateResponse : ApiResult
{
    public List<MonthlyBillingInventoryStateItem> States { get; set; } = [];
}
