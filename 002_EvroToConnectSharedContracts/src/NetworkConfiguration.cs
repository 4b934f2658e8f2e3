/*
 * Defines the records for an internet connection with its nested provider portal logins, and for
 * VPN connections. Computed JsonIgnore properties build display text: a masked password, a summary
 * of second factors and a mode-prefixed VPN name. Enum properties without initializers start at
 * the enum's zero value.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public class InternetConnectionItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = "Internetanschluss";

    public string Provider { get; set; } = "Deutsche Telekom";

    public string ConnectionType { get; set; } = "DSL";

    public string Tariff { get; set; } = string.Empty;

    public string CustomerNumber { get; set; } = string.Empty;

    public string ContractNumber { get; set; } = string.Empty;

    public string UserName { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;

    /// <summary>
    /// There is no initializer, so the enum's zero value applies until one is set.
    /// </summary>
    public InternetProviderModeItem ProviderMode { get; set; }

    public string TelekomConnectionId { get; set; } = string.Empty;

    public string TelekomAccessNumber { get; set; } = string.Empty;

    /// <summary>
    /// This is kept as a string so that leading zeros in the default survive.
    /// </summary>
    public string TelekomCoUserNumber { get; set; } = "0001";

    public string PublicIpAddress { get; set; } = string.Empty;

    /// <summary>
    /// This flag is set independently and is not derived from PublicIpAddress.
    /// </summary>
    public bool HasStaticPublicIp { get; set; }

    public string GatewayIpAddress { get; set; } = string.Empty;

    public string VlanId { get; set; } = string.Empty;

    public string OntModel { get; set; } = string.Empty;

    public string OntSerialNumber { get; set; } = string.Empty;

    public string ModemType { get; set; } = string.Empty;

    public string ModemId { get; set; } = string.Empty;

    public List<ProviderPortalCredentialItem> PortalCredentials { get; set; } = new();

    public string Notes { get; set; } = string.Empty;
}

public class ProviderPortalCredentialItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = "Provider-Kundencenter";

    public string LoginUrl { get; set; } = string.Empty;

    public string UserName { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;

    public string Notes { get; set; } = string.Empty;

    /// <summary>
    /// This is an optional reference to another credential by Id, and null means the login stands
    /// alone.
    /// </summary>
    public Guid? LinkedCustomerCredentialId { get; set; }

    /// <summary>
    /// TwoFactorMethod, TwoFactorTarget, TwoFactorEnabled and TwoFactorConfirmed are stored but not
    /// read by the computed properties below.
    /// </summary>
    public string TwoFactorMethod { get; set; } = "E-Mail";

    public string TwoFactorTarget { get; set; } = string.Empty;

    public string TwoFactorPhone { get; set; } = string.Empty;

    public string TwoFactorEmail { get; set; } = string.Empty;

    public bool TwoFactorEnabled { get; set; }

    public bool TwoFactorConfirmed { get; set; }

    public DateTime? TwoFactorConfirmedAt { get; set; }

    public bool TwoFactorPhoneConfirmed { get; set; }
    public DateTime? TwoFactorPhoneConfirmedAt { get; set; }

    public bool TwoFactorEmailConfirmed { get; set; }
    public DateTime? TwoFactorEmailConfirmedAt { get; set; }

    public bool TwoFactorAldeRenAppConfirmed { get; set; }
    public DateTime? TwoFactorAldeRenAppConfirmedAt { get; set; }

    public bool TwoFactorCustomerAppConfirmed { get; set; }
    public DateTime? TwoFactorCustomerAppConfirmedAt { get; set; }

    [JsonIgnore]
    public string DisplayName =>
        string.IsNullOrWhiteSpace(UserName)
            ? Name
            : $"{Name} – {UserName}";

    [JsonIgnore]
    public string MaskedPassword =>
        string.IsNullOrWhiteSpace(Password)
            ? "Nicht vorhanden"
            : new string('●', Math.Min(Password.Length, 20));

    [JsonIgnore]
    public bool HasAnyTwoFactorMethod =>
        !string.IsNullOrWhiteSpace(TwoFactorPhone) ||
        !string.IsNullOrWhiteSpace(TwoFactorEmail) ||
        TwoFactorAldeRenAppConfirmed ||
        TwoFactorCustomerAppConfirmed;

    [JsonIgnore]
    public string TwoFactorConfirmationText
    {
        get
        {
            // Parts are added in a fixed order: phone, email, then the two apps.
            var parts = new List<string>();

            // Phone and email show a confirmed or open state, while the apps appear only when they
            // are confirmed.
            if (!string.IsNullOrWhiteSpace(TwoFactorPhone))
            {
                parts.Add(
                    TwoFactorPhoneConfirmed
                        ? "Telefon bestätigt"
                        : "Telefon offen");
            }

            if (!string.IsNullOrWhiteSpace(TwoFactorEmail))
            {
                parts.Add(
                    TwoFactorEmailConfirmed
                        ? "E-Mail bestätigt"
                        : "E-Mail offen");
            }

            if (TwoFactorAldeRenAppConfirmed)
            {
                parts.Add("AldeRen-IT 2FAGuard");
            }

            if (TwoFactorCustomerAppConfirmed)
            {
                parts.Add("Kunden-App");
            }

            // Example: a confirmed phone plus an unconfirmed email gives "Telefon bestätigt ·
            // E-Mail offen"; with no parts, the fallback text is returned.
            return parts.Count == 0
                ? "2FA nicht hinterlegt"
                : string.Join(" · ", parts);
        }
    }
}

public class VpnConnectionItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; } = string.Empty;

    public string Type { get; set; } = "WireGuard";

    /// <summary>
    /// The default is the enum's zero value, and DisplayName gives every mode other than
    /// ClientConfiguration the "LAN-LAN" prefix.
    /// </summary>
    public VpnConnectionModeItem Mode { get; set; }

    public bool IsAldeRenHubConnection { get; set; }

    public bool AllowCustomerToOffice { get; set; }

    public string Purpose { get; set; } = string.Empty;

    public string LocalNetwork { get; set; } = string.Empty;

    public string RemoteNetwork { get; set; } = string.Empty;

    public string TunnelNetwork { get; set; } = string.Empty;

    public string Endpoint { get; set; } = string.Empty;

    public int Port { get; set; } = 51820;

    public string PublicKey { get; set; } = string.Empty;

    public string PrivateKey { get; set; } = string.Empty;

    public string PresharedKey { get; set; } = string.Empty;

    public string AllowedIps { get; set; } = string.Empty;

    public int PersistentKeepaliveSeconds { get; set; } = 25;

    public string ClientConfiguration { get; set; } = string.Empty;

    public string Notes { get; set; } = string.Empty;

    public string AllowedOfficeSources { get; set; } = string.Empty;

    public string MonitoringSourceIp { get; set; } = string.Empty;

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            // Only ClientConfiguration gets the "Client" prefix.
            var prefix = Mode == VpnConnectionModeItem.ClientConfiguration
                ? "Client"
                : "LAN-LAN";

            // Example: ClientConfiguration with Name "Laptop" gives "Client: Laptop"; a blank name
            // gives the prefix alone.
            return string.IsNullOrWhiteSpace(Name)
                ? prefix
                : $"{prefix}: {Name}";
        }
    }
}
