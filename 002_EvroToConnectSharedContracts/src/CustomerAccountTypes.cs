/*
 * Holds fixed display labels for customer account types and two-factor methods, plus ready-made
 * lists that group those labels for selection. The values are plain strings, so changing a
 * constant's text changes what it equals. Synology and TelekomCloudPbx appear in both default
 * lists, so those two labels can be offered per employee and also as company admin accounts.
 */
namespace EvroTo.Connect.Shared.Contracts;

public static class CustomerAccountTypes
{
    public const string Microsoft365 = "Microsoft 365";
    public const string Google = "Google";
    public const string Apple = "Apple ID";
    public const string Synology = "Synology";
    public const string TelekomCloudPbx = "Telekom Cloud PBX / myPortal";
    public const string GoogleWorkspaceAdmin = "Google Workspace Admin";
    public const string Microsoft365Admin = "Microsoft 365 / Entra Admin";
    public const string AppleBusinessManager = "Apple Business Manager / Apple Admin";
    public const string DomainDnsHosting = "Domain / DNS / Hosting";
    public const string TerraCloudBackupVault = "TERRA Cloud Backup – Vault";
    public const string TerraCloudBackupClient = "TERRA Cloud Backup – Client";
    /// <summary>
    /// This text is identical to TwoFactorMethodTypes.Other, so a stored value alone cannot tell
    /// which of the two classes it came from.
    /// </summary>
    public const string Other = "Sonstiges";

    /// <summary>Konten, die typischerweise je Mitarbeiter gekennzeichnet werden.</summary>
    public static IReadOnlyList<string> EmployeeDefaults { get; } = new[]
    {
        Microsoft365, Google, Apple, Synology, TelekomCloudPbx
    };

    /// <summary>Administrative Firmenkonten ohne personenbezogene Zuordnung.</summary>
    public static IReadOnlyList<string> CompanyAdminDefaults { get; } = new[]
    {
        Microsoft365Admin,
        GoogleWorkspaceAdmin,
        AppleBusinessManager,
        Synology,
        TelekomCloudPbx,
        DomainDnsHosting
    };
}

/// <summary>
/// The two-factor labels are independent of the account labels; no shown code links a method to a
/// particular account type.
/// </summary>
public static class TwoFactorMethodTypes
{
    public const string Email = "E-Mail";
    public const string Sms = "SMS";
    public const string Authenticator = "Authenticator-App";
    public const string Push = "Push / App-Freigabe";
    public const string HardwareKey = "Hardware-Key";
    public const string RecoveryCodes = "Recovery-Codes";
    public const string Other = "Sonstiges";

    /// <summary>
    /// Lists every constant of this class once, in declaration order, with Other last.
    /// </summary>
    public static IReadOnlyList<string> All { get; } = new[]
    {
        Email, Sms, Authenticator, Push, HardwareKey, RecoveryCodes, Other
    };
}
