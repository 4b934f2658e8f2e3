namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Fachliche Überwachungszustände.
/// </summary>
public static class DomainMonitorStates
{
    public const string Unknown = "Unbekannt";
    /// <summary>
    /// The success state is stored as "OK", not as German text like the other states.
    /// </summary>
    public const string Success = "OK";
    public const string Warning = "Warnung";
    public const string Error = "Fehler";
}

/// <summary>
/// Gruppen der Live-Prüfungen im Netzwerkmonitoring.
/// </summary>
public enum NetworkMonitorLiveCheckGroup
{
    SiteVpn,
    ServerNas,
    Network,
    Other
}

/// <summary>
/// Zustand einer Live-Prüfung im Netzwerkmonitoring.
/// </summary>
public enum NetworkMonitorLiveCheckState
{
    /// <summary>
    /// Unknown is the default value, so an uninitialized check reads as Unknown rather than
    /// Healthy.
    /// </summary>
    Unknown,
    Healthy,
    Warning,
    Critical,
    Disabled
}

/// <summary>
/// Art der Prüfung im Netzwerkmonitoring.
/// </summary>
public enum NetworkMonitorProbeKind
{
    Ping,
    Tcp,
    AgentHeartbeat,
    Configuration,
    AgentReported,
    BackupStatus
}

/// <summary>
/// Monitoringprofile für TI-Geräte.
/// </summary>
public static class TiDeviceMonitoringProfileValues
{
    /// <summary>
    /// Auto is the value stored when no profile was picked by hand.
    /// </summary>
    public const string Auto = "Automatisch";
    public const string Standard = "Standard";
    public const string CherrySt1506 = "CHERRY ST-1506";
}
