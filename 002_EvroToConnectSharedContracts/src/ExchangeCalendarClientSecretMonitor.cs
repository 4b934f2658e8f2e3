/*
 * Grades the expiry of the Exchange Calendar client secret into a Microsoft365ClientSecretState
 * and a German status message. Evaluate returns early, in this order, for a disabled integration,
 * a blank secret and a missing expiry date. Only after those checks does it count whole days to
 * expiry and map the count to a severity and a message prefix. Its steps match
 * Microsoft365ClientSecretMonitor.Evaluate; only the settings type and the message wording differ.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Monitors the dedicated Entra client secret used only for Exchange Calendar
/// scheduling. This secret is intentionally separate from Microsoft 365
/// consent/Graph synchronisation.
/// </summary>
public static class ExchangeCalendarClientSecretMonitor
{
    public static Microsoft365ClientSecretStatus Evaluate(
        ExchangeCalendarSettingsItem? settings,
        DateTime? now = null)
    {
        // A null settings object becomes a default one, and a new ExchangeCalendarSettingsItem has
        // Enabled false, so null input yields the Disabled status rather than an exception.
        settings ??= new ExchangeCalendarSettingsItem();

        if (!settings.Enabled)
            return new Microsoft365ClientSecretStatus
            {
                State = Microsoft365ClientSecretState.Disabled,
                Message = "Exchange-Kalenderintegration ist deaktiviert."
            };

        if (string.IsNullOrWhiteSpace(settings.ClientSecret))
            return new Microsoft365ClientSecretStatus
            {
                State = Microsoft365ClientSecretState.Missing,
                Message = "Kalender-App Client Secret fehlt."
            };

        if (settings.ClientSecretExpiresAt is null)
            return new Microsoft365ClientSecretStatus
            {
                State = Microsoft365ClientSecretState.MissingExpiry,
                Message = "Ablaufdatum des Kalender-App Client Secrets fehlt – eine rechtzeitige Erinnerung ist so nicht möglich."
            };

        // Both dates are cut to midnight, so time of day is ignored: now at 23:59 on the 10th with
        // expiry at 00:01 on the 11th gives 1 day, not 0. A caller can pass now to fix the
        // reference day; otherwise the local clock is used.
        var today = (now ?? DateTime.Now).Date;
        var expiresAt = settings.ClientSecretExpiresAt.Value.Date;
        var daysRemaining = (expiresAt - today).Days;

        if (daysRemaining < 0)
        {
            // A negative count means expired. The message uses the absolute value, so -1 reads as
            // 1 Tag and -3 as 3 Tagen, while DaysRemaining keeps the negative number.
            var daysExpired = Math.Abs(daysRemaining);
            return new Microsoft365ClientSecretStatus
            {
                State = Microsoft365ClientSecretState.Expired,
                ExpiresAt = expiresAt,
                DaysRemaining = daysRemaining,
                Message = daysExpired == 1
                    ? "ALARM: Kalender-App Client Secret ist seit 1 Tag abgelaufen."
                    : $"ALARM: Kalender-App Client Secret ist seit {daysExpired} Tagen abgelaufen."
            };
        }

        // The bounds are the Microsoft365ClientSecretMonitor constants, so both monitors grade the
        // same day count alike.
        var state = daysRemaining switch
        {
            <= Microsoft365ClientSecretMonitor.UrgentDays => Microsoft365ClientSecretState.Urgent,
            <= Microsoft365ClientSecretMonitor.AlarmDays => Microsoft365ClientSecretState.Alarm,
            <= Microsoft365ClientSecretMonitor.CriticalDays => Microsoft365ClientSecretState.Critical,
            <= Microsoft365ClientSecretMonitor.WarningDays => Microsoft365ClientSecretState.Warning,
            _ => Microsoft365ClientSecretState.Ok
        };

        // Only 0 and 1 get fixed wording; any other non-negative count, such as 5, becomes "noch 5
        // Tage".
        var timing = daysRemaining switch
        {
            0 => "läuft heute ab",
            1 => "läuft morgen ab",
            _ => $"noch {daysRemaining} Tage"
        };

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
            Message = $"{prefix}: Kalender-App Client Secret – {timing}."
        };
    }
}
