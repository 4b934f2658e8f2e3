/*
 * Cleans each site's list of network role assignments and, once per site, seeds it with
 * recommended uplink, gateway, DHCP and DNS entries taken from its routers, firewalls and network
 * settings. Normalize runs NormalizeSite on every site and reports whether anything changed.
 * NormalizeSite ensures the lists exist, fills missing Ids, drops entries whose network or device
 * is gone and keeps one entry per role, network and priority. It then optionally seeds
 * recommendations before passing the site to InternetBackupSynchronizer. GetAssignment and
 * SetAssignment use the same role/network/priority key, and SetAssignment replaces an entry rather
 * than appending one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Überträgt ältere explizite Rollenvorgaben und bestehende Router-/Firewall-Zuordnungen
/// in die getrennte zentrale Netzwerk-Rollenmatrix.
///
/// Topologie (Erreichbarkeit, Einsatzort) enthält bewusst kein Routing-Recht und löst
/// daher keine Gateway-/DHCP-/DNS-Empfehlung aus.
/// </summary>
public static class NetworkRoleSynchronizer
{
    public const string RouterDeviceType = "Router";
    public const string FirewallDeviceType = "Firewall";
    public const string ServerDeviceType = "Server";
    public const string ExternalDeviceType = "External";

    public static bool Normalize(
        CustomerInfrastructureItem? infrastructure,
        bool createRecommendations = true)
    {
        // No infrastructure or no site list counts as unchanged.
        if (infrastructure?.Sites == null) return false;

        var changed = false;
        foreach (var site in infrastructure.Sites)
        {
            changed |= NormalizeSite(site, createRecommendations);
        }

        return changed;
    }

    public static bool NormalizeSite(CustomerSiteItem site, bool createRecommendations = true)
    {
        var changed = false;

        // Missing lists are created so later steps need no null checks. Creating them does not by
        // itself set changed.
        site.Networks ??= new List<CustomerNetworkItem>();
        site.NetworkRoles ??= new List<NetworkRoleAssignmentItem>();
        site.Routers ??= new List<RouterItem>();
        site.Firewalls ??= new List<FirewallItem>();
        site.Servers ??= new List<ServerItem>();

        foreach (var role in site.NetworkRoles)
        {
            if (role.Id == Guid.Empty)
            {
                role.Id = Guid.NewGuid();
                changed = true;
            }
        }

        // Three cases are removed: any InternetBackup entry, an entry whose network Id is not
        // among the site's networks, and an entry whose device Id has no device of its type.
        // Entries without a network or device Id pass those checks.
        var removedInvalid = site.NetworkRoles.RemoveAll(role =>
            role.Role == NetworkRoleItem.InternetBackup ||
            (role.NetworkId.HasValue && site.Networks.All(n => n.Id != role.NetworkId.Value)) ||
            (role.DeviceId.HasValue && !DeviceExists(site, role.DeviceType, role.DeviceId.Value)));
        changed |= removedInvalid > 0;

        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var unique = new List<NetworkRoleAssignmentItem>();
        foreach (var role in site.NetworkRoles)
        {
            // The key ignores case and uses "site" for entries without a network, so the first
            // entry for each role, network and priority is kept. Example: of two DnsServer entries
            // for one network at priority 0 only the first stays, while one at priority 1 also
            // stays.
            var key = $"{role.Role}|{(role.NetworkId?.ToString("N") ?? "site")}|{role.Priority}";
            if (!seen.Add(key))
            {
                changed = true;
                continue;
            }
            unique.Add(role);
        }

        if (unique.Count != site.NetworkRoles.Count)
        {
            site.NetworkRoles = unique;
        }

        // Recommendations run only until the site is marked initialized. A site with no router,
        // firewall or assignment stays unmarked and is seeded again on the next call.
        if (createRecommendations && !site.NetworkRolesInitialized)
        {
            changed |= CreateRecommendedAssignments(site);
            if (site.Routers.Count > 0 || site.Firewalls.Count > 0 || site.NetworkRoles.Count > 0)
            {
                site.NetworkRolesInitialized = true;
                changed = true;
            }
        }

        // Runs after cleanup and seeding, and its change flag is merged into the result.
        changed |= InternetBackupSynchronizer.NormalizeSite(site);

        return changed;
    }

    public static NetworkRoleAssignmentItem? GetAssignment(
        CustomerSiteItem site,
        NetworkRoleItem role,
        Guid? networkId = null,
        int priority = 0)
    {
        site.NetworkRoles ??= new List<NetworkRoleAssignmentItem>();

        // A null networkId matches only entries without a network, not every network, and the
        // priority must match exactly.
        return site.NetworkRoles.FirstOrDefault(x =>
            x.Role == role &&
            x.NetworkId == networkId &&
            x.Priority == priority);
    }

    public static void SetAssignment(
        CustomerSiteItem site,
        NetworkRoleItem role,
        Guid? networkId,
        string deviceType,
        Guid? deviceId,
        string ipAddress = "",
        int priority = 0,
        Guid? subItemId = null,
        string notes = "")
    {
        site.NetworkRoles ??= new List<NetworkRoleAssignmentItem>();

        // Any entry with the same key is removed first, so a call with no device, IP or notes
        // simply clears that slot.
        site.NetworkRoles.RemoveAll(x =>
            x.Role == role &&
            x.NetworkId == networkId &&
            x.Priority == priority);

        var hasDevice = deviceId.HasValue && !string.IsNullOrWhiteSpace(deviceType);
        var hasManualData = !string.IsNullOrWhiteSpace(ipAddress) || !string.IsNullOrWhiteSpace(notes);
        if (!hasDevice && !hasManualData) return;

        site.NetworkRoles.Add(new NetworkRoleAssignmentItem
        {
            Role = role,
            NetworkId = networkId,
            DeviceType = hasDevice ? deviceType.Trim() : ExternalDeviceType,
            DeviceId = deviceId,
            SubItemId = subItemId,
            IpAddress = ipAddress?.Trim() ?? "",
            Priority = priority,
            Notes = notes?.Trim() ?? ""
        });
    }

    public static bool RemoveDeviceAssignments(CustomerSiteItem site, string deviceType, Guid deviceId)
    {
        site.NetworkRoles ??= new List<NetworkRoleAssignmentItem>();

        // The type comparison ignores case. Returns true if at least one entry was removed.
        return site.NetworkRoles.RemoveAll(x =>
            x.DeviceId == deviceId &&
            string.Equals(x.DeviceType, deviceType, StringComparison.OrdinalIgnoreCase)) > 0;
    }

    public static string GetDeviceDisplayName(CustomerSiteItem site, NetworkRoleAssignmentItem? assignment)
    {
        // Falls back to fixed text when there is no assignment or no device, adding the IP when
        // one is set. Returns the type name when the device is no longer found, and the raw type
        // for other kinds.
        if (assignment == null) return "Nicht zugeordnet";
        if (!assignment.DeviceId.HasValue)
        {
            return string.IsNullOrWhiteSpace(assignment.IpAddress)
                ? "Manuell / extern"
                : "Manuell / extern · " + assignment.IpAddress;
        }

        if (string.Equals(assignment.DeviceType, RouterDeviceType, StringComparison.OrdinalIgnoreCase))
        {
            return site.Routers.FirstOrDefault(x => x.Id == assignment.DeviceId.Value)?.DisplayName ?? RouterDeviceType;
        }

        if (string.Equals(assignment.DeviceType, FirewallDeviceType, StringComparison.OrdinalIgnoreCase))
        {
            return site.Firewalls.FirstOrDefault(x => x.Id == assignment.DeviceId.Value)?.DisplayName ?? FirewallDeviceType;
        }

        if (string.Equals(assignment.DeviceType, ServerDeviceType, StringComparison.OrdinalIgnoreCase))
        {
            return site.Servers.FirstOrDefault(x => x.Id == assignment.DeviceId.Value)?.DisplayName ?? ServerDeviceType;
        }

        return assignment.DeviceType;
    }

    /// <summary>
    /// Legt nur beim Erstanlegen fehlende Empfehlungen an. Bewusst keine Ziel-IP-/Adress-Automatik;
    /// IP-Vorschläge sollen erst im Netzwerk-Plan aus der Hostgrenzen des konkreten Netzwerks entstehen.
    /// </summary>
    private static bool CreateRecommendedAssignments(CustomerSiteItem site)
    {
        var changed = false;

        if (GetAssignment(site, NetworkRoleItem.InternetUplink) == null)
        {
            // The uplink goes to the first router and only falls back to the first firewall when
            // the site has no routers.
            var router = site.Routers.FirstOrDefault();
            var firewall = site.Firewalls.FirstOrDefault();
            if (router != null)
            {
                SetAssignment(site, NetworkRoleItem.InternetUplink, null, RouterDeviceType, router.Id);
                changed = true;
            }
            else if (firewall != null)
            {
                SetAssignment(site, NetworkRoleItem.InternetUplink, null, FirewallDeviceType, firewall.Id);
                changed = true;
            }
        }

        foreach (var network in site.Networks)
        {
            if (GetAssignment(site, NetworkRoleItem.DefaultGateway, network.Id) == null)
            {
                // For gateways the order is reversed: a firewall on the network wins over a router
                // on it, and the network's gateway IP is copied in.
                var firewall = site.Firewalls.FirstOrDefault(x => x.NetworkId == network.Id);
                var router = site.Routers.FirstOrDefault(x => x.NetworkId == network.Id);
                if (firewall != null)
                {
                    SetAssignment(site, NetworkRoleItem.DefaultGateway, network.Id, FirewallDeviceType, firewall.Id,
                        network.GatewayIpAddress);
                    changed = true;
                }
                else if (router != null)
                {
                    SetAssignment(site, NetworkRoleItem.DefaultGateway, network.Id, RouterDeviceType, router.Id,
                        network.GatewayIpAddress);
                    changed = true;
                }
            }

            // Read again because the block above may have just created it. DHCP then goes to the
            // gateway's device and address, but only when DHCP is enabled.
            var gateway = GetAssignment(site, NetworkRoleItem.DefaultGateway, network.Id);
            if (network.DhcpEnabled && GetAssignment(site, NetworkRoleItem.DhcpServer, network.Id) == null && gateway != null)
            {
                SetAssignment(site, NetworkRoleItem.DhcpServer, network.Id, gateway.DeviceType, gateway.DeviceId,
                    network.GatewayIpAddress);
                changed = true;
            }

            if (GetAssignment(site, NetworkRoleItem.DnsServer, network.Id) == null && !string.IsNullOrWhiteSpace(network.PrimaryDnsServer))
            {
                // Primary DNS (priority 0) goes to the gateway's device when its address equals
                // the gateway IP. Otherwise it is stored as External with that address.
                if (gateway != null && IpMatchesGateway(network.PrimaryDnsServer, network.GatewayIpAddress))
                {
                    SetAssignment(site, NetworkRoleItem.DnsServer, network.Id, gateway.DeviceType, gateway.DeviceId, network.PrimaryDnsServer);
                }
                else
                {
                    SetAssignment(site, NetworkRoleItem.DnsServer, network.Id, ExternalDeviceType, null, network.PrimaryDnsServer);
                }
                changed = true;
            }

            // Secondary DNS uses priority 1 and is always stored as External.
            if (GetAssignment(site, NetworkRoleItem.DnsServer, network.Id, 1) == null && !string.IsNullOrWhiteSpace(network.SecondaryDnsServer))
            {
                SetAssignment(site, NetworkRoleItem.DnsServer, network.Id, ExternalDeviceType, null,
                    network.SecondaryDnsServer, 1);
                changed = true;
            }
        }

        return changed;
    }

    private static bool IpMatchesGateway(string? dns, string? gateway)
        => !string.IsNullOrWhiteSpace(dns) &&
           !string.IsNullOrWhiteSpace(gateway) &&
           dns.Trim().Equals(gateway.Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// External always counts as existing and an unknown type never does, so NormalizeSite removes
    /// unknown-type entries that carry a device Id.
    /// </summary>
    private static bool DeviceExists(CustomerSiteItem site, string deviceType, Guid deviceId)
    {
        if (string.Equals(deviceType, RouterDeviceType, StringComparison.OrdinalIgnoreCase))
        {
            return site.Routers.Any(x => x.Id == deviceId);
        }

        if (string.Equals(deviceType, FirewallDeviceType, StringComparison.OrdinalIgnoreCase))
        {
            return site.Firewalls.Any(x => x.Id == deviceId);
        }

        if (string.Equals(deviceType, ServerDeviceType, StringComparison.OrdinalIgnoreCase))
        {
            return site.Servers.Any(x => x.Id == deviceId);
        }

        if (string.Equals(deviceType, ExternalDeviceType, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        return false;
    }
}
