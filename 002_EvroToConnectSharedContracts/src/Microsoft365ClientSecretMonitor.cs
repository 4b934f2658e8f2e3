/*
 * Grades the expiry of the Microsoft 365 Graph client secret and holds the day thresholds that the
 * Exchange Calendar monitor also uses. Evaluate returns early for a disabled integration, a blank
 * secret or a missing expiry date. Otherwise it counts whole calendar days to expiry and turns
 * that count into a severity, a timing phrase and a German message prefix.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Shared monitor for the Entra Enterprise Application client secret used by
/// Microsoft 365 consent/Microsoft Graph synchronisation. This deliberately
/// monitors only the operational secret.
/// </summary>
public static class Microsoft365ClientSecretMonitor
{
    /// <summary>
    /// These are inclusive upper bounds in days. They must stay ordered Urgent &lt; Alarm &lt;
    /// Critical &lt; Warning, or the first-match switch below would leave a band unreachable.
    /// </summary>
    public const int WarningDays = 60;
    public const int CriticalDays = 30;
    public const int AlarmDays = 14;
    public const int UrgentDays = 7;

    public static Microsoft365ClientSecretStatus Evaluate(
        Microsoft365GraphSettingsItem? settings,
        DateTime? now = null)
    {
        settings ??= new Microsoft365GraphSettingsItem();

        if (!settings.Enabled)
            return new Microsoft365ClientSecretStatus
            {
                State = Microsoft365ClientSecretState.Disabled,
                Message = "Microsoft-365-Integration ist deaktiviert."
            };

        if (string.IsNullOrWhiteSpace(settings.ClientSecret))
            return new Microsoft365ClientSecretStatus
            {
                State = Microsoft365ClientSecretState.Missing,
                Message = "Microsoft-365 Client Secret fehlt."
            };

        if (settings.ClientSecretExpiresAt is null)
            return new Microsoft365ClientSecretStatus
            {
                State = Microsoft365ClientSecretState.MissingExpiry,
                Message = "Ablaufdatum des Microsoft-365 Client Secrets fehlt – eine rechtzeitige Erinnerung ist so nicht möglich."
            };

        var today = (now ?? DateTime.Now).Date;
        var expiresAt = settings.ClientSecretExpiresAt.Value.Date;
        // Subtracting two midnight values gives an exact day count, so Days drops no remainder. An
        // expiry of today yields 0, which lands in the Urgent band.
        var daysRemaining = (expiresAt - today).Days;

        if (daysRemaining < 0)
        {
            var daysExpired = Math.Abs(daysRemaining);
            return new Microsoft365ClientSecretStatus
            {
                State = Microsoft365ClientSecretState.Expired,
                ExpiresAt = expiresAt,
                DaysRemaining = daysRemaining,
                Message = daysExpired == 1
                    ? "ALARM: Microsoft-365 Client Secret ist seit 1 Tag abgelaufen."
                    : $"ALARM: Microsoft-365 Client Secret ist seit {daysExpired} Tagen abgelaufen."
            };
        }

        // Arms are tried top to bottom and the first bound that holds wins: 7 days gives Urgent,
        // 10 gives Alarm, 30 gives Critical, 45 gives Warning and 61 gives Ok.
        var state = daysRemaining switch
        {
            <= UrgentDays  => Microsoft365ClientSecretState.Urgent,
            <= AlarmDays => Microsoft365ClientSecretState.Alarm,
            <= CriticalDays => Microsoft365ClientSecretState.Critical,
            <= WarningDays => Microsoft365ClientSecretState.Warning,
            _ => Microsoft365ClientSecretState.Ok
        };

        var timing = daysRemaining switch
        {
            0 => "läuft heute ab",
            1 => "läuft morgen ab",
            _ => $"noch {daysRemaining} Tage"
        };

        // Ok is the only state that reaches the default arm here, since Disabled, Missing,
        // MissingExpiry and Expired have already returned above.
        var prefix = state switch
        {
            Microsoft365ClientSecretState.Urgent => "ALARM",
            Microsoft365ClientSecretState.Alarm => "Kritisch",
            Microsoft365ClientSecretState.Critical => "Warnung",
            Microsoft365ClientSecretState.Warning => "Hinweis",
            _ => "OK"
        };

        return new Microsoft365ClientSecretStatus
        {
            State = state,
            ExpiresAt = expiresAt,
            DaysRemaining = daysRemaining,
            Message = $"{prefix}: Microsoft-365 Client Secret – {timing}."
        };
    }
}
