namespace EvroTo.Connect.Shared.Contracts;

public class SiteAgentHeartbeatRequest
{
    public Guid AgentId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string AgentToken { get; set; } = "";
    public SiteAgentSnapshotItem Snapshot { get; set; } = new();
    public List<SiteAgentEventItem> Events { get; set; } = new();
}


/// <summary>
/// Response to an agent heartbeat; ServerTimeUtc defaults to the moment the object is constructed,
/// not when it is serialized.
/// </summary>
public class SiteAgentHeartbeatResponse : ApiResult
{
    public DateTime ServerTimeUtc { get; set; } = DateTime.UtcNow;
    public int HeartbeatIntervalSeconds { get; set; } = 30;
    public SiteAgentMonitoringConfiguration MonitoringConfiguration { get; set; } = new();
}

public class SiteAgentEventItem
{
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
    /// Treats any non-UTC value, including Unspecified and Local kinds, as UTC by relabelling it
    /// without shifting, then converts to the machine's local zone.
    /// </summary>
    private static string FormatLocal(DateTime? value)
    {
        if (value is null)
            return "";

        // SpecifyKind keeps the ticks, so a Local value is read as if it were UTC; callers must
        // store UTC here.
        var utc = value.Value.Kind == DateTimeKind.Utc
            ? value.Value
            : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);

        // Year is omitted, e.g. "03.07. 14:30".
        return utc.ToLocalTime().ToString("dd.MM. HH:mm");
    }
}

/// <summary>
/// Rollout summary with its per-agent queue; counts are carried as sent and are not checked against
/// Queue.
/// </summary>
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

/// <summary>
/// Reports whether the version an agent last reported matches the rollout target.
/// </summary>
public class SiteAgentUpdateHealthResponse : ApiResult
{
    public string TargetVersion { get; set; } = "";
    public string ObservedVersion { get; set; } = "";
    public bool Healthy { get; set; }
    public DateTime? LastSeenAtUtc { get; set; }
}
