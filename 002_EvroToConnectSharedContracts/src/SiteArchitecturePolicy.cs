/*
 * Static rules for a site's intended layout. ApplyPreset writes the expected router count,
 * firewall flag and mobile-backup placement for a chosen preset, the Get…Name methods turn enum
 * values into German labels, and BuildExpectedSummary joins those labels into one line. Evaluate
 * compares a CustomerSiteItem's stored routers, firewalls, internet backup and site agents with
 * that layout, and sorts its findings into critical, warning and info lists. Both applying a
 * preset and evaluating keep the router count at one or two. The level strings from
 * GetRequiredSiteAgentLevel are matched literally inside Evaluate, so the two must change
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public static class SiteArchitecturePolicy
{
    /// <summary>
    /// Changes the given architecture in place. It sets Preset and derives IsConfigured, then lets
    /// the preset fix the count, firewall and backup placement, and only after that runs the
    /// clamping and cleanup below.
    /// </summary>
    public static void ApplyPreset(CustomerSiteArchitectureItem architecture, SiteArchitecturePresetItem preset)
    {
        if (architecture == null)
        {
            architecture = new CustomerSiteArchitectureItem();
        }

        architecture.Preset = preset;
        // Starting value for every preset. Custom and Unspecified set it again in their own
        // branches, and an unknown enum value ends up unconfigured through the default branch.
        architecture.IsConfigured = preset != SiteArchitecturePresetItem.Unspecified;

        switch (preset)
        {
            case SiteArchitecturePresetItem.RouterOnly:
                architecture.ExpectedRouterCount = 1;
                architecture.FirewallExpected = false;
                architecture.MobileBackupPlacement = SiteMobileBackupPlacementItem.None;
                break;
            case SiteArchitecturePresetItem.RouterWithMobileBackup:
                architecture.ExpectedRouterCount = 1;
                architecture.FirewallExpected = false;
                architecture.MobileBackupPlacement = SiteMobileBackupPlacementItem.Router1;
                break;
            case SiteArchitecturePresetItem.RouterAndFirewall:
                architecture.ExpectedRouterCount = 1;
                architecture.FirewallExpected = true;
                architecture.MobileBackupPlacement = SiteMobileBackupPlacementItem.None;
                break;
            case SiteArchitecturePresetItem.DualRouterAndFirewall:
                architecture.ExpectedRouterCount = 2;
                architecture.FirewallExpected = true;
                architecture.MobileBackupPlacement = SiteMobileBackupPlacementItem.None;
                break;
            case SiteArchitecturePresetItem.RouterMobileAndFirewall:
                architecture.ExpectedRouterCount = 1;
                architecture.FirewallExpected = true;
                architecture.MobileBackupPlacement = SiteMobileBackupPlacementItem.Router1;
                break;
            case SiteArchitecturePresetItem.RouterFirewallMobile:
                architecture.ExpectedRouterCount = 1;
                architecture.FirewallExpected = true;
                architecture.MobileBackupPlacement = SiteMobileBackupPlacementItem.Firewall;
                break;
            case SiteArchitecturePresetItem.DualRouterFirewallMobile:
                architecture.ExpectedRouterCount = 2;
                architecture.FirewallExpected = true;
                architecture.MobileBackupPlacement = SiteMobileBackupPlacementItem.Firewall;
                break;
            case SiteArchitecturePresetItem.DualRouterMobileAndFirewall:
                architecture.ExpectedRouterCount = 2;
                architecture.FirewallExpected = true;
                architecture.MobileBackupPlacement = SiteMobileBackupPlacementItem.BothRouters;
                break;
            // Custom changes only the flag, leaving the count, firewall and backup placement as
            // the caller left them.
            case SiteArchitecturePresetItem.Custom:
                architecture.IsConfigured = true;
                break;
            case SiteArchitecturePresetItem.Unspecified:
            default:
                architecture.IsConfigured = false;
                break;
        }

        // Custom and Unspecified keep whatever count was stored, so this clamp keeps any stored
        // value within one or two routers, e.g. 0 becomes 1 and 3 becomes 2.
        if (architecture.ExpectedRouterCount < 1)
        {
            architecture.ExpectedRouterCount = 1;
        }

        if (architecture.ExpectedRouterCount > 2)
        {
            architecture.ExpectedRouterCount = 2;
        }

        // A single router has no second vendor, so a Router2Vendor left over from an earlier
        // two-router preset is cleared.
        if (architecture.ExpectedRouterCount == 1)
        {
            architecture.Router2Vendor = "";
        }
    }

    /// <summary>
    /// The letter prefixes list the presets in a fixed order from a to h. Unspecified and any
    /// unknown value share the default text.
    /// </summary>
    public static string GetPresetName(SiteArchitecturePresetItem preset)
    {
        return preset switch
        {
            SiteArchitecturePresetItem.RouterOnly => "a) Nur Router",
            SiteArchitecturePresetItem.RouterWithMobileBackup => "b) Router + 5G-Backup",
            SiteArchitecturePresetItem.RouterAndFirewall => "c) Router + Firewall",
            SiteArchitecturePresetItem.DualRouterAndFirewall => "d) 2× Router + Firewall",
            SiteArchitecturePresetItem.RouterMobileAndFirewall => "e) Router (mit 5G) + Firewall",
            SiteArchitecturePresetItem.RouterFirewallMobile => "f) Router + Firewall (mit 5G)",
            SiteArchitecturePresetItem.DualRouterFirewallMobile => "g) 2× Router + Firewall (mit 5G)",
            SiteArchitecturePresetItem.DualRouterMobileAndFirewall => "h) 2× Router (mit 5G) + Firewall",
            SiteArchitecturePresetItem.Custom => "Benutzerdefiniert",
            _ => "Noch nicht festgelegt"
        };
    }

    public static string GetMobileBackupPlacementName(SiteMobileBackupPlacementItem placement)
    {
        return placement switch
        {
            SiteMobileBackupPlacementItem.Router1 => "Router 1",
            SiteMobileBackupPlacementItem.Router2 => "Router 2",
            SiteMobileBackupPlacementItem.BothRouters => "beide Router",
            SiteMobileBackupPlacementItem.Firewall => "Firewall / OPNsense",
            _ => "kein 5G-Backup"
        };
    }

    public static string GetSiteAgentModeName(SiteAgentDeploymentModeItem mode)
    {
        return mode switch
        {
            SiteAgentDeploymentModeItem.Standard => "Site Agent Standard",
            SiteAgentDeploymentModeItem.OutOfBand => "Site Agent OOB / Mobilfunk",
            _ => "kein Site Agent"
        };
    }

    /// <summary>
    /// Maps the normalized profile name to a requirement level. Evaluate compares these exact
    /// strings, so renaming one here changes which message Evaluate reports.
    /// </summary>
    public static string GetRequiredSiteAgentLevel(string? networkStandardProfileName)
    {
        return NetworkStandardProfileNames.Normalize(networkStandardProfileName) switch
        {
            "Erweitert" => "Muss",
            "Standard" => "Empfohlen",
            _ => "Optional"
        };
    }

    /// <summary>
    /// Returns the placeholder whenever the architecture is missing or not configured; otherwise it
    /// joins the router, vendor, firewall, backup and agent parts. For example, one router with a
    /// blank vendor, a firewall with no product, backup on Router1 and a standard agent give "1×
    /// Router (Sonstige) + Firewall · 5G an Router 1 · Site Agent Standard".
    /// </summary>
    public static string BuildExpectedSummary(CustomerSiteArchitectureItem? architecture)
    {
        if (architecture == null || !architecture.IsConfigured)
        {
            return "Standortaufbau noch nicht festgelegt";
        }

        // Only exactly 2 counts as two routers; any other stored value, such as 0 or 3, is shown
        // as one.
        var routerPart = architecture.ExpectedRouterCount == 2
            ? "2× Router"
            : "1× Router";

        var routerVendorPart = architecture.ExpectedRouterCount == 2
            ? $" ({NormalizeVendor(architecture.Router1Vendor)} / {NormalizeVendor(architecture.Router2Vendor)})"
            : $" ({NormalizeVendor(architecture.Router1Vendor)})";

        var firewallPart = architecture.FirewallExpected
            ? " + " + (string.IsNullOrWhiteSpace(architecture.FirewallProduct) ? "Firewall" : architecture.FirewallProduct.Trim())
            : "";

        var mobilePart = architecture.MobileBackupExpected
            ? " · 5G an " + GetMobileBackupPlacementName(architecture.MobileBackupPlacement)
            : "";

        var agentPart = architecture.SiteAgentMode != SiteAgentDeploymentModeItem.None
            ? " · " + GetSiteAgentModeName(architecture.SiteAgentMode)
            : "";

        return routerPart + routerVendorPart + firewallPart + mobilePart + agentPart;
    }

    /// <summary>
    /// A missing Architecture is replaced by a fresh default object, so the agent checks further
    /// down still run when the layout is unset.
    /// </summary>
    public static SiteArchitectureCheckResult Evaluate(
        CustomerSiteItem site,
        string? networkStandardProfileName,
        IReadOnlyCollection<SiteAgentAdminItem>? siteAgents = null)
    {
        var result = new SiteArchitectureCheckResult();
        var architecture = site.Architecture ?? new CustomerSiteArchitectureItem();

        if (!architecture.IsConfigured)
        {
            result.Warnings.Add("Der vorgesehene Standortaufbau ist noch nicht festgelegt.");
        }
        else
        {
            // Clamped to the same 1..2 range as ApplyPreset, so a stored 0 is checked as 1. Too
            // few routers is critical, while too many is only a warning.
            var expectedRouters = Math.Clamp(architecture.ExpectedRouterCount, 1, 2);
            var actualRouters = site.Routers?.Count ?? 0;

            if (actualRouters < expectedRouters)
            {
                result.Critical.Add($"Vorgesehen: {expectedRouters} Router, angelegt: {actualRouters}.");
            }
            else if (actualRouters > expectedRouters)
            {
                result.Warnings.Add($"Es sind {actualRouters} Router angelegt, vorgesehen sind nur {expectedRouters}.");
            }

            var actualFirewalls = site.Firewalls?.Count ?? 0;

            // Only one branch fires. A missing expected firewall is critical and an unexpected one
            // is a warning; only when a firewall is expected is the count checked for more than
            // one. For example, two firewalls with none expected yield only the
            // unexpected-firewall warning.
            if (architecture.FirewallExpected && actualFirewalls == 0)
            {
                result.Critical.Add("Eine Firewall ist vorgesehen, aber am Standort nicht angelegt.");
            }
            else if (!architecture.FirewallExpected && actualFirewalls > 0)
            {
                result.Warnings.Add("Es ist eine Firewall angelegt, obwohl der Standortaufbau keine Firewall vorsieht.");
            }
            else if (actualFirewalls > 1)
            {
                result.Warnings.Add($"Es sind {actualFirewalls} Firewalls angelegt. Der Standortaufbau sieht derzeit eine Firewall vor.");
            }

            // Only whether backup is enabled is checked, not where it is placed, and a null
            // InternetBackup counts as disabled.
            if (architecture.MobileBackupExpected)
            {
                if (site.InternetBackup?.Enabled != true)
                {
                    result.Warnings.Add("5G-Backup ist an " + GetMobileBackupPlacementName(architecture.MobileBackupPlacement) + " vorgesehen, aber die Internet-Ausfallsicherung ist noch nicht aktiviert.");
                }
            }

            // Routers is non-null here, because actualRouters is positive only when the list
            // exists.
            if (actualRouters > 0)
            {
                var actualVendors = site.Routers
                    .Select(router => NormalizeVendor(router.Manufacturer))
                    .Where(vendor => !string.IsNullOrWhiteSpace(vendor))
                    .ToList();

                var expectedVendors = new List<string>
                {
                    NormalizeVendor(architecture.Router1Vendor)
                };

                if (expectedRouters > 1)
                {
                    expectedVendors.Add(NormalizeVendor(architecture.Router2Vendor));
                }

                // Matches expected vendors against actual ones as a multiset, removing each match
                // so one router cannot satisfy two expectations. For example, expected "X" and "X"
                // with routers "X" and "Y" warns once, for the second "X". Blank expected vendors
                // normalize to "Sonstige" and so match routers whose manufacturer is blank.
                foreach (var expectedVendor in expectedVendors.Where(x => !string.IsNullOrWhiteSpace(x)))
                {
                    // The comparison ignores letter case, so vendor names that differ only in case
                    // still match.
                    var index = actualVendors.FindIndex(x => string.Equals(x, expectedVendor, StringComparison.OrdinalIgnoreCase));

                    if (index >= 0)
                    {
                        actualVendors.RemoveAt(index);
                    }
                    else
                    {
                        result.Warnings.Add($"Router-Hersteller '{expectedVendor}' ist vorgesehen, aber nicht entsprechend angelegt.");
                    }
                }
            }
        }

        // Only agents whose SiteId equals this site's Id are considered, and a null collection
        // means no agents.
        var agents = (siteAgents ?? Array.Empty<SiteAgentAdminItem>())
            .Where(agent => agent.SiteId == site.Id)
            .ToList();

        // Any agent at this site counts here, whatever its mode, so an out-of-band agent alone
        // satisfies both the standard-agent check and the profile requirement below.
        var hasStandardAgent = agents.Count > 0;
        var hasOobAgent = agents.Any(agent => agent.Mode == SiteAgentMode.OutOfBand);

        // These mode checks sit outside the IsConfigured branch, so they run even when the layout
        // itself is unconfigured.
        if (architecture.SiteAgentMode == SiteAgentDeploymentModeItem.Standard && !hasStandardAgent)
        {
            result.Critical.Add("Site Agent Standard ist vorgesehen, aber noch nicht angelegt.");
        }

        if (architecture.SiteAgentMode == SiteAgentDeploymentModeItem.OutOfBand && !hasOobAgent)
        {
            result.Critical.Add("Site Agent OOB / Mobilfunk ist vorgesehen, aber noch nicht als OOB-Agent angelegt.");
        }

        var requirementLevel = GetRequiredSiteAgentLevel(networkStandardProfileName);

        // GetRequiredSiteAgentLevel returns only these three strings, so when no agent exists
        // exactly one of these messages is added, with its severity following the profile.
        if (!hasStandardAgent && requirementLevel == "Muss")
        {
            result.Critical.Add("Im Profil Erweitert ist ein Site Agent erforderlich.");
        }
        else if (!hasStandardAgent && requirementLevel == "Empfohlen")
        {
            result.Warnings.Add("Im Profil Standard wird ein Site Agent empfohlen.");
        }
        else if (!hasStandardAgent && requirementLevel == "Optional")
        {
            result.Infos.Add("Im Profil Basis ist ein Site Agent optional.");
        }

        return result;
    }

    /// <summary>
    /// Null or blank vendors become "Sonstige" and all others are trimmed, so expected and actual
    /// vendor names are compared in the same form.
    /// </summary>
    private static string NormalizeVendor(string? vendor)
    {
        return string.IsNullOrWhiteSpace(vendor)
            ? "Sonstige"
            : vendor.Trim();
    }
}
