/*
 * Holds the weekly planning configuration: general scheduling and reminder settings, German mail
 * templates with brace placeholders, and a list of recurring weekday time windows. CreateDefault
 * builds a complete preset with sixteen windows. Windows store times as minutes after midnight,
 * and the formatting helpers turn them into German day names and HH:mm text. Window type and
 * location are plain strings; the Normalize helpers map input onto the fixed constant lists and
 * fall back to a default for anything unknown. TryParseClock turns typed clock text back into
 * minutes, the reverse of FormatMinutes.
 */
using System.Text.Json.Serialization;
using System.Globalization;

namespace EvroTo.Connect.Shared.Contracts;

public class WeeklyPlanningSettingsItem
{
    /// <summary>
    /// False on a bare new instance or a deserialized object that omits it, but true from
    /// CreateDefault. It therefore tells a preset apart from an empty settings object.
    /// </summary>
    public bool Initialized { get; set; }
    public bool Enabled { get; set; } = true;
    public bool RespectExchangeCalendar { get; set; } = true;
    public int DefaultBufferMinutes { get; set; } = 30;
    public int MinimumLeadDays { get; set; } = 2;
    public bool PrivateMaintenanceDayReminderEnabled { get; set; } = true;
    /// <summary>
    /// 7 * 60 is 420 minutes, which FormatMinutes renders as 07:00.
    /// </summary>
    public int PrivateMaintenanceDayReminderMinutes { get; set; } = 7 * 60;
    public int PrivateMaintenancePreparationMinutes { get; set; } = 10;
    public string PrivateSupportDownloadUrl { get; set; } = "https://api.helpdesk.example:5121/api/private-support/download";
    public string PrivateWelcomeMailSubject { get; set; } = "Willkommen bei {Firma}";
    /// <summary>
    /// Placeholders such as {Vorname}, {Firma} and {Soforthilfe} stay literal text here; nothing in
    /// this file replaces them.
    /// </summary>
    public string PrivateWelcomeMailBodyTemplate { get; set; } = "Hallo {Vorname},\n\nvielen Dank, dass Sie uns Ihr Vertrauen schenken. Wir unterstützen Sie bei Problemen und Fragen rund um Ihren PC oder Ihr Notebook – von Diagnose und Fehlerbehebung über Einrichtung und Fernwartung bis zur regelmäßigen Wartung.\n\nSo erreichen Sie uns bei einem Problem: Melden Sie sich einfach bei uns. Für eine schnelle technische Einschätzung können Sie die AldeRen-IT Soforthilfe verwenden. Wenn eine Fernwartung sinnvoll ist, können wir diese anschließend gemeinsam starten.\n\n{Soforthilfe}\n\nSie müssen sich keine Zugangsdaten für ein Kundenportal merken. Wenn Sie unsere Soforthilfe verwenden, erfolgt die Zuordnung über Ihre hinterlegte E-Mail-Adresse.";
    public string PrivateMaintenanceReminderSubject { get; set; } = "Heute: Ihre AldeRen-IT PC-Wartung um {Uhrzeit} Uhr";
    public string PrivateMaintenanceReminderIntro { get; set; } = "heute findet die vereinbarte Wartung Ihres PCs {PC} statt.";
    public string PrivateMaintenanceRemoteInstructions { get; set; } = "Bitte speichern Sie Ihre offenen Arbeiten und lassen Sie den PC eingeschaltet.\nStarten Sie gegen {VorherUhrzeit} Uhr – also etwa {VorlaufMinuten} Minuten vorher – die AldeRen-IT Soforthilfe.\nStarten Sie dort bereits die Fernwartung.\nDanach bitte am PC bleiben und auf unseren Anruf warten. Wir melden uns zum vereinbarten Termin.";
    public string PrivateMaintenanceOttiInstructions { get; set; } = "Bitte bringen Sie das Gerät rechtzeitig zum vereinbarten Termin mit.\nBei Notebook/All-in-One bitte nach Möglichkeit auch Netzteil bzw. Stromversorgung mitbringen.\nWichtige offene Arbeiten vorher bitte speichern.";
    public string PrivateMaintenanceOnSiteInstructions { get; set; } = "Bitte halten Sie den betreffenden PC zum Termin eingeschaltet und zugänglich.\nOffene Arbeiten vorher bitte speichern.\nWir melden uns bzw. sind zum vereinbarten Termin bei Ihnen.";
    public int PrivateAnnualMaintenanceDueLeadDays { get; set; } = 30;
    public bool PrivateAnnualMaintenanceAutoMailEnabled { get; set; } = false;
    /// <summary>
    /// 9 * 60 is 540 minutes, which FormatMinutes renders as 09:00.
    /// </summary>
    public int PrivateAnnualMaintenanceAutoMailMinutes { get; set; } = 9 * 60;
    /// <summary>
    /// Besides Initialized and the filled Windows list, this flag and
    /// IncludePrivateAnnualMaintenanceWorkflowSettings are the only values where CreateDefault
    /// differs from the property initializers. Both are false on a bare instance and true in the
    /// preset.
    /// </summary>
    public bool IncludePrivateCustomerCommunicationSettings { get; set; } = false;
    public bool IncludePrivateAnnualMaintenanceWorkflowSettings { get; set; } = false;

    /// <summary>
    /// Empty on a new instance and filled only by CreateDefault. Windows on the same day are
    /// separate entries, and nothing in this file checks them for overlap or order.
    /// </summary>
    public List<WeeklyPlanningWindowItem> Windows { get; set; } = [];

    /// <summary>
    /// Repeats most initializer values explicitly, so changing a property default does not change
    /// the preset unless it is changed here too. The welcome mail subject and body are not listed
    /// and keep their property initializers.
    /// </summary>
    public static WeeklyPlanningSettingsItem CreateDefault()
    {
        var result = new WeeklyPlanningSettingsItem
        {
            Initialized = true,
            Enabled = true,
            RespectExchangeCalendar = true,
            DefaultBufferMinutes = 30,
            MinimumLeadDays = 2,
            PrivateMaintenanceDayReminderEnabled = true,
            PrivateMaintenanceDayReminderMinutes = 7 * 60,
            PrivateMaintenancePreparationMinutes = 10,
            PrivateSupportDownloadUrl = "https://api.helpdesk.example:5121/api/private-support/download",
            IncludePrivateCustomerCommunicationSettings = true,
            PrivateMaintenanceReminderSubject = "Heute: Ihre AldeRen-IT PC-Wartung um {Uhrzeit} Uhr",
            PrivateMaintenanceReminderIntro = "heute findet die vereinbarte Wartung Ihres PCs {PC} statt.",
            PrivateMaintenanceRemoteInstructions = "Bitte speichern Sie Ihre offenen Arbeiten und lassen Sie den PC eingeschaltet.\nStarten Sie gegen {VorherUhrzeit} Uhr – also etwa {VorlaufMinuten} Minuten vorher – die AldeRen-IT Soforthilfe.\nStarten Sie dort bereits die Fernwartung.\nDanach bitte am PC bleiben und auf unseren Anruf warten. Wir melden uns zum vereinbarten Termin.",
            PrivateMaintenanceOttiInstructions = "Bitte bringen Sie das Gerät rechtzeitig zum vereinbarten Termin mit.\nBei Notebook/All-in-One bitte nach Möglichkeit auch Netzteil bzw. Stromversorgung mitbringen.\nWichtige offene Arbeiten vorher bitte speichern.",
            PrivateMaintenanceOnSiteInstructions = "Bitte halten Sie den betreffenden PC zum Termin eingeschaltet und zugänglich.\nOffene Arbeiten vorher bitte speichern.\nWir melden uns bzw. sind zum vereinbarten Termin bei Ihnen.",
            PrivateAnnualMaintenanceDueLeadDays = 30,
            PrivateAnnualMaintenanceAutoMailEnabled = false,
            PrivateAnnualMaintenanceAutoMailMinutes = 9 * 60,
            IncludePrivateAnnualMaintenanceWorkflowSettings = true
        };

        // The preset is ordered by day, then start time. Friday runs from 08:00 to 18:00 without
        // gaps, with remote slots separated by reserve windows, while Wednesday leaves 13:30 to
        // 15:00 uncovered. Priorities range from 40 to 120. Office and reserve windows have
        // automatic suggestions turned off, and every other window has them on.
        result.Windows.AddRange(
        [
            Create(DayOfWeek.Monday, 8, 0, 18, 0, WeeklyPlanningWindowTypeValues.CompanyCustomerTime, WeeklyPlanningLocationValues.Customer, true, 100, "Firmenkundentermine / Außendienst"),
            Create(DayOfWeek.Monday, 18, 0, 19, 0, WeeklyPlanningWindowTypeValues.PrivateAppointments, WeeklyPlanningLocationValues.Flexible, true, 80, "Privatkundentermine flexibel: Remote / Otti / Vor Ort"),
            Create(DayOfWeek.Tuesday, 8, 0, 18, 0, WeeklyPlanningWindowTypeValues.CompanyCustomerTime, WeeklyPlanningLocationValues.Customer, true, 100, "Firmenkundentermine / Außendienst"),
            Create(DayOfWeek.Wednesday, 8, 0, 13, 30, WeeklyPlanningWindowTypeValues.CompanyCustomerTime, WeeklyPlanningLocationValues.Customer, true, 100, "Firmenkundentermine / Außendienst"),
            Create(DayOfWeek.Wednesday, 15, 0, 18, 0, WeeklyPlanningWindowTypeValues.OttiOffice, WeeklyPlanningLocationValues.Otti, false, 60, "Arbeiten, Rückrufe und Büro"),
            Create(DayOfWeek.Wednesday, 18, 0, 19, 0, WeeklyPlanningWindowTypeValues.PrivateAppointments, WeeklyPlanningLocationValues.Flexible, true, 80, "Privatkundentermine flexibel: Remote / Otti / Vor Ort"),
            Create(DayOfWeek.Thursday, 8, 0, 18, 0, WeeklyPlanningWindowTypeValues.CompanyCustomerTime, WeeklyPlanningLocationValues.Customer, true, 100, "Firmenkundentermine / Außendienst"),
            Create(DayOfWeek.Friday, 8, 0, 8, 30, WeeklyPlanningWindowTypeValues.OttiOffice, WeeklyPlanningLocationValues.Otti, false, 40, "Vorbereitung / Büro"),
            Create(DayOfWeek.Friday, 8, 30, 9, 30, WeeklyPlanningWindowTypeValues.PrivateRemote, WeeklyPlanningLocationValues.Otti, true, 120, "Privatkunden-Remote-Wartung Slot 1"),
            Create(DayOfWeek.Friday, 9, 30, 10, 0, WeeklyPlanningWindowTypeValues.Reserve, WeeklyPlanningLocationValues.Otti, false, 40, "Reserve zwischen Privatkunden-Wartungen"),
            Create(DayOfWeek.Friday, 10, 0, 11, 0, WeeklyPlanningWindowTypeValues.PrivateRemote, WeeklyPlanningLocationValues.Otti, true, 120, "Privatkunden-Remote-Wartung Slot 2"),
            Create(DayOfWeek.Friday, 11, 0, 11, 30, WeeklyPlanningWindowTypeValues.Reserve, WeeklyPlanningLocationValues.Otti, false, 40, "Reserve zwischen Privatkunden-Wartungen"),
            Create(DayOfWeek.Friday, 11, 30, 12, 30, WeeklyPlanningWindowTypeValues.PrivateRemote, WeeklyPlanningLocationValues.Otti, true, 120, "Privatkunden-Remote-Wartung Slot 3"),
            Create(DayOfWeek.Friday, 12, 30, 13, 0, WeeklyPlanningWindowTypeValues.OttiOffice, WeeklyPlanningLocationValues.Otti, false, 40, "Puffer / Mittag"),
            Create(DayOfWeek.Friday, 13, 0, 18, 0, WeeklyPlanningWindowTypeValues.CompanyRemoteMaintenance, WeeklyPlanningLocationValues.Otti, true, 110, "Firmenwartungen vom Otti-Büro aus"),
            Create(DayOfWeek.Saturday, 9, 0, 12, 0, WeeklyPlanningWindowTypeValues.OttiOffice, WeeklyPlanningLocationValues.Otti, false, 50, "Arbeiten / Büro / Geräteannahme")
        ]);

        return result;
    }

    /// <summary>
    /// Turns each hour and minute pair into minutes after midnight; for example, 13 and 30 give
    /// 810. Id is not set here, so the property initializer gives every window a new Guid and each
    /// CreateDefault call produces distinct ids. Active is always true.
    /// </summary>
    private static WeeklyPlanningWindowItem Create(DayOfWeek day, int startHour, int startMinute, int endHour, int endMinute, string type, string location, bool automaticSuggestions, int priority, string notes) => new()
    {
        Day = day,
        StartMinutes = startHour * 60 + startMinute,
        EndMinutes = endHour * 60 + endMinute,
        Type = type,
        Location = location,
        AllowAutomaticSuggestions = automaticSuggestions,
        Priority = priority,
        Notes = notes,
        Active = true
    };
}

public class WeeklyPlanningWindowItem
{
    /// <summary>
    /// Each new instance gets a fresh id; System.Text.Json overwrites it when the JSON contains an
    /// Id value.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public DayOfWeek Day { get; set; } = DayOfWeek.Monday;
    /// <summary>
    /// Start and end are minutes after midnight, so the defaults describe 08:00 to 09:00. Nothing
    /// here keeps EndMinutes after StartMinutes.
    /// </summary>
    public int StartMinutes { get; set; } = 8 * 60;
    public int EndMinutes { get; set; } = 9 * 60;
    public string Type { get; set; } = WeeklyPlanningWindowTypeValues.CompanyCustomerTime;
    public string Location { get; set; } = WeeklyPlanningLocationValues.Flexible;
    public bool AllowAutomaticSuggestions { get; set; } = true;
    public int Priority { get; set; } = 100;
    public bool Active { get; set; } = true;
    public string Notes { get; set; } = "";

    /// <summary>
    /// The display properties are excluded from JSON, so only the raw Day and minute values are
    /// serialized and read back.
    /// </summary>
    [JsonIgnore]
    public string DayDisplay => WeeklyPlanningFormatting.GetDayName(Day);

    [JsonIgnore]
    public string StartDisplay => WeeklyPlanningFormatting.FormatMinutes(StartMinutes);

    [JsonIgnore]
    public string EndDisplay => WeeklyPlanningFormatting.FormatMinutes(EndMinutes);

    /// <summary>
    /// For example, a Monday window from 480 to 1080 with CompanyCustomerTime, Customer,
    /// suggestions on and active gives "Montag 08:00–18:00 · Firmenkundenzeit · Beim Kunden ·
    /// Auto". An inactive window gets " · inaktiv" appended.
    /// </summary>
    [JsonIgnore]
    public string DisplayName => $"{DayDisplay} {StartDisplay}–{EndDisplay} · {Type} · {Location}{(AllowAutomaticSuggestions ? " · Auto" : "")}{(Active ? "" : " · inaktiv")}";
}

public static class WeeklyPlanningWindowTypeValues
{
    public const string PrivateRemote = "Privatkunden-Remote-Arbeiten";
    public const string PrivateAppointments = "Privatkunden-Termine";
    public const string CompanyRemoteMaintenance = "Otti-Firmen-Remote-Wartungen";
    public const string CompanyCustomerTime = "Firmenkundenzeit";
    public const string OttiOffice = "Otti-Büro / interne Arbeiten";
    public const string Reserve = "Reserve";
    public const string Free = "Frei";

    public static IReadOnlyList<string> All { get; } =
    [
        PrivateRemote,
        PrivateAppointments,
        CompanyRemoteMaintenance,
        CompanyCustomerTime,
        OttiOffice,
        Reserve,
        Free
    ];

    /// <summary>
    /// Trims the input and matches it case-insensitively, then returns the canonical constant
    /// spelling. Null, empty or unknown text falls back to CompanyCustomerTime. For example, "
    /// reserve " becomes "Reserve" and "xyz" becomes "Firmenkundenzeit".
    /// </summary>
    public static string Normalize(string? value)
    {
        var text = (value ?? "").Trim();
        return All.FirstOrDefault(x => x.Equals(text, StringComparison.OrdinalIgnoreCase)) ?? CompanyCustomerTime;
    }
}

public static class WeeklyPlanningLocationValues
{
    public const string Otti = "Otti";
    public const string Remote = "Remote";
    public const string Customer = "Beim Kunden";
    public const string Flexible = "Flexibel";
    public const string None = "—";

    public static IReadOnlyList<string> All { get; } =
    [
        Otti,
        Remote,
        Customer,
        Flexible,
        None
    ];

    /// <summary>
    /// Matches the same way as the type values, but unknown input becomes Flexible rather than
    /// None. The dash value is kept only when it is given explicitly, ignoring case and surrounding
    /// spaces.
    /// </summary>
    public static string Normalize(string? value)
    {
        var text = (value ?? "").Trim();
        return All.FirstOrDefault(x => x.Equals(text, StringComparison.OrdinalIgnoreCase)) ?? Flexible;
    }
}

public static class WeeklyPlanningFormatting
{
    /// <summary>
    /// The fallback arm covers values outside the seven enum members, such as a cast integer, and
    /// prints that value's ToString text.
    /// </summary>
    public static string GetDayName(DayOfWeek day) => day switch
    {
        DayOfWeek.Monday => "Montag",
        DayOfWeek.Tuesday => "Dienstag",
        DayOfWeek.Wednesday => "Mittwoch",
        DayOfWeek.Thursday => "Donnerstag",
        DayOfWeek.Friday => "Freitag",
        DayOfWeek.Saturday => "Samstag",
        DayOfWeek.Sunday => "Sonntag",
        _ => day.ToString()
    };

    public static string FormatMinutes(int minutes)
    {
        // Clamps to 0..1440 before formatting, so -5 shows 00:00, 2000 shows 24:00 and 810 shows
        // 13:30.
        minutes = Math.Clamp(minutes, 0, 24 * 60);
        if (minutes == 24 * 60) return "24:00";
        var hour = minutes / 60;
        var minute = minutes % 60;
        return $"{hour:00}:{minute:00}";
    }

    /// <summary>
    /// Requires exactly one colon with integer parts on both sides, parsed in the invariant
    /// culture; surrounding spaces are trimmed. Single-digit parts are accepted, so "7:5" gives
    /// 425. On any failure the out value stays 0, and a sign is parsed but negative values fail the
    /// range checks.
    /// </summary>
    public static bool TryParseClock(string? text, out int minutes, bool allow24 = false)
    {
        minutes = 0;
        var parts = (text ?? "").Trim().Split(':', StringSplitOptions.TrimEntries);
        if (parts.Length != 2 ||
            !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var hour) ||
            !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var minute))
            return false;

        if (minute is < 0 or > 59)
            return false;

        // 24:00 is accepted only when allow24 is set and the minute part is zero. It gives 1440,
        // the same value FormatMinutes prints as end of day; any other hour must be 0..23.
        if (hour == 24)
        {
            if (!allow24 || minute != 0) return false;
            minutes = 24 * 60;
            return true;
        }

        if (hour is < 0 or > 23) return false;
        minutes = hour * 60 + minute;
        return true;
    }
}

public sealed class PrivateMaintenanceReminderTestMailRequest
{
    /// <summary>
    /// All recipients travel as one string rather than a list.
    /// </summary>
    public string Recipients { get; set; } = "";
}
