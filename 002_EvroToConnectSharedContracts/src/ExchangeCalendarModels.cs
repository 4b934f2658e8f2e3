using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public sealed class ExchangeCalendarSettingsItem
{
    public bool Enabled { get; set; }
    public string TenantIdentifier { get; set; } = "";
    public string ClientId { get; set; } = "";
    public string ClientSecret { get; set; } = "";

    /// <summary>
    /// Optional manual expiry date for the dedicated Exchange Calendar client
    /// secret. It is intentionally separate from Microsoft 365 synchronisation.
    /// </summary>
    public DateTime? ClientSecretExpiresAt { get; set; }

    /// <summary>Exchange-Postfach für die Kalenderintegration.</summary>
    public string Mailbox { get; set; } = "";

    /// <summary>Windows-Zeitzone bevorzugt, z.B. W. Europe Standard Time. IANA-IDs sind ebenfalls zulässig.</summary>
    public string TimeZoneId { get; set; } = "W. Europe Standard Time";

    /// <summary>
    /// Appointment length in minutes when none is given otherwise.
    /// </summary>
    public int DefaultAppointmentMinutes { get; set; } = 60;
    public string AppointmentCategory { get; set; } = "Firmenkunde";
    /// <summary>
    /// Text of one or more calendar categories; entries carrying them are ignored for bookings.
    /// </summary>
    public string BookingIgnoreCategories { get; set; } = "AldeRen-IT Buchung ignorieren";
    public bool CreateSupportOnSiteAppointments { get; set; } = true;

    /// <summary>
    /// Requires a ClientId that parses as a GUID and a mailbox; the secret expiry date is not
    /// required.
    /// </summary>
    [JsonIgnore]
    public bool IsConfigured =>
        Enabled &&
        Guid.TryParse(ClientId, out _) &&
        !string.IsNullOrWhiteSpace(ClientSecret) &&
        !string.IsNullOrWhiteSpace(TenantIdentifier) &&
        !string.IsNullOrWhiteSpace(Mailbox);
}

/// <summary>
/// Blank values are filled from the stored settings.
/// </summary>
public sealed class ExchangeCalendarTestRequest
{
    /// <summary>Optional; gefüllt werden die Werte aus IT-Connect/Einstellungen wenn leer.</summary>
    public string TenantIdentifier { get; set; } = "";
    public string Mailbox { get; set; } = "";
}

public sealed class ExchangeCalendarTestResult : ApiResult
{
    public string Mailbox { get; set; } = "";
    /// <summary>
    /// Number of upcoming events found in the test mailbox.
    /// </summary>
    public int UpcomingEventCount { get; set; }
    public DateTime? TestedAt { get; set; }
}

public sealed class ExchangeCalendarSyncResult : ApiResult
{
    public DateTime? SyncedAt { get; set; }
    public string EventId { get; set; } = "";
    public string WebLink { get; set; } = "";
}
