/*
 * Keeps a customer site's network model consistent and manages port-to-port links between routers,
 * firewalls and switches. NormalizeSite is the central repair pass: it fills null lists, creates
 * missing ports, enforces a single main switch and a single main NAS, moves legacy parent fields
 * into links, drops broken or conflicting links, and rebuilds the port projections. Connect and
 * TryResizePorts run that pass before they do their own checks. The disconnect methods work on the
 * raw link list and only refresh projections. Each link has two symmetric endpoints (type, device
 * id, port id), and after cleanup every endpoint belongs to at most one link.
 */
namespace EvroTo.Connect.Shared.Contracts
{
    /// <summary>
    /// Synchronisiert Port-Anzahlen, projizierte Port-Namen und Zielinformationen.
    /// Migration: alte Links werden in die neue zweiseitige Verbindung überführt.
    /// </summary>
    public static class NetworkTopologySynchronizer
    {
        /// <summary>
        /// These names are the canonical device type strings stored in links. Lookups compare
        /// against them case-insensitively, so "router" and "Router" address the same device kind.
        /// </summary>
        public const string RouterDeviceType = "Router";
        public const string FirewallDeviceType = "Firewall";
        public const string SwitchDeviceType = "Switch";

        /// <summary>
        /// Returns true if any site was modified. Every site is processed even after one reports a
        /// change, because the results are combined with |= and not with a short-circuit operator.
        /// </summary>
        public static bool Normalize(CustomerInfrastructureItem infrastructure, bool migrateLegacy = true)
        {
            // A null infrastructure or a null site list counts as unchanged and not as an error.
            if (infrastructure?.Sites is null)
                return false;

            bool changed = false;
            foreach (var site in infrastructure.Sites)
                changed |= NormalizeSite(site, migrateLegacy);
            return changed;
        }

        /// <summary>
        /// The order of steps matters: devices and ports are repaired first, legacy links are then
        /// migrated against those ports, then every link is validated, and projections are rebuilt
        /// last so they reflect only the surviving links. The site itself must not be null.
        /// </summary>
        public static bool NormalizeSite(CustomerSiteItem site, bool migrateLegacy = true)
        {
            bool changed = false;
            site.Routers ??= [];
            site.Firewalls ??= [];
            site.Switches ??= [];
            site.NasDevices ??= [];
            site.PortLinks ??= [];

            foreach (var router in site.Routers)
            {
                router.Ports ??= [];
                // An unset or negative count becomes at least 4, but never less than the ports
                // already present. Seven stored ports with PortCount 0 give PortCount 7.
                if (router.PortCount <= 0)
                {
                    router.PortCount = Math.Max(4, router.Ports.Count);
                    changed = true;
                }

                // EnsureRouterPorts only adds missing port numbers and never removes surplus
                // ports.
                changed |= EnsureRouterPorts(router);
            }

            foreach (var firewall in site.Firewalls)
            {
                firewall.Ports ??= [];
                if (firewall.PortCount <= 0)
                {
                    firewall.PortCount = Math.Max(4, firewall.Ports.Count);
                    changed = true;
                }

                changed |= EnsureFirewallPorts(firewall);
            }

            // Only the first switch flagged as main keeps the flag and is forced to monitoring
            // with priority "Kritisch". Every later main switch is demoted. Switch ports are only
            // null-guarded here and are not generated.
            bool hasMainCore = false;
            foreach (var switchItem in site.Switches)
            {
                switchItem.Ports ??= [];
                if (!switchItem.IsMainSwitch)
                    continue;

                if (!hasMainCore)
                {
                    hasMainCore = true;
                    if (!switchItem.MonitoringEnabled)
                    {
                        switchItem.MonitoringEnabled = true;
                        changed = true;
                    }

                    if (!string.Equals(switchItem.MonitoringPriority, "Kritisch", StringComparison.OrdinalIgnoreCase))
                    {
                        switchItem.MonitoringPriority = "Kritisch";
                        changed = true;
                    }
                }
                else
                {
                    switchItem.IsMainSwitch = false;
                    changed = true;
                }
            }

            // If no switch was flagged as main, the first one in list order is promoted and given
            // the same monitoring settings.
            if (site.Switches.Count > 0 && !hasMainCore)
            {
                var first = site.Switches[0];
                first.IsMainSwitch = true;
                first.MonitoringEnabled = true;
                first.MonitoringPriority = "Kritisch";
                hasMainCore = true;
                changed = true;
            }

            // The same single-main rule is applied to NAS devices. NAS ports are not touched.
            bool hasMainNas = false;
            foreach (var nas in site.NasDevices)
            {
                if (!nas.IsMainNas)
                    continue;

                if (!hasMainNas)
                {
                    hasMainNas = true;

                    if (!nas.MonitoringEnabled)
                    {
                        nas.MonitoringEnabled = true;
                        changed = true;
                    }

                    if (!string.Equals(nas.MonitoringPriority, "Kritisch", StringComparison.OrdinalIgnoreCase))
                    {
                        nas.MonitoringPriority = "Kritisch";
                        changed = true;
                    }
                }
                else
                {
                    nas.IsMainNas = false;
                    changed = true;
                }
            }

            if (site.NasDevices.Count > 0 && !hasMainNas)
            {
                var first = site.NasDevices[0];
                first.IsMainNas = true;
                first.MonitoringEnabled = true;
                first.MonitoringPriority = "Kritisch";
                changed = true;
            }

            if (migrateLegacy)
                changed |= MigrateLegacyLinks(site);

            // This step runs whether or not migration was requested, so existing links are always
            // checked against the current ports.
            changed |= RemoveInvalidOrDuplicateLinks(site);
            // Rebuilding projections is not counted as a change, because it only derives display
            // data from the links.
            RefreshConnectionProjections(site);
            return changed;
        }

        public static bool TryResizePorts(
            CustomerSiteItem site,
            string deviceType,
            Guid deviceId,
            int wantedCount,
            out string error)
        {
            error = "";
            // The requested count is forced into 1..192, so 0 becomes 1 and 500 becomes 192,
            // before any check.
            wantedCount = Math.Clamp(wantedCount, 1, 192);
            // This runs first so that the device lists and ports exist. It can modify the site
            // even when the resize is rejected later.
            NormalizeSite(site);

            if (deviceType.Equals(RouterDeviceType, StringComparison.OrdinalIgnoreCase))
            {
                var router = site.Routers.FirstOrDefault(x => x.Id == deviceId);
                if (router is null)
                {
                    error = "Router nicht gefunden.";
                    return false;
                }

                // The resize is refused as a whole if any port above the new count still has a
                // link. A router with 8 ports, a target of 4 and a linked port 6 stays unchanged.
                if (!CanRemoveNetworkPorts(site, deviceType, deviceId, router.Ports, wantedCount, out error))
                    return false;

                ResizeNetworkPorts(router.Ports, wantedCount, CreateRouterPort);
                router.PortCount = wantedCount;
            }
            else if (deviceType.Equals(FirewallDeviceType, StringComparison.OrdinalIgnoreCase))
            {
                var firewall = site.Firewalls.FirstOrDefault(x => x.Id == deviceId);
                if (firewall is null)
                {
                    error = "Firewall nicht gefunden.";
                    return false;
                }

                if (!CanRemoveNetworkPorts(site, deviceType, deviceId, firewall.Ports, wantedCount, out error))
                    return false;

                ResizeNetworkPorts(firewall.Ports, wantedCount, CreateFirewallPort);
                firewall.PortCount = wantedCount;
            }
            else
            {
                // Switches and all other types are rejected. Only router and firewall port counts
                // can be changed here.
                error = "Portanzahl kann für diesen Gerätetyp hier nicht geändert werden.";
                return false;
            }

            RefreshConnectionProjections(site);
            return true;
        }

        public static bool Connect(
            CustomerSiteItem site,
            string deviceTypeA,
            Guid deviceIdA,
            Guid portIdA,
            string deviceTypeB,
            Guid deviceIdB,
            Guid portIdB,
            out string error)
        {
            error = "";
            NormalizeSite(site, true);

            // Self-connection is detected only when both the id and the type (case-insensitively)
            // match. Two different ports of one device are therefore also refused.
            if (deviceIdA == deviceIdB && deviceTypeA.Equals(deviceTypeB, StringComparison.OrdinalIgnoreCase))
            {
                error = "Ein Gerät kann nicht mit sich selbst verbunden werden.";
                return false;
            }

            if (!PortExists(site, deviceTypeA, deviceIdA, portIdA) || !PortExists(site, deviceTypeB, deviceIdB, portIdB))
            {
                error = "Mindestens einer der ausgewählten Ports existiert nicht mehr.";
                return false;
            }

            var existingA = GetLink(site, deviceTypeA, deviceIdA, portIdA);
            var existingB = GetLink(site, deviceTypeB, deviceIdB, portIdB);
            // Each port may take part in only one link. A new link is only added when both
            // endpoints are free.
            if (existingA is not null || existingB is not null)
            {
                // When both endpoints resolve to the same link object, these two ports are already
                // linked to each other. The call succeeds without adding a duplicate.
                if (existingA is not null && ReferenceEquals(existingA, existingB))
                    return true;

                error = existingA is not null
                    ? "Der ausgewählte Ausgangsport ist bereits verbunden. Bitte die bestehende Verbindung zuerst lösen."
                    : "Der ausgewählte Zielport ist bereits verbunden. Bitte die bestehende Verbindung zuerst lösen.";
                return false;
            }

            // Types are stored in canonical spelling so that later keys and display lookups match.
            // ConfirmedAt uses local time.
            site.PortLinks.Add(new NetworkPortLinkItem
            {
                DeviceTypeA = NormalizeDeviceType(deviceTypeA),
                DeviceIdA = deviceIdA,
                PortIdA = portIdA,
                DeviceTypeB = NormalizeDeviceType(deviceTypeB),
                DeviceIdB = deviceIdB,
                PortIdB = portIdB,
                ConfirmedAt = DateTime.Now
            });

            RefreshConnectionProjections(site);
            return true;
        }

        /// <summary>
        /// Removes every link that uses this endpoint on either side. The site is not normalized
        /// first. Returns whether anything was removed.
        /// </summary>
        public static bool DisconnectEndpoint(CustomerSiteItem site, string deviceType, Guid deviceId, Guid portId)
        {
            site.PortLinks ??= [];
            int removed = site.PortLinks.RemoveAll(link =>
                EndpointMatches(link, true, deviceType, deviceId, portId) ||
                EndpointMatches(link, false, deviceType, deviceId, portId));

            if (removed > 0)
                RefreshConnectionProjections(site);

            return removed > 0;
        }

        /// <summary>
        /// Removes all links that touch any port of the device. The type is compared
        /// case-insensitively. Returns the number of links removed.
        /// </summary>
        public static int RemoveDeviceLinks(CustomerSiteItem site, string deviceType, Guid deviceId)
        {
            site.PortLinks ??= [];
            int removed = site.PortLinks.RemoveAll(link =>
                (link.DeviceIdA == deviceId && link.DeviceTypeA.Equals(deviceType, StringComparison.OrdinalIgnoreCase)) ||
                (link.DeviceIdB == deviceId && link.DeviceTypeB.Equals(deviceType, StringComparison.OrdinalIgnoreCase)));

            if (removed > 0)
                RefreshConnectionProjections(site);

            return removed;
        }

        /// <summary>
        /// Returns the first link that has this endpoint on side A or side B, or null when there
        /// are no links. After cleanup there is at most one such link.
        /// </summary>
        public static NetworkPortLinkItem? GetLink(CustomerSiteItem site, string deviceType, Guid deviceId, Guid portId)
            => site.PortLinks?.FirstOrDefault(link =>
                EndpointMatches(link, true, deviceType, deviceId, portId) ||
                EndpointMatches(link, false, deviceType, deviceId, portId));

        public static bool TryGetOtherEndpoint(
            NetworkPortLinkItem link,
            string deviceType,
            Guid deviceId,
            Guid portId,
            out string otherDeviceType,
            out Guid otherDeviceId,
            out Guid otherPortId)
        {
            // Side A is tested first. For a matching link the opposite side's type, device and
            // port are returned.
            if (EndpointMatches(link, true, deviceType, deviceId, portId))
            {
                otherDeviceType = link.DeviceTypeB;
                otherDeviceId = link.DeviceIdB;
                otherPortId = link.PortIdB;
                return true;
            }

            if (EndpointMatches(link, false, deviceType, deviceId, portId))
            {
                otherDeviceType = link.DeviceTypeA;
                otherDeviceId = link.DeviceIdA;
                otherPortId = link.PortIdA;
                return true;
            }

            // When neither side matches, the outputs are empty values and the result is false.
            otherDeviceType = "";
            otherDeviceId = Guid.Empty;
            otherPortId = Guid.Empty;
            return false;
        }

        /// <summary>
        /// An unknown device id falls back to the type name. Types other than the three known ones,
        /// such as NAS, return the given string unchanged.
        /// </summary>
        public static string GetDeviceDisplayName(CustomerSiteItem site, string deviceType, Guid deviceId)
        {
            if (deviceType.Equals(RouterDeviceType, StringComparison.OrdinalIgnoreCase))
                return site.Routers.FirstOrDefault(x => x.Id == deviceId)?.DisplayName ?? RouterDeviceType;
            if (deviceType.Equals(FirewallDeviceType, StringComparison.OrdinalIgnoreCase))
                return site.Firewalls.FirstOrDefault(x => x.Id == deviceId)?.DisplayName ?? FirewallDeviceType;
            if (deviceType.Equals(SwitchDeviceType, StringComparison.OrdinalIgnoreCase))
                return site.Switches.FirstOrDefault(x => x.Id == deviceId)?.DisplayName ?? SwitchDeviceType;
            return deviceType;
        }

        /// <summary>
        /// Any failed lookup, whether type, device or port, yields the generic text "Port".
        /// </summary>
        public static string GetPortDisplayName(CustomerSiteItem site, string deviceType, Guid deviceId, Guid portId)
        {
            if (deviceType.Equals(RouterDeviceType, StringComparison.OrdinalIgnoreCase))
                return site.Routers.FirstOrDefault(x => x.Id == deviceId)?.Ports.FirstOrDefault(x => x.Id == portId)?.DisplayName ?? "Port";
            if (deviceType.Equals(FirewallDeviceType, StringComparison.OrdinalIgnoreCase))
                return site.Firewalls.FirstOrDefault(x => x.Id == deviceId)?.Ports.FirstOrDefault(x => x.Id == portId)?.DisplayName ?? "Port";
            if (deviceType.Equals(SwitchDeviceType, StringComparison.OrdinalIgnoreCase))
                return site.Switches.FirstOrDefault(x => x.Id == deviceId)?.Ports.FirstOrDefault(x => x.Id == portId)?.DisplayName ?? "Port";
            return "Port";
        }

        /// <summary>
        /// Only router and firewall ports carry projected link fields. Switch ports are never
        /// written here. Each port is cleared before it is re-applied, so a removed link leaves no
        /// stale target behind.
        /// </summary>
        public static void RefreshConnectionProjections(CustomerSiteItem site)
        {
            foreach (var router in site.Routers ?? [])
            {
                foreach (var port in router.Ports ?? [])
                {
                    ClearProjection(port);
                    ApplyProjection(site, RouterDeviceType, router.Id, port);
                }
            }

            foreach (var firewall in site.Firewalls ?? [])
            {
                foreach (var port in firewall.Ports ?? [])
                {
                    ClearProjection(port);
                    ApplyProjection(site, FirewallDeviceType, firewall.Id, port);
                }
            }
        }

        /// <summary>
        /// Copies the far endpoint into the port. ConnectedDevice becomes the far device's display
        /// name and the far port's display name, joined by " · ".
        /// </summary>
        private static void ApplyProjection(CustomerSiteItem site, string deviceType, Guid deviceId, NetworkPortItem port)
        {
            var link = GetLink(site, deviceType, deviceId, port.Id);
            if (link is null || !TryGetOtherEndpoint(link, deviceType, deviceId, port.Id, out var otherType, out var otherDeviceId, out var otherPortId))
                return;

            port.LinkedDeviceId = otherDeviceId;
            port.LinkedPortId = otherPortId;
            port.LinkedDeviceType = otherType;
            port.ConnectedDevice = $"{GetDeviceDisplayName(site, otherType, otherDeviceId)} · {GetPortDisplayName(site, otherType, otherDeviceId, otherPortId)}";
        }

        private static void ClearProjection(NetworkPortItem port)
        {
            port.ConnectedDevice = "";
            port.LinkedDeviceId = null;
            port.LinkedPortId = null;
            port.LinkedDeviceType = "";
        }

        private static bool EnsureRouterPorts(RouterItem router)
        {
            bool changed = false;
            // The count is clamped to 1..192 so that a corrupt value cannot create zero ports or
            // an unbounded number of ports.
            int wanted = Math.Clamp(router.PortCount, 1, 192);
            // For an empty list, ports 1..wanted are created in order and the method always
            // reports a change.
            if (router.Ports.Count == 0)
            {
                for (int i = 1; i <= wanted; i++)
                    router.Ports.Add(CreateRouterPort(i));
                return true;
            }

            // Otherwise only the missing numbers are appended. Ports numbered 1, 2 and 4 with a
            // count of 4 gain port 3 at the end of the list, so the list is not sorted by number.
            for (int i = 1; i <= wanted; i++)
            {
                if (router.Ports.All(x => x.PortNumber != i))
                {
                    router.Ports.Add(CreateRouterPort(i));
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// This follows the same rules as EnsureRouterPorts, but uses the firewall port layout.
        /// </summary>
        private static bool EnsureFirewallPorts(FirewallItem firewall)
        {
            bool changed = false;
            int wanted = Math.Clamp(firewall.PortCount, 1, 192);
            if (firewall.Ports.Count == 0)
            {
                for (int i = 1; i <= wanted; i++)
                    firewall.Ports.Add(CreateFirewallPort(i));
                return true;
            }

            for (int i = 1; i <= wanted; i++)
            {
                if (firewall.Ports.All(x => x.PortNumber != i))
                {
                    firewall.Ports.Add(CreateFirewallPort(i));
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Router ports are all LAN ports, named by number, for example "LAN 3".
        /// </summary>
        private static NetworkPortItem CreateRouterPort(int n)
            => new() { PortNumber = n, Name = $"LAN {n}", Role = "LAN", Speed = "Auto" };

        /// <summary>
        /// Port 1 is the WAN port and port 2 is LAN. Higher ports are optional ports counted from
        /// 1, so port 3 is "OPT1" and port 5 is "OPT3".
        /// </summary>
        private static NetworkPortItem CreateFirewallPort(int n)
            => n switch
            {
                1 => new() { PortNumber = 1, Name = "WAN1", Role = "WAN", Speed = "Auto" },
                2 => new() { PortNumber = 2, Name = "LAN", Role = "LAN", Speed = "Auto" },
                _ => new() { PortNumber = n, Name = $"OPT{n - 2}", Role = "OPT", Speed = "Auto" }
            };

        /// <summary>
        /// Ports numbered above the target are removed first, then gaps up to the target are
        /// filled. Ports 1-8 with target 10 gain ports 9 and 10. With target 3, ports 4-8 are
        /// removed.
        /// </summary>
        private static void ResizeNetworkPorts(List<NetworkPortItem> ports, int wantedCount, Func<int, NetworkPortItem> factory)
        {
            ports.RemoveAll(x => x.PortNumber > wantedCount);
            for (int i = 1; i <= wantedCount; i++)
            {
                if (ports.All(x => x.PortNumber != i))
                    ports.Add(factory(i));
            }
        }

        /// <summary>
        /// Checks only the ports that a resize would remove. The error names the first linked port
        /// found in list order.
        /// </summary>
        private static bool CanRemoveNetworkPorts(
            CustomerSiteItem site,
            string deviceType,
            Guid deviceId,
            IEnumerable<NetworkPortItem> ports,
            int wantedCount,
            out string error)
        {
            foreach (var port in ports.Where(x => x.PortNumber > wantedCount))
            {
                if (GetLink(site, deviceType, deviceId, port.Id) is not null)
                {
                    error = $"{port.DisplayName} ist noch verbunden. Verbindung zuerst lösen.";
                    return false;
                }
            }

            error = "";
            return true;
        }

        /// <summary>
        /// Migriert die alten Felder SwitchId/SwitchPortNumber/UpstreamSwitchId.
        /// Der alte LAN-Port bzw. Uplink-Port wird genau auf den angegebenen Port gelegt.
        /// </summary>
        private static bool MigrateLegacyLinks(CustomerSiteItem site)
        {
            // Legacy fields are cleared whenever they were set, even if the switch or port they
            // point to no longer exists. In that case the old information is dropped without
            // creating a link, and the change is still reported.
            bool changed = false;

            foreach (var router in site.Routers)
            {
                if (router.SwitchId is null || router.SwitchPortNumber is null)
                    continue;

                var parent = site.Switches.FirstOrDefault(x => x.Id == router.SwitchId.Value);
                var parentPort = parent?.Ports.FirstOrDefault(x => x.PortNumber == router.SwitchPortNumber.Value);
                // A router's legacy connection is placed on its lowest-numbered port.
                var routerPort = router.Ports.OrderBy(x => x.PortNumber).FirstOrDefault();
                // A link is only created when the router port is still free. The switch port is
                // not checked here, so a clash there is resolved by the later cleanup, which keeps
                // the earlier link.
                if (parent is not null && parentPort is not null && routerPort is not null && GetLink(site, RouterDeviceType, router.Id, routerPort.Id) is null)
                {
                    site.PortLinks.Add(CreateLink(RouterDeviceType, router.Id, routerPort.Id, SwitchDeviceType, parent.Id, parentPort.Id));
                    changed = true;
                }

                router.SwitchId = null;
                router.SwitchPortNumber = null;
                changed = true;
            }

            foreach (var firewall in site.Firewalls)
            {
                if (firewall.SwitchId is null || firewall.SwitchPortNumber is null)
                    continue;

                var parent = site.Switches.FirstOrDefault(x => x.Id == firewall.SwitchId.Value);
                var parentPort = parent?.Ports.FirstOrDefault(x => x.PortNumber == firewall.SwitchPortNumber.Value);
                // The first port with the LAN role is preferred, which is port 2 in the default
                // layout. Otherwise the lowest-numbered port is used.
                var fwPort = firewall.Ports.FirstOrDefault(x => x.Role.Equals("LAN", StringComparison.OrdinalIgnoreCase))
                    ?? firewall.Ports.OrderBy(x => x.PortNumber).FirstOrDefault();
                if (parent is not null && parentPort is not null && fwPort is not null && GetLink(site, FirewallDeviceType, firewall.Id, fwPort.Id) is null)
                {
                    site.PortLinks.Add(CreateLink(FirewallDeviceType, firewall.Id, fwPort.Id, SwitchDeviceType, parent.Id, parentPort.Id));
                    changed = true;
                }

                firewall.SwitchId = null;
                firewall.SwitchPortNumber = null;
                changed = true;
            }

            foreach (var child in site.Switches)
            {
                // A switch uplink is migrated only when the parent switch, the parent port number
                // and the local uplink port number are all set.
                if (child.UpstreamSwitchId is null || child.UpstreamSwitchPortNumber is null || child.LocalUplinkPortNumber is null)
                    continue;

                var parent = site.Switches.FirstOrDefault(x => x.Id == child.UpstreamSwitchId.Value);
                var parentPort = parent?.Ports.FirstOrDefault(x => x.PortNumber == child.UpstreamSwitchPortNumber.Value);
                // The child port is looked up by its exact number. Switch ports are not generated
                // by normalization, so on a switch without ports no link can be created.
                var childPort = child.Ports.FirstOrDefault(x => x.PortNumber == child.LocalUplinkPortNumber.Value);
                if (parent is not null && parentPort is not null && childPort is not null && GetLink(site, SwitchDeviceType, child.Id, childPort.Id) is null)
                {
                    site.PortLinks.Add(CreateLink(SwitchDeviceType, child.Id, childPort.Id, SwitchDeviceType, parent.Id, parentPort.Id));
                    changed = true;
                }

                child.UpstreamSwitchId = null;
                child.UpstreamSwitchPortNumber = null;
                child.LocalUplinkPortNumber = null;
                changed = true;
            }

            return changed;
        }

        /// <summary>
        /// Builds a link without normalizing the types. Callers pass the constants, which are
        /// already canonical.
        /// </summary>
        private static NetworkPortLinkItem CreateLink(string typeA, Guid idA, Guid portA, string typeB, Guid idB, Guid portB)
            => new()
            {
                DeviceTypeA = typeA,
                DeviceIdA = idA,
                PortIdA = portA,
                DeviceTypeB = typeB,
                DeviceIdB = idB,
                PortIdB = portB,
                ConfirmedAt = DateTime.Now
            };

        /// <summary>
        /// The first link that claims an endpoint wins. Links to ports that no longer exist, links
        /// whose two ends are the same port, and later links that reuse an endpoint are dropped.
        /// For example, if L1 joins router port p1 to switch port p5 and L2 joins firewall port p2
        /// to switch port p5, L2 is removed.
        /// </summary>
        private static bool RemoveInvalidOrDuplicateLinks(CustomerSiteItem site)
        {
            bool changed = false;
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var cleaned = new List<NetworkPortLinkItem>();

            foreach (var link in site.PortLinks)
            {
                // Links to device types other than the three known ones fail this check and are
                // discarded.
                if (!PortExists(site, link.DeviceTypeA, link.DeviceIdA, link.PortIdA) || !PortExists(site, link.DeviceTypeB, link.DeviceIdB, link.PortIdB))
                {
                    changed = true;
                    continue;
                }

                string a = EndpointKey(link.DeviceTypeA, link.DeviceIdA, link.PortIdA);
                string b = EndpointKey(link.DeviceTypeB, link.DeviceIdB, link.PortIdB);
                // The keys use canonical type names and a case-insensitive set, so endpoints that
                // differ only in type spelling count as the same.
                if (a == b || used.Contains(a) || used.Contains(b))
                {
                    changed = true;
                    continue;
                }

                used.Add(a);
                used.Add(b);
                cleaned.Add(link);
            }

            // The list is only replaced when something was dropped. Otherwise the existing list
            // instance is kept.
            if (changed)
                site.PortLinks = cleaned;
            return changed;
        }

        /// <summary>
        /// Matches on both the device id and the port id within that device. Unknown types never
        /// exist.
        /// </summary>
        private static bool PortExists(CustomerSiteItem site, string deviceType, Guid deviceId, Guid portId)
        {
            if (deviceType.Equals(RouterDeviceType, StringComparison.OrdinalIgnoreCase))
                return site.Routers.Any(x => x.Id == deviceId && x.Ports.Any(p => p.Id == portId));
            if (deviceType.Equals(FirewallDeviceType, StringComparison.OrdinalIgnoreCase))
                return site.Firewalls.Any(x => x.Id == deviceId && x.Ports.Any(p => p.Id == portId));
            if (deviceType.Equals(SwitchDeviceType, StringComparison.OrdinalIgnoreCase))
                return site.Switches.Any(x => x.Id == deviceId && x.Ports.Any(p => p.Id == portId));
            return false;
        }

        /// <summary>
        /// Compares one side of a link: ids must be equal and the type must match
        /// case-insensitively.
        /// </summary>
        private static bool EndpointMatches(NetworkPortLinkItem link, bool first, string deviceType, Guid deviceId, Guid portId)
            => first
                ? link.DeviceIdA == deviceId && link.PortIdA == portId && link.DeviceTypeA.Equals(deviceType, StringComparison.OrdinalIgnoreCase)
                : link.DeviceIdB == deviceId && link.PortIdB == portId && link.DeviceTypeB.Equals(deviceType, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The "N" format writes each Guid as 32 hex digits without hyphens. Together with the
        /// canonical type this gives one key per port.
        /// </summary>
        private static string EndpointKey(string deviceType, Guid deviceId, Guid portId)
            => $"{NormalizeDeviceType(deviceType)}:{deviceId:N}:{portId:N}";

        /// <summary>
        /// Known types map to their constant, so "router" becomes "Router". Any other text is only
        /// trimmed, so " Nas " becomes "Nas".
        /// </summary>
        private static string NormalizeDeviceType(string deviceType)
        {
            if (deviceType.Equals(RouterDeviceType, StringComparison.OrdinalIgnoreCase)) return RouterDeviceType;
            if (deviceType.Equals(FirewallDeviceType, StringComparison.OrdinalIgnoreCase)) return FirewallDeviceType;
            if (deviceType.Equals(SwitchDeviceType, StringComparison.OrdinalIgnoreCase)) return SwitchDeviceType;
            return deviceType.Trim();
        }
    }
}
