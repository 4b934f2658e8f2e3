/*
 * Tests the network topology synchronizer on customer sites built in memory from plain model
 * objects. One test has NormalizeSite generate ports, pick main devices, move single-field
 * connections into PortLinks and prune bad links. Another drives Connect, TryResizePorts,
 * DisconnectEndpoint and RemoveDeviceLinks along with their error texts, and the third projects
 * links onto switch ports through SwitchPortLinkSynchronizer. Each test keeps mutating one site,
 * so later assertions depend on the calls made before them.
 */
using EvroTo.Connect.Shared.Contracts;
using Topology = EvroTo.Connect.Shared.Contracts.NetworkTopologySynchronizer;

namespace EvroToConnect.Tests;

public class TopologyTests
{
    /// <summary>
    /// Ports are numbered 1 to ports in list order, so Ports[n - 1] always has PortNumber n; the
    /// tests index switch ports on that basis.
    /// </summary>
    private static SwitchItem Switch(string name, int ports, bool main = false) => new()
    {
        Name = name,
        IsMainSwitch = main,
        Ports = Enumerable.Range(1, ports).Select(n => new SwitchPortItem { PortNumber = n }).ToList()
    };

    [Fact]
    public void NormalizeSiteCreatesPortsPicksMainDevicesMigratesAndCleansLinks()
    {
        var core = Switch("Core", 8);
        var access = Switch("Access", 8, main: true);
        var second = Switch("Zweiter", 8, main: true);
        access.UpstreamSwitchId = core.Id;
        access.UpstreamSwitchPortNumber = 8;
        access.LocalUplinkPortNumber = 1;
        // A PortCount of 0 is expected to become 4 generated LAN ports.
        var router = new RouterItem { Name = "Fritz", PortCount = 0, SwitchId = core.Id, SwitchPortNumber = 1 };
        var firewall = new FirewallItem { Name = "OPN", PortCount = 3, SwitchId = core.Id, SwitchPortNumber = 2 };
        // Neither NAS is flagged as main, so normalization promotes the first one.
        var nasA = new NasItem { IsMainNas = false };
        var site = new CustomerSiteItem
        {
            Routers = [router],
            Firewalls = [firewall],
            Switches = [access, core, second],
            NasDevices = [nasA, new NasItem()],
            PortLinks = [new NetworkPortLinkItem { DeviceTypeA = "Router", DeviceIdA = Guid.NewGuid(), PortIdA = Guid.NewGuid(), DeviceTypeB = "Switch", DeviceIdB = core.Id, PortIdB = core.Ports[3].Id }]
        };

        Assert.True(Topology.NormalizeSite(site));

        Assert.Equal((4, "Port 1 – LAN 1 (LAN)"), (router.PortCount, router.Ports[0].DisplayName));
        Assert.Equal(["WAN1", "LAN", "OPT1"], firewall.Ports.Select(x => x.Name));
        Assert.Equal((true, false, "Kritisch"), (access.IsMainSwitch, second.IsMainSwitch, access.MonitoringPriority));
        Assert.Equal((true, "Kritisch"), (nasA.IsMainNas, nasA.MonitoringPriority));
        Assert.Equal(3, site.PortLinks.Count);
        Assert.Null(router.SwitchId);
        Assert.Null(access.UpstreamSwitchId);
        // The firewall's single-field connection lands on its second port, the LAN port, and not
        // on WAN1.
        Assert.Equal("Core · Port 2", firewall.Ports[1].ConnectedDevice);
        Assert.Equal((core.Id, (Guid?)core.Ports[0].Id, "Switch"), (router.Ports[0].LinkedDeviceId!.Value, router.Ports[0].LinkedPortId, router.Ports[0].LinkedDeviceType));

        // This duplicate reuses core port 1, which the router already holds, and gives its type in
        // lowercase. Normalization discards it and the count stays at 3.
        site.PortLinks.Add(new NetworkPortLinkItem { DeviceTypeA = "switch", DeviceIdA = core.Id, PortIdA = core.Ports[0].Id, DeviceTypeB = "Switch", DeviceIdB = second.Id, PortIdB = second.Ports[0].Id });
        Assert.True(Topology.NormalizeSite(site));
        Assert.Equal(3, site.PortLinks.Count);
        Assert.False(Topology.NormalizeSite(site));
    }

    [Fact]
    public void ConnectResizeDisconnectAndLookUpEndpoints()
    {
        var core = Switch("Core", 4);
        var router = new RouterItem { Name = "Fritz", Model = "7590", PortCount = 4 };
        var firewall = new FirewallItem { Name = "OPN" };
        var site = new CustomerSiteItem { Routers = [router], Firewalls = [firewall], Switches = [core] };
        // Normalization is needed here first, because the router and firewall have no Ports until
        // it generates them.
        Topology.NormalizeSite(site);
        var port4 = router.Ports.Single(x => x.PortNumber == 4);

        // Self-connection is rejected even though the two type strings differ in case.
        Assert.False(Topology.Connect(site, "Router", router.Id, router.Ports[0].Id, "router", router.Id, port4.Id, out var error));
        Assert.Equal("Ein Gerät kann nicht mit sich selbst verbunden werden.", error);
        Assert.False(Topology.Connect(site, "Router", router.Id, Guid.NewGuid(), "Switch", core.Id, core.Ports[0].Id, out error));
        Assert.Equal("Mindestens einer der ausgewählten Ports existiert nicht mehr.", error);
        Assert.True(Topology.Connect(site, "router", router.Id, port4.Id, "SWITCH", core.Id, core.Ports[1].Id, out error));
        Assert.True(Topology.Connect(site, "Switch", core.Id, core.Ports[1].Id, "Router", router.Id, port4.Id, out error));
        Assert.False(Topology.Connect(site, "Firewall", firewall.Id, firewall.Ports[0].Id, "Switch", core.Id, core.Ports[1].Id, out error));
        // StartsWith is used because the message goes on past this prefix.
        Assert.StartsWith("Der ausgewählte Zielport ist bereits verbunden.", error);
        var link = Assert.Single(site.PortLinks);
        // Types are stored in canonical casing even though they were given as "router" and
        // "SWITCH".
        Assert.Equal(("Router", "Switch"), (link.DeviceTypeA, link.DeviceTypeB));
        Assert.Equal("Core · Port 2", port4.ConnectedDevice);

        Assert.True(Topology.TryGetOtherEndpoint(link, "switch", core.Id, core.Ports[1].Id, out var type, out var id, out var portId));
        Assert.Equal(("Router", router.Id, port4.Id), (type, id, portId));
        // An endpoint that is not on the link returns false.
        Assert.False(Topology.TryGetOtherEndpoint(link, "Switch", core.Id, core.Ports[0].Id, out _, out _, out _));
        Assert.Equal(("Fritz – 7590", "Port 4 – LAN 4 (LAN)"), (Topology.GetDeviceDisplayName(site, "Router", router.Id), Topology.GetPortDisplayName(site, "Router", router.Id, port4.Id)));
        // For unknown ids the display helpers fall back to the device type name or to "Port".
        Assert.Equal(("Firewall", "NAS", "Port"), (Topology.GetDeviceDisplayName(site, "Firewall", Guid.NewGuid()), Topology.GetDeviceDisplayName(site, "NAS", Guid.NewGuid()), Topology.GetPortDisplayName(site, "NAS", Guid.NewGuid(), Guid.NewGuid())));

        // The router cannot shrink to 2 ports while port 4 still has a link.
        Assert.False(Topology.TryResizePorts(site, "Router", router.Id, 2, out error));
        Assert.Equal("Port 4 – LAN 4 (LAN) ist noch verbunden. Verbindung zuerst lösen.", error);
        // Growing keeps the existing ports and adds numbers 5 and 6.
        Assert.True(Topology.TryResizePorts(site, "Router", router.Id, 6, out _));
        Assert.Equal([1, 2, 3, 4, 5, 6], router.Ports.Select(x => x.PortNumber).Order());
        Assert.False(Topology.TryResizePorts(site, "Switch", core.Id, 8, out error));
        Assert.False(Topology.TryResizePorts(site, "Firewall", Guid.NewGuid(), 8, out error));
        Assert.Equal("Firewall nicht gefunden.", error);

        // Disconnecting from the switch side also clears the router port's ConnectedDevice and
        // LinkedDeviceId.
        Assert.True(Topology.DisconnectEndpoint(site, "Switch", core.Id, core.Ports[1].Id));
        Assert.Equal(("", (Guid?)null), (port4.ConnectedDevice, port4.LinkedDeviceId));
        Assert.False(Topology.DisconnectEndpoint(site, "Switch", core.Id, core.Ports[1].Id));
        // A requested count of 0 leaves one port.
        Assert.True(Topology.TryResizePorts(site, "Router", router.Id, 0, out _));
        Assert.Equal(1, router.PortCount);

        Topology.Connect(site, "Firewall", firewall.Id, firewall.Ports[0].Id, "Switch", core.Id, core.Ports[0].Id, out _);
        Topology.Connect(site, "Firewall", firewall.Id, firewall.Ports[1].Id, "Router", router.Id, router.Ports[0].Id, out _);
        // RemoveDeviceLinks matches the type without regard to case and returns the number of
        // links removed, here 2.
        Assert.Equal(2, Topology.RemoveDeviceLinks(site, "FIREWALL", firewall.Id));
        Assert.Empty(site.PortLinks);
        Assert.Equal("", router.Ports[0].ConnectedDevice);
    }

    [Fact]
    public void SwitchPortSynchronizationProjectsLinksAndReportsConflicts()
    {
        var core = Switch("Core", 4);
        var router = new RouterItem { Name = "Fritz", PortCount = 1 };
        // The server interface and the client adapter use single-field switch references, which
        // Synchronize turns into port text.
        var server = new ServerItem { Name = "Srv", NetworkInterfaces = [new DeviceNetworkInterfaceItem { Name = "LAN2", SwitchId = core.Id, SwitchPortNumber = 2 }] };
        var clientAdapter = new ClientNetworkAdapterItem { Name = "Ethernet", SwitchId = core.Id, SwitchPortNumber = 3 };
        var site = new CustomerSiteItem
        {
            Name = "Büro",
            Routers = [router],
            Switches = [core],
            Servers = [server],
            Printers =
            [
                new PrinterItem { Name = "Laser", SwitchId = core.Id, SwitchPortNumber = 1 },
                new PrinterItem { Name = "Tinte", SwitchId = core.Id, SwitchPortNumber = 9 }
            ],
            Cameras = [new CameraItem { Name = "Hof", ConnectionType = "NVR-PoE", SwitchId = core.Id, SwitchPortNumber = 4 }],
            AccessPoints = [new AccessPointItem { Name = "AP", SwitchId = Guid.NewGuid(), SwitchPortNumber = 1 }]
        };
        Topology.NormalizeSite(site);
        Topology.Connect(site, "Router", router.Id, router.Ports[0].Id, "Switch", core.Id, core.Ports[0].Id, out _);
        var infrastructure = new CustomerInfrastructureItem { Sites = [site] };
        // SiteId links the client adapter to this site.
        var client = new RegisteredClientItem { ClientId = Guid.NewGuid().ToString(), ComputerName = "PC-1", SiteId = site.Id, NetworkAdapters = [clientAdapter] };

        // Synchronize returns the conflicts as readable strings, each starting with the site name.
        var conflicts = SwitchPortLinkSynchronizer.Synchronize(infrastructure, [client]);

        // The explicit router link keeps port 1, and the printer that collides with it is only
        // reported.
        Assert.Equal(("Fritz · Port 1 – LAN 1 (LAN)", "Router"), (core.Ports[0].ConnectedDevice, core.Ports[0].LinkedDeviceType));
        Assert.Equal(("Srv · LAN2", "Core / Port 2"), (core.Ports[1].ConnectedDevice, server.NetworkInterfaces[0].SwitchPort));
        Assert.Equal(("PC-1 · Ethernet", "Core / Port 3"), (core.Ports[2].ConnectedDevice, clientAdapter.SwitchPortText));
        Assert.Equal("", core.Ports[3].ConnectedDevice);
        Assert.Equal(
        [
            "Büro: AP verweist auf einen nicht mehr vorhandenen Switch.",
            "Büro: Core, Port 1 ist mehrfach zugeordnet (Fritz · Port 1 – LAN 1 (LAN) / Laser).",
            "Büro: Tinte verweist auf Core, Port 9; dieser Port existiert nicht."
        ], conflicts);

        // Called without a client list, Synchronize keeps the client-derived port text. An empty
        // list clears it.
        SwitchPortLinkSynchronizer.Synchronize(infrastructure);
        Assert.Equal("PC-1 · Ethernet", core.Ports[2].ConnectedDevice);
        SwitchPortLinkSynchronizer.Synchronize(infrastructure, []);
        Assert.Equal("", core.Ports[2].ConnectedDevice);
    }
}
