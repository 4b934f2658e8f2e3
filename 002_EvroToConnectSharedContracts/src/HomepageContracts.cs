/*
 * Holds the contract types exchanged around a public homepage: contact, analytics and appointment
 * submissions, the relay queue responses that list them, dashboard statistics, availability
 * snapshots and homepage settings. Two static value classes hold the fixed string codes for
 * contact kinds and appointment statuses. Each folds arbitrary input onto one of its codes,
 * falling back to the general contact kind or the pending status. Every response type except the
 * deployment settings response derives from ApiResult; that one declares its own Success and
 * Message. Property defaults mean a freshly constructed settings or snapshot object already holds
 * complete content.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>Homepage-Kontaktarten / Homepage contact types.</summary>
public static class HomepageContactKindValues
{
    /// <summary>Allgemeiner Kontakt / General contact.</summary>
    public const string General = "general";

    /// <summary>Unternehmenssupport / Business support.</summary>
    public const string BusinessSupport = "business-support";

    /// <summary>Unternehmensnotfall / Business emergency.</summary>
    public const string BusinessEmergency = "business-emergency";

    /// <summary>Normalisiert Kontaktarten / Normalizes contact kinds.</summary>
    public static string Normalize(string? value)
    {
        // Trims and lowercases with the invariant culture before matching against the lowercase
        // constants, so " Business-Emergency " becomes "business-emergency". Null, empty and
        // unknown values such as "sales" fall back to General and never throw.
        var normalized = (value ?? "").Trim().ToLowerInvariant();
        return normalized switch
        {
            BusinessEmergency => BusinessEmergency,
            BusinessSupport => BusinessSupport,
            _ => General
        };
    }

    /// <summary>Liefert eine Kontaktart-Bezeichnung / Returns a contact-kind label.</summary>
    public static string GetLabel(string? value) =>
        Normalize(value) switch
        {
            BusinessEmergency => "Firmen-Notfall",
            BusinessSupport => "Firmen-Support",
            _ => "Kontaktanfrage"
        };
}

/// <summary>Antwort auf einen öffentlichen Kontaktformular-Versand / Public contact form submission response.</summary>
public sealed class HomepageContactPublicSubmitResponse : ApiResult
{
    public Guid RequestId { get; set; }
    public string RequestNumber { get; set; } = "";
}

/// <summary>Relay-Warteschlange für Kontaktanfragen / Contact request relay queue response.</summary>
public sealed class HomepageContactRelayQueueResponse : ApiResult
{
    public List<HomepageContactPublicRequest> Items { get; set; } = [];
}

/// <summary>Anonymes Seitenaufruf-Ereignis vom Client / Anonymous client page-view event.</summary>
public sealed class HomepageAnalyticsPublicEvent
{
    /// <summary>
    /// EventId and CreatedUtc are filled at construction. When deserialized client JSON includes
    /// them, the client's values replace the defaults.
    /// </summary>
    public Guid EventId { get; set; } = Guid.NewGuid();
    public string Page { get; set; } = "";
    public string Referrer { get; set; } = "";
    public string Language { get; set; } = "";
    /// <summary>
    /// Stays 0 when the client sends no width.
    /// </summary>
    public int ScreenWidth { get; set; }
    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;
}

/// <summary>Relay-Warteschlange für Analytics / Analytics relay queue response.</summary>
public sealed class HomepageAnalyticsRelayQueueResponse : ApiResult
{
    public List<HomepageAnalyticsRelayEvent> Items { get; set; } = [];
}

/// <summary>Homepage-Statistiken / Homepage analytics stats.</summary>
public sealed class HomepageAnalyticsStats
{
    public int PageViewsToday { get; set; }
    public int UniqueVisitorsToday { get; set; }
    public int StartPageViewsToday { get; set; }
    public int PageViews7Days { get; set; }
    public int UniqueVisitors7Days { get; set; }
    public int OpenContacts { get; set; }
    public int ContactsToday { get; set; }
}

/// <summary>Homepage-Dashboard-Antwort / Homepage admin dashboard response.</summary>
public sealed class HomepageDashboardResponse : ApiResult
{
    public HomepageAnalyticsStats Stats { get; set; } = new();
    public List<HomepageContactRecord> Contacts { get; set; } = [];
    public List<HomepageAnalyticsRelayEvent> RecentVisitors { get; set; } = [];
}

/// <summary>Terminstatus / Homepage appointment status values.</summary>
public static class HomepageAppointmentStatusValues
{
    /// <summary>Ausstehend / Pending.</summary>
    public const string Pending = "Pending";

    /// <summary>Bestätigt / Confirmed.</summary>
    public const string Confirmed = "Confirmed";

    /// <summary>Abgelehnt / Rejected.</summary>
    public const string Rejected = "Rejected";

    /// <summary>Normalisiert den Terminstatus / Normalizes the appointment status.</summary>
    public static string Normalize(string? value)
    {
        // Trims but keeps the case, compares ignoring case, and returns the constant's own casing.
        // "confirmed " becomes "Confirmed", while null, empty, "pending" or any unknown text
        // becomes Pending. No lowercasing is done here because these constants are mixed case.
        var candidate = (value ?? "").Trim();
        return candidate.Equals(Confirmed, StringComparison.OrdinalIgnoreCase)
            ? Confirmed
            : candidate.Equals(Rejected, StringComparison.OrdinalIgnoreCase)
                ? Rejected
                : Pending;
    }
}

/// <summary>Verfügbarkeitssnapshot / Homepage availability snapshot.</summary>
public sealed class HomepageAvailabilitySnapshot : ApiResult
{
    /// <summary>
    /// Stamped with the UTC time at construction, so a snapshot built on the server carries its
    /// creation time unless it is overwritten.
    /// </summary>
    public DateTimeOffset GeneratedUtc { get; set; } = DateTimeOffset.UtcNow;
    public string WeekLabel { get; set; } = "";
    public string OfficeAddressLine1 { get; set; } = "Musterstraße 1";
    public string OfficeAddressLine2 { get; set; } = "12345 Musterstadt";
    public string OfficeVisitNote { get; set; } = "Besuch bitte nach Terminvereinbarung.";
    /// <summary>
    /// A refresh interval in seconds that defaults to 60.
    /// </summary>
    public int RefreshSeconds { get; set; } = 60;
    public List<HomepageOfficeHoursItem> OfficeHours { get; set; } = [];
    public List<HomepageBookableSlotItem> MaintenanceSlots { get; set; } = [];
}

/// <summary>Öffentliche Terminantwort / Public appointment submission response.</summary>
public sealed class HomepageAppointmentPublicSubmitResponse : ApiResult
{
    public Guid RequestId { get; set; }
    public string StatusToken { get; set; } = "";
    /// <summary>
    /// A new submission response reports Pending until a status is assigned.
    /// </summary>
    public string Status { get; set; } = HomepageAppointmentStatusValues.Pending;
}

/// <summary>Öffentliche Terminstatusantwort / Public appointment status response.</summary>
public sealed class HomepageAppointmentPublicStatusResponse : ApiResult
{
    public Guid RequestId { get; set; }
    public string Status { get; set; } = HomepageAppointmentStatusValues.Pending;
    /// <summary>
    /// Both confirmed times stay null unless they are set.
    /// </summary>
    public DateTime? ConfirmedStart { get; set; }
    public DateTime? ConfirmedEnd { get; set; }
}

/// <summary>Termin-Relay-Warteschlange / Public appointment relay queue response.</summary>
public sealed class HomepageAppointmentRelayQueueResponse : ApiResult
{
    public List<HomepageAppointmentPublicRequest> Items { get; set; } = [];
}

/// <summary>Terminentscheidung übermitteln / Relay appointment completion request.</summary>
public sealed class HomepageAppointmentRelayCompleteRequest
{
    /// <summary>
    /// Defaults to Rejected rather than Pending. A completion request whose JSON omits Status
    /// therefore deserializes as a rejection.
    /// </summary>
    public string Status { get; set; } = HomepageAppointmentStatusValues.Rejected;
    public DateTime? ConfirmedStart { get; set; }
    public DateTime? ConfirmedEnd { get; set; }
    public string Message { get; set; } = "";
}

/// <summary>Homepage-Einstellungen / Homepage settings item with text and deployment settings.</summary>
public sealed class HomepageSettingsItem
{
    /// <summary>
    /// Enabled and TestMode both default to true, so a fresh settings object describes an active
    /// homepage in test mode. AllowSearchIndexing stays false until it is turned on.
    /// </summary>
    public bool Enabled { get; set; } = true;
    public bool TestMode { get; set; } = true;
    public bool AllowSearchIndexing { get; set; }
    public string TestDomain { get; set; } = "https://test.itservice.example";
    public string ProductionDomain { get; set; } = "https://itservice.example";
    public string SourceFolder { get; set; } = "Website";
    public string SftpHost { get; set; } = "";
    /// <summary>
    /// Defaults to 22, the standard SSH port that SFTP uses.
    /// </summary>
    public int SftpPort { get; set; } = 22;
    public string SftpUser { get; set; } = "";
    public string SftpPassword { get; set; } = "";
    public string RemoteRoot { get; set; } = ".";
    public string HeroEyebrow { get; set; } = "Persönlicher IT-Service aus der Region";
    public string HeroTitle { get; set; } = "IT, die einfach funktioniert.";
    public string HeroLead { get; set; } = "Von der schnellen Hilfe am einzelnen PC bis zur dauerhaft betreuten Firmen-IT: EvroTo verbindet persönliche Betreuung mit moderner Technik, Monitoring und klaren Abläufen.";
    public string FooterText { get; set; } = "Persönliche IT-Betreuung für Unternehmen und Privatkunden – klar, nachvollziehbar und mit direktem Ansprechpartner.";
    public string ContactEmail { get; set; } = "support@itservice.example";
    public string OfficeAddressLine1 { get; set; } = "Musterstraße 1";
    public string OfficeAddressLine2 { get; set; } = "12345 Musterstadt";
    public string OfficeVisitNote { get; set; } = "Besuch bitte nach Terminvereinbarung oder während der angezeigten Bürozeiten.";
    public string OfficePhone { get; set; } = "01234 567890";
    public bool ShowWeeklyOfficeHours { get; set; } = true;
    public bool EnablePrivateMaintenanceBooking { get; set; } = true;
    /// <summary>
    /// A booking horizon in days; the default of 28 covers four weeks ahead.
    /// </summary>
    public int PrivateMaintenanceBookingHorizonDays { get; set; } = 28;
    public string PublicRelayBaseUrl { get; set; } = "https://relay.itservice.example:8444";
    public bool EmergencyButtonEnabled { get; set; } = true;
    public string EmergencyButtonText { get; set; } = "IT-Notfall";
    public string EmergencyPhone { get; set; } = "";
    public string BusinessEmergencyEmail { get; set; } = "info@itservice.example";
    public bool ShowPrivatePrices { get; set; } = true;
    public bool ShowBusinessSection { get; set; } = true;
    public bool ShowPrivateSection { get; set; } = true;
    public bool ShowSupportSection { get; set; } = true;
    public string PrivateSupportDownloadPath { get; set; } = "downloads/EvroTo-Soforthilfe-Privat.exe";
    public string BusinessSupportDownloadPath { get; set; } = "downloads/EvroTo-Soforthilfe-Firma.zip";
    /// <summary>
    /// Defaults to true, so a new settings object requires approval for business support.
    /// </summary>
    public bool BusinessSupportRequiresApproval { get; set; } = true;
    public string BusinessSupportRequestEmail { get; set; } = "support@itservice.example";
    /// <summary>
    /// Set from local time at construction. A value present in deserialized JSON overwrites it.
    /// </summary>
    public DateTime UpdatedAt { get; set; } = DateTime.Now;
}

/// <summary>Deployment-Einstellungsantwort / Deployment settings response.</summary>
public sealed class HomepageDeploymentSettingsResponse
{
    /// <summary>
    /// Declared here because this class does not derive from ApiResult. Success stays false until
    /// it is set.
    /// </summary>
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    /// <summary>
    /// Starts as a fully defaulted settings object, so a response whose settings were never
    /// assigned still carries complete values instead of null.
    /// </summary>
    public HomepageSettingsItem Settings { get; set; } = new();
    public List<HomepagePublicPriceItem> PrivatePrices { get; set; } = [];
}

public class HomepageContactPublicRequest
{
}

public class HomepageAnalyticsRelayEvent
{
}

public class HomepageContactRecord
{
}

public class HomepageOfficeHoursItem
{
}

public class HomepageBookableSlotItem
{
}

public class HomepageAppointmentPublicRequest
{
}

public class HomepagePublicPriceItem
{
}
