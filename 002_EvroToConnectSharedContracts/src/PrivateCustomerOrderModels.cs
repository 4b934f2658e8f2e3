namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Bearbeitungsstatus von Partnerkontakten.
/// </summary>
public static class PartnerContactStatusValues
{
    /// <summary>
    /// "Offen" also appears in other status sets, so the value alone does not show which set it
    /// belongs to.
    /// </summary>
    public const string Open = "Offen";
    public const string Completed = "Erledigt";
}

/// <summary>Fachstatus fuer Aenderungen am Partnerprofil.</summary>
public static class PartnerChangeStatusValues
{
    public const string Pending = "Offen";
    public const string Approved = "Freigegeben";
    public const string Rejected = "Abgelehnt";
    /// <summary>
    /// Applied comes after Approved, when the change has actually been written to the profile.
    /// </summary>
    public const string Applied = "Übernommen";
}

/// <summary>Art einer Supportanfrage von Firmenkunden.</summary>
public static class BusinessSupportRequestTypeValues
{
    public const string Diagnostic = "Diagnostic";
    public const string Ticket = "Ticket";
    public const string ServiceRequest = "ServiceRequest";
}

/// <summary>Status einer Frontdesk-Buchung.</summary>
public static class FrontdeskBookingStatusValues
{
    /// <summary>
    /// This shares the value "Offen" with the partner status sets.
    /// </summary>
    public const string Open = "Offen";
    public const string Booked = "Gebucht";
    public const string Cancelled = "Storniert";
}

/// <summary>Herkunft einer Leistungsposition am Frontdesk.</summary>
public static class FrontdeskServiceLineSourceValues
{
    public const string Stock = "Lagerartikel";
    public const string Free = "Freie Position";
}

/// <summary>Schlüssel der Quellen für Admin-Erinnerungen.</summary>
public static class AdminReminderSourceKeys
{
    /// <summary>
    /// This is a stable key for the source of a reminder. Changing it separates existing reminders
    /// from their source.
    /// </summary>
    public const string MonthlyClosing = "monthly-closing";
}
