/*
 * Derives a fixed addressing plan from one index between 1 and 254 and copies it into a site's
 * router and firewall records. ApplyIndex writes every address from the index.
 * EnsureReservationValues runs it again on a stored reservation and reports whether anything
 * moved. ApplyDefaultsToExistingDevices then fills blank router and firewall interface fields from
 * the reservation, creating missing WAN, WAN2 and monitor interfaces, without overwriting values
 * already entered. The apply methods return whether they changed anything, and BuildSummary
 * renders the plan as a German text line.
 */
using System;
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Plain data for the reserved index, its timestamp and the addresses that ApplyIndex derives from
/// the index.
/// </summary>
public class FirewallNetworkReservationItem
{
    public bool IsReserved { get; set; }
    public int Index { get; set; }
    public DateTime? ReservedAt { get; set; }
    public string TransitNetworkCidr { get; set; } = "";
    public string Router1IpAddress { get; set; } = "";
    public string FirewallWan1IpAddress { get; set; } = "";
    public string SiteAgentUpstreamIpAddress { get; set; } = "";
    public string MonitorNetworkCidr { get; set; } = "";
    public string FirewallMonitorIpAddress { get; set; } = "";
    public string SiteAgentMonitorIpAddress { get; set; } = "";
    public string SecondaryTransitNetworkCidr { get; set; } = "";
    public string Router2IpAddress { get; set; } = "";
    public string FirewallWan2IpAddress { get; set; } = "";
}

public static class FirewallNetworkReservationPolicy
{
    /// <summary>
    /// The index becomes the third octet of each network, so its range keeps that octet between 1
    /// and 254.
    /// </summary>
    public const int MinIndex = 1;
    public const int MaxIndex = 254;

    public static bool IsValidIndex(int index)
        => index is >= MinIndex and <= MaxIndex;

    public static void ApplyIndex(
        FirewallNetworkReservationItem reservation,
        int index,
        DateTime? reservedAt = null)
    {
        ArgumentNullException.ThrowIfNull(reservation);
        if (!IsValidIndex(index))
            throw new ArgumentOutOfRangeException(nameof(index), $"Netzreservierungsindex muss zwischen {MinIndex} und {MaxIndex} liegen.");

        reservation.IsReserved = true;
        reservation.Index = index;
        // An existing timestamp is kept, so applying the index again never moves it. Otherwise the
        // given time is used, or local now if none is given.
        reservation.ReservedAt ??= reservedAt ?? DateTime.Now;
        reservation.TransitNetworkCidr = $"10.250.{index}.0/24";
        reservation.Router1IpAddress = $"10.250.{index}.1";
        reservation.FirewallWan1IpAddress = $"10.250.{index}.2";
        reservation.SiteAgentUpstreamIpAddress = $"10.250.{index}.3";
        // A /30 network has only two usable hosts, exactly the firewall and the site agent.
        reservation.MonitorNetworkCidr = $"10.251.{index}.0/30";
        reservation.FirewallMonitorIpAddress = $"10.251.{index}.1";
        reservation.SiteAgentMonitorIpAddress = $"10.251.{index}.2";
        reservation.SecondaryTransitNetworkCidr = $"10.252.{index}.0/24";
        reservation.Router2IpAddress = $"10.252.{index}.1";
        reservation.FirewallWan2IpAddress = $"10.252.{index}.2";
    }

    /// <summary>
    /// True when the architecture expects a firewall or at least one firewall is recorded. A null
    /// site gives false.
    /// </summary>
    public static bool NeedsReservation(CustomerSiteItem? site)
        => site is not null && (site.Architecture?.FirewallExpected == true || (site.Firewalls?.Count ?? 0) > 0);

    public static string BuildSummary(FirewallNetworkReservationItem? reservation, int expectedRouterCount = 1)
    {
        // A null reservation, an unreserved one or one with an out-of-range index gets the
        // placeholder text instead of addresses.
        if (reservation?.IsReserved != true || !IsValidIndex(reservation.Index))
            return "Noch keine AldeRen-IT Netzreservierung vorhanden. Sie wird beim Speichern automatisch vergeben.";

        var summary =
            $"Vorfeld {reservation.TransitNetworkCidr}: Router 1 {reservation.Router1IpAddress} · OPNsense WAN1 {reservation.FirewallWan1IpAddress} · Site Agent NIC1 {reservation.SiteAgentUpstreamIpAddress}. " +
            $"Monitor {reservation.MonitorNetworkCidr}: OPNsense {reservation.FirewallMonitorIpAddress} · Site Agent NIC2 {reservation.SiteAgentMonitorIpAddress} (ohne Gateway).";

        // The second WAN section appears only when more than one router is expected.
        if (expectedRouterCount > 1)
        {
            summary +=
                $" WAN2 reserviert: {reservation.SecondaryTransitNetworkCidr} · Router 2 {reservation.Router2IpAddress} · OPNsense WAN2 {reservation.FirewallWan2IpAddress}.";
        }

        return summary;
    }

    /// <summary>
    /// Does nothing and returns false unless the reservation is marked reserved.
    /// </summary>
    public static bool ApplyDefaultsToExistingDevices(CustomerSiteItem? site)
    {
        if (site?.Architecture?.FirewallNetworkReservation?.IsReserved != true)
            return false;

        var reservation = site.Architecture.FirewallNetworkReservation;
        // Goes through ApplyIndex, so a reserved entry whose stored index lies outside 1–254
        // raises ArgumentOutOfRangeException here.
        var changed = EnsureReservationValues(reservation);
        // Replacing null lists with empty ones lets the count checks below run without null tests.
        site.Routers ??= [];
        site.Firewalls ??= [];

        // Only the first router gets the primary transit network and only the second gets the
        // secondary one. Any further routers are left alone.
        if (site.Routers.Count > 0)
            changed |= ApplyRouterDefaults(site.Routers[0], reservation.Router1IpAddress, reservation.TransitNetworkCidr);

        if (site.Routers.Count > 1)
            changed |= ApplyRouterDefaults(site.Routers[1], reservation.Router2IpAddress, reservation.SecondaryTransitNetworkCidr);

        if (site.Firewalls.Count == 0)
            return changed;

        // Only the first firewall receives interface defaults.
        var firewall = site.Firewalls[0];
        firewall.Interfaces ??= [];

        // WAN1 is matched by role only. If it is missing it is inserted at position 0.
        var wan1 = firewall.Interfaces.FirstOrDefault(x => string.Equals(x.Role, "WAN", StringComparison.OrdinalIgnoreCase));
        if (wan1 is null)
        {
            wan1 = new FirewallInterfaceItem { Name = "WAN", Role = "WAN" };
            firewall.Interfaces.Insert(0, wan1);
            changed = true;
        }

        changed |= SetIfEmpty(() => wan1.IpAddress, value => wan1.IpAddress = value, reservation.FirewallWan1IpAddress);
        changed |= SetIfEmpty(() => wan1.NetworkCidr, value => wan1.NetworkCidr = value, reservation.TransitNetworkCidr);
        changed |= SetIfEmpty(() => wan1.Gateway, value => wan1.Gateway = value, reservation.Router1IpAddress);

        // This follows the expected router count, not how many routers are recorded. WAN2 can
        // match by role or by name.
        if ((site.Architecture?.ExpectedRouterCount ?? 1) > 1)
        {
            var wan2 = firewall.Interfaces.FirstOrDefault(x =>
                string.Equals(x.Role, "WAN2", StringComparison.OrdinalIgnoreCase)
                || string.Equals(x.Name, "WAN2", StringComparison.OrdinalIgnoreCase));

            if (wan2 is null)
            {
                wan2 = new FirewallInterfaceItem { Name = "WAN2", Role = "WAN2" };
                firewall.Interfaces.Add(wan2);
                changed = true;
            }

            changed |= SetIfEmpty(() => wan2.IpAddress, value => wan2.IpAddress = value, reservation.FirewallWan2IpAddress);
            changed |= SetIfEmpty(() => wan2.NetworkCidr, value => wan2.NetworkCidr = value, reservation.SecondaryTransitNetworkCidr);
            changed |= SetIfEmpty(() => wan2.Gateway, value => wan2.Gateway = value, reservation.Router2IpAddress);
        }

        // The monitor interface matches role MONITOR or SITEAGENT, or name MON. Only its address
        // and network are filled, never a gateway.
        var monitor = firewall.Interfaces.FirstOrDefault(x =>
            string.Equals(x.Role, "MONITOR", StringComparison.OrdinalIgnoreCase)
            || string.Equals(x.Role, "SITEAGENT", StringComparison.OrdinalIgnoreCase)
            || string.Equals(x.Name, "MON", StringComparison.OrdinalIgnoreCase));

        if (monitor is null)
        {
            monitor = new FirewallInterfaceItem
            {
                Name = "MON",
                Role = "MONITOR",
                Notes = "Direkte Verbindung zum AldeRen-IT Site Agent; kein Default Gateway."
            };
            firewall.Interfaces.Add(monitor);
            changed = true;
        }

        changed |= SetIfEmpty(() => monitor.IpAddress, value => monitor.IpAddress = value, reservation.FirewallMonitorIpAddress);
        changed |= SetIfEmpty(() => monitor.NetworkCidr, value => monitor.NetworkCidr = value, reservation.MonitorNetworkCidr);
        return changed;
    }

    public static bool ApplyRouterDefaults(RouterItem? router, string ipAddress, string networkCidr)
    {
        if (router is null || string.IsNullOrWhiteSpace(ipAddress))
            return false;

        var changed = false;
        changed |= SetIfEmpty(() => router.LanIpAddress, value => router.LanIpAddress = value, ipAddress);
        changed |= SetIfEmpty(() => router.SubnetCidr, value => router.SubnetCidr = value, networkCidr);
        changed |= SetIfEmpty(() => router.ManagementUrl, value => router.ManagementUrl = value, $"https://{ipAddress}");

        // Only a router on the primary transit network gets a DHCP range. The secondary router
        // gets none.
        if (IsPrimaryTransitNetwork(networkCidr))
        {
            var index = ExtractIndex(networkCidr);
            changed |= SetIfEmpty(() => router.DhcpRangeStart, value => router.DhcpRangeStart = value, $"10.250.{index}.100");
            changed |= SetIfEmpty(() => router.DhcpRangeEnd, value => router.DhcpRangeEnd = value, $"10.250.{index}.199");
        }

        changed |= SetIfEmpty(() => router.PrimaryDnsServer, value => router.PrimaryDnsServer = value, ipAddress);
        return changed;
    }

    /// <summary>
    /// Detects a change by comparing a pipe-joined snapshot of every field taken before and after
    /// ApplyIndex. The timestamp uses the round-trip format, so it is compared exactly.
    /// </summary>
    private static bool EnsureReservationValues(FirewallNetworkReservationItem reservation)
    {
        var before = string.Join('|',
            reservation.IsReserved,
            reservation.Index,
            reservation.ReservedAt?.ToString("O") ?? "",
            reservation.TransitNetworkCidr,
            reservation.Router1IpAddress,
            reservation.FirewallWan1IpAddress,
            reservation.SiteAgentUpstreamIpAddress,
            reservation.MonitorNetworkCidr,
            reservation.FirewallMonitorIpAddress,
            reservation.SiteAgentMonitorIpAddress,
            reservation.SecondaryTransitNetworkCidr,
            reservation.Router2IpAddress,
            reservation.FirewallWan2IpAddress);

        ApplyIndex(reservation, reservation.Index, reservation.ReservedAt);

        var after = string.Join('|',
            reservation.IsReserved,
            reservation.Index,
            reservation.ReservedAt?.ToString("O") ?? "",
            reservation.TransitNetworkCidr,
            reservation.Router1IpAddress,
            reservation.FirewallWan1IpAddress,
            reservation.SiteAgentUpstreamIpAddress,
            reservation.MonitorNetworkCidr,
            reservation.FirewallMonitorIpAddress,
            reservation.SiteAgentMonitorIpAddress,
            reservation.SecondaryTransitNetworkCidr,
            reservation.Router2IpAddress,
            reservation.FirewallWan2IpAddress);

        return !string.Equals(before, after, StringComparison.Ordinal);
    }

    /// <summary>
    /// Writes only when the current value is null or whitespace and the new value is not. It
    /// returns true only when it wrote.
    /// </summary>
    private static bool SetIfEmpty(Func<string> getter, Action<string> setter, string value)
    {
        if (!string.IsNullOrWhiteSpace(getter()) || string.IsNullOrWhiteSpace(value))
            return false;

        setter(value);
        return true;
    }

    private static bool IsPrimaryTransitNetwork(string networkCidr)
        => (networkCidr ?? "").StartsWith("10.250.", StringComparison.Ordinal);

    private static int ExtractIndex(string networkCidr)
    {
        var parts = (networkCidr ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries);
        return parts.Length > 2 && int.TryParse(parts[2], out var index) ? index : 0;
    }
}
