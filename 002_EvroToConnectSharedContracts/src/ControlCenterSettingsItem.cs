/*
 * Defines the settings contracts for a control center, which System.Text.Json serializes: one root
 * object that gathers the nested sections, static value classes that map free text onto fixed
 * value sets, and one evaluator that checks current printers against a stored target state.
 * Properties marked JsonIgnore are not written or read by the serializer. They are either computed
 * display strings or the PIN hash material. Each Normalize helper here returns a fixed default for
 * null, blank or unknown input instead of throwing. This keeps stored strings usable even when
 * they were typed freely or saved under older spellings. The printer evaluator filters its inputs,
 * checks the default printer, then each expected printer, then any extra printers, and returns a
 * status with a message capped at four issues.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Root settings object. Every nested section and list starts as a fresh instance or list when the
/// object is built, so code that builds it with new() never sees null sections.
/// </summary>
public class ControlCenterSettingsItem
{
    public CompanyIdentitySettingsItem Company { get; set; } = new();

    public string PcVisitCompanyAccountId { get; set; } = "PCVISIT_ACCOUNT_ID";

    /// <summary>
    /// Hash, salt and iteration count are kept out of JSON. ClientAdminPinConfigured and
    /// ClientAdminPinUpdatedAt are still serialized, so a client can see the PIN status without the
    /// hash material.
    /// </summary>
    [JsonIgnore]
    public string ClientAdminPinHash { get; set; } = "";

    [JsonIgnore]
    public string ClientAdminPinSalt { get; set; } = "";

    [JsonIgnore]
    public int ClientAdminPinIterations { get; set; }

    public DateTime? ClientAdminPinUpdatedAt { get; set; }

    public bool ClientAdminPinConfigured { get; set; }

    public string DefaultMyFritzEmail { get; set; } = "status@support.example";

    public bool RustDeskEnabled { get; set; }

    public string RustDeskIdServer { get; set; } = "";

    public string RustDeskRelayServer { get; set; } = "";

    public string RustDeskApiServer { get; set; } = "";

    public string RustDeskPublicKey { get; set; } = "";

    public string RustDeskConfigString { get; set; } = "";

    public string RustDeskNotes { get; set; } = "";

    public MailDeliverySettingsItem Mail { get; set; } = new();

    public Microsoft365GraphSettingsItem Microsoft365 { get; set; } = new();

    public PasswordPolicySettingsItem PasswordPolicy { get; set; } = new();

    public int DefaultWarrantyYears { get; set; } = 5;

    public KeePassRecoverySettingsItem KeePassRecovery { get; set; } = new();

    public ClientHealthThresholdSettingsItem ClientHealthThresholds { get; set; } = new();

    public BackupMonitoringThresholdSettingsItem BackupMonitoringThresholds { get; set; } = new();

    public DomainReputationSettingsItem DomainReputation { get; set; } = new();

    public CustomerDocumentationSettingsItem CustomerDocumentation { get; set; } = new();

    public ClientUpdateRolloutSettingsItem ClientUpdateRollout { get; set; } = new();

    public bool IncludeDomainReputationSettings { get; set; }

    public bool IncludeClientUpdateRolloutSettings { get; set; }

    /// <summary>
    /// The catalog factory runs on every construction, including the one System.Text.Json performs
    /// before it assigns any OnboardingTemplate value found in the payload.
    /// </summary>
    public List<CustomerOnboardingTemplateItem> OnboardingTemplate { get; set; } = CustomerOnboardingCatalog.CreateDefaultTemplate();

    public bool OnboardingTemplateInitialized { get; set; }

    public bool IncludeOnboardingTemplateSettings { get; set; }

    public WeeklyPlanningSettingsItem WeeklyPlanning { get; set; } = WeeklyPlanningSettingsItem.CreateDefault();

    public bool IncludeWeeklyPlanningSettings { get; set; }

    public bool IncludeCustomerDocumentationSettings { get; set; }

    public bool IncludeClientHealthThresholdSettings { get; set; }

    public List<NetworkStandardRuleItem> NetworkStandardRules { get; set; } = [];

    public List<ContractPackageSettingsItem> ContractPackages { get; set; } = [];

    public List<ServiceCatalogEntryItem> ServiceCatalog { get; set; } = [];

    /// <summary>
    /// Uses local time (DateTime.Now), unlike LastSuccessfulWeeklyGenerationUtc in the
    /// documentation settings, which is named as UTC.
    /// </summary>
    public DateTime UpdatedAt { get; set; } = DateTime.Now;
}

public class KeePassRecoverySettingsItem
{
    public bool NetworkArchiveEnabled { get; set; }

    public string NetworkPath { get; set; } = "";

    public string ArchivePassword { get; set; } = "";

    public int RetentionVersions { get; set; } = 20;
}

public class ClientHealthThresholdSettingsItem
{
    /// <summary>
    /// Returns a plain new instance, so the defaults are exactly the property initializers below.
    /// </summary>
    public static ClientHealthThresholdSettingsItem CreateDefault() => new();

    /// <summary>
    /// Free-space thresholds fall as severity rises (warning 10, critical 5), while the memory
    /// thresholds rise (warning 85, critical 95). Nothing here checks that warning and critical
    /// keep that order.
    /// </summary>
    public double DiskWarningFreePercent { get; set; } = 10;
    public double DiskCriticalFreePercent { get; set; } = 5;
    public double DiskWarningFreeGb { get; set; } = 10;
    public double DiskCriticalFreeGb { get; set; } = 5;
    public double MemoryWarningPercent { get; set; } = 85;
    public double MemoryCriticalPercent { get; set; } = 95;
    public double CpuWarningPercent { get; set; } = 95;
    public int LatestHotFixWarningDays { get; set; } = 90;
    public int UptimeWarningDays { get; set; } = 30;
    public int HealthDataStaleMinutes { get; set; } = 20;
    public int DiskErrorWarningCount { get; set; } = 1;
    public int DiskErrorCriticalCount { get; set; } = 3;
    public int DiskWarningWarningCount { get; set; } = 3;
}

public class BackupMonitoringThresholdSettingsItem
{
    /// <summary>
    /// Missed-run counts, storage percentages and service minutes, each as a warning and critical
    /// pair; the critical default is the larger value in every pair.
    /// </summary>
    public int MissedRunsWarning { get; set; } = 1;
    public int MissedRunsCritical { get; set; } = 2;
    public double StorageWarningPercent { get; set; } = 80;
    public double StorageCriticalPercent { get; set; } = 95;
    public int ServiceWarningMinutes { get; set; } = 30;
    public int ServiceCriticalMinutes { get; set; } = 240;
}

public class DomainReputationSettingsItem
{
    /// <summary>
    /// The feature is on by default, but each provider below (HetrixTools, Spamhaus, AbuseIPDB)
    /// defaults to disabled with an empty key.
    /// </summary>
    public bool Enabled { get; set; } = true;
    public int AutomaticCheckIntervalHours { get; set; } = 6;

    public bool HetrixToolsEnabled { get; set; }
    public string HetrixToolsApiKey { get; set; } = "";
    public bool HetrixToolsAutoSync { get; set; } = true;
    public bool HetrixToolsIncludeWebsiteIps { get; set; } = true;
    public bool HetrixToolsIncludeMailServerIps { get; set; }

    public bool SpamhausEnabled { get; set; }
    public string SpamhausDqsKey { get; set; } = "";

    public bool AbuseIpDbEnabled { get; set; }
    public string AbuseIpDbApiKey { get; set; } = "";
    public int AbuseIpDbMaxAgeDays { get; set; } = 90;
    /// <summary>
    /// With the defaults, an AbuseIPDB score of 25 to 74 falls in the warning band and 75 or more
    /// in the critical band, provided the consumer compares with greater-or-equal.
    /// </summary>
    public int AbuseIpDbWarningScore { get; set; } = 25;
    public int AbuseIpDbCriticalScore { get; set; } = 75;

    public bool IncludeWebsiteIps { get; set; } = true;
    public bool IncludeMailServerIps { get; set; } = true;
}

/// <summary>Produktprofile für flexible Netzwerk-Standards.</summary>
public static class NetworkStandardProfileNames
{
    public const string Basis = "Basis";
    public const string Standard = "Standard";
    /// <summary>
    /// The constant is named Advanced but holds the stored value "Erweitert"; input must match the
    /// value, not the constant name.
    /// </summary>
    public const string Advanced = "Erweitert";

    public static IReadOnlyList<string> All { get; } =
    [
        Basis,
        Standard,
        Advanced
    ];

    /// <summary>
    /// Trims the input, compares it case-insensitively with All and returns the canonical spelling.
    /// For example " erweitert " gives "Erweitert". Null, blank, or text such as "Advanced" that is
    /// not a stored value gives Standard.
    /// </summary>
    public static string Normalize(string value)
        => All.FirstOrDefault(x => string.Equals(x, (value ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
           ?? Standard;
}

/// <summary>Anforderungsstufen produktseitig benennen, technisch aber kompatibel halten.</summary>
public static class NetworkStandardRequirementLevels
{
    public const string Must = "Muss";
    public const string Recommended = "Empfohlen";
    public const string Optional = "Optional";

    public static IReadOnlyList<string> All { get; } =
    [
        Must,
        Recommended,
        Optional
    ];

    /// <summary>
    /// Text that matches a level case-insensitively wins, so "muss" gives "Muss". Otherwise the
    /// level comes from legacySeverity: an empty value with legacySeverity 3 gives Must, and the
    /// default of 1 gives Recommended.
    /// </summary>
    public static string Normalize(string? value, int legacySeverity = 1)
    {
        var normalized = (value ?? "").Trim();
        return All.FirstOrDefault(x => string.Equals(x, normalized, StringComparison.OrdinalIgnoreCase))
               ?? FromLegacySeverity(legacySeverity);
    }

    /// <summary>
    /// Severity 2 or higher is Must, exactly 1 is Recommended, and 0 or any negative value is
    /// Optional.
    /// </summary>
    public static string FromLegacySeverity(int severity) => severity switch
    {
        >= 2 => Must,
        1 => Recommended,
        _ => Optional
    };
}

public class NetworkStandardRuleItem
{
    /// <summary>
    /// A new Guid is created on every construction. Deserialization replaces it when the JSON
    /// carries an Id.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();

    public string ProfileName { get; set; } = NetworkStandardProfileNames.Standard;

    /// <summary>
    /// Empty by default, and empty text is not one of the levels.
    /// NetworkStandardRequirementLevels.Normalize(RequirementLevel, SeverityWhenDifferent)
    /// therefore gives Recommended for a new rule, because SeverityWhenDifferent defaults to 1.
    /// </summary>
    public string RequirementLevel { get; set; } = "";

    public string IpRange { get; set; } = "";

    public string Category { get; set; } = "";

    public string StandardName { get; set; } = "";

    public string Description { get; set; } = "";

    public string DeviceType { get; set; } = "";

    public int SeverityWhenDifferent { get; set; } = 1;

    public bool Active { get; set; } = true;

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            // With a blank category the label shows the IP range, or "Neue Regel" if that is blank
            // too. Otherwise it joins the range and category with " · ".
            var detail = string.IsNullOrWhiteSpace(Category)
                ? (string.IsNullOrWhiteSpace(IpRange) ? "Neue Regel" : IpRange)
                : $"{IpRange} · {Category}";

            return $"[{NetworkStandardProfileNames.Normalize(ProfileName)}] {detail}";
        }
    }
}

public class ContractPackageSettingsItem
{
    public string Name { get; set; } = "";

    public decimal MonthlyPriceNet { get; set; }

    /// <summary>
    /// Optionaler Kundenpreis für Remote Help Center. Bestehende Verträge ohne
    /// diesen Wert verwenden weiterhin MonthlyPriceNet als Fallback.
    /// </summary>
    public decimal? CustomerMonthlyPriceNet { get; set; }

    public int IncludedMinutes { get; set; }

    /// <summary>
    /// Nullable, so an unset 15-minute rate can be told apart from an explicit rate of zero.
    /// </summary>
    public decimal? SupportWork15MinutePriceNet { get; set; }

    public decimal? CustomerSupportWork15MinutePriceNet { get; set; }

    public bool OPNsenseIncluded { get; set; }

    public bool MonitoringIncluded { get; set; }

    public string SupportContactName { get; set; } = "";

    public string SupportEmail { get; set; } = "";

    public string SupportPhone { get; set; } = "";

    public string SupportHoursText { get; set; } = "";

    public List<SupportExtensionSettingsItem> SupportExtensions { get; set; } = [];

    public string Summary { get; set; } = "";

    public List<string> Benefits { get; set; } = [];

    public bool Active { get; set; } = true;
}

/// <summary>
/// Katalogeintrag für remote- oder telefonisch zusätzlich aktivierbare Support-Zeiten eines Vertrags.
/// Der Basisvertrag enthält weiterhin seine eigenen hinterlegten Kontakt- und Zeitangaben.
/// </summary>
public class SupportExtensionSettingsItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = "";

    public string SupportHoursText { get; set; } = "";

    public decimal MonthlyPriceNet { get; set; }

    public decimal? CustomerMonthlyPriceNet { get; set; }

    public string SupportEmailOverride { get; set; } = "";

    public string SupportPhoneOverride { get; set; } = "";

    public string SupportContactNameOverride { get; set; } = "";

    public bool Active { get; set; } = true;

    /// <summary>
    /// The customer price falls back to MonthlyPriceNet when it is null. N2 uses the current
    /// culture, so separators depend on the machine. For example, Name "Samstag", MonthlyPriceNet
    /// 20 and no customer price show +20.00 for both prices under an English culture.
    /// </summary>
    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(Name)
        ? "Neue Support-Erweiterung"
        : $"{Name} · Bestand +{MonthlyPriceNet:N2} / Kunde +{(CustomerMonthlyPriceNet ?? MonthlyPriceNet):N2} EUR/Monat";
}

public class ServiceCatalogEntryItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Code { get; set; } = "";
    public string Name { get; set; } = "";
    public string Category { get; set; } = "Lizenz";
    public string BillingUnit { get; set; } = "pro Benutzer";
    public decimal MonthlyPriceNet { get; set; }
    public decimal? CustomerPriceNet { get; set; }
    public decimal SetupPriceNet { get; set; }
    public decimal? CustomerSetupPriceNet { get; set; }
    public bool Active { get; set; } = true;

    /// <summary>Sichtbarkeit und öffentliche Präsentation im Remote Help Center.</summary>
    public string Audience { get; set; } = "Firmenkunde";

    public string PublicPriceText { get; set; } = "";

    public decimal? PublicPriceGross { get; set; }

    public string PublicDescription { get; set; } = "";

    public int PublicSortOrder { get; set; }

    public bool ShowInPrivateSupport { get; set; }

    public bool ShowInPrivatePriceList { get; set; }

    public bool ShowInPrivateEmergencyPriceList { get; set; }

    public bool ShowInBusinessSupport { get; set; }

    public bool FeatureInBusinessSupport { get; set; }

    public int IncludedStorageGb { get; set; }

    public int MaxDevices { get; set; }

    public string Notes { get; set; } = "";

    /// <summary>
    /// Uses the public price form only when ServiceCatalogAudienceValues.IncludesPrivate accepts
    /// the audience and a gross price or price text exists. Otherwise it shows the net stock and
    /// customer prices, where the customer price falls back to MonthlyPriceNet, and appends the
    /// billing unit when one is set.
    /// </summary>
    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(Name)
        ? "Neuer Katalogeintrag"
        : ServiceCatalogAudienceValues.IncludesPrivate(Audience)
        && (PublicPriceGross.HasValue || !string.IsNullOrWhiteSpace(PublicPriceText))
            ? $"{Name} · {PublicPriceDisplay} · {ServiceCatalogAudienceValues.Normalize(Audience)}"
            : $"{Name} · Bestand {MonthlyPriceNet:N2} / Kunde {(CustomerPriceNet ?? MonthlyPriceNet):N2} EUR{(string.IsNullOrWhiteSpace(BillingUnit) ? "" : $" · {BillingUnit}")}";

    [JsonIgnore]
    public string PublicPriceDisplay
    {
        get
        {
            // Free price text takes precedence over the numeric gross price and is returned
            // trimmed.
            if (!string.IsNullOrWhiteSpace(PublicPriceText))
                return PublicPriceText.Trim();
            if (PublicPriceGross is null)
                return "Preis auf Anfrage";

            // Always formats with de-DE, whatever the current culture is. For example, 1234.5
            // becomes "1.234,50 €".
            var amount = PublicPriceGross.Value
                .ToString("N2", System.Globalization.CultureInfo.GetCultureInfo("de-DE")) + " €";
            var unit = (BillingUnit ?? "").Trim();
            // A non-blank unit is appended unless it is "pauschal" in any casing. With unit "pro
            // Monat" the result is "1.234,50 € pro Monat"; with "Pauschal" it is just "1.234,50
            // €".
            return !string.IsNullOrWhiteSpace(unit)
                && !unit.Equals("pauschal", StringComparison.OrdinalIgnoreCase)
                ? amount + " " + unit
                : amount;
        }
    }
}

/// <summary>Feste Kommunikations- und Vertraulichkeitsprofile für den Export.</summary>
public static class CustomerDocumentationProfileValues
{
    public const string WithoutPasswords = "WithoutPasswords";
    public const string CustomerPasswords = "CustomerPasswords";
    public const string FullHandover = "FullHandover";
    public const string PartnerWeekly = "PartnerWeekly";

    /// <summary>
    /// PartnerWeekly is left out of this list, although Normalize accepts it, so it is a valid
    /// stored profile but not one offered for manual selection.
    /// </summary>
    public static IReadOnlyList<string> ManualProfiles { get; } =
    [
        WithoutPasswords,
        CustomerPasswords,
        FullHandover
    ];

    /// <summary>
    /// Compares the trimmed input case-insensitively with three of the profiles. Anything else,
    /// including null, blank or unknown text, becomes WithoutPasswords.
    /// </summary>
    public static string Normalize(string? value)
    {
        var normalized = (value ?? "").Trim();
        if (normalized.Equals(CustomerPasswords, StringComparison.OrdinalIgnoreCase)) return CustomerPasswords;
        if (normalized.Equals(FullHandover, StringComparison.OrdinalIgnoreCase)) return FullHandover;
        if (normalized.Equals(PartnerWeekly, StringComparison.OrdinalIgnoreCase)) return PartnerWeekly;
        return WithoutPasswords;
    }

    /// <summary>
    /// Normalizes first, so null or unknown input gets the label for the no-password profile.
    /// </summary>
    public static string ToDisplayText(string? value) => Normalize(value) switch
    {
        CustomerPasswords => "Kundendokumentation mit Kundenzugängen",
        FullHandover => "Vollständige Übergabe-Dokumentation",
        PartnerWeekly => "Partner-Dokumentation / Wochen-Doku",
        _ => "IT-Dokumentation ohne Kennwörter"
    };
}

public class CustomerDocumentationSettingsItem
{
    public bool WeeklyPartnerGenerationEnabled { get; set; } = true;

    /// <summary>
    /// Not initialized, so it defaults to DayOfWeek.Sunday, the enum's zero value.
    /// </summary>
    public DayOfWeek WeeklyPartnerDay { get; set; }

    /// <summary>
    /// A plain int with no range check here. The default 2 is within 0 to 23.
    /// </summary>
    public int WeeklyPartnerHour { get; set; } = 2;

    public CustomerDocumentationSectionSelectionItem DefaultPartnerSections { get; set; }
        = CustomerDocumentationSectionSelectionItem.CreatePartnerDefault();

    public List<CustomerDocumentationCustomerSettingsItem> Customers { get; set; } = [];
}

public class CustomerDocumentationCustomerSettingsItem
{
    public string CustomerNumber { get; set; } = "";

    public bool WeeklyPartnerEnabled { get; set; }

    public bool UseDefaultPartnerSections { get; set; } = true;

    public CustomerDocumentationSectionSelectionItem PartnerSections { get; set; }
        = CustomerDocumentationSectionSelectionItem.CreatePartnerDefault();

    public bool PartnerPdfPasswordProtected { get; set; } = true;

    public string PartnerPdfPassword { get; set; } = "";

    public DateTime? LastSuccessfulWeeklyGenerationUtc { get; set; }
}

public class CustomerDocumentationSectionSelectionItem
{
    /// <summary>
    /// Only SupportAndOrders defaults to false below, so setting it here makes every section true.
    /// </summary>
    public static CustomerDocumentationSectionSelectionItem CreateAll()
        => new() { SupportAndOrders = true };

    /// <summary>
    /// Sets all seventeen flags explicitly, so this selection does not change if the property
    /// defaults below change.
    /// </summary>
    public static CustomerDocumentationSectionSelectionItem CreatePartnerDefault() => new()
    {
        MasterData = true,
        ContactsAndEmployees = false,
        NetworkOverview = true,
        RoutersAndFirewalls = true,
        SwitchesAndPorts = true,
        AccessPointsAndWifi = true,
        ServersAndNas = true,
        Clients = true,
        Printers = true,
        Telephony = false,
        VideoSurveillance = false,
        MobileAndOtherDevices = false,
        Microsoft365AndLicenses = false,
        MaintenanceAndBackup = false,
        SupportAndOrders = false,
        DocumentsIndex = false,
        SiteAgentsAndMonitoring = true
    };

    public bool MasterData { get; set; } = true;
    public bool ContactsAndEmployees { get; set; } = true;
    public bool NetworkOverview { get; set; } = true;
    public bool RoutersAndFirewalls { get; set; } = true;
    public bool SwitchesAndPorts { get; set; } = true;
    public bool AccessPointsAndWifi { get; set; } = true;
    public bool ServersAndNas { get; set; } = true;
    public bool Clients { get; set; } = true;
    public bool Printers { get; set; } = true;
    public bool Telephony { get; set; } = true;
    public bool VideoSurveillance { get; set; } = true;
    public bool MobileAndOtherDevices { get; set; } = true;
    public bool Microsoft365AndLicenses { get; set; } = true;
    public bool MaintenanceAndBackup { get; set; } = true;
    /// <summary>
    /// The only section without a true default, so new() selects everything except support and
    /// orders.
    /// </summary>
    public bool SupportAndOrders { get; set; }
    public bool DocumentsIndex { get; set; } = true;
    public bool SiteAgentsAndMonitoring { get; set; } = true;
}

public class CustomerDocumentationPdfRequest
{
    public string Profile { get; set; } = CustomerDocumentationProfileValues.WithoutPasswords;

    public CustomerDocumentationSectionSelectionItem? Sections { get; set; }

    public string PdfPassword { get; set; } = "";
}

/// <summary>Soll-Zustand für Drucker und Standarddrucker.</summary>
public static class ClientPrinterMonitoringEvaluator
{
    public static (string Status, string Message) Evaluate(
        ClientPrinterMonitoringConfigurationItem? configuration,
        IEnumerable<ClientPrinterSnapshot> currentPrinters,
        string? currentDefaultPrinterName)
    {
        // A null configuration is replaced by a default instance, and that instance's Enabled
        // value then decides the early return.
        var expected = configuration ?? new ClientPrinterMonitoringConfigurationItem();
        if (!expected.Enabled)
            return ("Unknown", "Druckerüberwachung nicht aktiviert.");

        // A null sequence counts as empty. Null entries, virtual printers and unnamed printers are
        // dropped, so they can neither satisfy an expectation nor be reported as extra.
        var current = (currentPrinters ?? [])
            .Where(item => item is not null && !item.IsVirtual && !string.IsNullOrWhiteSpace(item.Name))
            .ToList();
        var expectedPrinters = (expected.ExpectedPrinters ?? [])
            .Where(item => item is not null && !string.IsNullOrWhiteSpace(item.Name))
            .ToList();
        var issues = new List<string>();

        // Both names are trimmed and null becomes empty, so a blank expected default and a missing
        // current default count as equal and raise no issue.
        var expectedDefault = Normalize(expected.ExpectedDefaultPrinterName);
        var defaultPrinter = Normalize(currentDefaultPrinterName);
        if (!string.Equals(expectedDefault, defaultPrinter, StringComparison.OrdinalIgnoreCase))
            issues.Add($"Standarddrucker: Soll '{Display(expected.ExpectedDefaultPrinterName)}', Ist '{Display(currentDefaultPrinterName)}'");

        // Groups by trimmed name case-insensitively and keeps the first printer of each group, so
        // duplicate current names collapse into one lookup entry.
        var currentByName = current
            .GroupBy(item => Normalize(item.Name), StringComparer.OrdinalIgnoreCase)
            .Where(group => !string.IsNullOrWhiteSpace(group.Key))
            .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);

        foreach (var printer in expectedPrinters)
        {
            var name = Normalize(printer.Name);
            if (!currentByName.TryGetValue(name, out var actual))
            {
                issues.Add($"Drucker fehlt: {printer.Name}");
                continue;
            }

            // A driver name mismatch is reported on its own. The version is compared only when the
            // driver names match and both versions are non-blank, so a blank version on either
            // side is never flagged.
            if (!string.Equals(Normalize(printer.DriverName), Normalize(actual.DriverName), StringComparison.OrdinalIgnoreCase))
                issues.Add($"Treiber geändert bei {printer.Name}: Soll '{Display(printer.DriverName)}', Ist '{Display(actual.DriverName)}'");
            else if (!string.IsNullOrWhiteSpace(printer.DriverVersion)
                && !string.IsNullOrWhiteSpace(actual.DriverVersion)
                && !string.Equals(Normalize(printer.DriverVersion), Normalize(actual.DriverVersion), StringComparison.OrdinalIgnoreCase))
            {
                issues.Add($"Treiber-Version geändert bei {printer.Name}: Soll '{printer.DriverVersion}', Ist '{actual.DriverVersion}'");
            }
        }

        // Every current printer whose trimmed name is not expected is reported, including each
        // duplicate entry, because this loop runs over the filtered list and not over the grouped
        // lookup.
        var expectedNames = expectedPrinters.Select(item => Normalize(item.Name)).Where(name => !string.IsNullOrWhiteSpace(name)).ToHashSet(StringComparer.OrdinalIgnoreCase);
        foreach (var actual in current.Where(item => !expectedNames.Contains(Normalize(item.Name))))
            issues.Add($"Zusätzlicher Drucker: {actual.Name} ({Display(actual.DriverName)})");

        if (issues.Count == 0)
            return ("Healthy", "Drucker-Sollzustand entspricht dem gespeicherten Stand.");

        // Issues keep their order: the default printer first, then expected printers in configured
        // order, then extra printers. With 6 issues the message holds the first four plus " · +2
        // weitere Abweichung(en)".
        var message = string.Join(" · ", issues.Take(4));
        if (issues.Count > 4)
            message += $" · +{issues.Count - 4} weitere Abweichung(en)";
        return ("Warning", message);
    }

    /// <summary>
    /// Trims the value and maps null to empty text, so null and blank names compare as equal.
    /// </summary>
    private static string Normalize(string? value) => (value ?? "").Trim();

    /// <summary>
    /// Used only for message text; a null or blank value reads as "kein" so the quoted fields are
    /// never empty.
    /// </summary>
    private static string Display(string? value) => string.IsNullOrWhiteSpace(value) ? "kein" : value.Trim();
}

public class UpdateClientAdminPinRequest
{
    public string Pin { get; set; } = "";
}

public class CompanyIdentitySettingsItem
{
}

public class MailDeliverySettingsItem
{
}

public class PasswordPolicySettingsItem
{
}
