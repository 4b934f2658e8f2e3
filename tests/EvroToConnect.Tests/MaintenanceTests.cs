/*
 * Exercises the maintenance rules through their static entry points: interval pricing, due dates
 * against customer calendar slots, recording completed visits, template and checklist catalogs,
 * catalog codes and history keys, and the software-maintenance schedule and reminder times. Each
 * test builds plain item objects, passes them to a calculator or catalog and compares the result
 * with hand-computed dates and amounts, so the expected values double as worked examples. German
 * interval and visit-type strings are matched after trimming and ignoring case.
 */
using EvroTo.Connect.Shared.Contracts;
using Schedule = EvroTo.Connect.Shared.Contracts.MaintenanceScheduleCalculator;

namespace EvroToConnect.Tests;

public class MaintenanceTests
{
    /// <summary>
    /// Shared slot for the second Friday in the first month of each quarter; the lower-case weekday
    /// shows that weekday names are matched ignoring case.
    /// </summary>
    private static readonly CustomerMaintenanceCalendarRuleItem SecondFridayFirstMonth = new() { Enabled = true, Weekday = "freitag", WeekOfMonth = 2, MonthInQuarter = 1 };

    [Fact]
    public void IntervalPricingCountsOnSiteVisitsAsRemoteVisits()
    {
        var maintenance = new DeviceMaintenanceItem { RemoteInterval = " quartalsweise ", OnSiteInterval = "Jährlich" };
        // Quarterly remote gives 4 scheduled visits and yearly on-site gives 1, which replaces one
        // remote visit, leaving 3: 3 × 50 + 1 × 120 = 270 a year, 270 / 12 = 22.50 a month.
        var price = MaintenanceIntervalPricing.Calculate(maintenance, 50m, 120m);
        Assert.Equal((4, 3, 1, 270m, 22.50m), (price.ScheduledRemoteVisitsPerYear, price.RemoteVisitsPerYear, price.OnSiteVisitsPerYear, price.AnnualPriceNet, price.MonthlyPriceNet));

        // On-demand remote yields no remote visits, the negative remote price is clamped to 0, and
        // two half-yearly on-site visits give 2 × 100 = 200.
        var onSiteOnly = MaintenanceIntervalPricing.Calculate(new DeviceMaintenanceItem { RemoteInterval = "Nach Bedarf", OnSiteInterval = "Halbjährlich" }, -10m, 100m);
        Assert.Equal((0, 2, 0m, 200m), (onSiteOnly.RemoteVisitsPerYear, onSiteOnly.OnSiteVisitsPerYear, onSiteOnly.RemoteUnitPriceNet, onSiteOnly.AnnualPriceNet));
        // Visits per year must equal 12 divided by the interval in months, so every 2 months gives
        // 6, and an interval of 0 months (on demand) gives 0 rather than a division by zero.
        foreach (var interval in new[] { "Monatlich", "Alle 2 Monate", "Quartalsweise", "Halbjährlich", "Jährlich", "Nach Bedarf" })
            Assert.Equal(Schedule.GetIntervalMonths(interval) == 0 ? 0 : 12 / Schedule.GetIntervalMonths(interval), MaintenanceIntervalPricing.GetScheduledVisitsPerYear(interval));
    }

    [Fact]
    public void NextDueDatesFollowIntervalsAndCustomerSlots()
    {
        var reference = new DateTime(2026, 2, 10);
        // On-demand intervals never produce a due date, even with a customer slot.
        Assert.Null(Schedule.GetNextDueDate(new DateTime(2026, 1, 1), "Nach Bedarf", SecondFridayFirstMonth, reference));
        Assert.Null(Schedule.GetNextDueDate(null, "Monatlich", null, reference));
        // Without a slot the interval is added to the last date: 31 January plus one month clamps
        // to 28 February, and the time of day is dropped.
        Assert.Equal(new DateTime(2026, 2, 28), Schedule.GetNextDueDate(new DateTime(2026, 1, 31, 15, 0, 0), "Monatlich"));

        var firstFriday = new CustomerMaintenanceCalendarRuleItem { Enabled = true, Weekday = "Freitag", WeekOfMonth = 1 };
        // With a slot the date moves onto the slot in the due month: February's first Friday is
        // the 6th.
        Assert.Equal(new DateTime(2026, 2, 6), Schedule.GetNextDueDate(new DateTime(2026, 1, 2), "Monatlich", firstFriday, reference));
        // With no last date the next slot after the reference is used; 6 February is already past
        // on 10 February, so 6 March.
        Assert.Equal(new DateTime(2026, 3, 6), Schedule.GetNextDueDate(null, "Monatlich", firstFriday, reference));
        Assert.Equal(new DateTime(2026, 4, 10), Schedule.GetNextDueDate(new DateTime(2026, 1, 9), "Quartalsweise", SecondFridayFirstMonth, reference));
        // Even for a yearly interval, a missing last date gives only the first slot after the
        // reference date.
        Assert.Equal(new DateTime(2026, 4, 10), Schedule.GetNextDueDate(null, "Jährlich", SecondFridayFirstMonth, new DateTime(2026, 2, 1)));
        // Yearly from 9 January 2026 reaches January 2027, whose second Friday is the 8th.
        Assert.Equal(new DateTime(2027, 1, 8), Schedule.GetNextDueDate(new DateTime(2026, 1, 9), "Jährlich", SecondFridayFirstMonth, reference));
    }

    [Fact]
    public void CalendarRulesNormalizeAndListUpcomingSlots()
    {
        // Normalizing replaces an unknown weekday with Freitag, clamps week 9 down to 5 and raises
        // month-in-quarter 0 to 1.
        var rule = Schedule.NormalizeCalendarRule(new CustomerMaintenanceCalendarRuleItem { Enabled = true, Weekday = "Funtag", WeekOfMonth = 9, MonthInQuarter = 0 });
        Assert.Equal(("Freitag", 5, 1), (rule.Weekday, rule.WeekOfMonth, rule.MonthInQuarter));
        Assert.Equal("letzter Freitag im 1. Monat jedes Quartals", Schedule.GetCalendarRuleDisplayText(rule));
        Assert.Equal("Kein fester Kundenslot", Schedule.GetCalendarRuleDisplayText(null));

        var lastMonday = new CustomerMaintenanceCalendarRuleItem { Enabled = true, Weekday = "Montag", WeekOfMonth = 5, MonthInQuarter = 2 };
        // Last Monday of each quarter's second month after 14 December 2026: February, May and
        // August 2027, the last Monday found per month.
        Assert.Equal([new DateTime(2027, 2, 22), new DateTime(2027, 5, 31), new DateTime(2027, 8, 30)], Schedule.GetUpcomingCustomerSlots(lastMonday, new DateTime(2026, 12, 14), 3));
        Assert.Empty(Schedule.GetUpcomingCustomerSlots(new CustomerMaintenanceCalendarRuleItem(), new DateTime(2026, 12, 14)));
    }

    [Fact]
    public void CompletedVisitsAndOnSiteReplacement()
    {
        var maintenance = new DeviceMaintenanceItem { RemoteInterval = "Quartalsweise" };
        // An on-site visit also counts as the remote visit, so both dates are set, and only the
        // date part of the timestamp is stored.
        Schedule.MarkCompleted(maintenance, "vor-ort", new DateTime(2026, 3, 5, 17, 30, 0));
        Assert.Equal((new DateTime(2026, 3, 5), new DateTime(2026, 3, 5)), (maintenance.LastOnSiteMaintenanceAt!.Value, maintenance.LastRemoteMaintenanceAt!.Value));
        // A null visit type is recorded as remote only and leaves the on-site date untouched.
        Schedule.MarkCompleted(maintenance, null, new DateTime(2026, 6, 1));
        Assert.Equal((new DateTime(2026, 3, 5), new DateTime(2026, 6, 1)), (maintenance.LastOnSiteMaintenanceAt!.Value, maintenance.LastRemoteMaintenanceAt!.Value));
        var onDemand = new DeviceMaintenanceItem { RemoteInterval = "Nach Bedarf" };
        Schedule.MarkCompleted(onDemand, "Vor-Ort", new DateTime(2026, 3, 5));
        Assert.Null(onDemand.LastRemoteMaintenanceAt);

        // Both null counts as replacing, a first date without a second does not; 14 days apart
        // still replaces, 15 days apart no longer does.
        Assert.True(Schedule.OnSiteReplacesRemote(null, null));
        Assert.False(Schedule.OnSiteReplacesRemote(new DateTime(2026, 1, 1), null));
        Assert.True(Schedule.OnSiteReplacesRemote(new DateTime(2026, 1, 1), new DateTime(2026, 1, 15)));
        Assert.False(Schedule.OnSiteReplacesRemote(new DateTime(2026, 1, 1), new DateTime(2026, 1, 16)));
    }

    [Fact]
    public void TemplatesApplyToInfrastructureByDeviceKind()
    {
        Assert.Equal(CustomerMaintenanceTemplateNames.OfficeCritical, MaintenanceTemplateCatalog.Get(" kanzlei / kritisches büro ").Name);
        Assert.Equal(CustomerMaintenanceTemplateNames.NotSet, MaintenanceTemplateCatalog.Get("unbekannt").Name);
        Assert.All(CustomerMaintenanceTemplateNames.All, name => Assert.Equal(name, MaintenanceTemplateCatalog.Get(name).Name));

        var server = new ServerItem();
        var router = new RouterItem();
        var site = new CustomerSiteItem { Servers = [server], Routers = [router], Printers = [new PrinterItem()] };
        // The return value counts updated devices: server, router and printer make 3; a null
        // template changes nothing and returns 0.
        Assert.Equal(3, MaintenanceTemplateCatalog.ApplyToInfrastructure(new CustomerInfrastructureItem { Sites = [site] }, CustomerMaintenanceTemplateNames.SmallBusiness));
        Assert.Equal((true, "Halbjährlich", "Jährlich"), (server.Maintenance.Enabled, server.Maintenance.RemoteInterval, server.Maintenance.OnSiteInterval));
        Assert.Equal("Nach Bedarf", router.Maintenance.RemoteInterval);
        Assert.Equal(0, MaintenanceTemplateCatalog.ApplyToInfrastructure(new CustomerInfrastructureItem { Sites = [site] }, null));

        var client = new DeviceMaintenanceItem();
        // Apply reports whether the template covers the device kind; an unknown kind returns
        // false.
        Assert.True(MaintenanceTemplateCatalog.Apply(client, "client", CustomerMaintenanceTemplateNames.SmallBusiness));
        Assert.Equal(("Jährlich", "Nach Bedarf"), (client.RemoteInterval, client.OnSiteInterval));
        Assert.False(MaintenanceTemplateCatalog.Apply(client, "Toaster", CustomerMaintenanceTemplateNames.Medical));
    }

    [Fact]
    public void ChecklistsFollowDeviceTypeAndVisitType()
    {
        // The on-site printer list is the remote list with two extra tasks in front.
        var printerOnSite = MaintenanceChecklistCatalog.GetTasks("Drucker / MFP", "VOR-ORT");
        var printerRemote = MaintenanceChecklistCatalog.GetTasks("Drucker / MFP", "Remote");
        Assert.Equal("Gerät innen/außen gereinigt", printerOnSite[0]);
        Assert.Equal(printerOnSite.Skip(2), printerRemote);

        Assert.Contains("SIP-Trunks / Amtsleitungen geprüft", MaintenanceChecklistCatalog.GetTasks("Telefonanlage", "Remote"));
        Assert.Contains("SIP-Registrierung geprüft", MaintenanceChecklistCatalog.GetTasks("IP-Telefon", "Remote"));
        Assert.Contains("RAID-, SMART- und Hardwarestatus geprüft", MaintenanceChecklistCatalog.GetTasks("Server mit NAS-Rolle", "Remote"));
        // A null or unknown device type still gets a generic list: the on-site one ends with a
        // visual check, the remote one has five tasks.
        Assert.Equal("Gerät und Verkabelung sichtgeprüft / gereinigt", MaintenanceChecklistCatalog.GetTasks(null!, "Vor-Ort")[^1]);
        Assert.Equal(5, MaintenanceChecklistCatalog.GetTasks("Toaster", "Remote").Count);
    }

    [Fact]
    public void CatalogDefaultsCodesAndHistoryKeys()
    {
        var codes = MaintenanceCatalogDefaults.All.Select(x => x.Code).ToList();
        // Codes are unique ignoring case, and Find ignores case and returns the very instance held
        // in All.
        Assert.Equal(codes.Count, codes.Distinct(StringComparer.OrdinalIgnoreCase).Count());
        Assert.Same(MaintenanceCatalogDefaults.All.First(x => x.Code == MaintenanceCatalogCodes.ClientRemote), MaintenanceCatalogDefaults.Find("Maintenance.Client.REMOTE"));
        Assert.Null(MaintenanceCatalogDefaults.Find("maintenance.toaster"));

        Assert.True(MaintenanceCatalogCodes.IsDeprecatedSingleAnnualCatalogCode(" MAINTENANCE.SWITCH.REMOTE "));
        Assert.False(MaintenanceCatalogCodes.IsDeprecatedSingleAnnualCatalogCode(MaintenanceCatalogCodes.ServerRemote));
        Assert.True(MaintenanceCatalogCodes.IsAnnualOnSiteOnlyCode(MaintenanceCatalogCodes.SwitchOnSite));
        Assert.False(MaintenanceCatalogCodes.IsAnnualOnSiteOnlyCode(null));
        // No default code may be both deprecated and annual-on-site-only.
        Assert.DoesNotContain(codes, code => MaintenanceCatalogCodes.IsDeprecatedSingleAnnualCatalogCode(code) && MaintenanceCatalogCodes.IsAnnualOnSiteOnlyCode(code));

        var id = Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e");
        // Keys are trimmed and lower-cased; the infrastructure kind loses its slash, and a null
        // kind becomes "device".
        Assert.Equal("client:pc-01", MaintenanceHistoryKeys.ForClient(" PC-01 "));
        Assert.Equal("infra:usvups:0f8fad5b-d9cb-469f-a165-70867728950e", MaintenanceHistoryKeys.ForInfrastructure("USV/UPS", id));
        Assert.Equal("infra:device:0f8fad5b-d9cb-469f-a165-70867728950e", MaintenanceHistoryKeys.ForInfrastructure(null!, id));
    }

    [Fact]
    public void SoftwareMaintenanceDueDatesCountFromCompletion()
    {
        var completed = new DateTime(2026, 12, 14, 16, 0, 0);
        DateTime Next(string schedule, int weeks = 6) =>
            SoftwareMaintenanceScheduleCalculator.CalculateNextDueDate(new SoftwareMaintenanceItem { Schedule = schedule, IntervalWeeks = weeks }, completed);

        // Monthly adds one month, an unknown schedule falls back to three months, and zero weeks
        // is raised to one week (21 December).
        Assert.Equal(new DateTime(2027, 1, 14), Next(" monatlich "));
        Assert.Equal(new DateTime(2027, 3, 14), Next("unbekannt"));
        Assert.Equal(new DateTime(2027, 12, 14), Next("Jährlich"));
        Assert.Equal(new DateTime(2026, 12, 21), Next("Alle X Wochen", 0));
        Assert.Equal(new DateTime(2027, 1, 1), Next("Fester Quartalsbeginn"));
        // The result is strictly after the given date: 1 April 2027 is a Thursday, but 1 July 2028
        // is a Saturday, so 3 July.
        Assert.Equal(new DateTime(2027, 4, 1), SoftwareMaintenanceScheduleCalculator.GetNextQuarterWorkday(new DateTime(2027, 1, 1)));
        Assert.Equal(new DateTime(2028, 7, 3), SoftwareMaintenanceScheduleCalculator.GetNextQuarterWorkday(new DateTime(2028, 4, 3)));
    }

    [Fact]
    public void SoftwareMaintenanceRemindersStartBeforeTheCloseTime()
    {
        // Close times are trimmed and padded to HH:mm; an hour of 25 or an unparseable value falls
        // back to 18:00.
        Assert.Equal(("09:05", "18:00", "18:00", "07:30"), (
            SoftwareMaintenanceNotificationSchedule.NormalizeCloseTime("9:5"),
            SoftwareMaintenanceNotificationSchedule.NormalizeCloseTime("25:00"),
            SoftwareMaintenanceNotificationSchedule.NormalizeCloseTime("2"),
            SoftwareMaintenanceNotificationSchedule.NormalizeCloseTime(" 07:30 ")));

        var day = new DateTime(2027, 3, 1, 13, 0, 0);
        // With an 18:00 close the reminders start at 08:00 and the final one at 17:00; with 10:00,
        // at 06:00 and 09:00.
        Assert.Equal(day.Date.AddHours(8), SoftwareMaintenanceNotificationSchedule.GetReminderStart(day, "18:00"));
        Assert.Equal(day.Date.AddHours(17), SoftwareMaintenanceNotificationSchedule.GetFinalReminderStart(day, "18:00"));
        Assert.Equal(day.Date.AddHours(6), SoftwareMaintenanceNotificationSchedule.GetReminderStart(day, "10:00"));
        Assert.Equal(day.Date.AddHours(9), SoftwareMaintenanceNotificationSchedule.GetFinalReminderStart(day, "10:00"));
    }
}
