using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Profile transfer contract. The Include* flags mark which optional sections a transfer carries
/// alongside their data.
/// </summary>
public class CustomerProfileItem
{
    public string CustomerNumber { get; set; } = "";
    public string Street { get; set; } = "";
    public string PostalCode { get; set; } = "";
    public string City { get; set; } = "";
    public string Website { get; set; } = "";

    /// <summary>
    /// Optional separat zu übertragende Domainübersicht. Domains werden ausschließlich
    /// über das Management-Center angelegt, geändert oder deaktiviert.
    /// </summary>
    public bool IncludeDomains { get; set; }
    public List<CustomerDomainItem> Domains { get; set; } = new();
    public string Industry { get; set; } = "";
    public string NetworkStandardProfileName { get; set; } = "Standard";
    public string CustomerStatus { get; set; } = "Aktiv";
    public string InternalNotes { get; set; } = "";
    public bool TelematicsInfrastructureEnabled { get; set; }
    public List<CustomerEmployeeItem> Employees { get; set; } = new();
    public CustomerBillingItem Billing { get; set; } = new();
    public CustomerRemoteSupportProfileItem RemoteSupport { get; set; } = new();
    public CustomerContractProfileItem Contract { get; set; } = new();

    /// <summary>
    /// Only this plain field is serialized. The hash, salt and iteration count below are JsonIgnore
    /// and therefore never appear in the JSON.
    /// </summary>
    public string EmployeeOffboardingPassword { get; set; } = "";
    [JsonIgnore] public string EmployeeOffboardingPasswordHash { get; set; } = "";
    [JsonIgnore] public string EmployeeOffboardingPasswordSalt { get; set; } = "";
    [JsonIgnore] public int EmployeeOffboardingPasswordIterations { get; set; }
    /// <summary>
    /// A configured state can travel without the hash itself, since the hash fields are excluded
    /// from serialization.
    /// </summary>
    public bool EmployeeOffboardingPasswordConfigured { get; set; }
    public DateTime? EmployeeOffboardingPasswordUpdatedAt { get; set; }

    /// <summary>
    /// Wenn gesetzt, werden Softwarewartungen strikt aus der Datei geladen und in
    /// den lokalen Datenpool geschrieben (Sync-Push). Bei false bleibt die lokale
    /// DB führend – bereits eingepflegte Wartungen gehen nicht verloren.
    /// </summary>
    public bool IncludeSoftwareMaintenance { get; set; }

    /// <summary>
    /// Individuelle Wartungsverträge des Kunden (Patches, Reports, Sonderleistungen).
    /// </summary>
    public List<SoftwareMaintenanceItem> SoftwareMaintenances { get; set; } = new();

    /// <summary>
    /// Wenn gesetzt, werden die auf alle Kunden anzuwendenden Standardregeln, der lokale
    /// Global-Sperrmodus sowie die Global-Konfiguration (ohne Push/Agent-Einstellungen)
    /// mit der übertragenen Datei synchronisiert; Kundentermine werden dabei nicht gelöscht.
    /// </summary>
    public bool IncludeSoftwareMaintenanceNotificationSettings { get; set; }

    public CompanyKeePassSettingsItem CompanyKeePass { get; set; } = new();
    public Microsoft365TenantProfileItem Microsoft365 { get; set; } = new();

    /// <summary>
    /// Initialized empty so callers never see a null plan. IsInitialized marks whether the plan
    /// holds real content.
    /// </summary>
    public CustomerNetworkPlanItem NetworkPlan { get; set; } = new();

    public bool IncludeTerraBackupContracts { get; set; }
    public List<CustomerTerraBackupContractItem> TerraBackupContracts { get; set; } = new();
    public List<CustomerAccessAccountItem> AdminCredentials { get; set; } = new();

    /// <summary>Optionales Onboarding-Template und strukturierter Checklistenstatus.</summary>
    public bool IncludeOnboarding { get; set; }
    public CustomerOnboardingItem Onboarding { get; set; } = new();

    public bool IncludeMicrosoft365 { get; set; }
    public bool IncludeMaintenanceCalendarRule { get; set; }
    public bool IncludeMaintenanceReminderSettings { get; set; }
    /// <summary>
    /// Defaults to local time, not UTC, at the moment of construction.
    /// </summary>
    public DateTime UpdatedAt { get; set; } = DateTime.Now;
    public bool IncludeOneTimeCharges { get; set; }
}
