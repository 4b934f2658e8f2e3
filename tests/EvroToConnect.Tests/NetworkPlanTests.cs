/*
 * Covers network plan handling: resolving the effective plan from standard rules or a customer
 * plan, change detection by fingerprint, site compliance checks, and parsing, normalizing and
 * validating last-octet host ranges. The resolved plan feeds the compliance evaluator, and the
 * statically imported range helper supplies the parsing and overlap rules that customer plan
 * validation and host occupancy rely on.
 */
using EvroTo.Connect.Shared.Contracts;
using static EvroTo.Connect.Shared.Contracts.NetworkPlanIpRangeHelper;

namespace EvroToConnect.Tests;

public class NetworkPlanTests
{
    /// <summary>
    /// Builds an active Standard-profile rule that uses the device type as its category too.
    /// </summary>
    private static NetworkStandardRuleItem Rule(string range, string type, string level, string profile = "Standard", bool active = true) =>
        new() { IpRange = range, DeviceType = type, Category = type, RequirementLevel = level, ProfileName = profile, Active = active };

    [Fact]
    public void ResolverFallsBackToTheProfileAndTracksChangesSinceTheCustomerPlan()
    {
        var standard = new List<NetworkStandardRuleItem>
        {
            Rule(".20 - .29", "Switch", "Empfohlen"),
            Rule(".1", "Gateway", "Muss"),
            Rule(".5", "Firewall", "Muss", active: false),
            Rule(".2", "Gateway", "Muss", profile: "Erweitert")
        };

        // With no customer plan, an unknown padded profile falls back to Standard; inactive and
        // other-profile rules are dropped, and rules sort by host start, so .1 precedes .20 - .29.
        var fallback = EffectiveNetworkPlanResolver.Resolve(null, standard, " unbekannt ");
        Assert.Equal(("AldeRenStandard", "Standard", "AldeRen-IT Standard (Fallback)"), (fallback.Source, fallback.StandardProfileName, fallback.SourceLabel));
        Assert.Equal([".1", ".20 - .29"], fallback.Rules.Select(x => x.IpRange));
        Assert.Equal(standard[1].Id, fallback.Rules[0].SourceStandardRuleId);
        Assert.Equal(["Erweitert"], EffectiveNetworkPlanResolver.FilterRulesForProfile(standard, "ERWEITERT").Select(x => x.ProfileName));

        // The fingerprint ignores rule order and inactive rules: adding the inactive .5 rule and
        // reversing gives the same value.
        var fingerprint = EffectiveNetworkPlanResolver.CalculateStandardFingerprint(standard.Take(2));
        Assert.Equal(fingerprint, EffectiveNetworkPlanResolver.CalculateStandardFingerprint(standard.Take(3).Reverse()));
        // The fingerprint is stored in lower case, so the stored value is compared ignoring case.
        var plan = new CustomerNetworkPlanItem
        {
            IsInitialized = true,
            BaseStandardProfileName = "",
            BaseStandardFingerprint = fingerprint.ToLowerInvariant(),
            Rules =
            [
                new CustomerNetworkPlanRuleItem { IpRange = ".50", Category = "Drucker", ExceptionType = CustomerNetworkPlanExceptionTypes.CustomerRequest },
                new CustomerNetworkPlanRuleItem { IpRange = ".10", Active = false }
            ]
        };
        // The customer plan replaces the standard: its inactive rule is dropped and the exception
        // constant is shown as Kundenwunsch.
        var customer = EffectiveNetworkPlanResolver.Resolve(plan, standard, "Standard");
        Assert.Equal(("CustomerPlan", false), (customer.Source, customer.StandardChangedSinceCustomerPlan));
        var rule = Assert.Single(customer.Rules);
        Assert.Equal((true, "Kundenwunsch"), (rule.IsCustomerSpecific, rule.ExceptionType));

        // Editing a standard rule's description changes the fingerprint and flags a change;
        // without a stored fingerprint no change is reported.
        standard[0].Description = "geändert";
        Assert.True(EffectiveNetworkPlanResolver.Resolve(plan, standard, "Standard").StandardChangedSinceCustomerPlan);
        plan.BaseStandardFingerprint = "";
        Assert.False(EffectiveNetworkPlanResolver.Resolve(plan, standard, "Standard").StandardChangedSinceCustomerPlan);
    }

    [Fact]
    public void ComplianceChecksGatewayDhcpCoreDevicesAddressesAndExceptions()
    {
        var sw = new SwitchItem { Name = "SW1", ManagementIpAddress = "192.168.1.40" };
        var network = new CustomerNetworkItem { Name = "LAN", GatewayIpAddress = "192.168.1.1", DhcpRangeStart = "192.168.1.100", DhcpRangeEnd = "192.168.1.250" };
        var site = new CustomerSiteItem
        {
            Networks = [network],
            Switches = [sw],
            Printers =
            [
                new PrinterItem { Name = "Drucker A", IpAddress = "192.168.1.60", SwitchId = sw.Id, SwitchPortNumber = 3 },
                new PrinterItem { Name = "Drucker B", IpAddress = "192.168.1.60", SwitchPortNumber = 4 }
            ]
        };
        var exception = new EffectiveNetworkPlanRuleItem { EffectiveRuleId = Guid.NewGuid(), IpRange = ".70", Category = "NAS", DeviceType = "NAS", ExceptionType = "Bestandsschutz" };
        var plan = new EffectiveNetworkPlanItem
        {
            Rules =
            [
                new() { EffectiveRuleId = Guid.NewGuid(), IpRange = ".1", DeviceType = "Gateway", StandardName = "Gateway1", RequirementLevel = "Muss" },
                new() { EffectiveRuleId = Guid.NewGuid(), IpRange = ".100 - .200", DeviceType = "DHCP", RequirementLevel = "Empfohlen" },
                new() { EffectiveRuleId = Guid.NewGuid(), IpRange = ".2", DeviceType = "Firewall", RequirementLevel = "Muss" },
                new() { EffectiveRuleId = Guid.NewGuid(), IpRange = ".20 - .29", DeviceType = "Switch", RequirementLevel = "Empfohlen" },
                new() { EffectiveRuleId = Guid.NewGuid(), IpRange = ".50 - .69", DeviceType = "MFP", RequirementLevel = "Optional" },
                exception
            ]
        };

        // Gateway .1 matches; DHCP .100–.250 exceeds .100 - .200; the required firewall is
        // missing; SW1 exists but .40 lies outside .20 - .29; both printers share .60; a port
        // without a switch warns.
        var checks = NetworkPlanComplianceEvaluator.EvaluateSite(site, plan).Checks;
        NetworkPlanCheckState State(string title) => Assert.Single(checks, x => x.Title == title).State;

        Assert.Equal(NetworkPlanCheckState.Compliant, State("Gateway · LAN"));
        Assert.Equal(NetworkPlanCheckState.Warning, State("DHCP-Bereich · LAN"));
        Assert.Equal(NetworkPlanCheckState.Critical, State("Kernkomponente · Firewall"));
        Assert.Equal(NetworkPlanCheckState.Compliant, State("Kernkomponente · Switch"));
        Assert.Equal(NetworkPlanCheckState.Warning, State("IP-Zuordnung · SW1"));
        Assert.Equal(NetworkPlanCheckState.Critical, State("Doppelte IP · 192.168.1.60"));
        Assert.Equal(NetworkPlanCheckState.Compliant, State("IP-Zuordnung · Drucker A"));
        Assert.Equal(NetworkPlanCheckState.Warning, State("Switch/Port · Drucker B"));
        Assert.DoesNotContain(checks, x => x.Title == "Switch/Port · Drucker A");
        Assert.Equal(NetworkPlanCheckState.AcceptedException, State("Dokumentierte Ausnahme · NAS"));
        // Checks come sorted by descending state value, with Info ranked as if it were 1.5.
        Assert.Equal(checks.Select(x => x.State).OrderByDescending(x => x == NetworkPlanCheckState.Info ? 1.5 : (double)x), checks.Select(x => x.State));

        // With no gateway on the network, the default-gateway role supplies .254, which misses the
        // required .1 and is critical.
        network.GatewayIpAddress = "";
        site.NetworkRoles = [new NetworkRoleAssignmentItem { Role = NetworkRoleItem.DefaultGateway, NetworkId = network.Id, IpAddress = "192.168.1.254" }];
        checks = NetworkPlanComplianceEvaluator.EvaluateSite(site, plan).Checks;
        Assert.Equal(("192.168.1.254", NetworkPlanCheckState.Critical), (checks.Single(x => x.Title == "Gateway · LAN").ActualValue, State("Gateway · LAN")));
    }

    [Fact]
    public void HostRangesParseNormalizeAndOverlap()
    {
        // The en dash and padding are accepted, and a trailing dash alone normalizes to a single
        // host.
        Assert.True(TryParse(" .10 – .19 ", out var range));
        Assert.Equal(new HostRange(10, 19), range);
        Assert.True(TryNormalize("10-", out var single));
        Assert.Equal(".10", single);
        // Rejected: empty, host 0, host 255, a reversed range, two dashes and text.
        foreach (var invalid in new[] { "", ".0", "255", ".20 - .10", "1-2-3", "abc" })
            Assert.False(TryParse(invalid, out _), invalid);
        // Unparseable ranges sort last with int.MaxValue; overlap includes both ends, so sharing
        // host 19 overlaps.
        Assert.Equal((int.MaxValue, 19), (GetSortStart("x"), GetSortEnd(".10-.19")));
        Assert.True(Overlaps(new HostRange(10, 19), new HostRange(19, 25)));
        Assert.False(Overlaps(new HostRange(10, 19), new HostRange(20, 25)));
    }

    [Fact]
    public void CustomerPlanValidationNormalizesAndRejectsInvalidOrOverlappingRanges()
    {
        var first = new CustomerNetworkPlanRuleItem { Category = "Drucker", IpRange = "50-59" };
        var inactive = new CustomerNetworkPlanRuleItem { StandardName = "Alt", IpRange = ".55", Active = false };
        var plan = new CustomerNetworkPlanItem { IsInitialized = true, Rules = [first, inactive, new() { IpRange = "60" }] };

        // Ranges are rewritten into the ".a - .b" form; the inactive .55 inside .50 - .59 is not
        // an overlap.
        Assert.True(TryValidateAndNormalizeCustomerPlan(plan, out var message), message);
        Assert.Equal([".50 - .59", ".55", ".60"], plan.Rules.Select(x => x.IpRange));
        // Occupied hosts come back without duplicates; passing a rule id leaves that rule out,
        // here the .60 rule.
        Assert.Equal([50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60], GetOccupiedHosts(plan.Rules).Order());
        Assert.Equal([50, 51, 52, 53, 54, 55, 56, 57, 58, 59], GetOccupiedHosts(plan.Rules, plan.Rules[2].Id, onlyActive: false).Order());

        // .59 - .61 overlaps the Drucker range at host 59; a rule without category or name is
        // called "Unbenannte Vorgabe".
        plan.Rules.Add(new() { IpRange = ".59 - .61" });
        Assert.False(TryValidateAndNormalizeCustomerPlan(plan, out message));
        Assert.Equal("IP-Bereich doppelt bzw. überlappend: ‚Drucker‘ (.50 - .59) überschneidet sich mit ‚Unbenannte Vorgabe‘ (.59 - .61).", message);

        plan.Rules.Add(new() { Category = "Kamera", IpRange = ".300" });
        Assert.False(TryValidateAndNormalizeCustomerPlan(plan, out message));
        Assert.StartsWith("Die Vorgabe ‚Kamera‘ enthält den ungültigen IP-Eintrag ‚.300‘.", message);
        // A plan that is not initialized passes validation even with an unparseable range.
        Assert.True(TryValidateAndNormalizeCustomerPlan(new CustomerNetworkPlanItem { Rules = [new() { IpRange = "x" }] }, out _));
    }
}
