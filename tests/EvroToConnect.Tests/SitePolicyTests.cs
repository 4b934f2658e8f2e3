/*
 * Tests three site-policy helpers on in-memory sites. The firewall network reservation derives
 * addresses from an index and fills device fields. The video surveillance validator reports
 * camera, channel and PoE conflicts. The network role synchronizer keeps role assignments per
 * priority. Each test changes only the items it creates.
 */
using EvroTo.Connect.Shared.Contracts;

namespace EvroToConnect.Tests;

public class SitePolicyTests
{
    [Fact]
    public void FirewallReservationDerivesAddressesAndFillsOnlyEmptyDeviceFields()
    {
        var reservedAt = new DateTime(2026, 1, 2);
        var reservation = new FirewallNetworkReservationItem();
        FirewallNetworkReservationPolicy.ApplyIndex(reservation, 7, reservedAt);
        FirewallNetworkReservationPolicy.ApplyIndex(reservation, 7, reservedAt.AddDays(5));
        Assert.Equal((reservedAt, "10.251.7.0/30", "10.252.7.2"), (reservation.ReservedAt!.Value, reservation.MonitorNetworkCidr, reservation.FirewallWan2IpAddress));
        // Index 255 is out of range and throws. The reservation time argument is optional.
        Assert.Throws<ArgumentOutOfRangeException>(() => FirewallNetworkReservationPolicy.ApplyIndex(new(), 255));

        // Index 0 counts as nothing reserved yet, even with IsReserved set. The WAN2 part appears
        // only when a router count of 2 is passed.
        Assert.StartsWith("Noch keine", FirewallNetworkReservationPolicy.BuildSummary(new FirewallNetworkReservationItem { IsReserved = true, Index = 0 }));
        Assert.DoesNotContain("WAN2", FirewallNetworkReservationPolicy.BuildSummary(reservation));
        Assert.EndsWith("WAN2 reserviert: 10.252.7.0/24 · Router 2 10.252.7.1 · OPNsense WAN2 10.252.7.2.", FirewallNetworkReservationPolicy.BuildSummary(reservation, 2));

        var router1 = new RouterItem { LanIpAddress = "192.168.178.1" };
        var router2 = new RouterItem();
        var firewall = new FirewallItem { Interfaces = [new FirewallInterfaceItem { Name = "igc0", Role = "wan", IpAddress = "10.0.0.2" }] };
        var site = new CustomerSiteItem
        {
            Architecture = new CustomerSiteArchitectureItem { ExpectedRouterCount = 2, FirewallNetworkReservation = new FirewallNetworkReservationItem { IsReserved = true, Index = 7 } },
            Routers = [router1, router2]
        };
        // A site with a firewall and no reservation needs one. The planned two-router site already
        // holds index 7.
        Assert.True(FirewallNetworkReservationPolicy.NeedsReservation(new CustomerSiteItem { Firewalls = [firewall] }));
        Assert.False(FirewallNetworkReservationPolicy.NeedsReservation(site));
        // Even before a firewall exists, the routers receive defaults, so the call reports a
        // change.
        Assert.True(FirewallNetworkReservationPolicy.ApplyDefaultsToExistingDevices(site));
        site.Firewalls = [firewall];

        Assert.True(FirewallNetworkReservationPolicy.ApplyDefaultsToExistingDevices(site));
        Assert.Equal(("192.168.178.1", "10.250.7.0/24", "10.250.7.100", "10.250.7.199"), (router1.LanIpAddress, router1.SubnetCidr, router1.DhcpRangeStart, router1.DhcpRangeEnd));
        Assert.Equal(("10.252.7.1", "https://10.252.7.1", ""), (router2.LanIpAddress, router2.ManagementUrl, router2.DhcpRangeStart));
        Assert.Equal(["igc0", "WAN2", "MON"], firewall.Interfaces.Select(x => x.Name));
        Assert.Equal(("10.0.0.2", "10.250.7.1"), (firewall.Interfaces[0].IpAddress, firewall.Interfaces[0].Gateway));
        Assert.Equal(("10.251.7.1", ""), (firewall.Interfaces[2].IpAddress, firewall.Interfaces[2].Gateway));
        // A third call finds no empty field left and returns false, so repeated calls are
        // harmless.
        Assert.False(FirewallNetworkReservationPolicy.ApplyDefaultsToExistingDevices(site));
    }

    [Fact]
    public void VideoSurveillanceReportsRecorderChannelAndPoeProblems()
    {
        // NVR1 has 4 channels and 2 integrated PoE ports. NVR2 documents no PoE ports.
        var recorder = new VideoRecorderItem { Name = "NVR1", ChannelCount = 4, IntegratedPoePortCount = 2 };
        var noPoe = new VideoRecorderItem { Name = "NVR2", IntegratedPoePortCount = 0 };
        // Cameras default to a switch connection; the poe flag marks a camera as powered from the
        // recorder.
        CameraItem Camera(string name, Guid? recorderId = null, int? channel = null, int? poePort = null, bool poe = false) => new()
        {
            Name = name, RecorderId = recorderId, RecorderChannelNumber = channel, RecorderPoePortNumber = poePort,
            ConnectionType = poe ? "NVR-PoE" : "Switch"
        };
        var site = new CustomerSiteItem
        {
            Name = "Lager",
            VideoRecorders = [recorder, noPoe],
            Cameras =
            [
                Camera("Tor", Guid.NewGuid(), 1),
                Camera("Hof", recorder.Id, 5),
                Camera("Flur", channel: 2),
                Camera("Eingang", recorder.Id, 1, poe: true),
                Camera("Rampe", recorder.Id, 1, 3, poe: true),
                Camera("Büro", noPoe.Id, 1, 1, poe: true),
                Camera("Keller", recorder.Id, 2, 1, poe: true),
                Camera("Dach", recorder.Id, 3, 1, poe: true),
                Camera("Küche", recorder.Id, 4, 1)
            ]
        };

        // The findings come in a fixed order, each prefixed with the site name: per-camera
        // problems in camera order, then recorders without PoE ports, then shared channels, then
        // shared PoE ports. Küche is on port 1 through a switch, so it is left out of the PoE
        // duplicates. Tor's channel 1 is on an unknown recorder, so it adds no channel clash.
        Assert.Equal(
        [
            "Lager: Kamera 'Tor' verweist auf einen nicht mehr vorhandenen Recorder.",
            "Lager: Kamera 'Hof' verwendet Kanal 5, Recorder 'NVR1' hat aber nur 4 Kanäle.",
            "Lager: Kamera 'Flur' hat einen Recorder-Kanal, aber keinen Recorder.",
            "Lager: Kamera 'Eingang' benötigt einen PoE-Port am Recorder.",
            "Lager: Kamera 'Rampe' verwendet PoE-Port 3, Recorder 'NVR1' hat aber nur 2 PoE-Ports.",
            "Lager: Recorder 'NVR2' hat keine integrierten PoE-Ports dokumentiert.",
            "Lager: Recorder 'NVR1', Kanal 1 ist mehrfach belegt: Eingang, Rampe",
            "Lager: Recorder 'NVR1', PoE-Port 1 ist mehrfach belegt: Keller, Dach"
        ], VideoSurveillanceValidator.Validate(new CustomerInfrastructureItem { Sites = [site] }));
        // A null infrastructure gives an empty list.
        Assert.Empty(VideoSurveillanceValidator.Validate(null));
    }

    [Fact]
    public void NetworkRoleAssignmentsAreReplacedRemovedAndNamed()
    {
        var router = new RouterItem { Name = "Fritz", Model = "7590" };
        var site = new CustomerSiteItem { Routers = [router] };
        var networkId = Guid.NewGuid();

        // After these calls each priority holds one entry: the router at 0 with its trimmed
        // address, and the server at 1. A blank device type is stored as External.
        NetworkRoleSynchronizer.SetAssignment(site, NetworkRoleItem.DnsServer, networkId, "Router", router.Id, " 192.168.1.1 ");
        NetworkRoleSynchronizer.SetAssignment(site, NetworkRoleItem.DnsServer, networkId, "Router", router.Id, "192.168.1.1", priority: 1);
        NetworkRoleSynchronizer.SetAssignment(site, NetworkRoleItem.DnsServer, networkId, " ", null, "9.9.9.9", priority: 1);
        Assert.Equal([("Router", "192.168.1.1", 0), ("External", "9.9.9.9", 1)], site.NetworkRoles.Select(x => (x.DeviceType, x.IpAddress, x.Priority)));
        // A known device shows its name and model, and an external entry shows its address. null
        // shows 'Nicht zugeordnet', and an unknown device id shows only its type.
        Assert.Equal("Fritz – 7590", NetworkRoleSynchronizer.GetDeviceDisplayName(site, site.NetworkRoles[0]));
        Assert.Equal("Manuell / extern · 9.9.9.9", NetworkRoleSynchronizer.GetDeviceDisplayName(site, site.NetworkRoles[1]));
        Assert.Equal("Nicht zugeordnet", NetworkRoleSynchronizer.GetDeviceDisplayName(site, null));
        Assert.Equal("Server", NetworkRoleSynchronizer.GetDeviceDisplayName(site, new NetworkRoleAssignmentItem { DeviceType = "Server", DeviceId = Guid.NewGuid() }));

        // An empty device type without an address clears the priority-1 slot.
        NetworkRoleSynchronizer.SetAssignment(site, NetworkRoleItem.DnsServer, networkId, "", null, priority: 1);
        Assert.Single(site.NetworkRoles);
        // Removal needs a matching device type, compared without regard to case, so 'Firewall'
        // removes nothing and 'router' removes the router's entry.
        Assert.False(NetworkRoleSynchronizer.RemoveDeviceAssignments(site, "Firewall", router.Id));
        Assert.True(NetworkRoleSynchronizer.RemoveDeviceAssignments(site, "router", router.Id));
        Assert.Empty(site.NetworkRoles);
    }
}
