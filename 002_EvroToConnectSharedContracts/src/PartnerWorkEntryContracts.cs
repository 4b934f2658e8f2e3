/*
 * Holds the data passed around for partner work entries and partner credential access. A submit
 * request carries only the work details, such as device, software, minutes, category and change
 * flags. The stored item repeats those details and adds organization, technician, customer, site,
 * an Id and a UTC creation time. The credential classes cover listing masked entries, asking to
 * reveal one with an organization password, returning the password with an optional visibility
 * deadline, and logging each access. Each local-time property is marked JsonIgnore, so JSON
 * carries only the UTC value.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Carries only the work details; the organization, technician, customer and site fields of
/// PartnerWorkEntryItem are not part of this request.
/// </summary>
public sealed class PartnerWorkEntrySubmitRequest
{
    /// <summary>Zugeordnetes Gerät; null = ohne Zuordnung»Arbeitsschritt ohne Gerätebezug«.</summary>
    public Guid? DeviceId { get; set; }
    public Guid? SoftwareId { get; set; }
    public string SoftwareName { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public string DeviceName { get; set; } = "";
    public int Minutes { get; set; }
    /// <summary>
    /// Defaults to "Sonstiges" when the caller sets nothing, which is the same default
    /// PartnerWorkEntryItem uses.
    /// </summary>
    public string Category { get; set; } = "Sonstiges";
    public string Description { get; set; } = "";
    public bool TechnicalChangeMade { get; set; }
    public bool NetworkChangeMade { get; set; }
}

public sealed class PartnerWorkEntryItem
{
    /// <summary>
    /// Id and CreatedAtUtc get a new Guid and the current UTC time when the object is constructed;
    /// deserialization overwrites them when the JSON supplies values.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid OrganizationId { get; set; }
    public string OrganizationName { get; set; } = "";
    public string TechnicianName { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public Guid? SiteId { get; set; }
    public string SiteName { get; set; } = "";
    public Guid? DeviceId { get; set; }
    public Guid? SoftwareId { get; set; }
    public string SoftwareName { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public string DeviceName { get; set; } = "";
    public int Minutes { get; set; }
    public string Category { get; set; } = "Sonstiges";
    public string Description { get; set; } = "";
    public bool TechnicalChangeMade { get; set; }
    public bool NetworkChangeMade { get; set; }
    public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;
    /// <summary>
    /// Converted on each read using the local time zone of the machine running the code, and
    /// excluded from JSON.
    /// </summary>
    [JsonIgnore]
    public DateTime CreatedLocal => CreatedAtUtc.ToLocalTime();
}

public sealed class PartnerWorkEntryListResponse : ApiResult
{
    public List<PartnerWorkEntryItem> Items { get; set; } = new();
}

public sealed class PartnerCredentialSummaryItem
{
    public Guid CredentialId { get; set; }
    public Guid? DeviceId { get; set; }
    public string DeviceName { get; set; } = "";
    public string Name { get; set; } = "";
    public string UserName { get; set; } = "";
    public string AccountType { get; set; } = "";
    /// <summary>Nur zur Anzeige (kein Klartext).</summary>
    public string MaskedPassword { get; set; } = "••••••••••••";
    public bool HasPassword { get; set; }
}

public sealed class PartnerCredentialListResponse : ApiResult
{
    public List<PartnerCredentialSummaryItem> Items { get; set; } = new();
}

public sealed class PartnerCredentialRevealRequest
{
    public Guid CredentialId { get; set; }
    public string OrganizationPassword { get; set; } = "";
}

public sealed class PartnerCredentialRevealResponse : ApiResult
{
    public string Password { get; set; } = "";
    /// <summary>
    /// Nullable, so a response can come without any deadline.
    /// </summary>
    public DateTime? VisibleUntilUtc { get; set; }
}

public sealed class PartnerCredentialAccessLogItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid OrganizationId { get; set; }
    public string OrganizationName { get; set; } = "";
    public string TechnicianName { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public Guid CredentialId { get; set; }
    public string CredentialName { get; set; } = "";
    public string UserName { get; set; } = "";
    /// <summary>
    /// Defaults to "Angezeigt" when no other action is set.
    /// </summary>
    public string Action { get; set; } = "Angezeigt";
    public DateTime AccessedAtUtc { get; set; } = DateTime.UtcNow;
    [JsonIgnore]
    public DateTime AccessedLocal => AccessedAtUtc.ToLocalTime();
}
