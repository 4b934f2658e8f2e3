/*
 * Defines the reasons a customer's network rule may differ from the base standard, and the
 * customer's network plan. The plan holds those rules together with the name, fingerprint and
 * snapshot time of the standard it was based on.
 */
namespace EvroTo.Connect.Shared.Contracts;

public static class CustomerNetworkPlanExceptionTypes
{
    public const string None = "Keine / entspricht Standard";
    public const string Transitional = "Übergangslösung";
    public const string ExistingProtection = "Bestandsschutz";
    public const string TechnicallyFixed = "Technisch nicht änderbar";
    public const string CustomerRequest = "Kundenwunsch";
    public const string LaterMigration = "Später umstellen";
    public const string PermanentException = "Dauerhafte Ausnahme";
    public const string CustomerSpecific = "Kundenspezifische Ergänzung";

    /// <summary>
    /// Lists each exception label once; None comes first and is also the default ExceptionType of a
    /// new rule.
    /// </summary>
    public static IReadOnlyList<string> All { get; } = new[]
    {
        None,
        Transitional,
        ExistingProtection,
        TechnicallyFixed,
        CustomerRequest,
        LaterMigration,
        PermanentException,
        CustomerSpecific
    };
}

public class CustomerNetworkPlanItem
{
    /// <summary>
    /// A new plan starts uninitialized with an empty rule list, and its timestamps are nullable, so
    /// an unset plan carries no dates.
    /// </summary>
    public bool IsInitialized { get; set; }
    public string BaseStandardProfileName { get; set; } = "Standard";
    /// <summary>
    /// Empty until a standard has been recorded for the plan.
    /// </summary>
    public string BaseStandardFingerprint { get; set; } = "";
    public DateTime? BaseStandardSnapshotAt { get; set; }
    public DateTime? CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
    public string Notes { get; set; } = "";
    public List<CustomerNetworkPlanRuleItem> Rules { get; set; } = new();
}
