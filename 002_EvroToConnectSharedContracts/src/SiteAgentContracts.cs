/*
 * Defines the messages between site agents and the server: enrollment and registration, heartbeats
 * with snapshots and events, the monitoring configuration the server hands back, probe results,
 * and update rollout status. An agent registers with an enrollment code, receives an id, token,
 * heartbeat interval and monitoring targets, then sends heartbeats with that id and token and gets
 * a configuration back in each response. Admin-facing items add JsonIgnore properties that turn
 * raw states and UTC times into German display text without being serialized. Probe results are
 * summarized per category, and results older than two minutes count as stale.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// One probe target as delivered in the configuration; ProbeKey, title, category, host and priority
/// reappear in SiteAgentProbeResultItem.
/// </summary>
public class SiteAgentMonitoringTargetItem
{
    public string ProbeKey { get; set; } = "";
    public string Title { get; set; } = "";
    public string Category { get; set; } = "Other";
    public string Host { get; set; } = "";
    public int Port { get; set; }
    public int FallbackPort { get; set; }
    public SiteAgentProbeKind ProbeKind { get; set; }
    public string FallbackHost { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public Guid? DeviceId { get; set; }
    public string MonitoringPriority { get; set; } = "Wichtig";
    public bool FailoverConfigured { get; set; }
    public List<string> ExpectedValues { get; set; } = [];
    public List<string> BackupExpectedValues { get; set; } = [];
    public string FailoverDescription { get; set; } = "";
    public string SnmpCommunity { get; set; } = "";
    public string SnmpProfile { get; set; } = "Generic";
    public bool Optional { get; set; }
}

public class SiteAgentMonitoringConfiguration
{
    /// <summary>
    /// Revision starts at 1 and GeneratedAtUtc at object creation; nothing here increments
    /// Revision.
    /// </summary>
    public int Revision { get; set; } = 1;
    public DateTime GeneratedAtUtc { get; set; } = DateTime.UtcNow;
    public List<SiteAgentMonitoringTargetItem> Targets { get; set; } = [];
}

public class SiteAgentProbeResultItem
{
    public string ProbeKey { get; set; } = "";
    public string Title { get; set; } = "";
    public string Category { get; set; } = "Other";
    public string Host { get; set; } = "";
    public int Port { get; set; }
    public SiteAgentProbeKind ProbeKind { get; set; }
    public string DeviceType { get; set; } = "";
    public Guid? DeviceId { get; set; }
    public string MonitoringPriority { get; set; } = "Wichtig";
    public SiteAgentProbeState State { get; set; }
    public long? ResponseTimeMs { get; set; }
    public DateTime CheckedAtUtc { get; set; } = DateTime.UtcNow;
    public string Message { get; set; } = "";
    public string SourceIpAddress { get; set; } = "";
    public string NetworkInterfaceName { get; set; } = "";
    public string NetworkInterfaceDescription { get; set; } = "";
    public string GatewayAddress { get; set; } = "";
    public bool Optional { get; set; }
    public SiteAgentWanPathState WanPathState { get; set; }
    public string ObservedValue { get; set; } = "";
    public string ExpectedValue { get; set; } = "";
    public string SnmpProtocol { get; set; } = "";
    public string SnmpSystemName { get; set; } = "";
    public string SnmpSystemDescription { get; set; } = "";
    public string SnmpSystemObjectId { get; set; } = "";
    public string SnmpUpTime { get; set; } = "";
    public int? SnmpTemperatureC { get; set; }

    /// <summary>
    /// Any state without its own case, including Unknown, gives "Unbekannt".
    /// </summary>
    [JsonIgnore]
    public string StateText => State switch
    {
        SiteAgentProbeState.Healthy => "OK",
        SiteAgentProbeState.Failed => "Fehler",
        SiteAgentProbeState.Degraded => "Warnung",
        _ => "Unbekannt"
    };

    [JsonIgnore]
    public string TargetText => string.IsNullOrWhiteSpace(Host)
        ? "—"
        : Port > 0 ? $"{Host}:{Port}" : Host;

    /// <summary>
    /// Null shows a dash, while 0 shows "0 ms".
    /// </summary>
    [JsonIgnore]
    public string ResponseTimeText => ResponseTimeMs is null ? "—" : $"{ResponseTimeMs} ms";

    [JsonIgnore]
    public string RouteText
    {
        get
        {
            // Prefers the interface name and falls back to its description when the name is blank.
            var iface = string.IsNullOrWhiteSpace(NetworkInterfaceName)
                ? NetworkInterfaceDescription
                : NetworkInterfaceName;
            // Appends the description in parentheses only when it differs from the chosen text
            // ignoring case, so a description used as fallback is not repeated; e.g. name eth0
            // with description Intel NIC gives "eth0 (Intel NIC)".
            if (!string.IsNullOrWhiteSpace(NetworkInterfaceDescription) &&
                !NetworkInterfaceDescription.Equals(iface, StringComparison.OrdinalIgnoreCase))
                iface += $" ({NetworkInterfaceDescription})";

            // Joins source address and interface with a middle dot when both exist, otherwise uses
            // whichever is present.
            var result = "";
            if (!string.IsNullOrWhiteSpace(SourceIpAddress) && !string.IsNullOrWhiteSpace(iface))
                result = $"{SourceIpAddress} · {iface}";
            else if (!string.IsNullOrWhiteSpace(SourceIpAddress))
                result = SourceIpAddress;
            else if (!string.IsNullOrWhiteSpace(iface))
                result = iface;

            if (!string.IsNullOrWhiteSpace(GatewayAddress))
                result = string.IsNullOrWhiteSpace(result)
                    ? $"Gateway {GatewayAddress}"
                    : $"{result} · GW {GatewayAddress}";

            return string.IsNullOrWhiteSpace(result) ? "—" : result;
        }
    }

    [JsonIgnore]
    public string WanPathText => WanPathState switch
    {
        SiteAgentWanPathState.Primary => "Primär-WAN",
        SiteAgentWanPathState.Backup => "Backup-WAN aktiv",
        SiteAgentWanPathState.Alternate => "Abweichender WAN-Pfad",
        _ => "nicht eindeutig"
    };

    [JsonIgnore]
    public string ObservedValueText => string.IsNullOrWhiteSpace(ObservedValue)
        ? "—"
        : WanPathState == SiteAgentWanPathState.Unknown
            ? ObservedValue
            : $"{ObservedValue} · {WanPathText}";

    [JsonIgnore]
    public string CheckedAtText
    {
        get
        {
            // Only values marked as UTC are converted to local time; Local or Unspecified values
            // are formatted as they are.
            var value = CheckedAtUtc.Kind == DateTimeKind.Utc
                ? CheckedAtUtc.ToLocalTime()
                : CheckedAtUtc;
            return value.ToString("dd.MM.yyyy HH:mm:ss");
        }
    }
}

public class SiteAgentAdminItem
{
    public Guid Id { get; set; }
    public Guid SiteId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string Name { get; set; } = "Site Agent";
    public SiteAgentMode Mode { get; set; }
    public SiteAgentBillingModel BillingModel { get; set; }
    public DateTime? BillingStartedAtUtc { get; set; }
    public bool SetupFeeRequested { get; set; }
    public bool IsUpdateCanary { get; set; }
    public bool Enrolled { get; set; }
    public bool MonitoringEnabled { get; set; } = true;
    public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;
    public DateTime? EnrolledAtUtc { get; set; }
    public DateTime? LastSeenAtUtc { get; set; }
    public string AgentVersion { get; set; } = "";
    public string HostName { get; set; } = "";
    public string OperatingSystem { get; set; } = "";
    public string Architecture { get; set; } = "";
    public List<string> LocalIpAddresses { get; set; } = [];
    public string ActiveInternetPath { get; set; } = "";
    public string PowerState { get; set; } = "";
    public string LastMessage { get; set; } = "";
    public List<SiteAgentProbeResultItem> ProbeResults { get; set; } = [];

    [JsonIgnore]
    public string ModeText => Mode == SiteAgentMode.OutOfBand ? "OOB / Mobilfunk" : "Standard";

    [JsonIgnore]
    public string BillingModelText => BillingModel switch
    {
        SiteAgentBillingModel.Purchase => "Kaufgerät",
        SiteAgentBillingModel.Rental => "Mietgerät",
        SiteAgentBillingModel.CustomerOwned => "Eigenes Gerät",
        _ => "Keine Abrechnung"
    };

    /// <summary>
    /// Set only for rental billing with a known start: the start plus 24 calendar months, where
    /// AddMonths clamps to the last day of the target month when the day does not exist; otherwise
    /// null.
    /// </summary>
    [JsonIgnore]
    public DateTime? RentalMinimumUntilUtc =>
        BillingModel == SiteAgentBillingModel.Rental && BillingStartedAtUtc.HasValue
            ? BillingStartedAtUtc.Value.AddMonths(24)
            : null;

    [JsonIgnore]
    public string BillingSummaryText
    {
        get
        {
            // Rental with a known start shows the month and year the minimum term ends, converted
            // to local time when marked UTC; every other case falls back to the billing model
            // label.
            if (BillingModel == SiteAgentBillingModel.Rental && RentalMinimumUntilUtc.HasValue)
            {
                var until = RentalMinimumUntilUtc.Value.Kind == DateTimeKind.Utc
                    ? RentalMinimumUntilUtc.Value.ToLocalTime()
                    : RentalMinimumUntilUtc.Value;
                return $"Miete bis {until:MM/yyyy}";
            }

            return BillingModelText;
        }
    }

    [JsonIgnore]
    public string UpdateRoleText => IsUpdateCanary ? "Testgerät" : "";

    [JsonIgnore]
    public string EnrollmentText => Enrolled ? "Registriert" : "Wartet auf Einrichtung";

    [JsonIgnore]
    public string StatusText
    {
        get
        {
            // Checks run in this order, so an unenrolled agent reports waiting for setup even if
            // it has been seen.
            if (!Enrolled) return "Wartet auf Einrichtung";
            if (!MonitoringEnabled) return "Monitoring deaktiviert";
            if (!LastSeenAtUtc.HasValue) return "Noch kein Heartbeat";

            // Non-UTC values are treated as local and converted to UTC before comparing with the
            // current UTC time.
            var lastSeen = LastSeenAtUtc.Value.Kind == DateTimeKind.Utc
                ? LastSeenAtUtc.Value
                : LastSeenAtUtc.Value.ToUniversalTime();
            // A heartbeat exactly two minutes old still counts as online; one second later it is
            // overdue.
            return DateTime.UtcNow - lastSeen <= TimeSpan.FromMinutes(2)
                ? "Online"
                : "Heartbeat überfällig";
        }
    }

    [JsonIgnore]
    public string LastSeenText
    {
        get
        {
            if (!LastSeenAtUtc.HasValue) return "Noch nie";
            var value = LastSeenAtUtc.Value.Kind == DateTimeKind.Utc
                ? LastSeenAtUtc.Value.ToLocalTime()
                : LastSeenAtUtc.Value;
            return value.ToString("dd.MM.yyyy HH:mm:ss");
        }
    }

    /// <summary>
    /// An empty list gives an empty string, not a dash like the other text properties.
    /// </summary>
    [JsonIgnore]
    public string LocalIpText => LocalIpAddresses.Count > 0 ? string.Join(", ", LocalIpAddresses) : "";

    [JsonIgnore]
    public string InternetStateText => BuildProbeSummary("Internet");

    /// <summary>
    /// Router and gateway probes are judged together under one status.
    /// </summary>
    [JsonIgnore]
    public string RouterGatewayStateText => BuildProbeSummary("Router", "Gateway");

    [JsonIgnore]
    public string FirewallStateText => BuildProbeSummary("Firewall");

    [JsonIgnore]
    public string SwitchStateText => BuildProbeSummary("Switch");

    [JsonIgnore]
    public string NasStateText => BuildProbeSummary("NAS");

    [JsonIgnore]
    public string WanStateText
    {
        get
        {
            // Null ProbeResults are treated as empty, which gives a dash.
            var wan = (ProbeResults ?? [])
                .Where(x => string.Equals(x.Category, "WAN", StringComparison.OrdinalIgnoreCase))
                .ToList();
            if (wan.Count == 0) return "—";

            // Staleness is judged by the newest WAN result only, so one fresh result keeps the
            // whole WAN summary current.
            var latest = wan.Max(x => x.CheckedAtUtc.Kind == DateTimeKind.Utc
                ? x.CheckedAtUtc
                : x.CheckedAtUtc.ToUniversalTime());
            if (DateTime.UtcNow - latest > TimeSpan.FromMinutes(2)) return "Veraltet";

            // Any failed WAN probe wins over the path state, optional or not, unlike
            // BuildProbeSummary, which weighs only required probes when some exist.
            if (wan.Any(x => x.State == SiteAgentProbeState.Failed)) return "Fehler";

            // The public-IP probe decides the path; without one, the first WAN result is used.
            var primaryProbe = wan.FirstOrDefault(x => x.ProbeKind == SiteAgentProbeKind.PublicIp)
                               ?? wan.FirstOrDefault();
            if (primaryProbe is null) return "Unbekannt";

            // With an unknown path the probe state decides: Degraded gives "Warnung", Unknown
            // gives "Unbekannt", Healthy gives "OK / unklar".
            return primaryProbe.WanPathState switch
            {
                SiteAgentWanPathState.Primary => "Primär",
                SiteAgentWanPathState.Backup => "Backup aktiv",
                SiteAgentWanPathState.Alternate => "Abweichend",
                _ => primaryProbe.State == SiteAgentProbeState.Degraded ? "Warnung" : primaryProbe.State == SiteAgentProbeState.Unknown ? "Unbekannt" : "OK / unklar"
            };
        }
    }

    /// <summary>
    /// Matches results whose category equals any given name, ignoring case; no match gives a dash,
    /// and a newest result older than two minutes gives "Veraltet".
    /// </summary>
    private string BuildProbeSummary(params string[] categories)
    {
        var probes = (ProbeResults ?? [])
            .Where(x => categories.Any(c => string.Equals(x.Category, c, StringComparison.OrdinalIgnoreCase)))
            .ToList();
        if (probes.Count == 0) return "—";

        var latest = probes.Max(x => x.CheckedAtUtc.Kind == DateTimeKind.Utc
            ? x.CheckedAtUtc
            : x.CheckedAtUtc.ToUniversalTime());
        if (DateTime.UtcNow - latest > TimeSpan.FromMinutes(2)) return "Veraltet";

        // Optional probes are ignored when at least one required probe exists; if every match is
        // optional, all of them are judged instead.
        var required = probes.Where(x => !x.Optional).ToList();
        if (required.Count == 0) required = probes;

        // Precedence is Failed, then Degraded, then all Healthy; e.g. one Healthy and one Unknown
        // required probe fall through to "Unbekannt".
        if (required.Any(x => x.State == SiteAgentProbeState.Failed)) return "Fehler";
        if (required.Any(x => x.State == SiteAgentProbeState.Degraded)) return "Warnung";
        if (required.All(x => x.State == SiteAgentProbeState.Healthy)) return "OK";
        return "Unbekannt";
    }
}

public class CreateSiteAgentRequest
{
    public Guid SiteId { get; set; }
    public string Name { get; set; } = "Site Agent";
    public SiteAgentMode Mode { get; set; }
    public SiteAgentBillingModel BillingModel { get; set; }
    public bool BillSetupFee { get; set; }
}

public class SiteAgentEnrollmentResponse : ApiResult
{
    public string EnrollmentCode { get; set; } = "";
    public SiteAgentAdminItem? Agent { get; set; }
    public DateTime? EnrollmentExpiresAtUtc { get; set; }
}

public class SiteAgentRegistrationRequest
{
    public string EnrollmentCode { get; set; } = "";
    public string MachineId { get; set; } = "";
    public string HostName { get; set; } = "";
    public string AgentVersion { get; set; } = "";
    public string OperatingSystem { get; set; } = "";
    public string Architecture { get; set; } = "";
}

public class SiteAgentRegistrationResponse : ApiResult
{
    public Guid AgentId { get; set; }
    public Guid SiteId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string AgentName { get; set; } = "";
    public string AgentToken { get; set; } = "";
    /// <summary>
    /// The interval defaults to 30 seconds when the server does not set it.
    /// </summary>
    public int HeartbeatIntervalSeconds { get; set; } = 30;
    public SiteAgentMonitoringConfiguration MonitoringConfiguration { get; set; } = new();
}

public class SiteAgentHeartbeatRequest
{
    public Guid AgentId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string AgentToken { get; set; } = "";
    public SiteAgentSnapshotItem Snapshot { get; set; } = new();
    public List<SiteAgentEventItem> Events { get; set; } = new();
}


public class SiteAgentHeartbeatResponse : ApiResult
{
    public DateTime ServerTimeUtc { get; set; } = DateTime.UtcNow;
    public int HeartbeatIntervalSeconds { get; set; } = 30;
    public SiteAgentMonitoringConfiguration MonitoringConfiguration { get; set; } = new();
}

public class SiteAgentEventItem
{
    /// <summary>
    /// Each new event gets a fresh id and the current UTC time unless the sender assigns them; a
    /// deserialized event keeps the payload's values.
    /// </summary>
    public Guid EventId { get; set; } = Guid.NewGuid();
    public DateTime OccurredAtUtc { get; set; } = DateTime.UtcNow;
    public string Severity { get; set; } = "Info";
    public string Category { get; set; } = "Agent";
    public string Code { get; set; } = "";
    public string Message { get; set; } = "";
}

public class SiteAgentRolloutQueueItem
{
    public Guid AgentId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string AgentName { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string Status { get; set; } = "";
    public bool IsCanary { get; set; }
    public int QueuePosition { get; set; }
    public DateTime? NotBeforeUtc { get; set; }
    public DateTime? DeadlineUtc { get; set; }
    public DateTime? SucceededAtUtc { get; set; }

    public string LastMessage { get; set; } = "";

    [System.Text.Json.Serialization.JsonIgnore]
    public string RoleText => IsCanary ? "TEST" : $"#{QueuePosition}";

    /// <summary>
    /// Status is trimmed and lower-cased before matching, so " Approved " maps to "Freigegeben";
    /// any other status is shown as received, untrimmed, and null stays null.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public string StatusText => (Status ?? "").Trim().ToLowerInvariant() switch
    {
        "pending" => "Wartet",
        "approved" => "Freigegeben",
        "monitoring" => "Beobachtung",
        "succeeded" => "Erfolgreich",
        "failed" => "Fehler / Stopp",
        _ => Status
    };

    [System.Text.Json.Serialization.JsonIgnore]
    public string PlannedTimeText => FormatLocal(NotBeforeUtc);

    [System.Text.Json.Serialization.JsonIgnore]
    public string DeadlineText => FormatLocal(DeadlineUtc);

    /// <summary>
    /// Returns empty for null; values not marked UTC are relabeled as UTC without shifting the
    /// clock time, then converted to local, unlike the formatters above that treat them as local
    /// already.
    /// </summary>
    private static string FormatLocal(DateTime? value)
    {
        if (value is null)
            return "";

        var utc = value.Value.Kind == DateTimeKind.Utc
            ? value.Value
            : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);

        // The format omits the year, showing day, month, hour and minute only.
        return utc.ToLocalTime().ToString("dd.MM. HH:mm");
    }
}

public class SiteAgentRolloutStatusResponse : ApiResult
{
    public bool Paused { get; set; }
    public DateTime? RolloutStartUtc { get; set; }
    public DateTime? CanaryDeadlineUtc { get; set; }
    public DateTime? FollowersStartUtc { get; set; }
    public int TotalAgents { get; set; }
    public int CompletedAgents { get; set; }
    public int RemainingAgents { get; set; }
    public string Channel { get; set; } = "Stable";
    public string TargetVersion { get; set; } = "";
    public string PackageName { get; set; } = "";
    public string State { get; set; } = "";
    public string PauseReason { get; set; } = "";
    public List<SiteAgentRolloutQueueItem> Queue { get; set; } = new();
}

public class SiteAgentUpdateHealthResponse : ApiResult
{
    public string TargetVersion { get; set; } = "";
    public string ObservedVersion { get; set; } = "";
    public bool Healthy { get; set; }
    public DateTime? LastSeenAtUtc { get; set; }
}

public class SiteAgentSnapshotItem
{
}
