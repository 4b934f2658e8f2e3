/*
 * Plain data classes carry a network-monitoring overview: one response holds lists of customers,
 * critical workstations, printer drifts, TI customers and domain results. Customers nest sites,
 * and each site nests plan check items and live probe targets. Apart from a few read-only
 * properties that build display text or per-state counts from other properties on every read, the
 * classes only hold settable values. Every list property starts as an empty list, and every string
 * property starts with a non-null value.
 */
namespace EvroTo.Connect.Shared.Contracts;

public class NetworkMonitorOverviewResponse
{
    /// <summary>
    /// DateTime.Now gives local time, not UTC, taken when the object is constructed; a deserializer
    /// that finds this field in the payload replaces it.
    /// </summary>
    public DateTime GeneratedAt { get; set; } = DateTime.Now;

    public List<NetworkMonitorCustomerOverviewItem> Customers { get; set; } = new();
    public List<NetworkMonitorCriticalWorkstationItem> CriticalWorkstations { get; set; } = new();
    public List<NetworkMonitorPrinterDriftItem> PrinterDrifts { get; set; } = new();
    public List<NetworkMonitorTiCustomerItem> TiCustomers { get; set; } = new();
    public List<NetworkMonitorDomainItem> Domains { get; set; } = new();
}

public class NetworkMonitorDomainItem
{
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string Domain { get; set; } = "";
    /// <summary>
    /// The four state strings start as "Unbekannt" and keep that text until a producer sets them.
    /// </summary>
    public string OverallState { get; set; } = "Unbekannt";
    public string TlsState { get; set; } = "Unbekannt";
    public string ReputationState { get; set; } = "Unbekannt";
    public string WordPressState { get; set; } = "Unbekannt";
    public int WordPressUpdateCount { get; set; }
    public DateTime? CheckedAt { get; set; }
    public string Summary { get; set; } = "";
}

public class NetworkMonitorCriticalWorkstationItem
{
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string ClientId { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public string ComputerName { get; set; } = "";
    public string IssueText { get; set; } = "";
    public DateTime LastSeen { get; set; }
    /// <summary>
    /// An unset LastSeen equals default(DateTime), and that case shows as "-"; any other value
    /// shows day, month and 24-hour time without a year.
    /// </summary>
    public string LastSeenText => LastSeen == default ? "-" : LastSeen.ToString("dd.MM. HH:mm");
}

public class NetworkMonitorPrinterDriftItem
{
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string ClientId { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public string ComputerName { get; set; } = "";
    public string IssueText { get; set; } = "";
    public DateTime LastSeen { get; set; }
    /// <summary>
    /// Uses the same rule and format as the workstation item, so both lists render last-seen times
    /// alike.
    /// </summary>
    public string LastSeenText => LastSeen == default ? "-" : LastSeen.ToString("dd.MM. HH:mm");
    /// <summary>
    /// The site segment appears only when SiteName has non-whitespace text: CompanyName "A",
    /// SiteName "" and DisplayName "PC1" give "A · PC1", while SiteName "Nord" gives "A · Nord ·
    /// PC1".
    /// </summary>
    public string ContextText => string.IsNullOrWhiteSpace(SiteName)
        ? $"{CompanyName} · {DisplayName}"
        : $"{CompanyName} · {SiteName} · {DisplayName}";
}

public class NetworkMonitorCustomerOverviewItem
{
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string SupportContract { get; set; } = "";
    public string EffectiveNetworkPlanSource { get; set; } = "AldeRenStandard";
    public string EffectiveNetworkStandardProfileName { get; set; } = "Standard";
    public int EffectiveNetworkPlanRuleCount { get; set; }
    /// <summary>
    /// These customer-level totals are stored values; nothing in this class sums them from Sites.
    /// </summary>
    public bool NetworkStandardChangedSinceCustomerPlan { get; set; }
    public int PlanCompliantCount { get; set; }
    public int PlanAcceptedExceptionCount { get; set; }
    public int PlanWarningCount { get; set; }
    public int PlanCriticalCount { get; set; }
    public int PlanInfoCount { get; set; }
    public List<NetworkMonitorSiteOverviewItem> Sites { get; set; } = new();
}

public class NetworkMonitorSiteOverviewItem
{
    public Guid Id { get; set; }
    public string Name { get; set; } = "";
    public string Street { get; set; } = "";
    public string PostalCode { get; set; } = "";
    public string City { get; set; } = "";
    public bool MonitoringEnabled { get; set; }
    public int NetworkCount { get; set; }
    public int DocumentedDeviceCount { get; set; }
    /// <summary>
    /// Unlike NetworkPlanSiteComplianceItem, these five counts are stored values and are not
    /// derived from PlanChecks.
    /// </summary>
    public int PlanCompliantCount { get; set; }
    public int PlanAcceptedExceptionCount { get; set; }
    public int PlanWarningCount { get; set; }
    public int PlanCriticalCount { get; set; }
    public int PlanInfoCount { get; set; }
    public List<NetworkPlanCheckItem> PlanChecks { get; set; } = new();
    public List<NetworkMonitorProbeTargetItem> LiveTargets { get; set; } = new();
}

public class NetworkMonitorProbeTargetItem
{
    public string CheckKey { get; set; } = "";
    public string Title { get; set; } = "";
    public string Target { get; set; } = "";
    public int Port { get; set; }
    public NetworkMonitorProbeKind ProbeKind { get; set; }
    /// <summary>
    /// Group defaults to Network here, whereas NetworkMonitorLiveCheckItem.Group starts at the
    /// enum's zero value.
    /// </summary>
    public NetworkMonitorLiveCheckGroup Group { get; set; } = NetworkMonitorLiveCheckGroup.Network;
    public Guid? DeviceId { get; set; }
    public string DeviceType { get; set; } = "";
    public string MonitoringPriority { get; set; } = "Normal";
    /// <summary>
    /// Starts at 10 when no value is assigned.
    /// </summary>
    public int HealthyWithinMinutes { get; set; } = 10;
    public string Detail { get; set; } = "";
    public DateTime? LastSeenAt { get; set; }
    /// <summary>
    /// ReportedState cannot be null, so when it is never assigned it holds the enum's zero value,
    /// while the nullable ReportedAtUtc and ReportedResponseTimeMs stay null.
    /// </summary>
    public SiteAgentProbeState ReportedState { get; set; }
    public DateTime? ReportedAtUtc { get; set; }
    public long? ReportedResponseTimeMs { get; set; }
    public string ReportedMessage { get; set; } = "";
}

public class NetworkMonitorLiveCheckItem
{
    public string CheckKey { get; set; } = "";
    public string Title { get; set; } = "";
    public string Message { get; set; } = "";
    public string Target { get; set; } = "";
    public int Port { get; set; }
    public NetworkMonitorProbeKind ProbeKind { get; set; }
    public NetworkMonitorLiveCheckGroup Group { get; set; }
    public Guid? DeviceId { get; set; }
    public string DeviceType { get; set; } = "";
    public string MonitoringPriority { get; set; } = "Normal";
    public NetworkMonitorLiveCheckState State { get; set; }
    /// <summary>
    /// Set from local DateTime.Now at construction, unlike the UTC-named timestamp on probe
    /// targets.
    /// </summary>
    public DateTime CheckedAt { get; set; } = DateTime.Now;
    public long? ResponseTimeMs { get; set; }
}

public sealed class NetworkPlanCheckItem
{
    public Guid? DeviceId { get; set; }
    public Guid? RuleId { get; set; }
    public NetworkPlanCheckGroup Group { get; set; }
    public NetworkPlanCheckState State { get; set; }
    public string CheckKey { get; set; } = "";
    public string Title { get; set; } = "";
    public string Message { get; set; } = "";
    public string ExpectedValue { get; set; } = "";
    public string ActualValue { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public string RequirementLevel { get; set; } = "";
    /// <summary>
    /// This fixed text is the starting value until a producer assigns another exception type.
    /// </summary>
    public string ExceptionType { get; set; } = "Keine / entspricht Standard";
    public string ExceptionNotes { get; set; } = "";
}

public sealed class NetworkPlanSiteComplianceItem
{
    public Guid SiteId { get; set; }
    public List<NetworkPlanCheckItem> Checks { get; set; } = new();
    /// <summary>
    /// Each count re-runs a LINQ pass over the whole Checks list on every read: checks in the
    /// states Compliant, Warning and Warning give CompliantCount 1, WarningCount 2 and 0 for the
    /// other three counts. If Checks is set to null, reading any count throws
    /// ArgumentNullException.
    /// </summary>
    public int CompliantCount => Checks.Count(x => x.State == NetworkPlanCheckState.Compliant);
    public int AcceptedExceptionCount => Checks.Count(x => x.State == NetworkPlanCheckState.AcceptedException);
    public int WarningCount => Checks.Count(x => x.State == NetworkPlanCheckState.Warning);
    public int CriticalCount => Checks.Count(x => x.State == NetworkPlanCheckState.Critical);
    public int InfoCount => Checks.Count(x => x.State == NetworkPlanCheckState.Info);
}
