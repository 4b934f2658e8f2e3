/*
 * Shared vocabulary and data shapes for front-desk work: service orders with status, priority,
 * lines and history, and counter sales with payment method, lines and booking. The three value
 * classes hold the German display strings as constants. They map free input onto these
 * case-insensitively, with a fixed fallback each, so normalized values are always one of their
 * known entries. Line and time helpers derive totals and local times from stored amounts and UTC
 * timestamps.
 */
namespace EvroTo.Connect.Shared.Contracts
{
    public static class FrontdeskServiceStatusValues
    {
        public const string Accepted = "Angenommen";
        public const string Diagnosis = "In Diagnose";
        public const string AwaitingApproval = "Freigabe vom Kunden ausstehend";
        public const string Repair = "In Reparatur";
        public const string WaitingPart = "Ersatzteil bestellt";
        public const string FinalTest = "Test / Abschlussprüfung";
        public const string ReadyForPickup = "Abholbereit";
        public const string PickedUp = "Abgeholt";
        public const string Cancelled = "Storniert";

        /// <summary>
        /// Keeps the statuses in workflow order and serves as the lookup table for Normalize.
        /// </summary>
        public static IReadOnlyList<string> All { get; } = new[]
        {
            Accepted, Diagnosis, AwaitingApproval, Repair, WaitingPart,
            FinalTest, ReadyForPickup, PickedUp, Cancelled
        };

        /// <summary>
        /// True only for approval pending, part ordered and ready for pickup. Input is normalized
        /// first, so case and surrounding spaces do not matter, and unknown text, read as Accepted,
        /// gives false.
        /// </summary>
        public static bool IsCustomerRelevant(string? value)
        {
            var normalized = Normalize(value);
            return normalized is AwaitingApproval or WaitingPart or ReadyForPickup;
        }

        /// <summary>
        /// Trims the input and returns the canonical spelling of a case-insensitive match in All,
        /// otherwise Accepted. Example: " abholbereit " gives "Abholbereit", while null or "done"
        /// gives "Angenommen".
        /// </summary>
        public static string Normalize(string? value)
        {
            var raw = (value ?? "").Trim();
            return All.FirstOrDefault(x => x.Equals(raw, StringComparison.OrdinalIgnoreCase))
                ?? Accepted;
        }
    }

    public static class FrontdeskServicePriorityValues
    {
        public const string Standard = "Standard";
        public const string Express = "Express";
        public static IReadOnlyList<string> All { get; } = new[] { Standard, Express };
        /// <summary>
        /// Only Express is recognized; any other or missing value, typos included, becomes
        /// Standard.
        /// </summary>
        public static string Normalize(string? value)
        {
            return string.Equals((value ?? "").Trim(), Express, StringComparison.OrdinalIgnoreCase)
                ? Express
                : Standard;
        }
    }

    public sealed class FrontdeskServiceOrderCreateRequest
    {
        public Guid PrivateCustomerId { get; set; }
        public string DeviceType { get; set; } = "PC / Notebook";
        public string Manufacturer { get; set; } = "";
        public string Model { get; set; } = "";
        public string SerialNumber { get; set; } = "";
        public string ProblemDescription { get; set; } = "";
        public string Accessories { get; set; } = "";
        public string ExteriorCondition { get; set; } = "";
        /// <summary>
        /// The literal matches FrontdeskServicePriorityValues.Standard, so the default passes
        /// Normalize unchanged.
        /// </summary>
        public string Priority { get; set; } = "Standard";
        public string InternalNotes { get; set; } = "";
        public bool SendAcceptanceMail { get; set; } = true;
        public string Actor { get; set; } = "";
    }

    public sealed class FrontdeskServiceOrderUpdateRequest
    {
        /// <summary>
        /// Defaults to Accepted, the same value FrontdeskServiceStatusValues.Normalize falls back
        /// to.
        /// </summary>
        public string Status { get; set; } = FrontdeskServiceStatusValues.Accepted;
        public string InternalNotes { get; set; } = "";
        public string WorkPerformed { get; set; } = "";
        public string CustomerInfo { get; set; } = "";
        public bool SendCustomerEmail { get; set; }
        public string Actor { get; set; } = "";
    }

    public sealed class FrontdeskServiceOrderLineCreateRequest
    {
        public Guid? ProductId { get; set; }
        public string Description { get; set; } = "";
        public int Quantity { get; set; } = 1;
        public decimal UnitPriceGross { get; set; }
        public string Actor { get; set; } = "";
    }

    public sealed class FrontdeskServiceOrderActionRequest
    {
        public string Actor { get; set; } = "";
    }

    public sealed class FrontdeskServiceOrderLineItem
    {
        public Guid Id { get; set; }
        public Guid ServiceOrderId { get; set; }
        public Guid? ProductId { get; set; }
        public string ArticleNumber { get; set; } = "";
        public string Description { get; set; } = "";
        public string Source { get; set; } = "Freie Position";
        public int Quantity { get; set; } = 1;
        public decimal UnitPriceGross { get; set; }
        /// <summary>
        /// Negative quantity or price is clamped to zero before multiplying, then rounded to cents
        /// away from zero. Example: 3 × 0.335 = 1.005 gives 1.01; Quantity -2 gives 0.
        /// </summary>
        public decimal TotalGross => Math.Round(Math.Max(0, Quantity) * Math.Max(0m, UnitPriceGross), 2, MidpointRounding.AwayFromZero);
        public bool StockBooked { get; set; }
        public DateTime CreatedAtUtc { get; set; }
        /// <summary>
        /// An unset timestamp maps to DateTime.MinValue instead of being converted, so the default
        /// value is not shifted by the local time-zone offset.
        /// </summary>
        public DateTime CreatedAtLocal => CreatedAtUtc == default ? DateTime.MinValue : CreatedAtUtc.ToLocalTime();
    }

    public sealed class FrontdeskServiceOrderHistoryItem
    {
        public Guid Id { get; set; }
        public Guid ServiceOrderId { get; set; }
        public string EventType { get; set; } = "";
        public string OldValue { get; set; } = "";
        public string NewValue { get; set; } = "";
        public string Note { get; set; } = "";
        public string Actor { get; set; } = "";
        public DateTime CreatedAtUtc { get; set; }
        /// <summary>
        /// Same rule as on order lines: a default timestamp becomes DateTime.MinValue, any other is
        /// converted to local time.
        /// </summary>
        public DateTime CreatedAtLocal => CreatedAtUtc == default ? DateTime.MinValue : CreatedAtUtc.ToLocalTime();
    }

    public static class FrontdeskPaymentMethodValues
    {
        public const string Cash = "Bar";
        public const string Card = "EC / Karte";
        public const string CustomerAccount = "Auf Kundenkonto";

        public static IReadOnlyList<string> All { get; } = new[]
        {
            Cash,
            Card,
            CustomerAccount
        };

        /// <summary>
        /// Same pattern as the status values: a trimmed, case-insensitive match against All, with
        /// Cash as the fallback for unknown or empty input.
        /// </summary>
        public static string Normalize(string? value)
        {
            var raw = (value ?? "").Trim();
            return All.FirstOrDefault(x => x.Equals(raw, StringComparison.OrdinalIgnoreCase))
                ?? Cash;
        }
    }

    public sealed class FrontdeskSaleLineRequest
    {
        public Guid ProductId { get; set; }
        /// <summary>
        /// Defaults to one unit, so a line posted without a quantity counts as a single item.
        /// </summary>
        public int Quantity { get; set; } = 1;
        public decimal UnitPriceGross { get; set; }
    }

    public sealed class FrontdeskSaleCreateRequest
    {
        public Guid? PrivateCustomerId { get; set; }
        public string CustomerNumber { get; set; } = "";
        public string CustomerName { get; set; } = "";
        public string PaymentMethod { get; set; } = FrontdeskPaymentMethodValues.Cash;
        public string Note { get; set; } = "";
        public string Actor { get; set; } = "";
        public List<FrontdeskSaleLineRequest> Lines { get; set; } = new();
    }

    public sealed class FrontdeskSaleLineItem
    {
        public Guid Id { get; set; }
        public Guid SaleId { get; set; }
        public Guid ProductId { get; set; }
        public string ArticleNumber { get; set; } = "";
        public string ProductName { get; set; } = "";
        public int Quantity { get; set; }
        public decimal UnitPriceGross { get; set; }
        /// <summary>
        /// Unlike FrontdeskServiceOrderLineItem, the total here is a stored value, not computed
        /// from quantity and price.
        /// </summary>
        public decimal TotalGross { get; set; }
    }

    public sealed class FrontdeskSaleItem
    {
        public Guid Id { get; set; }
        public string SaleNumber { get; set; } = "";
        public Guid? PrivateCustomerId { get; set; }
        public string CustomerNumber { get; set; } = "";
        public string CustomerName { get; set; } = "";
        public string PaymentMethod { get; set; } = FrontdeskPaymentMethodValues.Cash;
        public decimal TotalGross { get; set; }
        /// <summary>
        /// A new sale starts as "Offen"; BookingReference and BookedAtUtc stay empty or null until
        /// set.
        /// </summary>
        public string BookingStatus { get; set; } = "Offen";
        public string BookingReference { get; set; } = "";
        public string Note { get; set; } = "";
        public string Actor { get; set; } = "";
        public DateTime CreatedAtUtc { get; set; }
        public DateTime? BookedAtUtc { get; set; }
        public List<FrontdeskSaleLineItem> Lines { get; set; } = new();

        /// <summary>
        /// A default timestamp becomes DateTime.MinValue; otherwise the UTC value is converted to
        /// local time.
        /// </summary>
        public DateTime CreatedAtLocal => CreatedAtUtc == default
            ? DateTime.MinValue
            : CreatedAtUtc.ToLocalTime();
    }

    /// <summary>
    /// Adds the created sale to the ApiResult fields; Sale is nullable, so a response may carry no
    /// sale.
    /// </summary>
    public sealed class FrontdeskSaleCreateResponse : ApiResult
    {
        public FrontdeskSaleItem? Sale { get; set; }
    }

    public sealed class FrontdeskSalesOverviewResponse : ApiResult
    {
        public List<FrontdeskSaleItem> Sales { get; set; } = new();
    }

    /// <summary>
    /// Carries the booking reference and the acting person for booking an existing sale.
    /// </summary>
    public sealed class FrontdeskSaleBookingRequest
    {
        public string BookingReference { get; set; } = "";
        public string Actor { get; set; } = "";
    }
}
