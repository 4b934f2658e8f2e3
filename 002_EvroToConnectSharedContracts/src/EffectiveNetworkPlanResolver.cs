/*
 * Builds the target network plan that later comparisons use. If a customer plan exists and is
 * initialized, its active rules win; otherwise the active rules of one standard profile are copied
 * in. Resolve filters the standard rules by profile through FilterRulesForProfile, hashes them
 * with CalculateStandardFingerprint and compares that hash with the one stored on the customer
 * plan, so callers can tell that the standard changed after the customer plan was taken. Both rule
 * kinds are mapped into one EffectiveNetworkPlanRuleItem shape, sorted by IP range start, end and
 * category.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts
{
    /// <summary>
    /// Ermittelt den wirksamen Soll-Plan: den initialisierten Kundenplan oder, ersatzweise, die aktiven Regeln des Standardprofils.
    /// </summary>
    public static class EffectiveNetworkPlanResolver
    {
        /// <summary>
        /// These values are written into EffectiveNetworkPlanItem.Source; UsesCustomerPlan compares
        /// against CustomerPlanSource ordinally, so changing the text changes how stored or
        /// serialized results are read.
        /// </summary>
        public const string CustomerPlanSource = "CustomerPlan";
        public const string AldeRenStandardSource = "AldeRenStandard";

        /// <summary>
        /// A null customer plan, or one with IsInitialized false, falls back to the standard rules,
        /// and null standardRules act as an empty set, so the result may have zero rules but is
        /// never null.
        /// </summary>
        public static EffectiveNetworkPlanItem Resolve(
            CustomerNetworkPlanItem? customerPlan,
            IEnumerable<NetworkStandardRuleItem>? standardRules,
            string? selectedStandardProfileName = null)
        {
            // Comparing with true turns a null plan into false, so customerPlan is dereferenced
            // below only when this flag is set.
            var customerInitialized = customerPlan?.IsInitialized == true;
            var selectedProfile = NetworkStandardProfileNames.Normalize(selectedStandardProfileName);
            // An initialized plan keeps the profile it was based on and falls back to the selected
            // name only when that is blank; without a plan the selected name is used. Example:
            // plan initialized, BaseStandardProfileName empty, selected name given, so the
            // selected name is normalized and used.
            var standardProfile = customerInitialized
                ? NetworkStandardProfileNames.Normalize(string.IsNullOrWhiteSpace(customerPlan!.BaseStandardProfileName)
                    ? selectedProfile
                    : customerPlan.BaseStandardProfileName)
                : selectedProfile;

            // The standard rules are filtered even when the customer plan wins, because their
            // fingerprint feeds the change check below; the sort order matters only for the
            // fallback rule list.
            var filteredStandardRules = FilterRulesForProfile(standardRules, standardProfile)
                .Where(rule => rule.Active)
                .OrderBy(rule => NetworkPlanIpRangeHelper.GetSortStart(rule.IpRange))
                .ThenBy(rule => NetworkPlanIpRangeHelper.GetSortEnd(rule.IpRange))
                .ThenBy(rule => rule.Category)
                .ToList();

            var currentFingerprint = CalculateStandardFingerprint(filteredStandardRules);
            var result = new EffectiveNetworkPlanItem
            {
                Source = customerInitialized ? CustomerPlanSource : AldeRenStandardSource,
                CustomerPlanInitialized = customerInitialized,
                StandardProfileName = standardProfile,
                CurrentStandardFingerprint = currentFingerprint,
                CustomerBaseStandardFingerprint = customerPlan?.BaseStandardFingerprint ?? "",
                CustomerBaseStandardSnapshotAt = customerPlan?.BaseStandardSnapshotAt
            };

            // The change flag needs all four conditions: a plan without a stored fingerprint never
            // reports a change, and differences in hex letter case are ignored.
            result.StandardChangedSinceCustomerPlan = customerInitialized
                && !string.IsNullOrWhiteSpace(result.CustomerBaseStandardFingerprint)
                && !string.IsNullOrWhiteSpace(currentFingerprint)
                && !string.Equals(result.CustomerBaseStandardFingerprint, currentFingerprint, StringComparison.OrdinalIgnoreCase);

            if (customerInitialized)
            {
                // Null or inactive customer rules are dropped and a null Rules list counts as
                // empty; the same range and category ordering as for standard rules keeps both
                // sources comparable.
                result.Rules = (customerPlan!.Rules ?? new List<CustomerNetworkPlanRuleItem>())
                    .Where(rule => rule != null && rule.Active)
                    .OrderBy(rule => NetworkPlanIpRangeHelper.GetSortStart(rule.IpRange))
                    .ThenBy(rule => NetworkPlanIpRangeHelper.GetSortEnd(rule.IpRange))
                    .ThenBy(rule => rule.Category)
                    .Select(FromCustomerRule)
                    .ToList();
            }
            else
            {
                result.Rules = filteredStandardRules.Select(FromStandardRule).ToList();
            }

            return result;
        }

        /// <summary>
        /// Both sides go through NetworkStandardProfileNames.Normalize before an ordinal
        /// comparison. Null entries and a null sequence yield no rules, and activity is not checked
        /// here.
        /// </summary>
        public static List<NetworkStandardRuleItem> FilterRulesForProfile(
            IEnumerable<NetworkStandardRuleItem>? rules,
            string? profileName)
        {
            var normalizedProfile = NetworkStandardProfileNames.Normalize(profileName);
            return (rules ?? Enumerable.Empty<NetworkStandardRuleItem>())
                .Where(rule => rule != null)
                .Where(rule => string.Equals(
                    NetworkStandardProfileNames.Normalize(rule.ProfileName),
                    normalizedProfile,
                    StringComparison.Ordinal))
                .ToList();
        }

        /// <summary>
        /// Hashes a canonical text of the active rules with SHA-256. A change to any listed field
        /// of an active rule changes the result, as does adding, removing or deactivating a rule;
        /// input order does not.
        /// </summary>
        public static string CalculateStandardFingerprint(IEnumerable<NetworkStandardRuleItem>? rules)
        {
            // Each rule becomes one pipe-separated line. Text fields are trimmed and null becomes
            // empty, so null and whitespace-only values hash the same.
            var lines = (rules ?? Enumerable.Empty<NetworkStandardRuleItem>())
                .Where(rule => rule != null && rule.Active)
                .OrderBy(rule => rule.Id)
                .Select(rule => string.Join("|",
                    rule.Id,
                    Normalize(rule.IpRange),
                    Normalize(rule.Category),
                    Normalize(rule.StandardName),
                    Normalize(rule.Description),
                    Normalize(rule.DeviceType),
                    rule.SeverityWhenDifferent,
                    rule.Active));

            var canonical = string.Join("\n", lines);
            // Convert.ToHexString yields uppercase hex, 64 characters for the 32-byte digest.
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(canonical)));
        }

        /// <summary>
        /// Keeps the customer rule's own Id and its stored link to a standard rule. Null texts
        /// become empty, and a missing exception type gets the default "Keine / entspricht
        /// Standard" marker.
        /// </summary>
        private static EffectiveNetworkPlanRuleItem FromCustomerRule(CustomerNetworkPlanRuleItem rule)
        {
            return new EffectiveNetworkPlanRuleItem
            {
                EffectiveRuleId = rule.Id,
                SourceStandardRuleId = rule.SourceStandardRuleId,
                IpRange = rule.IpRange ?? "",
                Category = rule.Category ?? "",
                StandardName = rule.StandardName ?? "",
                Description = rule.Description ?? "",
                DeviceType = rule.DeviceType ?? "",
                SeverityWhenDifferent = rule.SeverityWhenDifferent,
                RequirementLevel = NetworkStandardRequirementLevels.Normalize(rule.RequirementLevel, rule.SeverityWhenDifferent),
                ExceptionType = rule.ExceptionType ?? "Keine / entspricht Standard",
                ExceptionNotes = rule.ExceptionNotes ?? "",
                IsCustomerSpecific = rule.IsCustomerSpecific
            };
        }

        /// <summary>
        /// A standard rule's Id serves as both the effective and the source id, with the default
        /// exception marker and IsCustomerSpecific false. This gives fallback rows the same shape
        /// as unchanged customer rows.
        /// </summary>
        private static EffectiveNetworkPlanRuleItem FromStandardRule(NetworkStandardRuleItem rule)
        {
            return new EffectiveNetworkPlanRuleItem
            {
                EffectiveRuleId = rule.Id,
                SourceStandardRuleId = rule.Id,
                IpRange = rule.IpRange ?? "",
                Category = rule.Category ?? "",
                StandardName = rule.StandardName ?? "",
                Description = rule.Description ?? "",
                DeviceType = rule.DeviceType ?? "",
                SeverityWhenDifferent = rule.SeverityWhenDifferent,
                RequirementLevel = NetworkStandardRequirementLevels.Normalize(rule.RequirementLevel, rule.SeverityWhenDifferent),
                ExceptionType = "Keine / entspricht Standard",
                ExceptionNotes = "",
                IsCustomerSpecific = false
            };
        }

        private static string Normalize(string? value)
        {
            return (value ?? "").Trim();
        }
    }

    public sealed class EffectiveNetworkPlanItem
    {
        public string Source { get; set; } = EffectiveNetworkPlanResolver.AldeRenStandardSource;
        public bool CustomerPlanInitialized { get; set; }
        public bool StandardChangedSinceCustomerPlan { get; set; }
        public string StandardProfileName { get; set; } = "Standard";
        public string CurrentStandardFingerprint { get; set; } = "";
        public string CustomerBaseStandardFingerprint { get; set; } = "";
        public DateTime? CustomerBaseStandardSnapshotAt { get; set; }
        public List<EffectiveNetworkPlanRuleItem> Rules { get; set; } = new();

        /// <summary>
        /// Both computed properties are excluded from JSON, so a deserialized item derives them
        /// again from Source and StandardProfileName.
        /// </summary>
        [JsonIgnore]
        public bool UsesCustomerPlan =>
            string.Equals(Source, EffectiveNetworkPlanResolver.CustomerPlanSource, StringComparison.Ordinal);

        [JsonIgnore]
        public string SourceLabel => UsesCustomerPlan
            ? "Kundenspezifischer Soll-Plan"
            : $"AldeRen-IT {StandardProfileName} (Fallback)";
    }

    /// <summary>
    /// One row of the effective plan, shared by both origins; text fields default to empty so
    /// consumers need not handle null.
    /// </summary>
    public sealed class EffectiveNetworkPlanRuleItem
    {
        public Guid EffectiveRuleId { get; set; }
        /// <summary>
        /// Equals EffectiveRuleId for standard rules; for customer rules it is copied as stored and
        /// may be null.
        /// </summary>
        public Guid? SourceStandardRuleId { get; set; }
        public bool IsCustomerSpecific { get; set; }
        public string IpRange { get; set; } = "";
        public string Category { get; set; } = "";
        public string StandardName { get; set; } = "";
        public string Description { get; set; } = "";
        public string DeviceType { get; set; } = "";
        public int SeverityWhenDifferent { get; set; } = 1;
        public string RequirementLevel { get; set; } = "Empfohlen";
        public string ExceptionType { get; set; } = "Keine / entspricht Standard";
        public string ExceptionNotes { get; set; } = "";
    }
}
