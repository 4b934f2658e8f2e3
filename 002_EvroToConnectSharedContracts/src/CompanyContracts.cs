/*
 * Shared data contracts for customer records: employees with their access accounts, two-factor
 * methods and KeePass settings, as well as TERRA backup contracts, billing with one-time charges,
 * remote-support and contract profiles, display-management configuration and a domain monitor
 * overview. The classes are plain property bags serialized with System.Text.Json. [JsonIgnore]
 * keeps the employee password hash, salt and iteration count, and every computed text property,
 * out of JSON in both directions. Computed properties build German display text from the stored
 * fields on each read. CustomerOneTimeChargeStatusValues.Normalize maps free-form status text onto
 * one of its three constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Employee of a customer. Id receives a fresh Guid at construction, and System.Text.Json
/// overwrites it through the setter when the JSON carries an Id.
/// </summary>
public class CustomerEmployeeItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid? SiteId { get; set; }

    public string FirstName { get; set; } = "";


    public string LastName { get; set; } = "";


    public string Department { get; set; } = "";


    public string Phone { get; set; } = "";


    public string Mobile { get; set; } = "";


    public string Email { get; set; } = "";
    public string WindowsUserName { get; set; } = "";

    public bool IsEmergencyContact { get; set; }
    public bool IsManagement { get; set; }
    public bool CanApproveAfterHoursSupport { get; set; }
    public bool CanRequestEmergencySupport { get; set; }

    public string Microsoft365LicenseSkuId { get; set; } = "";
    public string Microsoft365LicenseSkuPartNumber { get; set; } = "";
    public string Microsoft365LicenseProductName { get; set; } = "";

    public bool IsActive { get; set; } = true;

    public bool CanSubmitSupportRequests { get; set; } = true;

    public string Notes { get; set; } = "";

    /// <summary>
    /// Ignored in both directions, so an instance read from JSON has an empty hash and salt and
    /// zero iterations. ClientAccessPasswordConfigured and ClientAccessPasswordUpdatedAt are
    /// serialized and can report password state without the hash.
    /// </summary>
    [JsonIgnore]
    public string ClientAccessPasswordHash { get; set; } = "";

    [JsonIgnore]
    public string ClientAccessPasswordSalt { get; set; } = "";

    /// <summary>
    /// Set independently of the hash fields. Nothing in this class derives it from
    /// ClientAccessPasswordHash or keeps the two in step.
    /// </summary>
    public bool ClientAccessPasswordConfigured { get; set; }

    public DateTime? ClientAccessPasswordUpdatedAt { get; set; }

    [JsonIgnore]
    public int ClientAccessPasswordIterations { get; set; }
    public List<CustomerAccessAccountItem> Accounts { get; set; } = [];
    public EmployeeKeePassSettingsItem KeePass { get; set; } = new();
    public EmployeeSynologyM365BackupSettingsItem SynologyM365Backup { get; set; } = new();
    /// <summary>
    /// Joins the non-blank name parts with one space: a blank first name and a last name give just
    /// the last name, and two blank parts give "". Parts are not trimmed, so surrounding spaces
    /// inside a part survive.
    /// </summary>
    [JsonIgnore]
    public string FullName => string.Join(" ", new[]
    {
        FirstName,
        LastName
    }.Where(value => !string.IsNullOrWhiteSpace(value)));

    /// <summary>
    /// Fallback order is product name, then SKU part number, then a German "no license"
    /// placeholder. Microsoft365LicenseSkuId never takes part.
    /// </summary>
    [JsonIgnore]
    public string Microsoft365LicenseDisplayName => !string.IsNullOrWhiteSpace(Microsoft365LicenseProductName)
        ? Microsoft365LicenseProductName
        : !string.IsNullOrWhiteSpace(Microsoft365LicenseSkuPartNumber)
            ? Microsoft365LicenseSkuPartNumber
            : "Keine Microsoft-365-Lizenz";

    [JsonIgnore]
    public string DisplayName
    {
        // A blank FullName becomes "Neuer Mitarbeiter". The Windows user name is appended after an
        // en dash only when non-blank, e.g. last name only plus user name gives "<last> – <user>".
        get
        {
            var name = string.IsNullOrWhiteSpace(FullName)
                ? "Neuer Mitarbeiter"
                : FullName;

            return string.IsNullOrWhiteSpace(WindowsUserName)
                ? name
                : $"{name} – {WindowsUserName}";
        }
    }
}

/// <summary>
/// Per-employee KeePass settings combined with status fields such as install state, database size,
/// hash and recovery check results. A new instance is disabled, yet auto-install, browser
/// integration and auto-backup default to true, so enabling it alone switches all three on.
/// </summary>
public class EmployeeKeePassSettingsItem
{
    public bool Enabled { get; set; }
    public string Product { get; set; } = "KeePassXC";
    public bool AutoInstallEnabled { get; set; } = true;
    public bool BrowserIntegrationEnabled { get; set; } = true;
    public bool AutoBackupEnabled { get; set; } = true;
    public bool UseDefaultDocumentsPath { get; set; } = true;
    public string DatabaseFileName { get; set; } = "";
    public string DatabasePath { get; set; } = "";
    public string RecoveryId { get; set; } = "";
    public bool RecoverySecuredByEvroTo { get; set; }
    public bool KeePassXcInstalled { get; set; }
    public string KeePassXcVersion { get; set; } = "";
    public bool DatabaseExists { get; set; }
    public long DatabaseSizeBytes { get; set; }
    public DateTime? DatabaseLastWriteAt { get; set; }
    public string DatabaseSha256 { get; set; } = "";
    public DateTime? LastAgentCheckAt { get; set; }
    public bool LastRecoveryCheckSucceeded { get; set; }
    public string LastRecoveryCheckMessage { get; set; } = "Noch nicht geprüft";
    public DateTime? LastBackupAt { get; set; }
    public string LastBackupStatus { get; set; } = "Noch nicht geprüft";
    public int RecoveryVersionCount { get; set; }
    public DateTime? LastGoodRecoveryAt { get; set; }
    public bool RecoveryWarning { get; set; }
}

/// <summary>
/// Company-level counterpart with a shared NetworkPath in place of per-employee database location
/// and status fields.
/// </summary>
public class CompanyKeePassSettingsItem
{
    public bool Enabled { get; set; }
    public string Product { get; set; } = "KeePassXC";
    public bool AutoInstallEnabled { get; set; } = true;
    public bool BrowserIntegrationEnabled { get; set; } = true;
    public string NetworkPath { get; set; } = "";
    public bool RecoverySecuredByEvroTo { get; set; }
}

public class CustomerAccessAccountItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string AccountType { get; set; } = "Microsoft 365";

    public string Name { get; set; } = "";

    public string UserName { get; set; } = "";

    public string Password { get; set; } = "";

    public string GoogleSyncPassphrase { get; set; } = "";

    public string PortalUrl { get; set; } = "";

    public bool AllowEmployeePasswordUpdate { get; set; }

    public bool AllowEmployeeTwoFactorUpdate { get; set; }

    public bool IsActive { get; set; } = true;

    public string Notes { get; set; } = "";

    public DateTime? PasswordUpdatedAt { get; set; }

    public string PasswordUpdatedBy { get; set; } = "";

    public string PasswordUpdatedFromDevice { get; set; } = "";

    public List<TwoFactorMethodItem> TwoFactorMethods { get; set; } = [];

    /// <summary>
    /// Shows one bullet per password character, capped at 20: an 8-character password shows 8
    /// bullets and a 30-character one shows 20. Blank passwords show "Nicht hinterlegt".
    /// </summary>
    [JsonIgnore]
    public string MaskedPassword => string.IsNullOrWhiteSpace(Password)
        ? "Nicht hinterlegt"
        : new string('●', Math.Min(Password.Length, 20));

    [JsonIgnore]
    public string DisplayName
    {
        // A blank Name falls back to AccountType, so a default account with user name u shows
        // "Microsoft 365 – u".
        get
        {
            var name = string.IsNullOrWhiteSpace(Name)
                ? AccountType
                : Name;

            return string.IsNullOrWhiteSpace(UserName)
                ? name
                : $"{name} – {UserName}";
        }
    }
}

public class TwoFactorMethodItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Method { get; set; } = "E-Mail";

    public string Target { get; set; } = "";

    public string Label { get; set; } = "";

    public bool Confirmed { get; set; }

    public DateTime? ConfirmedAt { get; set; }

    [JsonIgnore]
    public string DisplayName
    {
        // Target wins over Label, and if both are blank only Method is shown. Example: Method
        // "E-Mail", blank Target, Label "Büro" gives "E-Mail: Büro".
        get
        {
            var target = string.IsNullOrWhiteSpace(Target)
                ? Label
                : Target;

            return string.IsNullOrWhiteSpace(target)
                ? Method
                : $"{Method}: {target}";
        }
    }
}

/// <summary>
/// TERRA backup contract whose *Snapshot fields hold tariff values stored with the contract next to
/// CatalogEntryId. Nothing here rereads the catalog entry.
/// </summary>
public class CustomerTerraBackupContractItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid? CatalogEntryId { get; set; }

    public string CatalogServiceCode { get; set; } = "";

    public string TariffNameSnapshot { get; set; } = "";

    public int IncludedStorageGbSnapshot { get; set; }

    public int MaxDevicesSnapshot { get; set; }

    public decimal MonthlyPriceNetSnapshot { get; set; }

    /// <summary>
    /// Local date at midnight at the moment of construction. JSON overwrites it when present.
    /// </summary>
    public DateTime StartDate { get; set; } = DateTime.Today;

    public DateTime? EndDate { get; set; }

    public bool Active { get; set; } = true;

    public int ExpectedIntervalHours { get; set; } = 24;

    public List<string> AssignedClientIds { get; set; } = [];

    public string VaultName { get; set; } = "";

    public string VaultAddress { get; set; } = "";

    public string VaultAccount { get; set; } = "";

    public string VaultUserName { get; set; } = "";

    public string Notes { get; set; } = "";

    /// <summary>
    /// Example: blank tariff name, three assigned clients and MaxDevicesSnapshot 5 give "TERRA
    /// Cloud Backup · 3/5 Geräte". A device limit of 0 or below prints "∞", and a null
    /// AssignedClientIds list (possible via JSON null) counts as 0.
    /// </summary>
    [JsonIgnore]
    public string DisplayName =>
        $"{(string.IsNullOrWhiteSpace(TariffNameSnapshot) ? "TERRA Cloud Backup" : TariffNameSnapshot)} · {AssignedClientIds?.Count ?? 0}/{(MaxDevicesSnapshot > 0 ? MaxDevicesSnapshot.ToString() : "∞")} Geräte";
}

public class CustomerBillingItem
{
    public string InvoiceRecipient { get; set; } = "";

    public string Street { get; set; } = "";

    public string PostalCode { get; set; } = "";

    public string City { get; set; } = "";

    public string Email { get; set; } = "";

    public int PaymentTermDays { get; set; } = 14;

    public string PaymentMethod { get; set; } = "Überweisung";

    public string Iban { get; set; } = "";

    public string Bic { get; set; } = "";

    public bool SepaMandateAvailable { get; set; }

    public string DebtorNumber { get; set; } = "";

    public string Notes { get; set; } = "";
    public List<CustomerOneTimeChargeItem> OneTimeCharges { get; set; } = [];
}

/// <summary>
/// The constants are German strings that serve both as stored status values and as display text.
/// </summary>
public static class CustomerOneTimeChargeStatusValues
{
    public const string Open = "Offen";
    public const string DoNotBill = "Nicht berechnen";
    public const string Billed = "Abgerechnet";

    public static IReadOnlyList<string> All { get; } =
    [
        Open,
        DoNotBill,
        Billed
    ];

    /// <summary>
    /// Trims the input and matches it case-insensitively against All, returning the canonical
    /// constant, so " abgerechnet " gives "Abgerechnet". Null, empty or unknown text such as
    /// "Bezahlt" falls back to Open, so no input produces an unlisted value.
    /// </summary>
    public static string Normalize(string? value)
    {
        var normalized = (value ?? "").Trim();

        return All.FirstOrDefault(item =>
            item.Equals(
                normalized,
                StringComparison.OrdinalIgnoreCase))
               ?? Open;
    }
}

public class CustomerOneTimeChargeItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string ServiceCode { get; set; } = "";

    public string Name { get; set; } = "";

    public decimal UnitPriceNet { get; set; }

    public int Quantity { get; set; } = 1;

    /// <summary>
    /// Stored as given. StatusText normalizes only on read, so the stored text may differ in case
    /// or spacing from the shown text.
    /// </summary>
    public string Status { get; set; } = CustomerOneTimeChargeStatusValues.Open;

    /// <summary>
    /// Local time at construction. Deserialization replaces it when the JSON has a value.
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.Now;

    public int BillingYear { get; set; }

    public int BillingMonth { get; set; }

    public DateTime? BilledAt { get; set; }

    public string Notes { get; set; } = "";

    [JsonIgnore]
    public string StatusText =>
        CustomerOneTimeChargeStatusValues.Normalize(Status);

    [JsonIgnore]
    public string PriceText => $"{Math.Max(0, UnitPriceNet):N2} EUR";

    [JsonIgnore]
    public string BillingMonthText =>
        BillingYear > 0 &&
        BillingMonth is >= 1 and <= 12
            ? $"{BillingMonth:00}/{BillingYear}"
            : "nicht festgelegt";
}

/// <summary>
/// PCVisit is the default preferred and enabled solution, with RustDesk off. The flags are
/// independent, so PreferredSolution can name a solution whose flag is false.
/// </summary>
public class CustomerRemoteSupportProfileItem
{
    public bool RemoteSupportAllowed { get; set; } = true;

    public string PreferredSolution { get; set; } = "PCVisit";

    public bool RustDeskEnabled { get; set; }

    public string PcVisitCustomerNumber { get; set; } = "";

    public string PcVisitGroupName { get; set; } = "";

    public string PcVisitAccessCode { get; set; } = "";

    public string AnyDeskAddress { get; set; } = "";

    public string AnyDeskPassword { get; set; } = "";

    public bool PcVisitEnabled { get; set; } = true;

    public string RustDeskNotes { get; set; } = "";

    public bool AgreementConfirmed { get; set; }

    public DateTime? AgreementConfirmedAt { get; set; }

    public string Notes { get; set; } = "";
}

/// <summary>
/// IsUnlimited defaults to true with no dates set. Nothing here ties IsUnlimited to EndDate, so
/// both can be set at once.
/// </summary>
public class CustomerContractProfileItem
{
    public string PackageName { get; set; } = "Standard";

    public bool IsUnlimited { get; set; } = true;

    public DateTime? StartDate { get; set; }

    public DateTime? EndDate { get; set; }

    public string NoticePeriod { get; set; } = "3 Monate";

    public int IncludedMinutesPerMonth { get; set; } = 60;

    public bool OPNsenseSupportIncluded { get; set; }

    public bool MonitoringIncluded { get; set; }

    public Guid? SupportExtensionId { get; set; }

    public bool InfrastructureManagementFeeEnabled { get; set; }

    public string MaintenanceTemplateName { get; set; } = "Nicht festgelegt";

    public DateTime? MaintenanceTemplateLastAppliedAt { get; set; }

    public bool ApplyMaintenanceTemplateToNewDevices { get; set; } = true;

    public CustomerMaintenanceCalendarRuleItem MaintenanceCalendarRule { get; set; } = new();

    public bool MaintenanceClientReminderEnabled { get; set; }

    public bool MaintenanceEmailReminderEnabled { get; set; }

    public string MaintenanceEmailRecipients { get; set; } = "";

    public List<CustomerServicePriceOverrideItem> ServicePriceOverrides { get; set; } = [];

    public string AlertContact { get; set; } = "";

    public string Notes { get; set; } = "";
}
/// <summary>
/// Revision starts at 1, and times are kept as "HH:mm" strings that are not parsed in this class.
/// </summary>
public sealed class DisplayManagementConfig
{
    public bool EnableOperatingHours { get; set; }
    public string DeviceId { get; set; } = "AldeRen-Werbung1";
    public int Revision { get; set; } = 1;
    public int SyncMinutes { get; set; } = 5;
    public string UpdateTime { get; set; } = "05:30";
    public bool AutomaticUpdates { get; set; } = true;
    public string UpdateCheckMode { get; set; } = "Daily";
    public bool RestartOnFailure { get; set; } = true;
    /// <summary>
    /// Builds seven days numbered 0 to 6, 06:00–20:00, with day 0 disabled (Sunday under
    /// System.DayOfWeek numbering). A Days array in the JSON replaces this default list through the
    /// setter.
    /// </summary>
    public List<DisplayOperatingDay> Days { get; set; } = Enumerable.Range(0, 7).Select(i => new DisplayOperatingDay
    {
        DayOfWeek = i,
        Enabled = i != 0,
        From = "06:00",
        To = "20:00"
    }).ToList();
}
/// <summary>
/// From and To are not validated here. A To earlier than From, or an unparsable time, is accepted
/// as is.
/// </summary>
public sealed class DisplayOperatingDay
{
    public int DayOfWeek { get; set; }
    public bool Enabled { get; set; }
    public string From { get; set; } = "06:00";
    public string To { get; set; } = "20:00";
}

public class DomainMonitorOverviewItem
{
    /// <summary>
    /// Local time at construction unless the JSON supplies a value.
    /// </summary>
    public DateTime GeneratedAt { get; set; } = DateTime.Now;

    public List<DomainMonitorResultItem> Domains { get; set; } = [];
}
