/*
 * Checks one customer site's documented network against an effective network plan and returns the
 * resulting compliance checks. EvaluateSite runs fixed steps that all append to the same
 * result.Checks list: per-network gateway and DHCP ranges, required core devices, then checks on
 * endpoints gathered once by CollectEndpoints (duplicate IPv4 addresses, fit to rule ranges,
 * switch/port data). Accepted exceptions that no earlier check referenced are added last, and the
 * list is then sorted by severity. Rules are matched by normalized device type, and address ranges
 * are compared against the last octet of an IPv4 address only.
 */
#nullable enable
using System.Net;

namespace EvroTo.Connect.Shared.Contracts;

public static class NetworkPlanComplianceEvaluator
{
    /// <summary>
    /// Entry point: builds every check for one site. A null rule list is treated as empty, so only
    /// the duplicate-IP and switch/port checks can still be produced.
    /// </summary>
    public static NetworkPlanSiteComplianceItem EvaluateSite(
        CustomerSiteItem site,
        EffectiveNetworkPlanItem effectivePlan)
    {
        var result = new NetworkPlanSiteComplianceItem { SiteId = site.Id };
        var rules = effectivePlan.Rules ?? [];
        EvaluateGatewayAndDhcp(site, rules, result.Checks);
        EvaluateCoreComponents(site, rules, result.Checks);
        // Endpoints are collected once and shared by the next three steps, so all three see the
        // same device set.
        var endpoints = CollectEndpoints(site);
        EvaluateDuplicateIps(endpoints, result.Checks);
        EvaluateEndpointIpAssignments(endpoints, rules, result.Checks);
        EvaluateSwitchAssignments(site, endpoints, result.Checks);
        // Must stay after all rule-based steps, because it only adds an exception entry for a rule
        // that no earlier check already references by RuleId.
        EnsureDocumentedExceptions(rules, result.Checks);
        // Sorts by StateRank descending (Critical, Warning, AcceptedException, Info, Compliant,
        // then unknown states), then by group, then by title without regard to case.
        result.Checks = result.Checks
            .OrderByDescending(x => StateRank(x.State))
            .ThenBy(x => x.Group)
            .ThenBy(x => x.Title, StringComparer.CurrentCultureIgnoreCase)
            .ToList();
        return result;
    }

    /// <summary>
    /// Adds at most one gateway check and one DHCP check per network. Without gateway rules no
    /// gateway check is made, and DHCP is only checked for networks with DHCP enabled.
    /// </summary>
    private static void EvaluateGatewayAndDhcp(
        CustomerSiteItem site,
        IReadOnlyList<EffectiveNetworkPlanRuleItem> rules,
        List<NetworkPlanCheckItem> checks)
    {
        var gateway = FindPrimaryGatewayRules(rules);
        var dhcp = FindRules(rules, "DHCP");

        foreach (var network in site.Networks ?? [])
        {
            if (gateway.Count > 0)
            {
                // Among DefaultGateway roles for this network the lowest Priority wins. Its IP is
                // preferred over the network's own gateway field; FirstNonEmpty falls back to that
                // field when the role is missing or has a blank IP.
                var role = (site.NetworkRoles ?? [])
                    .Where(x => x.Role == NetworkRoleItem.DefaultGateway && x.NetworkId == network.Id)
                    .OrderBy(x => x.Priority)
                    .FirstOrDefault();
                var value = FirstNonEmpty(role?.IpAddress, network.GatewayIpAddress);
                var matching = FindMatchingHostRule(gateway, value);
                if (matching is not null)
                    checks.Add(CreateRuleCheck(matching, "Gateway · " + network.Name, $"Gateway {value} entspricht dem Soll-Bereich {matching.IpRange}.", matching.IpRange, value, NetworkPlanCheckGroup.Network, true));
                else
                {
                    // On a miss, severity comes from the strictest gateway rule and the expected
                    // value lists all gateway ranges, since no single rule was hit.
                    var strictestRule = StrictestRule(gateway);
                    var actual = string.IsNullOrWhiteSpace(value) ? "nicht dokumentiert" : value;
                    checks.Add(CreateRuleCheck(strictestRule, "Gateway · " + network.Name, "Gateway " + actual + " entspricht nicht der verbindlichen Gateway-Vorgabe.", JoinRanges(gateway), actual, NetworkPlanCheckGroup.Network, false));
                }
            }

            if (network.DhcpEnabled && dhcp.Count > 0)
            {
                var strictestRule = StrictestRule(dhcp);
                // Start and end are tested separately, so each may fall in a different DHCP rule.
                // A missing value fails, because IsAddressInRules turns null into an empty string
                // that does not parse.
                var startOk = IsAddressInRules(network.DhcpRangeStart, dhcp);
                var endOk = IsAddressInRules(network.DhcpRangeEnd, dhcp);
                checks.Add(CreateRuleCheck(strictestRule, "DHCP-Bereich · " + network.Name,
                    startOk && endOk ? "Der dokumentierte DHCP-Bereich liegt im Soll-Bereich " + JoinRanges(dhcp) + "." : "Der dokumentierte DHCP-Bereich liegt nicht vollständig im vorgesehenen Soll-Bereich.",
                    JoinRanges(dhcp),
                    ValueOrMissing(network.DhcpRangeStart) + " - " + ValueOrMissing(network.DhcpRangeEnd),
                    NetworkPlanCheckGroup.Network,
                    startOk && endOk));
            }
        }
    }

    private static void EvaluateCoreComponents(
        CustomerSiteItem site,
        IReadOnlyList<EffectiveNetworkPlanRuleItem> rules,
        List<NetworkPlanCheckItem> checks)
    {
        // A null device list counts as zero devices, which produces a failing check when a
        // non-optional rule exists.
        EvaluateRequiredCore("Firewall", site.Firewalls?.Count ?? 0, "Firewall", NetworkPlanCheckGroup.Network, rules, checks);
        EvaluateRequiredCore("Switch", site.Switches?.Count ?? 0, "Switch", NetworkPlanCheckGroup.Network, rules, checks);
    }

    /// <summary>
    /// Produces one presence check when at least one non-optional rule matches the device type, and
    /// nothing otherwise. The check only tests for at least one documented device, not for a
    /// particular count.
    /// </summary>
    private static void EvaluateRequiredCore(
        string ruleDeviceType,
        int actualCount,
        string title,
        NetworkPlanCheckGroup group,
        IReadOnlyList<EffectiveNetworkPlanRuleItem> rules,
        List<NetworkPlanCheckItem> checks)
    {
        // Rules whose normalized level is Optional never demand a component, so they are dropped
        // before the strictest rule is chosen.
        var required = FindRules(rules, ruleDeviceType)
            .Where(x => !string.Equals(NetworkStandardRequirementLevels.Normalize(x.RequirementLevel, x.SeverityWhenDifferent), "Optional", StringComparison.Ordinal))
            .ToList();
        if (required.Count == 0) return;

        var strictestRule = StrictestRule(required);
        var present = actualCount > 0;
        var level = NetworkStandardRequirementLevels.Normalize(strictestRule.RequirementLevel, strictestRule.SeverityWhenDifferent);
        // The failure text depends on the strictest level: "Muss" reads as a mandatory component,
        // and any other remaining level reads as a recommendation.
        var message = present
            ? "Mindestens ein Gerät vom Typ " + title + " ist dokumentiert."
            : (string.Equals(level, "Muss", StringComparison.Ordinal)
                ? "Im verbindlichen Soll-Plan ist " + title + " als Muss-Komponente vorgesehen, im Standort aber nicht dokumentiert."
                : "Im gewählten EvroTo Profil ist " + title + " empfohlen, im Standort aber nicht dokumentiert.");
        checks.Add(CreateRuleCheck(strictestRule, "Kernkomponente · " + title, message, "mindestens 1", actualCount.ToString(), group, present));
    }

    /// <summary>
    /// Reports each valid IPv4 address used by more than one documented device as Critical, with no
    /// rule attached.
    /// </summary>
    private static void EvaluateDuplicateIps(
        IReadOnlyList<DocumentedEndpoint> endpoints,
        List<NetworkPlanCheckItem> checks)
    {
        foreach (var group in endpoints.Where(x => TryParseIpv4(x.IpAddress, out _)).GroupBy(x => NormalizeIp(x.IpAddress), StringComparer.OrdinalIgnoreCase).Where(x => x.Count() > 1))
        {
            // Entries are keyed by device id, or by name when there is no id. Two interfaces of
            // one server therefore count as one document and raise no duplicate.
            var distinctDocuments = group.Select(x => x.DeviceId is { } id ? $"id:{id}" : "name:" + x.Name).Distinct(StringComparer.OrdinalIgnoreCase).Count();
            if (distinctDocuments <= 1) continue;
            var names = string.Join(", ", group.Select(x => x.Name).Distinct(StringComparer.CurrentCultureIgnoreCase));
            checks.Add(new NetworkPlanCheckItem
            {
                CheckKey = "duplicate-ip:" + group.Key,
                Title = "Doppelte IP · " + group.Key,
                Message = $"Die IP-Adresse {group.Key} ist mehrfach dokumentiert: {names}.",
                ExpectedValue = "eindeutige IP-Adresse",
                ActualValue = names,
                Group = NetworkPlanCheckGroup.Network,
                State = NetworkPlanCheckState.Critical
            });
        }
    }

    /// <summary>
    /// Checks each endpoint's IPv4 address against the rules for its device type. An endpoint with
    /// no matching rules produces no check.
    /// </summary>
    private static void EvaluateEndpointIpAssignments(
        IReadOnlyList<DocumentedEndpoint> endpoints,
        IReadOnlyList<EffectiveNetworkPlanRuleItem> rules,
        List<NetworkPlanCheckItem> checks)
    {
        foreach (var endpoint in endpoints)
        {
            // An empty DeviceType, as on gateway and extra interface endpoints, only matches rules
            // whose own device type normalizes to empty.
            var matchingRules = FindRules(rules, endpoint.DeviceType);
            // The category hint narrows the rules only when it matches something. For example, a
            // camera hinted "Außen" (normalized "aussen") keeps only rules whose category contains
            // "aussen", and otherwise keeps all camera rules.
            if (!string.IsNullOrWhiteSpace(endpoint.RuleCategoryHint))
            {
                var hint = NormalizeType(endpoint.RuleCategoryHint);
                var preferred = matchingRules.Where(x => NormalizeType(x.Category).Contains(hint, StringComparison.Ordinal)).ToList();
                if (preferred.Count > 0) matchingRules = preferred;
            }
            if (matchingRules.Count == 0) continue;

            // A missing or malformed address is reported as non-compliant against the strictest
            // matching rule, and the message tells the two cases apart.
            if (!TryParseIpv4(endpoint.IpAddress, out _))
            {
                var strictestRule = StrictestRule(matchingRules);
                checks.Add(CreateRuleCheck(strictestRule, "IP-Zuordnung · " + endpoint.Name,
                    string.IsNullOrWhiteSpace(endpoint.IpAddress) ? "Für " + endpoint.Name + " ist noch keine IPv4-Adresse dokumentiert." : "Die dokumentierte IP ‚" + endpoint.IpAddress + "‘ ist keine gültige IPv4-Adresse.",
                    JoinRanges(matchingRules), ValueOrMissing(endpoint.IpAddress), endpoint.Group, false,
                    endpoint.DeviceType, endpoint.DeviceId));
                continue;
            }

            // A null result can also mean the last octet lies outside MinHost..MaxHost, which is
            // reported as a range mismatch.
            var match = FindMatchingHostRule(matchingRules, endpoint.IpAddress);
            if (match is not null)
                checks.Add(CreateRuleCheck(match, "IP-Zuordnung · " + endpoint.Name,
                    $"{endpoint.Name} ({NormalizeIp(endpoint.IpAddress)}) liegt im vorgesehenen Bereich {match.IpRange}.",
                    match.IpRange, NormalizeIp(endpoint.IpAddress), endpoint.Group, true,
                    endpoint.DeviceType, endpoint.DeviceId));
            else
            {
                var strictestRule = StrictestRule(matchingRules);
                checks.Add(CreateRuleCheck(strictestRule, "IP-Zuordnung · " + endpoint.Name,
                    $"{endpoint.Name} verwendet {NormalizeIp(endpoint.IpAddress)}, vorgesehen ist {JoinRanges(matchingRules)}.",
                    JoinRanges(matchingRules), NormalizeIp(endpoint.IpAddress), endpoint.Group, false,
                    endpoint.DeviceType, endpoint.DeviceId));
            }
        }
    }

    /// <summary>
    /// Lists accepted exception rules that no check has referenced yet, so that each documented
    /// exception shows up in the result once.
    /// </summary>
    private static void EnsureDocumentedExceptions(
        IEnumerable<EffectiveNetworkPlanRuleItem> rules,
        List<NetworkPlanCheckItem> checks)
    {
        foreach (var rule in rules.Where(IsAcceptedException))
        {
            if (checks.Any(x => x.RuleId == rule.EffectiveRuleId))
                continue;
            checks.Add(new NetworkPlanCheckItem
            {
                CheckKey = $"exception:{rule.EffectiveRuleId}",
                Title = "Dokumentierte Ausnahme · " + rule.Category,
                Message = "Diese Abweichung ist im verbindlichen Kunden-Sollplan ausdrücklich dokumentiert und erzeugt deshalb keinen Fehler.",
                ExpectedValue = rule.IpRange,
                ActualValue = rule.StandardName,
                RuleId = rule.EffectiveRuleId,
                RequirementLevel = NetworkStandardRequirementLevels.Normalize(rule.RequirementLevel, rule.SeverityWhenDifferent),
                ExceptionType = rule.ExceptionType,
                ExceptionNotes = rule.ExceptionNotes,
                Group = GroupForDeviceType(rule.DeviceType),
                State = NetworkPlanCheckState.AcceptedException
            });
        }
    }

    /// <summary>
    /// Warns when an endpoint's switch/port data is incomplete or points to a switch that is not
    /// listed at the site. Endpoints without the CheckSwitchAssignment flag are skipped.
    /// </summary>
    private static void EvaluateSwitchAssignments(
        CustomerSiteItem site,
        IReadOnlyList<DocumentedEndpoint> endpoints,
        List<NetworkPlanCheckItem> checks)
    {
        var switchIds = (site.Switches ?? []).Select(x => x.Id).ToHashSet();
        foreach (var endpoint in endpoints.Where(x => x.CheckSwitchAssignment))
        {
            var hasSwitch = endpoint.SwitchId.HasValue;
            // A port of zero or below counts as missing. For example, switch set with port 0 gives
            // hasPort false, which leads to the "teilweise" warning.
            var hasPort = endpoint.SwitchPortNumber.HasValue && endpoint.SwitchPortNumber.Value > 0;
            // Giving neither switch nor port is not reported; only a half-filled or dangling
            // assignment is.
            if (!hasSwitch && !hasPort)
                continue;
            if (hasSwitch && hasPort && switchIds.Contains(endpoint.SwitchId!.Value))
                continue;
            checks.Add(new NetworkPlanCheckItem
            {
                CheckKey = $"switch-port:{endpoint.DeviceType}:{endpoint.DeviceId}",
                Title = "Switch/Port · " + endpoint.Name,
                Message = hasSwitch && hasPort
                    ? "Die dokumentierte Switch-Zuordnung verweist auf einen nicht vorhandenen Switch."
                    : "Switch und Port sind nur teilweise dokumentiert.",
                ExpectedValue = "gültiger Switch + Port",
                ActualValue = "Switch: " + (hasSwitch ? endpoint.SwitchId!.Value.ToString() : "fehlt") + " · Port: " + (hasPort ? endpoint.SwitchPortNumber!.Value.ToString() : "fehlt"),
                DeviceType = endpoint.DeviceType,
                DeviceId = endpoint.DeviceId,
                Group = endpoint.Group,
                State = NetworkPlanCheckState.Warning
            });
        }
    }

    /// <summary>
    /// Flattens all site devices into endpoints, each with a name, rule device type, IP, group and
    /// switch data. The order is gateways per network, firewalls, switches, APs, printers, NVRs,
    /// cameras, other devices, non-cloud phone systems, phones, servers, NAS and TI devices.
    /// </summary>
    private static List<DocumentedEndpoint> CollectEndpoints(CustomerSiteItem site)
    {
        var result = new List<DocumentedEndpoint>();
        foreach (var network in site.Networks ?? [])
        {
            // Uses the same role selection as EvaluateGatewayAndDhcp, so the gateway endpoint
            // carries the address that was checked there. The empty device type keeps it away from
            // device-type rules unless a rule has an empty type.
            var role = (site.NetworkRoles ?? []).Where(x => x.Role == NetworkRoleItem.DefaultGateway && x.NetworkId == network.Id).OrderBy(x => x.Priority).FirstOrDefault();
            var ip = FirstNonEmpty(role?.IpAddress, network.GatewayIpAddress);
            if (!string.IsNullOrWhiteSpace(ip))
                result.Add(new DocumentedEndpoint("Gateway · " + network.Name, "", ip, role?.DeviceId, NetworkPlanCheckGroup.Network));
        }
        // Device ids and addresses already used as gateways. They keep the same firewall from also
        // appearing as a firewall endpoint, which could otherwise be flagged as a duplicate IP of
        // the gateway entry.
        var gatewayDeviceIds = (site.NetworkRoles ?? []).Where(x => x.Role == NetworkRoleItem.DefaultGateway && x.DeviceId.HasValue).Select(x => x.DeviceId!.Value).ToHashSet();
        var gatewayIps = (site.Networks ?? []).Select(x => NormalizeIp(x.GatewayIpAddress)).Where(x => !string.IsNullOrWhiteSpace(x))
            .Concat((site.NetworkRoles ?? []).Where(x => x.Role == NetworkRoleItem.DefaultGateway).Select(x => NormalizeIp(x.IpAddress)).Where(x => !string.IsNullOrWhiteSpace(x)))
            .ToHashSet(StringComparer.OrdinalIgnoreCase);

        foreach (var device in site.Firewalls ?? [])
        {
            // Interface choice order is management interface, then the first interface with role
            // LAN, then the first interface. A firewall without interfaces gets an empty IP.
            var iface = (device.Interfaces ?? []).FirstOrDefault(x => x.IsManagementInterface) ?? (device.Interfaces ?? []).FirstOrDefault(x => string.Equals(x.Role, "LAN", StringComparison.OrdinalIgnoreCase)) ?? (device.Interfaces ?? []).FirstOrDefault();
            var ip = iface?.IpAddress ?? "";
            if (!gatewayDeviceIds.Contains(device.Id) && !gatewayIps.Contains(NormalizeIp(ip)))
                result.Add(new DocumentedEndpoint(device.Name, "Firewall", ip, device.Id, NetworkPlanCheckGroup.Network));
        }
        foreach (var device in site.Switches ?? [])
            result.Add(new DocumentedEndpoint(device.Name, "Switch", device.ManagementIpAddress, device.Id, NetworkPlanCheckGroup.Network));
        foreach (var device in site.AccessPoints ?? [])
            result.Add(new DocumentedEndpoint(device.Name, "Access Point", device.ManagementIpAddress, device.Id, NetworkPlanCheckGroup.Network, device.SwitchId, device.SwitchPortNumber, true));
        foreach (var device in site.Printers ?? [])
            result.Add(new DocumentedEndpoint(device.Name, "Drucker", device.IpAddress, device.Id, NetworkPlanCheckGroup.Other, device.SwitchId, device.SwitchPortNumber, true));
        foreach (var device in site.VideoRecorders ?? [])
            result.Add(new DocumentedEndpoint(device.Name, "NVR", device.IpAddress, device.Id, NetworkPlanCheckGroup.Other, device.SwitchId, device.SwitchPortNumber, true));
        foreach (var device in site.Cameras ?? [])
        {
            // The type text is normalized before the substring test, so "Außenkamera" becomes
            // "aussenkamera" and yields "Außen". "innen" is tested first. The result becomes the
            // endpoint's RuleCategoryHint.
            var category = NormalizeType(device.CameraType).Contains("innen", StringComparison.Ordinal)
                ? "Innen" : NormalizeType(device.CameraType).Contains("aussen", StringComparison.Ordinal) ? "Außen" : "";
            // Only cameras whose connection type is "Switch" are checked for switch/port data.
            result.Add(new DocumentedEndpoint(device.Name, "Kamera", device.IpAddress, device.Id, NetworkPlanCheckGroup.Other, device.SwitchId, device.SwitchPortNumber, string.Equals(device.ConnectionType, "Switch", StringComparison.OrdinalIgnoreCase), category));
        }
        foreach (var device in site.OtherNetworkDevices ?? [])
            result.Add(new DocumentedEndpoint(device.Name, MapOtherDeviceType(device.DeviceType), device.IpAddress, device.Id, NetworkPlanCheckGroup.Other, device.SwitchId, device.SwitchPortNumber, true));
        // Cloud phone systems are skipped entirely, so they get no address, duplicate or switch
        // checks.
        foreach (var device in site.PhoneSystems ?? [])
            if (!string.Equals(device.SystemType, "Cloud", StringComparison.OrdinalIgnoreCase))
                result.Add(new DocumentedEndpoint(device.Name, "Telefonanlage", device.IpAddress, device.Id, NetworkPlanCheckGroup.Other, device.SwitchId, device.SwitchPortNumber, true));
        foreach (var device in site.Phones ?? [])
            result.Add(new DocumentedEndpoint(device.Name, "Telefon", device.IpAddress, device.Id, NetworkPlanCheckGroup.Other, device.SwitchId, device.SwitchPortNumber, true));
        foreach (var device in site.Servers ?? [])
            AddInterfaceEndpoints(result, device.Name, "Server", device.Id, NetworkPlanCheckGroup.ServerNas, device.IpAddress, device.NetworkInterfaces);
        foreach (var device in site.NasDevices ?? [])
            AddInterfaceEndpoints(result, device.Name, "NAS", device.Id, NetworkPlanCheckGroup.ServerNas, device.IpAddress, device.NetworkInterfaces);
        // An empty primary IP makes AddInterfaceEndpoints take the primary address from the
        // interfaces alone.
        foreach (var device in site.TiDevices ?? [])
            AddInterfaceEndpoints(result, device.Name, "TI", device.Id, NetworkPlanCheckGroup.Other, "", device.NetworkInterfaces);
        return result;
    }

    /// <summary>
    /// Adds one endpoint for the device's primary address plus one for each interface with a
    /// different address. Only the primary endpoint carries the device type; interface endpoints
    /// get an empty type.
    /// </summary>
    private static void AddInterfaceEndpoints(
        List<DocumentedEndpoint> result,
        string name,
        string deviceType,
        Guid id,
        NetworkPlanCheckGroup group,
        string primaryIp,
        IEnumerable<DeviceNetworkInterfaceItem> interfaces)
    {
        var list = (interfaces ?? []).ToList();
        // Used only when primaryIp is blank: the first primary interface with an IP, else the
        // first interface with any IP.
        var primary = list.FirstOrDefault(x => x.IsPrimary && !string.IsNullOrWhiteSpace(x.IpAddress))
            ?? list.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.IpAddress));
        var effectivePrimaryIp = string.IsNullOrWhiteSpace(primaryIp) ? primary?.IpAddress ?? "" : primaryIp;
        // The interface holding the primary address supplies the switch data. When none holds it,
        // switch/port checking is switched off for the primary endpoint.
        var primaryInterface = list.FirstOrDefault(x => !string.IsNullOrWhiteSpace(effectivePrimaryIp) && string.Equals(NormalizeIp(x.IpAddress), NormalizeIp(effectivePrimaryIp), StringComparison.OrdinalIgnoreCase));
        result.Add(new DocumentedEndpoint(name, deviceType, effectivePrimaryIp, id, group, primaryInterface?.SwitchId, primaryInterface?.SwitchPortNumber, primaryInterface is not null));
        foreach (var iface in list.Where(x => string.IsNullOrWhiteSpace(effectivePrimaryIp) || !string.Equals(NormalizeIp(x.IpAddress), NormalizeIp(effectivePrimaryIp), StringComparison.OrdinalIgnoreCase)))
            result.Add(new DocumentedEndpoint(name + " · " + iface.Name, "", iface.IpAddress, id, group, iface.SwitchId, iface.SwitchPortNumber, iface.SwitchId.HasValue || iface.SwitchPortNumber.HasValue));
    }

    /// <summary>
    /// Maps a rule's device type to a display group for exception entries: server/NAS, network
    /// gear, or everything else.
    /// </summary>
    private static NetworkPlanCheckGroup GroupForDeviceType(string deviceType)
    {
        var normalized = NormalizeType(deviceType);
        return normalized is "server" or "nas" ? NetworkPlanCheckGroup.ServerNas
            : normalized is "gateway" or "firewall" or "switch" or "accesspoint" or "wlanap" or "controller" ? NetworkPlanCheckGroup.Network
            : NetworkPlanCheckGroup.Other;
    }

    /// <summary>
    /// Folds free-text device types onto known rule types by substring, such as anything with
    /// "steuerung" becoming "Controller". Unmatched text is returned unchanged, and null becomes
    /// empty.
    /// </summary>
    private static string MapOtherDeviceType(string? value)
    {
        var normalized = NormalizeType(value);
        if (normalized.Contains("zutritt")) return "Zutritt";
        if (normalized.Contains("zeiterfassung")) return "Zeiterfassung";
        if (normalized.Contains("cloudkey") || normalized.Contains("controller") || normalized.Contains("steuerung")) return "Controller";
        return value ?? "";
    }

    /// <summary>
    /// Prefers gateway rules named or categorised "gateway1". Without such a rule only the first
    /// gateway rule is used, and the result is empty when there are no gateway rules.
    /// </summary>
    private static List<EffectiveNetworkPlanRuleItem> FindPrimaryGatewayRules(IEnumerable<EffectiveNetworkPlanRuleItem> rules)
    {
        var gateway = FindRules(rules, "Gateway");
        var exact = gateway.Where(x => string.Equals(NormalizeType(x.StandardName), "gateway1", StringComparison.Ordinal) || NormalizeType(x.Category).Contains("gateway1", StringComparison.Ordinal)).ToList();
        return exact.Count > 0 ? exact : gateway.Take(1).ToList();
    }

    /// <summary>
    /// Returns every rule whose normalized device type matches, keeping the input order, which
    /// FindMatchingHostRule relies on when it takes the first hit.
    /// </summary>
    private static List<EffectiveNetworkPlanRuleItem> FindRules(IEnumerable<EffectiveNetworkPlanRuleItem> rules, string deviceType)
    {
        var expected = NormalizeType(deviceType);
        return rules.Where(rule => TypeMatches(NormalizeType(rule.DeviceType), expected)).ToList();
    }

    /// <summary>
    /// Aliases work in one direction only, from the endpoint's type to rule types. For example,
    /// endpoint "accesspoint" matches rule "wlanap", and "ti" matches any rule type starting with
    /// "ti".
    /// </summary>
    private static bool TypeMatches(string ruleType, string actualType)
        => ruleType == actualType
            || (actualType == "accesspoint" && (ruleType == "wlanap" || ruleType == "wlanaccesspoint"))
            || (actualType == "drucker" && (ruleType == "printer" || ruleType == "mfp" || ruleType == "druckermfp"))
            || (actualType == "kamera" && (ruleType == "camera" || ruleType == "innenkamera" || ruleType == "aussenkamera"))
            || (actualType == "ti" && ruleType.StartsWith("ti", StringComparison.Ordinal));

    /// <summary>
    /// Lowercases the text, drops everything but letters and digits, then spells out umlauts and ß,
    /// so "WLAN-AP" becomes "wlanap" and "Außen" becomes "aussen".
    /// </summary>
    private static string NormalizeType(string? value)
        => new string((value ?? string.Empty).ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray())
            .Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue").Replace("ß", "ss");

    /// <summary>
    /// Returns the first rule in order whose range parses and contains the address's last octet, or
    /// null when the address gives no usable host.
    /// </summary>
    private static EffectiveNetworkPlanRuleItem? FindMatchingHostRule(IEnumerable<EffectiveNetworkPlanRuleItem> rules, string ipAddress)
    {
        if (!TryGetHost(ipAddress, out var host))
            return null;
        return rules.FirstOrDefault(rule => NetworkPlanIpRangeHelper.TryParse(rule.IpRange, out var r) && host >= r.Start && host <= r.End);
    }

    private static bool IsAddressInRules(string? ipAddress, IEnumerable<EffectiveNetworkPlanRuleItem> rules)
        => FindMatchingHostRule(rules, ipAddress ?? "") is not null;

    private static bool TryGetHost(string ipAddress, out int host)
    {
        host = 0;
        if (!TryParseIpv4(ipAddress, out var parsed) || parsed is null) return false;
        var bytes = parsed.GetAddressBytes();
        if (bytes.Length != 4) return false;
        host = bytes[3];
        return host >= NetworkPlanIpRangeHelper.MinHost && host <= NetworkPlanIpRangeHelper.MaxHost;
    }

    private static bool TryParseIpv4(string? value, out IPAddress? parsed)
    {
        parsed = null;
        var text = (value ?? "").Trim();
        var slash = text.IndexOf('/');
        if (slash > 0) text = text[..slash];
        return IPAddress.TryParse(text, out parsed) && parsed.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
    }

    /// <summary>
    /// Returns the canonical IPAddress string for valid IPv4, otherwise the trimmed input, so
    /// invalid values still compare as text.
    /// </summary>
    private static string NormalizeIp(string? value)
        => TryParseIpv4(value, out var parsed) && parsed is not null ? parsed.ToString() : (value ?? "").Trim();

    /// <summary>
    /// Precondition: the input must not be empty, because First throws. Every caller first checks
    /// that its list has rules. Ties on requirement level are broken by the higher
    /// SeverityWhenDifferent.
    /// </summary>
    private static EffectiveNetworkPlanRuleItem StrictestRule(IEnumerable<EffectiveNetworkPlanRuleItem> rules)
        => rules.OrderByDescending(RequirementRank).ThenByDescending(x => x.SeverityWhenDifferent).First();

    /// <summary>
    /// Ranks Muss 3, Empfohlen 2, and any other normalized level 1.
    /// </summary>
    private static int RequirementRank(EffectiveNetworkPlanRuleItem rule)
    {
        var level = NetworkStandardRequirementLevels.Normalize(rule.RequirementLevel, rule.SeverityWhenDifferent);
        return string.Equals(level, "Muss", StringComparison.Ordinal) ? 3
            : string.Equals(level, "Empfohlen", StringComparison.Ordinal) ? 2
            : 1;
    }

    /// <summary>
    /// Gives distinct non-blank ranges joined by ", ", or an empty string when no rule has a range.
    /// </summary>
    private static string JoinRanges(IEnumerable<EffectiveNetworkPlanRuleItem> rules)
        => string.Join(", ", rules.Select(x => x.IpRange).Where(x => !string.IsNullOrWhiteSpace(x)).Distinct());

    /// <summary>
    /// Builds a check tied to one rule. The key combines rule id, device type, device id and title,
    /// so checks for different endpoints under one rule get different keys.
    /// </summary>
    private static NetworkPlanCheckItem CreateRuleCheck(
        EffectiveNetworkPlanRuleItem rule,
        string title,
        string message,
        string expected,
        string actual,
        NetworkPlanCheckGroup group,
        bool compliant,
        string deviceType = "",
        Guid? deviceId = null)
    {
        // An accepted exception overrides the outcome both ways. Otherwise a passing check is
        // Compliant and a failing one takes its severity from the rule's level.
        var accepted = IsAcceptedException(rule);
        return new NetworkPlanCheckItem
        {
            CheckKey = $"rule:{rule.EffectiveRuleId}:{deviceType}:{deviceId}:{title}",
            Title = title,
            Message = message,
            ExpectedValue = expected,
            ActualValue = actual,
            DeviceType = deviceType,
            DeviceId = deviceId,
            RuleId = rule.EffectiveRuleId,
            RequirementLevel = NetworkStandardRequirementLevels.Normalize(rule.RequirementLevel, rule.SeverityWhenDifferent),
            ExceptionType = rule.ExceptionType,
            ExceptionNotes = rule.ExceptionNotes,
            Group = group,
            State = compliant
                ? (accepted ? NetworkPlanCheckState.AcceptedException : NetworkPlanCheckState.Compliant)
                : (accepted ? NetworkPlanCheckState.AcceptedException : StateFromRule(rule))
        };
    }

    /// <summary>
    /// Any non-blank exception type counts as accepted except the two exact texts that mean
    /// "matches the standard" or "customer-specific addition". The comparison is ordinal, so any
    /// other spelling counts as accepted.
    /// </summary>
    private static bool IsAcceptedException(EffectiveNetworkPlanRuleItem rule)
        => !string.IsNullOrWhiteSpace(rule.ExceptionType)
            && !string.Equals(rule.ExceptionType, "Keine / entspricht Standard", StringComparison.Ordinal)
            && !string.Equals(rule.ExceptionType, "Kundenspezifische Ergänzung", StringComparison.Ordinal);

    /// <summary>
    /// Optional gives Info and Empfohlen gives Warning. Every other normalized level, including
    /// Muss and unknown values, gives Critical.
    /// </summary>
    private static NetworkPlanCheckState StateFromRule(EffectiveNetworkPlanRuleItem rule)
    {
        var level = NetworkStandardRequirementLevels.Normalize(rule.RequirementLevel, rule.SeverityWhenDifferent);
        return string.Equals(level, "Optional", StringComparison.Ordinal)
            ? NetworkPlanCheckState.Info
            : string.Equals(level, "Empfohlen", StringComparison.Ordinal)
                ? NetworkPlanCheckState.Warning
                : NetworkPlanCheckState.Critical;
    }

    private static int StateRank(NetworkPlanCheckState state)
        => state switch
        {
            NetworkPlanCheckState.Critical => 5,
            NetworkPlanCheckState.Warning => 4,
            NetworkPlanCheckState.AcceptedException => 3,
            NetworkPlanCheckState.Info => 2,
            NetworkPlanCheckState.Compliant => 1,
            _ => 0
        };

    /// <summary>
    /// Returns the first non-blank value trimmed, or "" when every value is null or blank.
    /// </summary>
    private static string FirstNonEmpty(params string?[] values)
        => values.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x))?.Trim() ?? "";

    private static string ValueOrMissing(string? value)
        => string.IsNullOrWhiteSpace(value) ? "nicht dokumentiert" : value.Trim();

    /// <summary>
    /// One addressable device or interface as seen by the endpoint checks. An empty DeviceType
    /// marks gateway and extra interface entries, and RuleCategoryHint is set only for cameras.
    /// </summary>
    private sealed record DocumentedEndpoint(
        string Name,
        string DeviceType,
        string IpAddress,
        Guid? DeviceId,
        NetworkPlanCheckGroup Group,
        Guid? SwitchId = null,
        int? SwitchPortNumber = null,
        bool CheckSwitchAssignment = false,
        string RuleCategoryHint = "");
}
