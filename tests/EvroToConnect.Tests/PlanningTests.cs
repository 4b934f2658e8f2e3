/*
 * Tests the planning helpers in the shared contracts: reminder recurrence and snooze, monthly
 * economics entries, weekly planning windows with lead-time rules, and the German day and clock
 * formatting. Each test builds plain items in memory and checks the static helpers' results, so
 * the tests share no state.
 */
using EvroTo.Connect.Shared.Contracts;

namespace EvroToConnect.Tests;

public class PlanningTests
{
    [Fact]
    public void ReminderRecurrenceSkipsMissedCyclesAndSnoozeMovesTheDueDate()
    {
        // The next due date moves forward by whole cycles to the first date after the reference.
        // From Jan 1, weekly, with the reference Jan 20, the cycles Jan 8 and Jan 15 are skipped
        // and Jan 22 is returned. Keys match without regard to case, and an unknown key gives
        // null.
        var due = new DateTime(2026, 1, 1);
        Assert.Equal(new DateTime(2026, 1, 22), AdminReminderRecurrenceValues.GetNextDueDate(due, "weekly", new DateTime(2026, 1, 20)));
        Assert.Equal(new DateTime(2026, 1, 2), AdminReminderRecurrenceValues.GetNextDueDate(due, "Daily", new DateTime(2026, 1, 1, 18, 0, 0)));
        // A month step from Jan 31 lands on Feb 28 instead of running into March, because 2026 has
        // no Feb 29.
        Assert.Equal(new DateTime(2026, 2, 28), AdminReminderRecurrenceValues.GetNextDueDate(new DateTime(2026, 1, 31), "Monthly", new DateTime(2026, 2, 1)));
        // Half-yearly from Jan 1 with the reference Sep 1 skips Jul 1, which lies before the
        // reference, and gives Jan 1 of the next year.
        Assert.Equal(new DateTime(2027, 1, 1), AdminReminderRecurrenceValues.GetNextDueDate(due, "HalfYearly", new DateTime(2026, 9, 1)));
        Assert.Null(AdminReminderRecurrenceValues.GetNextDueDate(due, "jede Woche", new DateTime(2026, 9, 1)));
        // ToDisplay maps a key in any case to its German label, and maps null to the one-off
        // label.
        Assert.Equal(("Quartalsweise", "Einmalig"), (AdminReminderRecurrenceValues.ToDisplay("QUARTERLY"), AdminReminderRecurrenceValues.ToDisplay(null)));

        var today = new DateTime(2026, 3, 10);
        // A snooze counts only while it lies after today, and the time of day is dropped. On Mar
        // 10, a snooze to Mar 12 replaces the due date, but a snooze to Mar 9 is already past and
        // leaves Mar 1.
        var reminder = new AdminReminderItem { DueDate = new DateTime(2026, 3, 1, 9, 0, 0), SnoozedUntil = new DateTime(2026, 3, 12) };
        Assert.Equal(new DateTime(2026, 3, 12), reminder.EffectiveDueDate(today));
        reminder.SnoozedUntil = new DateTime(2026, 3, 9);
        Assert.Equal(new DateTime(2026, 3, 1), reminder.EffectiveDueDate(today));
        // Notes ignore the snooze. Once a creation time is set, a note's effective date is that
        // day instead of its due date.
        var note = new AdminReminderItem { EntryKind = "note", DueDate = new DateTime(2026, 3, 1), SnoozedUntil = new DateTime(2026, 3, 12) };
        Assert.Equal(new DateTime(2026, 3, 1), note.EffectiveDueDate(today));
        note.CreatedAtUtc = new DateTime(2026, 2, 5, 12, 0, 0, DateTimeKind.Utc);
        Assert.Equal(new DateTime(2026, 2, 5), note.EffectiveDueDate(today));
    }

    [Fact]
    public void EconomicsEntriesApplyToTheirMonths()
    {
        // The sampled months run from February to July 2026, each on the 28th. A one-off entry
        // applies only in March, its own month.
        var once = new EconomicsEntryItem { Date = new DateTime(2026, 3, 15) };
        // The end date includes its whole month: ending Jun 1 still counts on Jun 28, while July
        // does not.
        var recurring = new EconomicsEntryItem { Date = new DateTime(2026, 3, 15), RecurringMonthly = true, EndDate = new DateTime(2026, 6, 1) };
        var months = Enumerable.Range(2, 6).Select(m => new DateTime(2026, m, 28)).ToList();

        Assert.Equal([false, true, false, false, false, false], months.Select(once.AppliesToMonth));
        Assert.Equal([false, true, true, true, true, false], months.Select(recurring.AppliesToMonth));
        // Without an end date the entry recurs without limit, and clearing Active switches it off
        // for every month.
        recurring.EndDate = null;
        Assert.True(recurring.AppliesToMonth(new DateTime(2030, 1, 1)));
        recurring.Active = false;
        Assert.False(recurring.AppliesToMonth(new DateTime(2026, 4, 1)));
    }

    [Fact]
    public void WeeklyPlanningMatchesWindowsByTypeModeAndLeadTime()
    {
        // Local factory for windows. The defaults give priority 100 and a start of 480 minutes,
        // which is 08:00.
        WeeklyPlanningWindowItem Window(DayOfWeek day, string type, string location, int priority = 100, int start = 480) =>
            new() { Day = day, Type = type, Location = location, Priority = priority, StartMinutes = start };
        var remoteLate = Window(DayOfWeek.Tuesday, "Privatkunden-Remote-Arbeiten", "Remote", start: 900);
        var remoteEarly = Window(DayOfWeek.Tuesday, " privatkunden-remote-arbeiten ", "Remote", start: 600);
        var customer = Window(DayOfWeek.Tuesday, "Privatkunden-Termine", "Beim Kunden", priority: 200);
        var office = Window(DayOfWeek.Tuesday, "Privatkunden-Termine", "Otti", priority: 50);
        var fridayFlexible = Window(DayOfWeek.Friday, "Privatkunden-Termine", "Flexibel");
        var inactive = Window(DayOfWeek.Tuesday, "Privatkunden-Termine", "Flexibel");
        inactive.Active = false;
        var settings = new WeeklyPlanningSettingsItem { Windows = [remoteLate, remoteEarly, customer, office, fridayFlexible, inactive] };

        // Type matching trims and ignores case. Both windows have priority 100, so the 10:00
        // window (600) comes before the 15:00 one (900). Inactive windows never appear.
        Assert.Equal([remoteEarly, remoteLate], WeeklyPlanningMatcher.GetCandidateWindows(settings, DayOfWeek.Tuesday, "PRIVATKUNDEN-REMOTE-ARBEITEN"));
        // The private-maintenance lookup maps a visit mode to window locations. On-site matches
        // the customer-location window and the office mode matches the office window. The flexible
        // window serves the office mode on Friday, which has no dedicated window, but it does not
        // serve on-site.
        Assert.Equal([customer], WeeklyPlanningMatcher.GetPrivateMaintenanceCandidateWindows(settings, DayOfWeek.Tuesday, "vor ort"));
        Assert.Empty(WeeklyPlanningMatcher.GetPrivateMaintenanceCandidateWindows(settings, DayOfWeek.Friday, "Vor Ort"));
        Assert.Equal([fridayFlexible], WeeklyPlanningMatcher.GetPrivateMaintenanceCandidateWindows(settings, DayOfWeek.Friday, "Otti / Büro"));
        Assert.Equal([office], WeeklyPlanningMatcher.GetPrivateMaintenanceCandidateWindows(settings, DayOfWeek.Tuesday, "Otti / Büro"));
        // Remote mode takes every active Tuesday window. The expected order is by priority,
        // highest first: customer (200), then the two remote windows (100), early before late,
        // then the office (50).
        Assert.Equal([customer, remoteEarly, remoteLate, office], WeeklyPlanningMatcher.GetPrivateMaintenanceCandidateWindows(settings, DayOfWeek.Tuesday, "Remote"));
        // Disabling the settings empties every lookup.
        settings.Enabled = false;
        Assert.Empty(WeeklyPlanningMatcher.GetCandidateWindows(settings, DayOfWeek.Tuesday, "Privatkunden-Termine"));

        // Lead days count in calendar dates, not hours. At 23:59 on Dec 14 with three lead days,
        // the earliest date is Dec 17, so Dec 16 is refused. A negative lead still allows the
        // current day.
        var monday = new DateTime(2026, 12, 14, 23, 59, 0);
        var leadSettings = new WeeklyPlanningSettingsItem { MinimumLeadDays = 3 };
        Assert.Equal(new DateOnly(2026, 12, 17), WeeklyPlanningMatcher.GetEarliestAllowedDate(leadSettings, monday));
        Assert.False(WeeklyPlanningMatcher.IsDateAllowed(leadSettings, new DateOnly(2026, 12, 16), monday));
        Assert.True(WeeklyPlanningMatcher.IsDateAllowed(new WeeklyPlanningSettingsItem { MinimumLeadDays = -5 }, new DateOnly(2026, 12, 14), monday));
    }

    [Fact]
    public void WeeklyPlanningFormatsDaysAndClockTimes()
    {
        // Minutes are formatted as HH:mm and clamped to the day: 810 gives 13:30, -5 gives 00:00
        // and 2000 gives 24:00.
        Assert.Equal(("Sonntag", "13:30", "00:00", "24:00"), (WeeklyPlanningFormatting.GetDayName(DayOfWeek.Sunday),
            WeeklyPlanningFormatting.FormatMinutes(810), WeeklyPlanningFormatting.FormatMinutes(-5), WeeklyPlanningFormatting.FormatMinutes(2000)));
        // Parsing trims the input and accepts a one-digit hour, so " 8:05 " is 8*60+5 = 485. 24:00
        // passes only with allow24. Minutes of 60, hours past 24, a missing colon and words fail.
        Assert.True(WeeklyPlanningFormatting.TryParseClock(" 8:05 ", out var minutes));
        Assert.Equal(485, minutes);
        Assert.True(WeeklyPlanningFormatting.TryParseClock("24:00", out minutes, allow24: true));
        Assert.Equal(1440, minutes);
        foreach (var invalid in new[] { "24:00", "8:60", "25:00", "8", "acht:00" })
            Assert.False(WeeklyPlanningFormatting.TryParseClock(invalid, out _), invalid);
        // DisplayName joins day, time span, type and location with the separator. The expected
        // text ends in 'Auto' for a window whose other settings are left at their defaults.
        Assert.Equal("Dienstag 10:00–11:00 · Reserve · Otti · Auto", new WeeklyPlanningWindowItem { Day = DayOfWeek.Tuesday, StartMinutes = 600, EndMinutes = 660, Type = "Reserve", Location = "Otti" }.DisplayName);
    }
}
