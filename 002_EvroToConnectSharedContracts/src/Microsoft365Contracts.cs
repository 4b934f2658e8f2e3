namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Ablaufstatus des Client-Secrets einer Microsoft-365-Anbindung.
/// </summary>
public enum Microsoft365ClientSecretState
{
    /// <summary>
    /// Members run from no state, through growing urgency, to expired. Changing the order shifts
    /// the numeric values that may be persisted.
    /// </summary>
    Disabled,
    Missing,
    MissingExpiry,
    Ok,
    Warning,
    Critical,
    Alarm,
    Urgent,
    Expired
}

/// <summary>
/// Verwendungszweck hinterlegter Zugangsdaten.
/// </summary>
public enum CredentialPurposeItem
{
    /// <summary>
    /// These values are implicit. Reordering them changes stored numbers.
    /// </summary>
    DeviceLogin,
    PrimaryAdministration,
    EmergencyAdministration,
    CustomerAdministration,
    CustomerPcAdministration
}

/// <summary>
/// Sichtbarkeit hinterlegter Zugangsdaten.
/// </summary>
public enum CredentialVisibilityItem
{
    /// <summary>
    /// Internal is 0 and is therefore the default for unset values.
    /// </summary>
    Internal,
    InternalEmergency,
    CustomerVisible
}

/// <summary>
/// Hardwareart einer Firewall.
/// </summary>
public enum FirewallHardwareTypeItem
{
    Appliance,
    MiniPc,
    Server,
    VirtualMachine,
    Other
}

/// <summary>
/// Art des mobilen Ersatzwegs für den Internetzugang.
/// </summary>
public enum InternetBackupModeItem
{
    UsbMobile,
    ExternalCellularRouter
}

/// <summary>
/// Internetanbieter eines Standorts.
/// </summary>
public enum InternetProviderModeItem
{
    Telekom,
    Other
}

/// <summary>
/// Verbindungsart eines VPN-Endpunkts.
/// </summary>
public enum VpnConnectionModeItem
{
    SiteToSite,
    ClientConfiguration
}

/// <summary>
/// Gruppen der Soll-/Ist-Zeilen der Anschluss- und Netzplanung.
/// </summary>
public enum NetworkPlanCheckGroup
{
    Network,
    ServerNas,
    Other
}

/// <summary>
/// Bewertung einer Soll-/Ist-Zeile der Anschluss- und Netzplanung.
/// </summary>
public enum NetworkPlanCheckState
{
    Info,
    Compliant,
    AcceptedException,
    Warning,
    Critical
}

/// <summary>
/// Planrolle eines Netzwerkgeraets innerhalb eines Kundenstandorts.
/// </summary>
public enum NetworkRoleItem
{
    /// <summary>
    /// Value 1 is the retired InternetBackup role, kept only so that stored rows can be recognised
    /// and stripped. DefaultGateway is 2, and the members after it continue at 3, 4 and 5, so
    /// stored numbers stay stable.
    /// </summary>
    InternetUplink = 0,
    InternetBackup = 1,
    DefaultGateway = 2,
    DhcpServer,
    DnsServer,
    VpnGateway
}

/// <summary>
/// Betriebsart eines Switchports.
/// </summary>
public enum SwitchPortModeItem
{
    Access,
    Trunk,
    Uplink,
    Disabled
}

/// <summary>
/// Abrechnungsmodell des Standortagenten.
/// </summary>
public enum SiteAgentBillingModel
{
    /// <summary>
    /// None is 0, the default when no billing model is set.
    /// </summary>
    None,
    Purchase,
    Rental,
    CustomerOwned
}

/// <summary>
/// Geplante Bereitstellungsart des Standortagenten.
/// </summary>
public enum SiteAgentDeploymentModeItem
{
    /// <summary>
    /// Unlike SiteAgentMode, this has a None member, so a missing deployment can be told apart from
    /// Standard.
    /// </summary>
    None,
    Standard,
    OutOfBand
}

/// <summary>
/// Betriebsart des Standortagenten.
/// </summary>
public enum SiteAgentMode
{
    Standard,
    OutOfBand
}

/// <summary>
/// Art einer Prüfung des Standortagenten.
/// </summary>
public enum SiteAgentProbeKind
{
    Ping,
    Tcp,
    Internet,
    PublicIp,
    Snmp
}

/// <summary>
/// Ergebnis einer Prüfung des Standortagenten.
/// </summary>
public enum SiteAgentProbeState
{
    /// <summary>
    /// Degraded comes after Failed, so the numeric order does not follow severity.
    /// </summary>
    Unknown,
    Healthy,
    Failed,
    Degraded
}

/// <summary>
/// Aktuell genutzter WAN-Weg eines Standorts.
/// </summary>
public enum SiteAgentWanPathState
{
    Unknown,
    Primary,
    Backup,
    Alternate
}

/// <summary>
/// Neutrale Architekturvorlagen eines Standorts inklusive des mobilen Ersatzwegs.
/// </summary>
public enum SiteArchitecturePresetItem
{
    /// <summary>
    /// Unspecified is 0 and is the default. New presets should be added before Custom only if no
    /// stored numbers depend on Custom.
    /// </summary>
    Unspecified,
    RouterOnly,
    RouterWithMobileBackup,
    RouterAndFirewall,
    DualRouterAndFirewall,
    RouterMobileAndFirewall,
    RouterFirewallMobile,
    DualRouterFirewallMobile,
    DualRouterMobileAndFirewall,
    Custom
}

/// <summary>
/// Platzierung des mobilen Ersatzwegs innerhalb eines Standorts.
/// </summary>
public enum SiteMobileBackupPlacementItem
{
    None,
    Router1,
    Router2,
    BothRouters,
    Firewall
}
