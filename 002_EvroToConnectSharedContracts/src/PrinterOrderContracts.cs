/*
 * Defines the request, response and catalog shapes for ordering printer supplies, plus the fixed
 * set of order status strings. Client-facing requests inherit ClientId, Token and WindowsUser from
 * PrinterOrderClientRequest. The overview response returns the company's printers, each with its
 * supply catalog, together with existing orders. A submit request sends supply ids with
 * quantities, and the response can carry the stored order, duplicate warnings with messages, and
 * the email outcome. PrinterOrderItem keeps a snapshot of printer and employee details plus
 * JsonIgnore'd display values, including the four-toner shipping threshold.
 */
using System.Linq;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public static class PrinterOrderStatusValues
{
    public const string Requested = "Angefragt";
    public const string Ordered = "Bestellt";
    public const string Delivered = "Geliefert";
    public const string Completed = "Erledigt";
    public const string Cancelled = "Storniert";

    /// <summary>
    /// Lists all five statuses in lifecycle order; IsValid checks input against exactly this list.
    /// </summary>
    public static IReadOnlyList<string> All { get; } = new[]
    {
        Requested,
        Ordered,
        Delivered,
        Completed,
        Cancelled
    };

    /// <summary>
    /// Trims the input and compares it case-insensitively, so " bestellt " is valid. A null input
    /// becomes null after ?.Trim(), and Equals(null) returns false, so null is invalid.
    /// </summary>
    public static bool IsValid(string value)
        => All.Any(item => item.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Only "Angefragt" and "Bestellt" count as open. Delivered, completed, cancelled, unknown and
    /// null values all return false.
    /// </summary>
    public static bool IsOpen(string value)
        => Requested.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase)
           || Ordered.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase);
}

public class PrinterOrderClientRequest
{
    public string ClientId { get; set; } = "";
    public string Token { get; set; } = "";
    public string WindowsUser { get; set; } = "";
}

/// <summary>
/// Adds nothing to the base class, so an overview request carries only the client identification
/// fields.
/// </summary>
public class PrinterOrderOverviewRequest : PrinterOrderClientRequest;

public class PrinterOrderSubmitRequest : PrinterOrderClientRequest
{
    public Guid PrinterId { get; set; }
    public string RequesterName { get; set; } = "";
    public List<PrinterOrderSubmitLineItem> Lines { get; set; } = [];
    public string Note { get; set; } = "";
    public bool ConfirmDuplicate { get; set; }
}

public class PrinterOrderSubmitLineItem
{
    public Guid SupplyId { get; set; }
    /// <summary>
    /// Defaults to 1 when the JSON leaves the quantity out.
    /// </summary>
    public int Quantity { get; set; } = 1;
}

public class PrinterOrderOverviewResponse : ApiResult
{
    public string CompanyName { get; set; } = "";
    public string EmployeeName { get; set; } = "";
    public bool RequiresRequesterName { get; set; }
    public List<PrinterOrderPrinterCatalogItem> Printers { get; set; } = [];
    public List<PrinterOrderItem> Orders { get; set; } = [];
}

public class PrinterOrderPrinterCatalogItem
{
    public Guid PrinterId { get; set; }
    public string Name { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string PhysicalLocation { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string Department { get; set; } = "";
    public List<PrinterOrderSupplyCatalogItem> Supplies { get; set; } = [];

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            // Appends " – Model" only when Model is not blank, then appends " · location" only
            // when PhysicalLocation is not blank. For example, Name "Büro", Model "M404" and
            // location "EG" give "Büro – M404 · EG"; with a blank Model the result is "Büro · EG".
            var text = string.IsNullOrWhiteSpace(Model)
                ? Name
                : Name + " – " + Model;

            return string.IsNullOrWhiteSpace(PhysicalLocation)
                ? text
                : text + " · " + PhysicalLocation;
        }
    }
}

public class PrinterOrderSupplyCatalogItem
{
    public Guid SupplyId { get; set; }
    public string Category { get; set; } = "";
    public string Color { get; set; } = "";
    public string Name { get; set; } = "";
    public string ArticleNumber { get; set; } = "";
    public string AlternativeArticleNumber { get; set; } = "";
    /// <summary>
    /// Nullable, so a supply can have no level value at all, which is different from 0 percent.
    /// </summary>
    public int? CurrentLevelPercent { get; set; }

    [JsonIgnore]
    public bool IsToner => Category.Equals("Toner", StringComparison.OrdinalIgnoreCase);

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            // Falls back to Category when Name is blank. The color is skipped when it is blank,
            // "Keine" or "Ohne", and the article number is added in parentheses. For example, Name
            // "", Category "Toner", Color "Schwarz" and ArticleNumber "A1" give "Toner – Schwarz
            // (A1)".
            var text = string.IsNullOrWhiteSpace(Name) ? Category : Name;

            if (!string.IsNullOrWhiteSpace(Color)
                && !Color.Equals("Keine", StringComparison.OrdinalIgnoreCase)
                && !Color.Equals("Ohne", StringComparison.OrdinalIgnoreCase))
            {
                text += " – " + Color;
            }

            if (!string.IsNullOrWhiteSpace(ArticleNumber))
            {
                text += " (" + ArticleNumber + ")";
            }

            return text;
        }
    }
}

public class PrinterOrderSubmitResponse : ApiResult
{
    public PrinterOrderItem? Order { get; set; }
    public bool DuplicateWarning { get; set; }
    public List<string> DuplicateMessages { get; set; } = [];
    public bool EmailSent { get; set; }
}

public class PrinterOrderItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string OrderNumber { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public Guid PrinterId { get; set; }
    public string PrinterName { get; set; } = "";
    public string PrinterManufacturer { get; set; } = "";
    public string PrinterModel { get; set; } = "";
    public string PrinterSerialNumber { get; set; } = "";
    public string PrinterLocation { get; set; } = "";
    public string PrinterIpAddress { get; set; } = "";
    public Guid EmployeeId { get; set; }
    public string EmployeeName { get; set; } = "";
    public string ClientId { get; set; } = "";
    public string ClientName { get; set; } = "";
    public string WindowsUser { get; set; } = "";
    /// <summary>
    /// Uses local time (DateTime.Now), whereas the partner contracts use UTC timestamps.
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.Now;
    /// <summary>
    /// New orders start as "Angefragt".
    /// </summary>
    public string Status { get; set; } = PrinterOrderStatusValues.Requested;
    public DateTime? StatusUpdatedAt { get; set; }
    public string StatusUpdatedBy { get; set; } = "";
    public List<PrinterOrderLineItem> Lines { get; set; } = [];
    public string Note { get; set; } = "";
    public bool DuplicateOverride { get; set; }
    public bool EmailSent { get; set; }
    public DateTime? EmailSentAt { get; set; }
    public string EmailError { get; set; } = "";

    [JsonIgnore]
    public int TonerQuantity => Lines
        .Where(item => item.IsToner)
        .Sum(item => Math.Max(0, item.Quantity));

    [JsonIgnore]
    public string ShippingInfo => TonerQuantity >= 4
        ? "Versandkostenfreie Lieferung (4+ Toner)"
        : TonerQuantity <= 0
            ? "Versandkostenfrei ab 4 Tonern"
            : $"Noch {4 - TonerQuantity} Toner bis versandkostenfrei";

    [JsonIgnore]
    public string ItemsSummary => Lines.Count == 0
        ? "-"
        : string.Join(", ", Lines.Select(item => $"{item.Quantity}× {item.DisplayName}"));

    [JsonIgnore]
    public string EmailStatusText => EmailSent
        ? "E-Mail gesendet"
        : "E-Mail offen/fehlerhaft";
}

public class PrinterOrderLineItem
{
    public Guid SupplyId { get; set; }
    public string Category { get; set; } = "";
    public string Color { get; set; } = "";
    public string Name { get; set; } = "";
    public string ArticleNumber { get; set; } = "";
    public string AlternativeArticleNumber { get; set; } = "";
    public int Quantity { get; set; } = 1;
    /// <summary>
    /// Stored as a plain flag, not computed from Category, so it keeps whatever value it was given
    /// even if Category changes.
    /// </summary>
    public bool IsToner { get; set; }

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            // Same composition rule as PrinterOrderSupplyCatalogItem.DisplayName; the two must be
            // changed together to keep catalog and order texts identical.
            var text = string.IsNullOrWhiteSpace(Name) ? Category : Name;

            if (!string.IsNullOrWhiteSpace(Color)
                && !Color.Equals("Keine", StringComparison.OrdinalIgnoreCase)
                && !Color.Equals("Ohne", StringComparison.OrdinalIgnoreCase))
            {
                text += " – " + Color;
            }

            if (!string.IsNullOrWhiteSpace(ArticleNumber))
            {
                text += " (" + ArticleNumber + ")";
            }

            return text;
        }
    }
}

public class PrinterOrderStatusUpdateRequest
{
    /// <summary>
    /// A raw string; PrinterOrderStatusValues.IsValid can check it against the known statuses.
    /// </summary>
    public string Status { get; set; } = "";
}
