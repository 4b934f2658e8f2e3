/*
 * Data contracts for the TI checks: a shared state vocabulary with a severity ranking, site-level
 * and per-client configuration, device probe targets and their results, a local check result, a
 * gematik status snapshot, the client status request and response, and a per-customer summary.
 * State fields are plain strings drawn from TiCheckStateValues. The property defaults set what a
 * new or deserialized object reports before any check fills it, in most places Unknown with a
 * German "not yet checked" message.
 */
using System.Text.Json;
namespace EvroTo.Connect.Shared.Contracts;

public static class TiCheckStateValues
{
    public const string Unknown = "Unknown";
    public const string Healthy = "Healthy";
    public const string Warning = "Warning";
    public const string Critical = "Critical";
    public const string Info = "Info";
    public const string Disabled = "Disabled";

    /// <summary>
    /// Ranks a state so that the worst of several can be found by taking the maximum. Input is
    /// trimmed but compared case-sensitively: " Warning " gives 3, while "warning", null or any
    /// unrecognized text gives 2, the same as Unknown. Healthy and Disabled both rank 0, so a
    /// disabled check never raises a combined state.
    /// </summary>
    public static int Severity(string? value) => (value ?? "").Trim() switch
    {
        Critical => 4,
        Warning => 3,
        Unknown => 2,
        Info => 1,
        Healthy => 0,
        Disabled => 0,
        _ => 2
    };
}

/// <summary>
/// At this level the service names and required computer names are each held as one string.
/// TiClientCheckConfiguration instead holds a service list and a single flag for its own client.
/// </summary>
public class TiCheckerConfigurationItem
{
    /// <summary>
    /// Enabled defaults to true here but to false on TiClientCheckConfiguration, so a client
    /// configuration built without setting it starts switched off.
    /// </summary>
    public bool Enabled { get; set; } = true;
    public string Provider { get; set; } = "RISE";
    public string RiseServerIp { get; set; } = "";
    public string RiseServerComputerName { get; set; } = "";
    public string RiseServiceNames { get; set; } = "";
    public string KvwlPortalHost { get; set; } = "portal.kvwl.kv-safenet.de";
    public string KvwlPortalUrl { get; set; } = "https://portal.kvwl.kv-safenet.de";
    public string KvwlRequiredComputerNames { get; set; } = "";
    public string Notes { get; set; } = "";
}

public class TiClientCheckConfiguration
{
    public bool Enabled { get; set; }
    public Guid? SiteId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string Provider { get; set; } = "RISE";
    public string RiseServerIp { get; set; } = "";
    public string RiseServerComputerName { get; set; } = "";
    public List<string> RiseServiceNames { get; set; } = new();
    public bool KvwlRequiredForThisClient { get; set; }
    public string KvwlPortalHost { get; set; } = "portal.kvwl.kv-safenet.de";
    public string KvwlPortalUrl { get; set; } = "https://portal.kvwl.kv-safenet.de";
    public List<TiDeviceProbeTargetItem> Devices { get; set; } = new();
    public string ConfigurationHint { get; set; } = "";
}

public class TiDeviceProbeTargetItem
{
    public Guid DeviceId { get; set; }
    public string Name { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string ManagementUrl { get; set; } = "";
    /// <summary>
    /// The default here is "Automatisch", while a new TiDeviceCheckResultItem starts with
    /// "Standard".
    /// </summary>
    public string MonitoringProfile { get; set; } = "Automatisch";
    public string RemoteApiCredentialName { get; set; } = "";
    public string RemoteApiUserName { get; set; } = "";
    /// <summary>
    /// Holds the password in its stored, encrypted form; nothing in these types decrypts it.
    /// </summary>
    public string RemoteApiPasswordEncrypted { get; set; } = "";
    public string ExpectedTlsCertificateThumbprint { get; set; } = "";
}

public class TiDeviceCheckResultItem
{
    public Guid DeviceId { get; set; }
    public string Name { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string MonitoringProfile { get; set; } = "Standard";
    /// <summary>
    /// A result that no probe has filled reads as Unknown, which Severity ranks 2.
    /// </summary>
    public string State { get; set; } = TiCheckStateValues.Unknown;
    public string Message { get; set; } = "Noch nicht geprüft";
    public long? ResponseTimeMs { get; set; }
    public bool RemoteApiAvailable { get; set; }
    public bool LegacyApiMode { get; set; }
    public bool LegacyAuthenticated { get; set; }
    public string ApiVersion { get; set; } = "";
    public string FirmwareVersion { get; set; } = "";
    public string HardwareVersion { get; set; } = "";
    public string ReportedDeviceName { get; set; } = "";
    public string ReportedSerialNumber { get; set; } = "";
    public string ReportedIpAddress { get; set; } = "";
    public string MacAddress { get; set; } = "";
    public string ActiveInterface { get; set; } = "";
    public string NetworkMode { get; set; } = "";
    public string Gateway { get; set; } = "";
    public string Dns1 { get; set; } = "";
    public string Dns2 { get; set; } = "";
    public string NtpSyncStatus { get; set; } = "";
    public string TiEnvironment { get; set; } = "";
    public string TiEnvironmentVersion { get; set; } = "";
    public string VpnStatus { get; set; } = "";
    public string WireguardStatus { get; set; } = "";
    public List<string> MultiWireguardStatus { get; set; } = new();
    /// <summary>
    /// Left null, this keeps "not reported" distinct from a reported false.
    /// </summary>
    public bool? SicctPeerConnected { get; set; }
    public string SicctConnectionStatus { get; set; } = "";
    public string SicctPeerIp { get; set; } = "";
    public string LastSicctPeerIp { get; set; } = "";
    public string SicctClientIp { get; set; } = "";
    public DateTime? SmcktExpirationDateAut { get; set; }
    public DateTime? SmcktExpirationDateAut2 { get; set; }
    public string SmcktPersonalization { get; set; } = "";
    public string TlsCertificateThumbprint { get; set; } = "";
}

public class TiLocalCheckResult
{
    public bool Enabled { get; set; }
    public DateTime CheckedAtUtc { get; set; }
    public string ComputerName { get; set; } = "";
    public string OverallState { get; set; } = TiCheckStateValues.Unknown;
    public string OverallMessage { get; set; } = "Noch nicht geprüft";
    public string RiseState { get; set; } = TiCheckStateValues.Unknown;
    public string RiseMessage { get; set; } = "RISE noch nicht geprüft";
    public string RiseServerIp { get; set; } = "";
    /// <summary>
    /// The service check starts as Info rather than Unknown, so leaving it unperformed ranks 1
    /// instead of 2 in Severity.
    /// </summary>
    public string RiseServicesState { get; set; } = TiCheckStateValues.Info;
    public string RiseServicesMessage { get; set; } = "Dienstprüfung nicht vorgesehen";
    public bool KvwlRequired { get; set; }
    public string KvwlResolvedIp { get; set; } = "";
    public string KvwlRouteState { get; set; } = TiCheckStateValues.Unknown;
    public string KvwlRouteMessage { get; set; } = "Route noch nicht geprüft";
    public string KvwlNextHop { get; set; } = "";
    public string KvwlRoutePrefix { get; set; } = "";
    public string KvwlRouteInterface { get; set; } = "";
    public bool KvwlExpectedRouteDetected { get; set; }
    public string KvwlPortalState { get; set; } = TiCheckStateValues.Unknown;
    public string KvwlPortalMessage { get; set; } = "Portal noch nicht geprüft";
    public List<TiDeviceCheckResultItem> Devices { get; set; } = new();
}

public class GematikTiApplicationStatusItem
{
    public string Application { get; set; } = "";
    /// <summary>
    /// An entry whose state is never set counts as Healthy, which Severity ranks 0.
    /// </summary>
    public string State { get; set; } = TiCheckStateValues.Healthy;
    public string Message { get; set; } = "Keine bekannte Einschränkung";
}

public class GematikTiStatusSnapshot
{
    /// <summary>
    /// Success starts false and State starts Unknown until the snapshot is filled.
    /// </summary>
    public bool Success { get; set; }
    public string State { get; set; } = TiCheckStateValues.Unknown;
    public string Message { get; set; } = "gematik-Status noch nicht geladen";
    public DateTime? CheckedAtUtc { get; set; }
    public List<GematikTiApplicationStatusItem> Applications { get; set; } = new();
    public int OpenIncidentCount { get; set; }
    public int ActiveOutageCount { get; set; }
}

public class TiClientStatusRequest
{
    public string ClientId { get; set; } = "";
    public string Token { get; set; } = "";
}

public class TiClientStatusResponse
{
    public bool Success { get; set; }
    public bool Enabled { get; set; }
    public string Message { get; set; } = "";
    public TiClientCheckConfiguration Configuration { get; set; } = new();
    /// <summary>
    /// LocalStatus is nullable, while Configuration and Gematik start as new objects, so by default
    /// only the local result needs a null check.
    /// </summary>
    public TiLocalCheckResult? LocalStatus { get; set; }
    public GematikTiStatusSnapshot Gematik { get; set; } = new();
}

public class NetworkMonitorTiCustomerItem
{
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string OverallState { get; set; } = TiCheckStateValues.Unknown;
    public string OverallMessage { get; set; } = "Noch nicht geprüft";
    public string LocalState { get; set; } = TiCheckStateValues.Unknown;
    public string LocalMessage { get; set; } = "Keine Arbeitsplatzprüfung vorhanden";
    /// <summary>
    /// DevicesState and KvwlState start as Info rather than Unknown, so parts that were not
    /// assessed rank 1 instead of 2.
    /// </summary>
    public string DevicesState { get; set; } = TiCheckStateValues.Info;
    public string DevicesMessage { get; set; } = "TI-Geräte noch nicht bewertet";
    public string KvwlState { get; set; } = TiCheckStateValues.Info;
    public string KvwlMessage { get; set; } = "KVWL nicht bewertet";
    public string GematikState { get; set; } = TiCheckStateValues.Unknown;
    public string GematikMessage { get; set; } = "gematik noch nicht geladen";
    public DateTime? LastLocalCheckAtUtc { get; set; }
    public int ReportingClientCount { get; set; }
}
