/*
 * Holds the per-site architecture settings and the result of a consistency check on them, both
 * shaped for JSON, with derived properties kept out of the payload. The check result sorts its
 * messages into critical, warning and info lists, and only the first two affect IsOk and
 * StatusText.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public class CustomerSiteArchitectureItem
{
    public bool IsConfigured { get; set; }
    public SiteArchitecturePresetItem Preset { get; set; }
    public int ExpectedRouterCount { get; set; } = 1;
    public string Router1Vendor { get; set; } = "AVM";
    public string Router2Vendor { get; set; } = "";
    public bool FirewallExpected { get; set; }
    public string FirewallProduct { get; set; } = "OPNsense";

    /// <summary>
    /// Derived from MobileBackupPlacement on every read, so it is not serialized. Setting the
    /// placement to None turns it off.
    /// </summary>
    [JsonIgnore]
    public bool MobileBackupExpected => MobileBackupPlacement != SiteMobileBackupPlacementItem.None;

    public SiteMobileBackupPlacementItem MobileBackupPlacement { get; set; } = SiteMobileBackupPlacementItem.None;
    public string MobileBackupKind { get; set; } = "";
    public string MobileBackupProduct { get; set; } = "";
    public SiteAgentDeploymentModeItem SiteAgentMode { get; set; }
    /// <summary>
    /// Starts as a fresh, unreserved instance with IsReserved false, so a new site never carries
    /// addresses until a reservation index is applied.
    /// </summary>
    public FirewallNetworkReservationItem FirewallNetworkReservation { get; set; } = new();
    public string Notes { get; set; } = "";
}

public class SiteArchitectureCheckResult
{
    public List<string> Critical { get; set; } = [];
    public List<string> Warnings { get; set; } = [];
    public List<string> Infos { get; set; } = [];

    /// <summary>
    /// Infos are not counted, so a result that has only info messages still counts as OK.
    /// </summary>
    [JsonIgnore]
    public bool IsOk => Critical.Count == 0 && Warnings.Count == 0;

    /// <summary>
    /// Critical findings switch to the combined form. For example, 2 critical and 1 warning give "2
    /// kritisch · 1 Hinweis(e)"; with no messages at all the text is "Schlüssig".
    /// </summary>
    [JsonIgnore]
    public string StatusText => Critical.Count > 0
        ? $"{Critical.Count} kritisch · {Warnings.Count} Hinweis(e)"
        : Warnings.Count > 0 ? $"{Warnings.Count} Hinweis(e)" : "Schlüssig";
}
