/*
 * Defines the data a business support request moves through: a public request with an optional
 * diagnostic snapshot and service positions, the reply with its request number, an inbox item with
 * matching fields plus customer link, note and work order, the inbox list with counts, and the
 * update for one item's status and note. The inbox item adds read-only properties that derive
 * German display labels from its fields, including the work order state. Normalize maps any status
 * text onto the fixed set of four.
 */
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts;

public static class BusinessSupportInboxStatusValues
{
    public const string New = "Neu";
    public const string Linked = "Kunde zugeordnet";
    public const string InProgress = "In Bearbeitung";
    public const string Done = "Erledigt";

    public static IReadOnlyList<string> All { get; } = new[] { New, Linked, InProgress, Done };

    /// <summary>
    /// Matches the trimmed input against All, ignoring case, and returns the stored spelling, so "
    /// erledigt " becomes Done; null, empty or unknown text falls back to New instead of failing.
    /// </summary>
    public static string Normalize(string? value)
    {
        var candidate = (value ?? "").Trim();
        return All.FirstOrDefault(x => x.Equals(candidate, StringComparison.OrdinalIgnoreCase)) ?? New;
    }
}

public sealed class BusinessSupportPublicRequest
{
    /// <summary>
    /// A fresh Guid and CreatedUtc are set at construction, so a new request has both unless the
    /// sender overwrites them.
    /// </summary>
    public Guid RequestId { get; set; } = Guid.NewGuid();
    public string RequestType { get; set; } = "Ticket";
    public string CompanyName { get; set; } = "";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string Email { get; set; } = "";
    public string Phone { get; set; } = "";
    public string PreferredContact { get; set; } = "E-Mail";
    public string ComputerName { get; set; } = "";
    public string MachineFingerprint { get; set; } = "";
    public string Category { get; set; } = "Sonstiges";
    public string Message { get; set; } = "";
    public bool IncludeDiagnostic { get; set; }
    public PrivatePcDiagnosticSnapshot? Diagnostic { get; set; }
    public List<PrivateServiceRequestPosition> Positions { get; set; } = new();
    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;
}

public sealed class BusinessSupportPublicSubmitResponse : ApiResult
{
    public Guid RequestId { get; set; }
    public string RequestNumber { get; set; } = "";
}

public sealed class BusinessSupportInboxItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid RelayRequestId { get; set; }
    public string RequestNumber { get; set; } = "";
    public string RequestType { get; set; } = "Ticket";
    /// <summary>
    /// The setter accepts any text; only BusinessSupportInboxStatusValues.Normalize limits a value
    /// to the four allowed ones.
    /// </summary>
    public string Status { get; set; } = BusinessSupportInboxStatusValues.New;
    public DateTimeOffset ReceivedUtc { get; set; } = DateTimeOffset.UtcNow;
    public DateTimeOffset UpdatedUtc { get; set; } = DateTimeOffset.UtcNow;
    public string CompanyName { get; set; } = "";
    public string ContactName { get; set; } = "";
    public string Email { get; set; } = "";
    public string Phone { get; set; } = "";
    public string PreferredContact { get; set; } = "";
    public string ComputerName { get; set; } = "";
    public string MachineFingerprint { get; set; } = "";
    public string Category { get; set; } = "";
    public string Message { get; set; } = "";
    public List<PrivateServiceRequestPosition> Positions { get; set; } = new();
    public PrivatePcDiagnosticSnapshot? Diagnostic { get; set; }
    public string LinkedCustomerNumber { get; set; } = "";
    public string LinkedCustomerName { get; set; } = "";
    /// <summary>
    /// Not nullable, so an item with no linked ticket holds Guid.Empty.
    /// </summary>
    public Guid LinkedTicketId { get; set; }
    public string LinkedTicketNumber { get; set; } = "";
    public string InternalNote { get; set; } = "";
    public BusinessSupportWorkOrder? WorkOrder { get; set; }

    /// <summary>
    /// An item counts as external whenever the customer number is blank or whitespace;
    /// CustomerMatchText uses the same test.
    /// </summary>
    public bool IsExternalContact => string.IsNullOrWhiteSpace(LinkedCustomerNumber);
    public bool HasWorkOrder => WorkOrder is not null;

    /// <summary>
    /// Gives three states: no work order, a work order without a completion time, and a completed
    /// one.
    /// </summary>
    public string WorkOrderStatusText
    {
        get
        {
            if (WorkOrder is null)
                return "Noch nicht angenommen";

            return WorkOrder.CompletedAtUtc.HasValue
                ? "Abgeschlossen"
                : "In Bearbeitung";
        }
    }

    /// <summary>
    /// Any other type, including the default Ticket, falls to the Support label.
    /// </summary>
    public string RequestTypeText => RequestType switch
    {
        "Diagnostic" => "Diagnose",
        "ServiceRequest" => "Service / Angebot",
        _ => "Support"
    };

    /// <summary>
    /// Drops blank parts, so a missing name gives just the email with no leading space.
    /// </summary>
    public string ContactDisplay => string.Join(" ", new[] { ContactName, Email }.Where(x => !string.IsNullOrWhiteSpace(x)));
    /// <summary>
    /// Converts to the local time zone of the machine rendering it before formatting.
    /// </summary>
    public string ReceivedText => ReceivedUtc.ToLocalTime().ToString("dd.MM.yyyy HH:mm");
    public string CustomerMatchText => string.IsNullOrWhiteSpace(LinkedCustomerNumber)
        ? "Neuer / nicht zugeordneter Firmenkontakt"
        : $"{LinkedCustomerName} ({LinkedCustomerNumber})";

    /// <summary>
    /// Joins the snapshot's rating, score out of 100, warning count and critical count.
    /// </summary>
    public string DiagnosticSummary => Diagnostic is null
        ? "Keine Diagnose"
        : $"{Diagnostic.HealthRating} · {Diagnostic.HealthScore}/100 · {Diagnostic.WarningCount} Warnung(en) · {Diagnostic.CriticalCount} kritisch";
}

public sealed class BusinessSupportInboxResponse : ApiResult
{
    public int OpenCount { get; set; }
    public int UnmatchedCount { get; set; }
    public List<BusinessSupportInboxItem> Items { get; set; } = new();
}

public sealed class BusinessSupportInboxUpdateRequest
{
    /// <summary>
    /// Defaults to InProgress, so an update built without setting Status moves the item into work.
    /// </summary>
    public string Status { get; set; } = BusinessSupportInboxStatusValues.InProgress;
    public string InternalNote { get; set; } = "";
}
