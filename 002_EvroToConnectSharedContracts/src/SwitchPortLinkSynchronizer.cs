/*
 * Rebuilds the link fields on every switch port from the other records of each site, and returns
 * German conflict messages for references it cannot place. For each site it first clears the
 * existing port links, then projects the topology port links, then walks the device collections in
 * a fixed order and calls Assign for each switch reference. Assign only fills a port that is still
 * free. The first claimant in that order keeps the port, and each later, different claimant adds a
 * conflict instead of overwriting it. Interface and adapter text fields are refreshed along the
 * way.
 */
using EvroTo.Connect.Shared.Contracts;
namespace EvroTo.Connect.Shared.Contracts;

public static class SwitchPortLinkSynchronizer
{
    /// <summary>
    /// Project the authoritative port-to-port topology into the physical link fields that remain
    /// in the normalized network model, so existing network views can continue to read the same data.
    /// </summary>
    public static IReadOnlyList<string> Synchronize(CustomerInfrastructureItem infrastructure) => Synchronize(infrastructure, null);

    /// <summary>
    /// Passing any client sequence, even an empty one, turns on client replacement: existing Client
    /// links are cleared and rebuilt from the list. Passing null leaves Client links on ports
    /// untouched. The list is materialized once because it is filtered again for every site.
    /// </summary>
    public static IReadOnlyList<string> Synchronize(CustomerInfrastructureItem infrastructure, IEnumerable<RegisteredClientItem>? clients)
    {
        var conflicts = new List<string>();
        // A null infrastructure or site list returns an empty conflict list instead of throwing.
        if (infrastructure?.Sites is null) return conflicts;
        var connectedClients = clients?.ToList();
        var replaceClients = connectedClients is not null;
        foreach (var site in infrastructure.Sites)
        {
            NetworkTopologySynchronizer.NormalizeSite(site, true);
            // Every later lookup goes through this list, so it must be non-null before the first
            // Assign call.
            site.Switches ??= new List<SwitchItem>();
            foreach (var sw in site.Switches)
            {
                sw.Ports ??= new List<SwitchPortItem>();
                foreach (var port in sw.Ports.Where(p => p.LinkedDeviceId.HasValue))
                {
                    // Without a client list, links owned by clients survive the reset, because
                    // nothing later in this run would restore them.
                    if (!replaceClients && port.LinkedDeviceType.Equals("Client", StringComparison.OrdinalIgnoreCase)) continue;
                    // Clearing the links first means any port still linked during Assign was
                    // claimed earlier in this same run.
                    port.ConnectedDevice = "";
                    port.LinkedDeviceId = null;
                    port.LinkedSubItemId = null;
                    port.LinkedDeviceType = "";
                }
            }
            // Topology links are projected before any device field. On a shared port the topology
            // entry therefore wins, and a device field that disagrees is reported as a conflict.
            foreach (var link in site.PortLinks ?? new List<NetworkPortLinkItem>())
            { ProjectTopologyEndpoint(site, link, true, conflicts); ProjectTopologyEndpoint(site, link, false, conflicts); }
            foreach (var d in site.Routers ?? new()) Assign(site, d.SwitchId, d.SwitchPortNumber, d.Id, null, "Router", d.DisplayName, conflicts);
            foreach (var d in site.Firewalls ?? new()) Assign(site, d.SwitchId, d.SwitchPortNumber, d.Id, null, "Firewall", d.DisplayName, conflicts);
            foreach (var childSwitch in site.Switches)
            {
                // Marks the parent's port as leading to this child switch; Assign reports a parent
                // switch that no longer exists.
                Assign(site, childSwitch.UpstreamSwitchId, childSwitch.UpstreamSwitchPortNumber, childSwitch.Id, null, "Switch", childSwitch.DisplayName, conflicts);
                // Covers the reverse direction, labelling the child's own uplink port with the
                // parent. A missing parent adds nothing here, since the previous call already
                // reported it.
                if (childSwitch.UpstreamSwitchId is { } upstreamSwitchId && childSwitch.LocalUplinkPortNumber is { } localPortNumber)
                {
                    var parentSwitch = site.Switches.FirstOrDefault(x => x.Id == upstreamSwitchId);
                    if (parentSwitch is not null)
                        Assign(site, childSwitch.Id, localPortNumber, parentSwitch.Id, null, "Switch-Uplink", parentSwitch.DisplayName, conflicts);
                }
            }
            foreach (var d in site.AccessPoints ?? new()) Assign(site, d.SwitchId, d.SwitchPortNumber, d.Id, null, "Access Point", d.DisplayName, conflicts);
            foreach (var d in site.Printers ?? new()) Assign(site, d.SwitchId, d.SwitchPortNumber, d.Id, null, "Drucker", d.DisplayName, conflicts);
            foreach (var d in site.VideoRecorders ?? new()) Assign(site, d.SwitchId, d.SwitchPortNumber, d.Id, null, "NVR", d.DisplayName, conflicts);
            foreach (var d in site.Cameras ?? new())
            {
                // Cameras fed by recorder PoE occupy no switch port, so their switch fields are
                // ignored.
                if (!d.IsConnectedToRecorderPoe) Assign(site, d.SwitchId, d.SwitchPortNumber, d.Id, null, "Kamera", d.DisplayName, conflicts);
            }
            foreach (var d in site.OtherNetworkDevices ?? new()) Assign(site, d.SwitchId, d.SwitchPortNumber, d.Id, null, "Sonstiges", d.DisplayName, conflicts);
            foreach (var d in site.TiDevices ?? new())
            {
                foreach (var nic in d.NetworkInterfaces ?? new())
                {
                    UpdateLegacySwitchPortText(site, nic);
                    // The interface id is passed as sub-item, so two interfaces of one device can
                    // sit on different ports without clashing.
                    Assign(site, nic.SwitchId, nic.SwitchPortNumber, d.Id, nic.Id, "TI", BuildInterfaceLabel(d.DisplayName, nic.Name), conflicts);
                }
            }
            foreach (var d in site.PhoneSystems ?? new()) Assign(site, d.SwitchId, d.SwitchPortNumber, d.Id, null, "Telefonanlage", d.DisplayName, conflicts);
            foreach (var d in site.Phones ?? new()) Assign(site, d.SwitchId, d.SwitchPortNumber, d.Id, null, "Telefon", d.DisplayName, conflicts);
            foreach (var d in site.Servers ?? new())
            {
                foreach (var nic in d.NetworkInterfaces ?? new())
                {
                    UpdateLegacySwitchPortText(site, nic);
                    Assign(site, nic.SwitchId, nic.SwitchPortNumber, d.Id, nic.Id, "Server", BuildInterfaceLabel(d.DisplayName, nic.Name), conflicts);
                }
            }
            foreach (var d in site.NasDevices ?? new())
            {
                foreach (var nic in d.NetworkInterfaces ?? new())
                {
                    UpdateLegacySwitchPortText(site, nic);
                    Assign(site, nic.SwitchId, nic.SwitchPortNumber, d.Id, nic.Id, "NAS", BuildInterfaceLabel(d.DisplayName, nic.Name), conflicts);
                }
            }
            if (connectedClients is not null)
            {
                foreach (var client in connectedClients.Where(c => c.SiteId == site.Id))
                {
                    // A ClientId that is not a Guid is skipped without a conflict, because the
                    // port link needs a Guid device id.
                    if (!Guid.TryParse(client.ClientId, out var clientId)) continue;
                    client.NetworkAdapters ??= new();
                    foreach (var adapter in client.NetworkAdapters)
                    {
                        UpdateClientSwitchPortText(site, adapter);
                        Assign(site, adapter.SwitchId, adapter.SwitchPortNumber, clientId, adapter.Id, "Client", BuildInterfaceLabel(client.DisplayName, adapter.Name), conflicts);
                    }
                }
            }
        }
        return conflicts;
    }

    /// <summary>
    /// Only the switch end of a link can be written to a switch port, so an endpoint of any other
    /// type is skipped. Calling this for both ends lets a switch-to-switch link fill both ports.
    /// The stored port id is resolved to the port number that Assign expects. For example, with end
    /// A on switch S1 at port id P and end B on router R at port id Q, S1's port P is labelled
    /// "R-name · Q-name" with device R and sub-item Q.
    /// </summary>
    private static void ProjectTopologyEndpoint(CustomerSiteItem site, NetworkPortLinkItem link, bool firstEndpoint, List<string> conflicts)
    {
        if (!(firstEndpoint ? link.DeviceTypeA : link.DeviceTypeB).Equals("Switch", StringComparison.OrdinalIgnoreCase)) return;
        var localDeviceId = firstEndpoint ? link.DeviceIdA : link.DeviceIdB;
        var localPortId = firstEndpoint ? link.PortIdA : link.PortIdB;
        var otherType = firstEndpoint ? link.DeviceTypeB : link.DeviceTypeA;
        var otherId = firstEndpoint ? link.DeviceIdB : link.DeviceIdA;
        var otherPortId = firstEndpoint ? link.PortIdB : link.PortIdA;
        var localSwitch = site.Switches.FirstOrDefault(x => x.Id == localDeviceId);
        var localPort = localSwitch?.Ports?.FirstOrDefault(x => x.Id == localPortId);
        if (localSwitch is null || localPort is null)
        {
            conflicts.Add(site.DisplayName + ": Eine Topologie-Verbindung verweist auf einen nicht mehr vorhandenen Switch-Port.");
            return;
        }
        var otherName = NetworkTopologySynchronizer.GetDeviceDisplayName(site, otherType, otherId);
        var otherPortName = NetworkTopologySynchronizer.GetPortDisplayName(site, otherType, otherId, otherPortId);
        Assign(site, localSwitch.Id, localPort.PortNumber, otherId, otherPortId, otherType, otherName + " · " + otherPortName, conflicts);
    }

    /// <summary>
    /// For example, ("Server1", "LAN2") gives "Server1 · LAN2", and a blank interface name gives
    /// just "Server1".
    /// </summary>
    private static string BuildInterfaceLabel(string deviceName, string interfaceName) => string.IsNullOrWhiteSpace(interfaceName) ? deviceName : deviceName + " · " + interfaceName;

    /// <summary>
    /// If both the switch id and the port number are set and the switch exists, the text becomes
    /// e.g. "Core / Port 12" and the connection type is set to Switch. If either is missing, the
    /// text is cleared. A switch id that matches no switch leaves both fields as they were.
    /// </summary>
    private static void UpdateLegacySwitchPortText(CustomerSiteItem site, DeviceNetworkInterfaceItem nic)
    {
        if (nic.SwitchId is null || nic.SwitchPortNumber is null)
        {
            nic.SwitchPort = "";
            return;
        }
        var sw = site.Switches.FirstOrDefault(x => x.Id == nic.SwitchId.Value);
        if (sw is not null)
        {
            nic.SwitchPort = $"{sw.Name} / Port {nic.SwitchPortNumber.Value}";
            nic.ConnectionType = "Switch";
        }
    }

    /// <summary>
    /// Unlike the interface variant, an unknown switch clears the text, and no connection type is
    /// written.
    /// </summary>
    private static void UpdateClientSwitchPortText(CustomerSiteItem site, ClientNetworkAdapterItem adapter)
    {
        if (adapter.SwitchId is null || adapter.SwitchPortNumber is null)
        {
            adapter.SwitchPortText = "";
            return;
        }
        var sw = site.Switches.FirstOrDefault(x => x.Id == adapter.SwitchId.Value);
        adapter.SwitchPortText = sw is null ? "" : $"{sw.Name} / Port {adapter.SwitchPortNumber.Value}";
    }

    /// <summary>
    /// Claims one switch port for one device or sub-item. A null switch or port number means the
    /// device is not patched, and it is skipped silently. An unknown switch, or a port number the
    /// switch lacks, adds a conflict. A port already linked to the same device and sub-item is left
    /// as it is, so a repeated claim is harmless. If the port is linked to anything else, the
    /// existing link stays and a conflict naming both is added.
    /// </summary>
    private static void Assign(CustomerSiteItem site, Guid? switchId, int? portNumber, Guid deviceId, Guid? subItemId, string deviceType, string displayName, List<string> conflicts)
    {
        if (switchId is null || portNumber is null) return;
        var sw = site.Switches.FirstOrDefault(x => x.Id == switchId.Value);
        if (sw is null)
        {
            conflicts.Add(site.DisplayName + ": " + displayName + " verweist auf einen nicht mehr vorhandenen Switch.");
            return;
        }
        var port = sw.Ports?.FirstOrDefault(x => x.PortNumber == portNumber.Value);
        if (port is null)
        {
            conflicts.Add($"{site.DisplayName}: {displayName} verweist auf {sw.DisplayName}, Port {portNumber.Value}; dieser Port existiert nicht.");
            return;
        }
        if (port.LinkedDeviceId.HasValue && !(port.LinkedDeviceId == deviceId && port.LinkedSubItemId == subItemId))
            conflicts.Add($"{site.DisplayName}: {sw.DisplayName}, Port {port.PortNumber} ist mehrfach zugeordnet ({port.ConnectedDevice} / {displayName}).");
        else if (!port.LinkedDeviceId.HasValue)
        {
            port.ConnectedDevice = displayName;
            port.LinkedDeviceId = deviceId;
            port.LinkedSubItemId = subItemId;
            port.LinkedDeviceType = deviceType;
        }
    }
}
