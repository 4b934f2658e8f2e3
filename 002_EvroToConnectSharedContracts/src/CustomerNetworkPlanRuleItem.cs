/*
 * Represents one rule of a customer network plan, storing its current values beside a Template
 * copy of each field so that deviation from the standard can be computed. The JsonIgnore
 * properties are derived on every read and are not serialized, so only the stored fields travel in
 * JSON.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public class CustomerNetworkPlanRuleItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    /// <summary>
    /// A null value marks a rule created for this customer rather than taken from a standard rule;
    /// IsCustomerSpecific reads exactly this.
    /// </summary>
    public Guid? SourceStandardRuleId { get; set; }
    public string IpRange { get; set; } = "";
    public string RequirementLevel { get; set; } = "";
    public string Category { get; set; } = "";
    public string StandardName { get; set; } = "";
    public string Description { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public int SeverityWhenDifferent { get; set; } = 1;
    public bool Active { get; set; } = true;
    /// <summary>
    /// The Template fields hold the values of the originating standard rule;
    /// IsDifferentFromTemplate compares each current field with its counterpart here.
    /// </summary>
    public string TemplateIpRange { get; set; } = "";
    public string TemplateRequirementLevel { get; set; } = "";
    public string TemplateCategory { get; set; } = "";
    public string TemplateStandardName { get; set; } = "";
    public string TemplateDescription { get; set; } = "";
    public string TemplateDeviceType { get; set; } = "";
    public int TemplateSeverityWhenDifferent { get; set; } = 1;
    public bool TemplateActive { get; set; } = true;
    public string ExceptionType { get; set; } = CustomerNetworkPlanExceptionTypes.None;
    public string ExceptionNotes { get; set; } = "";

    [JsonIgnore] public bool IsCustomerSpecific => SourceStandardRuleId is null;
    /// <summary>
    /// A customer-specific rule always counts as different. Otherwise, text fields are compared
    /// ordinally with null treated as empty, so a change in letter case alone counts as a
    /// difference. Requirement levels are compared only after
    /// NetworkStandardRequirementLevels.Normalize, together with their severities, so two spellings
    /// that normalize alike count as equal.
    /// </summary>
    [JsonIgnore] public bool IsDifferentFromTemplate => IsCustomerSpecific ||
        (!string.Equals(IpRange ?? "", TemplateIpRange ?? "", StringComparison.Ordinal) ||
         !string.Equals(NetworkStandardRequirementLevels.Normalize(RequirementLevel, SeverityWhenDifferent), NetworkStandardRequirementLevels.Normalize(TemplateRequirementLevel, TemplateSeverityWhenDifferent), StringComparison.Ordinal) ||
         !string.Equals(Category ?? "", TemplateCategory ?? "", StringComparison.Ordinal) ||
         !string.Equals(StandardName ?? "", TemplateStandardName ?? "", StringComparison.Ordinal) ||
         !string.Equals(Description ?? "", TemplateDescription ?? "", StringComparison.Ordinal) ||
         !string.Equals(DeviceType ?? "", TemplateDeviceType ?? "", StringComparison.Ordinal) ||
         SeverityWhenDifferent != TemplateSeverityWhenDifferent ||
         Active != TemplateActive);
    /// <summary>
    /// Blank parts are replaced by placeholder texts; for example, an empty IpRange with Category
    /// "VoIP" gives "ohne IP-Bereich · VoIP".
    /// </summary>
    [JsonIgnore] public string DisplayName => $"{(string.IsNullOrWhiteSpace(IpRange) ? "ohne IP-Bereich" : IpRange)} · {(string.IsNullOrWhiteSpace(Category) ? "Neue Regel" : Category)}";
    /// <summary>
    /// Checked in order: customer-specific rules get the CustomerSpecific label, and an unchanged
    /// rule with ExceptionType None shows the standard label. Otherwise any non-blank ExceptionType
    /// other than None is shown. Every remaining case gets the undocumented-deviation text, and
    /// that includes an unchanged rule whose ExceptionType is blank.
    /// </summary>
    [JsonIgnore] public string PlanMarker => IsCustomerSpecific ? CustomerNetworkPlanExceptionTypes.CustomerSpecific : !IsDifferentFromTemplate && string.Equals(ExceptionType, CustomerNetworkPlanExceptionTypes.None, StringComparison.Ordinal) ? "EvroTo Standard" : !string.IsNullOrWhiteSpace(ExceptionType) && !string.Equals(ExceptionType, CustomerNetworkPlanExceptionTypes.None, StringComparison.Ordinal) ? ExceptionType : "Abweichend – Grund noch nicht dokumentiert";
}
