/*
 * Defines the request and response shapes that the code serializes with System.Text.Json for
 * client update rollout, settings backup export and import, employee service links and the partner
 * portal: partner login with a location proof token, customer grants, change preview and
 * submission, contact requests, login history, and software and device details. Most types carry
 * only properties with defaults, and responses derive from ApiResult. Members marked JsonIgnore
 * compute display text or local times from the stored values and are left out of the JSON. The
 * change submit request inherits every preview field and adds a reason and a confirmation flag.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Rollout settings whose initializers are the defaults: rollout and install enabled, not paused,
/// one pilot client, a two-hour pilot delay, batches of 20 every 30 minutes, forced install after 7
/// days, a window from 20 to 6, and up to 45 minutes of random delay.
/// </summary>
public sealed class ClientUpdateRolloutSettingsItem
{
    public bool AutomaticRolloutEnabled { get; set; } = true;

    public bool AutomaticInstallEnabled { get; set; } = true;

    public bool PauseAutomaticRollout { get; set; }

    public int PilotClientCount { get; set; } = 1;

    public int PilotDelayHours { get; set; } = 2;

    public int BatchSize { get; set; } = 20;

    public int BatchIntervalMinutes { get; set; } = 30;

    public int ForceInstallAfterDays { get; set; } = 7;

    /// <summary>
    /// The default start (20) is greater than the default end (6). Code that reads these as hours
    /// of the day must therefore handle a window that wraps past midnight.
    /// </summary>
    public int MaintenanceWindowStartHour { get; set; } = 20;
    public int MaintenanceWindowEndHour { get; set; } = 6;
    public int RandomDelayMinutes { get; set; } = 45;

    /// <summary>
    /// Each call returns a new instance holding the initializer values, so a caller can change it
    /// without affecting other callers.
    /// </summary>
    public static ClientUpdateRolloutSettingsItem CreateDefault() => new();
}

/// <summary>
/// Per-client update instruction. Its window defaults repeat the 20 and 6 from the rollout settings
/// as separate literals, so changing a default in one class does not change it in the other.
/// </summary>
public sealed class ClientUpdateDirectiveItem
{
    public bool UpdateAvailable { get; set; }
    public bool AutomaticInstallAllowed { get; set; }
    public bool Forced { get; set; }
    public bool RolloutPaused { get; set; }
    /// <summary>
    /// QueuePosition and QueueLength default to 0, as do the other ints, because they have no
    /// initializer.
    /// </summary>
    public int QueuePosition { get; set; }
    public int QueueLength { get; set; }
    public string TargetVersion { get; set; } = "";
    public DateTime? PublishedAtUtc { get; set; }
    public DateTime? InstallNotBeforeUtc { get; set; }
    public int MaintenanceWindowStartHour { get; set; } = 20;
    public int MaintenanceWindowEndHour { get; set; } = 6;
    public string Message { get; set; } = "";
}

/// <summary>
/// With IncludeSecrets false by default, an export request must opt in explicitly to carry secrets.
/// </summary>
public sealed class ControlCenterSettingsBackupExportRequest
{
    public bool IncludeSecrets { get; set; }
    public string Password { get; set; } = "";
}

/// <summary>
/// The backup file travels as base64 text in FileBase64. Apply defaults to false.
/// </summary>
public sealed class ControlCenterSettingsBackupImportRequest
{
    public string FileBase64 { get; set; } = "";
    public string Password { get; set; } = "";
    public bool Apply { get; set; }
}

/// <summary>
/// The counts and ChangedAreas start at 0 and empty unless the producer fills them. ExportedAtUtc
/// is non-nullable and defaults to DateTime.MinValue when not set.
/// </summary>
public sealed class ControlCenterSettingsBackupPreview : ApiResult
{
    public bool ContainsSecrets { get; set; }
    public DateTime ExportedAtUtc { get; set; }
    public DateTime? SourceSettingsUpdatedAt { get; set; }
    public int NetworkRuleCount { get; set; }
    public int ContractPackageCount { get; set; }
    public int ServiceCatalogCount { get; set; }
    public int DocumentationCustomerCount { get; set; }
    public List<string> ChangedAreas { get; set; } = [];
}

public sealed class EmployeeSynologyM365BackupSettingsItem
{
    public bool Enabled { get; set; }
    public string PortalUrlOverride { get; set; } = "";
    public Guid? AccountId { get; set; }
    public string DisplayName { get; set; } = "Meine E-Mail-Sicherung";
    /// <summary>
    /// Stored as decimal, so 4.99 stays exact before it is formatted.
    /// </summary>
    public decimal MonthlyPriceNet { get; set; } = 4.99m;

    /// <summary>
    /// N2 uses the current culture. The default 4.99 renders as "4.99 EUR / Monat" under en-US and
    /// "4,99 EUR / Monat" under de-DE. JsonIgnore keeps the text out of the payload.
    /// </summary>
    [JsonIgnore]
    public string PriceText => $"{MonthlyPriceNet:N2} EUR / Monat";
}

/// <summary>
/// Adds no members to EmployeeSelfServiceRequest. It only gives the service link call its own type.
/// </summary>
public sealed class EmployeeServiceLinkRequest : EmployeeSelfServiceRequest;

public sealed class EmployeeServiceLinksResponse : ApiResult
{
    public List<EmployeeServiceLinkItem> Links { get; set; } = [];
}

/// <summary>
/// The policy values are German display strings, so any comparison must match these exact texts.
/// All lists them in the order from informational to approval required.
/// </summary>
public static class PartnerChangePolicyValues
{
    public const string Informational = "Unkritisch";
    public const string Monitored = "Überwacht";
    public const string Coordinate = "Abstimmung empfohlen";
    public const string ApprovalRequired = "Freigabe erforderlich";

    public static IReadOnlyList<string> All { get; } = [
        Informational,
        Monitored,
        Coordinate,
        ApprovalRequired
    ];
}

/// <summary>
/// A new grant opens every area except telephony and shared credentials, which default to false. A
/// caller building a restricted grant must clear the other flags explicitly.
/// </summary>
public sealed class PartnerCustomerGrantItem
{
    public string CustomerNumber { get; set; } = "";
    public string CustomerName { get; set; } = "";
    public bool Enabled { get; set; } = true;
    public bool CanViewNetwork { get; set; } = true;
    public bool CanViewServersNas { get; set; } = true;
    public bool CanViewPrinters { get; set; } = true;
    public bool CanViewWorkstations { get; set; } = true;
    public bool CanViewSoftware { get; set; } = true;
    public bool CanViewVideo { get; set; } = true;
    public bool CanViewMobile { get; set; } = true;
    public bool CanViewTi { get; set; } = true;
    public bool CanDocumentWork { get; set; } = true;
    public bool CanSubmitChanges { get; set; } = true;
    public bool CanViewTelephony { get; set; }
    public bool CanViewSharedCredentials { get; set; }
}

/// <summary>
/// The three counts are separate properties. Nothing in this class derives them from the lists, so
/// the producer must keep them consistent.
/// </summary>
public sealed class PartnerAdminOverviewResponse : ApiResult
{
    public List<PartnerOrganizationAdminItem> Organizations { get; set; } = [];
    public List<PartnerChangeRequestItem> ChangeRequests { get; set; } = [];
    public List<PartnerContactRequestItem> ContactRequests { get; set; } = [];
    public List<PartnerLoginHistoryItem> LoginHistory { get; set; } = [];
    public List<PartnerActiveSessionAdminItem> ActiveSessions { get; set; } = [];
    public List<PartnerWorkEntryItem> WorkEntries { get; set; } = [];
    public List<PartnerCredentialAccessLogItem> CredentialAccessLog { get; set; } = [];
    public int PendingChangeCount { get; set; }
    public int OpenContactCount { get; set; }
    public int ActiveSessionCount { get; set; }
}

public sealed class PartnerActiveSessionAdminItem
{
    public Guid OrganizationId { get; set; }
    public Guid TechnicianId { get; set; }
    public Guid? SiteId { get; set; }
    public string OrganizationName { get; set; } = "";
    public string TechnicianName { get; set; } = "";
    public string UserName { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string SiteName { get; set; } = "";
    public string WorkstationName { get; set; } = "";
    public string RemoteAddress { get; set; } = "";
    public string AppVersion { get; set; } = "";
    public DateTime CreatedAtUtc { get; set; }
    public DateTime LastSeenAtUtc { get; set; }
    public DateTime ExpiresAtUtc { get; set; }

    /// <summary>
    /// ToLocalTime uses the time zone of the machine running the code, and the result is not
    /// serialized.
    /// </summary>
    [JsonIgnore]
    public DateTime CreatedLocal => CreatedAtUtc.ToLocalTime();
    [JsonIgnore]
    public DateTime LastSeenLocal => LastSeenAtUtc.ToLocalTime();
}

public sealed class SavePartnerOrganizationRequest
{
    /// <summary>
    /// Organization is initialized to a new instance, so it is not null after construction unless a
    /// caller or the JSON sets it to null.
    /// </summary>
    public PartnerOrganizationAdminItem Organization { get; set; } = new();
    public string NewPassword { get; set; } = "";
}

public sealed class SavePartnerTechnicianRequest
{
    public Guid OrganizationId { get; set; }
    public PartnerTechnicianAdminItem Technician { get; set; } = new();
    public string NewPassword { get; set; } = "";
}

public sealed class SavePartnerCustomerGrantRequest
{
    public Guid OrganizationId { get; set; }
    public PartnerCustomerGrantItem Grant { get; set; } = new();
}

public sealed class PartnerReviewChangeRequest
{
    /// <summary>
    /// An unset review request carries the decision "Freigegeben".
    /// </summary>
    public string Decision { get; set; } = "Freigegeben";
    public string Reviewer { get; set; } = "";
    public string Note { get; set; } = "";
    public bool ApplyToDocumentation { get; set; }
}

public sealed class PartnerCompleteContactRequest
{
    public string Reviewer { get; set; } = "";
    public string Note { get; set; } = "";
}

/// <summary>
/// LocationProofToken has the same name as the token field returned by the two location proof
/// responses further down.
/// </summary>
public sealed class PartnerLoginRequest
{
    public string UserName { get; set; } = "";
    public string Password { get; set; } = "";
    public string TechnicianName { get; set; } = "";
    public string LocationProofToken { get; set; } = "";
    public string WorkstationName { get; set; } = "";
    public string AppVersion { get; set; } = "";
}

public sealed class PartnerLoginResponse : ApiResult
{
    public string SessionToken { get; set; } = "";
    public DateTime? ExpiresAtUtc { get; set; }
    public Guid OrganizationId { get; set; }
    public Guid TechnicianId { get; set; }
    public Guid? SiteId { get; set; }
    public string OrganizationName { get; set; } = "";
    public string TechnicianName { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public string SiteName { get; set; } = "";
}

public sealed class PartnerCustomerListResponse : ApiResult
{
    public List<PartnerCustomerListItem> Customers { get; set; } = [];
}

public sealed class PartnerCustomerDetailResponse : ApiResult
{
    public PartnerCustomerListItem Customer { get; set; } = new();
    public List<PartnerSiteSummaryItem> Sites { get; set; } = [];
}

/// <summary>
/// Left unsealed so PartnerSubmitChangeRequest can reuse all of its fields. FieldName defaults to
/// "IP-Adresse".
/// </summary>
public class PartnerChangePreviewRequest
{
    public Guid SiteId { get; set; }
    public Guid DeviceId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public string FieldName { get; set; } = "IP-Adresse";
    public string OldValue { get; set; } = "";
    public string NewValue { get; set; } = "";
}

public sealed class PartnerChangePreviewResponse : ApiResult
{
    /// <summary>
    /// A preview response defaults to the Informational policy, no required confirmation, and
    /// EvroToWillBeNotified set to true.
    /// </summary>
    public string Policy { get; set; } = PartnerChangePolicyValues.Informational;
    public bool RequiresExplicitConfirmation { get; set; }
    public string WarningTitle { get; set; } = "";
    public string WarningText { get; set; } = "";
    public bool EvroToWillBeNotified { get; set; } = true;
}

/// <summary>
/// Carries the same target and values as a preview, plus the reason and WarningConfirmed, which
/// defaults to false.
/// </summary>
public sealed class PartnerSubmitChangeRequest : PartnerChangePreviewRequest
{
    public string Reason { get; set; } = "";
    public bool WarningConfirmed { get; set; }
}

public sealed class PartnerChangeListResponse : ApiResult
{
    public List<PartnerPublicChangeItem> Items { get; set; } = [];
}

public sealed class PartnerContactRequestItem
{
    /// <summary>
    /// A new Id is generated at construction. Deserialization replaces it when the JSON contains an
    /// Id.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid OrganizationId { get; set; }
    public string OrganizationName { get; set; } = "";
    public Guid TechnicianId { get; set; }
    public string TechnicianName { get; set; } = "";
    public string TechnicianEmail { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public Guid? DeviceId { get; set; }
    public string DeviceType { get; set; } = "";
    public string DeviceName { get; set; } = "";
    public string Category { get; set; } = "Frage";
    public string Message { get; set; } = "";
    public string CallbackPhone { get; set; } = "";
    public bool Urgent { get; set; }
    public string Status { get; set; } = "Offen";
    /// <summary>
    /// Status "Offen", Category "Frage" and the creation time are set at construction.
    /// CompletedAtUtc stays null until a value is assigned.
    /// </summary>
    public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;
    public DateTime? CompletedAtUtc { get; set; }
    public string CompletedBy { get; set; } = "";
    public string CompletionNote { get; set; } = "";
}

public sealed class PartnerLoginNotificationResponse : ApiResult
{
    /// <summary>
    /// Set to the current UTC time when the instance is constructed, whether on the server or when
    /// a client creates one.
    /// </summary>
    public DateTime ServerTimeUtc { get; set; } = DateTime.UtcNow;
    public List<PartnerLoginHistoryItem> Logins { get; set; } = [];
}

public sealed class PartnerLoginHistoryItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid OrganizationId { get; set; }
    public string OrganizationName { get; set; } = "";
    public Guid TechnicianId { get; set; }
    public string TechnicianName { get; set; } = "";
    public string UserName { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string CompanyName { get; set; } = "";
    public Guid? SiteId { get; set; }
    public string SiteName { get; set; } = "";
    public string WorkstationName { get; set; } = "";
    public string RemoteAddress { get; set; } = "";
    public string AppVersion { get; set; } = "";
    /// <summary>
    /// Like Id, LoginAtUtc takes the construction time unless it is assigned or deserialized.
    /// </summary>
    public DateTime LoginAtUtc { get; set; } = DateTime.UtcNow;
    public DateTime? LogoutAtUtc { get; set; }
    public DateTime? LastSeenAtUtc { get; set; }
    public string LogoutReason { get; set; } = "";
    public bool Successful { get; set; }
    public string ResultText { get; set; } = "";

    [JsonIgnore] public DateTime LoginLocal => LoginAtUtc.ToLocalTime();
    [JsonIgnore] public DateTime? LogoutLocal => LogoutAtUtc?.ToLocalTime();
    /// <summary>
    /// Null while LogoutAtUtc is missing or earlier than LoginAtUtc. Example: a login at 10:00 and
    /// a logout at 11:30 give 01:30:00.
    /// </summary>
    [JsonIgnore] public TimeSpan? SessionDuration => LogoutAtUtc is { } logout && logout >= LoginAtUtc ? logout - LoginAtUtc : null;
    /// <summary>
    /// No duration gives "-". At one hour or more, whole hours and padded minutes are shown: 1:30
    /// gives "1 Std. 30 Min." and 2:05 gives "2 Std. 05 Min.". Below one hour, minutes are rounded
    /// up: 4 min 10 s gives "5 Min.", and zero gives "0 Min.".
    /// </summary>
    [JsonIgnore] public string SessionDurationDisplay => SessionDuration is not { } duration ? "-" :
        duration.TotalHours >= 1 ? $"{(int)duration.TotalHours} Std. {duration.Minutes:00} Min." : $"{Math.Max(0, (int)Math.Ceiling(duration.TotalMinutes))} Min.";
}

public sealed class PartnerLocalLocationProofRequest
{
    /// <summary>
    /// Nonce is sent when requesting a local location proof token.
    /// </summary>
    public string Nonce { get; set; } = "";
}

public sealed class PartnerLocalLocationProofResponse : ApiResult
{
    public string LocationProofToken { get; set; } = "";
    public DateTime? ExpiresAtUtc { get; set; }
}

/// <summary>
/// Same fields as PartnerLocalLocationProofResponse but a separate type.
/// </summary>
public sealed class ClientPartnerLocationProofResponse : ApiResult
{
    public string LocationProofToken { get; set; } = "";
    public DateTime? ExpiresAtUtc { get; set; }
}

public sealed class PartnerDeviceDetailFieldItem
{
    /// <summary>
    /// Fields without an explicit group fall under "Allgemein".
    /// </summary>
    public string Group { get; set; } = "Allgemein";
    public string Label { get; set; } = "";
    public string Value { get; set; } = "";
}

public sealed class PartnerDeviceDetailResponse : ApiResult
{
    public PartnerDeviceSummaryItem Device { get; set; } = new();
    public string SiteName { get; set; } = "";
    public List<PartnerDeviceDetailFieldItem> Fields { get; set; } = [];
}

public sealed class PartnerSoftwareSummaryItem
{
    public Guid Id { get; set; }
    public Guid? SiteId { get; set; }
    public string SiteName { get; set; } = "";
    public string SoftwareName { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string CurrentVersion { get; set; } = "";
    public string MaintenanceType { get; set; } = "";
    public string LinkedDeviceName { get; set; } = "";
    public bool Enabled { get; set; }
    /// <summary>
    /// A blank or whitespace-only manufacturer yields just SoftwareName. Otherwise the result is
    /// "SoftwareName · Manufacturer", for example "Office · Vendor".
    /// </summary>
    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(Manufacturer) ? SoftwareName : $"{SoftwareName} · {Manufacturer}";
}

public sealed class PartnerSoftwareListResponse : ApiResult
{
    public List<PartnerSoftwareSummaryItem> Items { get; set; } = [];
}

/// <summary>
/// German category values used as plain strings. All keeps them in display order, ending with
/// "Sonstiges".
/// </summary>
public static class PartnerWorkCategoryValues
{
    public const string Maintenance = "Wartung";
    public const string Configuration = "Konfiguration";
    public const string Troubleshooting = "Fehlerbehebung";
    public const string Software = "Software";
    public const string Network = "Netzwerk";
    public const string Other = "Sonstiges";

    public static IReadOnlyList<string> All { get; } = [
        Maintenance,
        Configuration,
        Troubleshooting,
        Software,
        Network,
        Other
    ];
}

public class EmployeeServiceLinkItem
{
}

public class PartnerOrganizationAdminItem
{
}

public class PartnerChangeRequestItem
{
}

public class PartnerTechnicianAdminItem
{
}

public class PartnerCustomerListItem
{
}

public class PartnerSiteSummaryItem
{
}

public class PartnerPublicChangeItem
{
}

public class PartnerDeviceSummaryItem
{
}
