/*
 * Tests the site setup helpers: the onboarding checklist catalog and how templates keep saved
 * items, the client-secret expiry monitors, network role and internet backup normalization, and
 * the site architecture presets with their evaluation. Each test builds its items in memory and
 * compares the static helpers' results with fixed expected values.
 */
using EvroTo.Connect.Shared.Contracts;

namespace EvroToConnect.Tests;

public class SiteSetupTests
{
    [Fact]
    public void OnboardingTemplateAndDefaultsKeepSavedItemsByKey()
    {
        // The default template has one item per catalog definition, with sort orders starting at 1
        // and every item active.
        var template = CustomerOnboardingCatalog.CreateDefaultTemplate();
        Assert.Equal(CustomerOnboardingCatalog.Definitions.Count, template.Count);
        Assert.Equal(("master-data", 1, true), (template[0].Key, template[0].SortOrder, template[0].Active));

        // Keys match after trimming and without regard to case, so the saved 'WIREGUARD' answers
        // the template key ' wireguard '.
        var saved = new CustomerOnboardingChecklistItem { Key = "WIREGUARD", Title = "alt" };
        var extra = new CustomerOnboardingChecklistItem { Key = "customer-extra", Title = "Zusatz" };
        var onboarding = new CustomerOnboardingItem { Items = [extra, saved] };

        // ApplyTemplate keeps only active entries, ordered by SortOrder: 'site' (1) comes before
        // 'wireguard' (2). The inactive 'backup' and the extra item that no template entry lists
        // are dropped. The saved object is reused with its own key, and it takes the template's
        // trimmed title.
        CustomerOnboardingCatalog.ApplyTemplate(onboarding,
        [
            new CustomerOnboardingTemplateItem { Key = " wireguard ", Title = " WireGuard ", Active = true, SortOrder = 2 },
            new CustomerOnboardingTemplateItem { Key = "site", Title = "Standort", Active = true, SortOrder = 1 },
            new CustomerOnboardingTemplateItem { Key = "backup", Title = "Backup", Active = false, SortOrder = 0 }
        ]);
        Assert.Equal(["site", "WIREGUARD"], onboarding.Items.Select(x => x.Key));
        Assert.Same(saved, onboarding.Items[1]);
        Assert.Equal("WireGuard", saved.Title);

        // EnsureDefaults adds the missing catalog items. It keeps the saved item and leaves the
        // re-added extra last, so the count is every definition plus one.
        onboarding.Items.Add(extra);
        CustomerOnboardingCatalog.EnsureDefaults(onboarding);
        Assert.Equal(CustomerOnboardingCatalog.Definitions.Count + 1, onboarding.Items.Count);
        Assert.Same(saved, onboarding.Items.Single(x => x.Key == "WIREGUARD"));
        Assert.Same(extra, onboarding.Items[^1]);
    }

    [Fact]
    public void SecretStatusNeedsAttentionFollowsMonitorStates()
    {
        var now = new DateTime(2026, 12, 14);
        // Builds enabled settings with a secret that expires the given number of days from now, or
        // has no expiry when days is null.
        Microsoft365GraphSettingsItem Graph(int? days) => new()
        {
            Enabled = true,
            ClientSecret = "secret",
            ClientSecretExpiresAt = days is null ? null : now.AddDays(days.Value)
        };

        // By days left: 100 is Ok, 20 is Critical and -1 is Expired. No expiry date is its own
        // state. All but the first need attention.
        var cases = new (int? Days, Microsoft365ClientSecretState State, bool Attention)[]
        {
            (100, Microsoft365ClientSecretState.Ok, false),
            (20, Microsoft365ClientSecretState.Critical, true),
            (-1, Microsoft365ClientSecretState.Expired, true),
            (null, Microsoft365ClientSecretState.MissingExpiry, true)
        };
        foreach (var (days, state, attention) in cases)
        {
            var status = Microsoft365ClientSecretMonitor.Evaluate(Graph(days), now);
            Assert.Equal((state, attention), (status.State, status.NeedsAttention));
        }

        // Missing settings need no attention. An enabled calendar setup without a secret reports
        // Missing.
        Assert.False(Microsoft365ClientSecretMonitor.Evaluate(null, now).NeedsAttention);
        var calendar = ExchangeCalendarClientSecretMonitor.Evaluate(new ExchangeCalendarSettingsItem { Enabled = true }, now);
        Assert.Equal((Microsoft365ClientSecretState.Missing, true), (calendar.State, calendar.NeedsAttention));
    }

    [Fact]
    public void NetworkRolesStripBackupRoleAndRecommendInternetOnRouter()
    {
        var router = new RouterItem();
        var firewall = new FirewallItem();
        var site = new CustomerSiteItem
        {
            Routers = [router],
            Firewalls = [firewall],
            NetworkRoles =
            [
                new NetworkRoleAssignmentItem { Role = NetworkRoleItem.InternetBackup, DeviceType = "Router", DeviceId = router.Id },
                new NetworkRoleAssignmentItem { Role = NetworkRoleItem.VpnGateway, DeviceType = "Router", DeviceId = Guid.NewGuid() }
            ]
        };

        // Normalization removes the backup role and also the VPN role, whose device id matches no
        // router. It leaves one uplink role on the site's only router, marks the roles initialized
        // and reports a change.
        Assert.True(NetworkRoleSynchronizer.NormalizeSite(site));

        var uplink = Assert.Single(site.NetworkRoles);
        Assert.Equal((NetworkRoleItem.InternetUplink, "Router", router.Id), (uplink.Role, uplink.DeviceType, uplink.DeviceId));
        Assert.True(site.NetworkRolesInitialized);
        // A second run changes nothing and returns false.
        Assert.False(NetworkRoleSynchronizer.NormalizeSite(site));
    }

    [Fact]
    public void InternetBackupUsbModeDropsPortAndBackupRouter()
    {
        var port = new NetworkPortItem();
        var router = new RouterItem { Ports = [port] };
        var backupRouter = new RouterItem();
        // Both modes start from a target router port plus a separate backup router.
        CustomerSiteItem Site(InternetBackupModeItem mode) => new()
        {
            Routers = [router, backupRouter],
            InternetBackup = new InternetBackupSettingsItem
            {
                Mode = mode,
                TargetDeviceType = "router",
                TargetDeviceId = router.Id,
                TargetPortId = port.Id,
                BackupRouterId = backupRouter.Id
            }
        };

        // The external cellular router mode keeps the backup router and needs no change.
        var external = Site(InternetBackupModeItem.ExternalCellularRouter);
        Assert.False(InternetBackupSynchronizer.NormalizeSite(external));
        Assert.Equal(backupRouter.Id, external.InternetBackup.BackupRouterId);

        // The USB mode keeps the target router but clears both the port and the backup router.
        var usb = Site(InternetBackupModeItem.UsbMobile);
        Assert.True(InternetBackupSynchronizer.NormalizeSite(usb));
        Assert.Equal((router.Id, (Guid?)null, (Guid?)null),
            (usb.InternetBackup.TargetDeviceId!.Value, usb.InternetBackup.TargetPortId, usb.InternetBackup.BackupRouterId));

        // With no routers on the site, the target and the backup router are cleared, and the
        // device type becomes empty.
        var missing = Site(InternetBackupModeItem.ExternalCellularRouter);
        missing.Routers = [];
        Assert.True(InternetBackupSynchronizer.NormalizeSite(missing));
        Assert.Equal(("", (Guid?)null, (Guid?)null),
            (missing.InternetBackup.TargetDeviceType, missing.InternetBackup.TargetDeviceId, missing.InternetBackup.BackupRouterId));
    }

    [Fact]
    public void SiteArchitecturePresetSummaryAndEvaluation()
    {
        // The preset sets the expected router count and the firewall. The router 2 vendor and the
        // site agent mode given beforehand are kept, and the summary shows both.
        var architecture = new CustomerSiteArchitectureItem { Router2Vendor = "Telekom", SiteAgentMode = SiteAgentDeploymentModeItem.Standard };
        SiteArchitecturePolicy.ApplyPreset(architecture, SiteArchitecturePresetItem.DualRouterFirewallMobile);
        Assert.Equal((true, 2, true), (architecture.IsConfigured, architecture.ExpectedRouterCount, architecture.FirewallExpected));
        Assert.Equal("2× Router (AVM / Telekom) + OPNsense · 5G an Firewall / OPNsense · Site Agent Standard",
            SiteArchitecturePolicy.BuildExpectedSummary(architecture));

        var site = new CustomerSiteItem { Architecture = architecture, Routers = [new RouterItem()] };
        // Evaluation compares the plan with the site. One router instead of two, no firewall and
        // no agent are critical. The lowercase profile 'erweitert' is still recognized and
        // requires an agent.
        var result = SiteArchitecturePolicy.Evaluate(site, "erweitert");
        Assert.Equal(
        [
            "Vorgesehen: 2 Router, angelegt: 1.",
            "Eine Firewall ist vorgesehen, aber am Standort nicht angelegt.",
            "Site Agent Standard ist vorgesehen, aber noch nicht angelegt.",
            "Im Profil Erweitert ist ein Site Agent erforderlich."
        ], result.Critical);
        // The warnings name the router 2 vendor that no router has yet, and the mobile backup that
        // is not enabled.
        Assert.Contains(result.Warnings, w => w.Contains("Telekom"));
        Assert.Contains(result.Warnings, w => w.StartsWith("5G-Backup"));

        // A second router of that vendor, a firewall, enabled backup and an agent for this site
        // together clear every finding.
        site.Routers.Add(new RouterItem { Manufacturer = "Telekom" });
        site.Firewalls.Add(new FirewallItem());
        site.InternetBackup.Enabled = true;
        var agents = new[] { new SiteAgentAdminItem { SiteId = site.Id } };
        Assert.True(SiteArchitecturePolicy.Evaluate(site, "Erweitert", agents).IsOk);

        // The Unspecified preset unsets the configuration. With no agent mode, the summary falls
        // back to the 'not yet set' text.
        SiteArchitecturePolicy.ApplyPreset(architecture, SiteArchitecturePresetItem.Unspecified);
        Assert.False(architecture.IsConfigured);
        architecture.SiteAgentMode = SiteAgentDeploymentModeItem.None;
        Assert.Equal("Standortaufbau noch nicht festgelegt", SiteArchitecturePolicy.BuildExpectedSummary(architecture));
        // An empty site under the basic profile gives one warning and one info, and nothing
        // critical.
        var unplanned = SiteArchitecturePolicy.Evaluate(new CustomerSiteItem(), "Basis");
        Assert.Equal((0, 1, 1), (unplanned.Critical.Count, unplanned.Warnings.Count, unplanned.Infos.Count));
    }
}
