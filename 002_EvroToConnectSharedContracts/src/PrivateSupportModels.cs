/*
 * Shared data contracts for private-customer PC support: a diagnostic snapshot of one machine, the
 * requests that submit tickets and service requests with an optional snapshot, the stored PC,
 * ticket and request records, and maintenance scheduling. Nearly every type is a mutable property
 * bag whose initializers supply defaults, so a new or partly filled instance never holds null
 * strings or lists. Computed properties derive counts and German display texts from stored fields
 * without storing anything. The static value classes each keep a fixed list of German labels;
 * their Normalize methods map free input onto one canonical label or a fallback, and the display
 * properties call them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts
{
    /// <summary>
    /// One machine's health and inventory at collection time. Several numeric readings start at -1
    /// rather than 0, so a snapshot whose collector never set them can be told apart from a real
    /// zero reading.
    /// </summary>
    public sealed class PrivatePcDiagnosticSnapshot
    {
        /// <summary>
        /// Initialized with local time at construction. If a deserialized payload omits this field,
        /// it keeps the receiver's construction time instead of the collection time.
        /// </summary>
        public DateTime CollectedAt { get; set; } = DateTime.Now;
        public string ComputerName { get; set; } = "";
        public string Manufacturer { get; set; } = "";
        public string Model { get; set; } = "";
        public string SerialNumber { get; set; } = "";
        public string BiosVersion { get; set; } = "";
        public DateTime? BiosReleaseDate { get; set; }
        public double EstimatedDeviceAgeYears { get; set; }
        public bool IsPortableDevice { get; set; }
        public string Windows11Suitability { get; set; } = "";
        public bool TpmPresent { get; set; }
        public bool TpmEnabled { get; set; }
        public bool SecureBootEnabled { get; set; }
        public string TpmVersion { get; set; } = "";
        /// <summary>
        /// Defaults to the label "Unbekannt" rather than an empty string, unlike the other text
        /// fields of this class.
        /// </summary>
        public string BitLockerStatus { get; set; } = "Unbekannt";
        public string OperatingSystem { get; set; } = "";
        public string OperatingSystemVersion { get; set; } = "";
        public string Cpu { get; set; } = "";
        public decimal RamGb { get; set; }
        public double MemoryUsedPercent { get; set; }
        public double CpuLoadPercent { get; set; }
        public long UptimeSeconds { get; set; }
        public bool PendingReboot { get; set; }
        public string LatestHotFix { get; set; } = "";
        public DateTime? LatestHotFixInstalledAt { get; set; }
        /// <summary>
        /// -1 marks a count that was never filled in, since 0 pending updates is a meaningful
        /// result.
        /// </summary>
        public int PendingWindowsUpdates { get; set; } = -1;
        public string Antivirus { get; set; } = "";
        public bool FirewallEnabled { get; set; }
        public string FirewallSummary { get; set; } = "";
        public int RecentSystemErrorCount { get; set; }
        public int RecentApplicationErrorCount { get; set; }
        public string LastEventSummary { get; set; } = "";
        public string PrimaryIpAddress { get; set; } = "";
        public string PrimaryGateway { get; set; } = "";
        public string PrimaryAdapterName { get; set; } = "";
        public string PrimaryConnectionType { get; set; } = "";
        public string WifiSsid { get; set; } = "";
        /// <summary>
        /// Signal, gateway latency and packet loss all use -1 as "not measured"; a real reading is
        /// never negative, so consumers should test for below zero before showing or scoring them.
        /// </summary>
        public int WifiSignalPercent { get; set; } = -1;
        public long LinkSpeedMbps { get; set; }
        public double GatewayLatencyMs { get; set; } = -1;
        public double GatewayPacketLossPercent { get; set; } = -1;
        public int StartupProgramCount { get; set; }
        public int BrowserExtensionCount { get; set; }
        public string BrowserExtensionSummary { get; set; } = "";
        public List<PrivateStartupDiagnosticItem> StartupPrograms { get; set; } = new();
        /// <summary>
        /// Nullable, so a machine without battery data can carry null here, while Backup is always
        /// created and never starts as null.
        /// </summary>
        public PrivateBatteryDiagnosticItem? Battery { get; set; }
        public PrivateBackupDiagnosticInfo Backup { get; set; } = new();
        public long TemporaryFileBytes { get; set; }
        public int TemporaryFileCount { get; set; }
        public long EventLogBytes { get; set; }
        public long EventLogRecordCount { get; set; }
        public List<PrivateDriveDiagnosticItem> Drives { get; set; } = new();
        public List<PrivatePrinterDiagnosticItem> Printers { get; set; } = new();
        /// <summary>
        /// WarningCount and CriticalCount are read from this list, so its items' Level strings
        /// decide both counts.
        /// </summary>
        public List<PrivateDiagnosticCheckItem> Checks { get; set; } = new();
        public List<PrivateSupportRecommendationItem> Recommendations { get; set; } = new();
        /// <summary>
        /// Starts at 100 with a placeholder rating. Nothing in this class lowers the score or sets
        /// the rating; whoever fills the snapshot must set both.
        /// </summary>
        public int HealthScore { get; set; } = 100;
        public string HealthRating { get; set; } = "Noch nicht bewertet";

        /// <summary>
        /// Recounted on every read by scanning Checks with an exact, case-sensitive match. For
        /// levels Ok, Warning, warning, Critical the result is WarningCount 1 and CriticalCount 1;
        /// "warning" and "Ok" count toward neither.
        /// </summary>
        public int WarningCount => Checks.Count(item => item.Level == "Warning");
        public int CriticalCount => Checks.Count(item => item.Level == "Critical");
    }

    /// <summary>
    /// One volume plus the disk behind it, as one flat record.
    /// </summary>
    public sealed class PrivateDriveDiagnosticItem
    {
        public string Name { get; set; } = "";
        public string VolumeLabel { get; set; } = "";
        public long TotalBytes { get; set; }
        public long FreeBytes { get; set; }
        public double FreePercent { get; set; }
        public string DiskModel { get; set; } = "";
        public string DiskStatus { get; set; } = "";
        public string MediaType { get; set; } = "";
        public string SerialNumber { get; set; } = "";
        public string FirmwareRevision { get; set; } = "";
        /// <summary>
        /// Three states: null means no SMART result, false means no failure predicted, true means a
        /// failure was predicted.
        /// </summary>
        public bool? SmartPredictFailure { get; set; }
        public string SmartSummary { get; set; } = "";
        /// <summary>
        /// Temperature, power-on hours and wear use -1 for "not read", for the same reason as the
        /// snapshot's network readings.
        /// </summary>
        public double TemperatureC { get; set; } = -1;
        public long PowerOnHours { get; set; } = -1;
        public double WearPercent { get; set; } = -1;
    }

    /// <summary>
    /// Battery readings. Charge, cycle count and wear default to -1, while the capacities default
    /// to 0.
    /// </summary>
    public sealed class PrivateBatteryDiagnosticItem
    {
        public bool Present { get; set; }
        public int ChargePercent { get; set; } = -1;
        public long DesignCapacityMWh { get; set; }
        public long FullChargeCapacityMWh { get; set; }
        public int CycleCount { get; set; } = -1;
        /// <summary>
        /// Only a value set by the collector counts; with the default of -1, a consumer that
        /// compares against a threshold should exclude negatives first.
        /// </summary>
        public double WearPercent { get; set; } = -1;
        public string Status { get; set; } = "";
    }

    public sealed class PrivateStartupDiagnosticItem
    {
        public string Name { get; set; } = "";
        public string Command { get; set; } = "";
        public string Location { get; set; } = "";
    }

    /// <summary>
    /// Evidence of backup sources found on the machine.
    /// </summary>
    public sealed class PrivateBackupDiagnosticInfo
    {
        public bool OneDriveDetected { get; set; }
        public bool FileHistoryDetected { get; set; }
        public bool ExternalBackupDriveDetected { get; set; }
        /// <summary>
        /// True as soon as any one of the three flags is set. ExternalDriveNames and Summary have
        /// no effect on it.
        /// </summary>
        public bool AnyBackupEvidence => OneDriveDetected || FileHistoryDetected || ExternalBackupDriveDetected;
        public string ExternalDriveNames { get; set; } = "";
        public string Summary { get; set; } = "";
    }

    /// <summary>
    /// A printer with optional SNMP details; the SNMP-derived fields only make sense when
    /// SnmpAvailable is true.
    /// </summary>
    public sealed class PrivatePrinterDiagnosticItem
    {
        public string Name { get; set; } = "";
        public bool IsNetworkPrinter { get; set; }
        public bool IsDefault { get; set; }
        public bool WorkOffline { get; set; }
        public string DriverName { get; set; } = "";
        public string PortName { get; set; } = "";
        public string IpAddress { get; set; } = "";
        public bool SnmpAvailable { get; set; }
        public string SnmpDescription { get; set; } = "";
        public string SuppliesSummary { get; set; } = "";
        public bool TonerOrInkLow { get; set; }
    }

    /// <summary>
    /// Advice shown to the customer. ServiceCode and OfferText match the fields of
    /// PrivateServiceRequestPosition, and TicketCategory with SuggestedTicketText can prefill a
    /// support ticket.
    /// </summary>
    public sealed class PrivateSupportRecommendationItem
    {
        public string Key { get; set; } = "";
        /// <summary>
        /// Defaults to "Info", a different vocabulary from the check items' "Ok". Only check levels
        /// feed the snapshot's Warning and Critical counts.
        /// </summary>
        public string Level { get; set; } = "Info";
        public string Title { get; set; } = "";
        public string Message { get; set; } = "";
        public string OfferText { get; set; } = "";
        public string ServiceCode { get; set; } = "";
        public string TicketCategory { get; set; } = "Sonstiges";
        public string SuggestedTicketText { get; set; } = "";
        /// <summary>
        /// True by default, so a recommendation shows a contact button unless it is turned off
        /// explicitly.
        /// </summary>
        public bool ShowContactButton { get; set; } = true;
    }

    public sealed class PrivateDiagnosticCheckItem
    {
        public string Key { get; set; } = "";
        public string Title { get; set; } = "";
        /// <summary>
        /// The snapshot counts only the exact strings "Warning" and "Critical". Any other value,
        /// including this "Ok" default, is counted by neither.
        /// </summary>
        public string Level { get; set; } = "Ok";
        public string Summary { get; set; } = "";
    }

    /// <summary>
    /// Base for the three customer submit requests, so each one carries the same name and computer
    /// name fields.
    /// </summary>
    public class PrivateCustomerIdentity
    {
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string ComputerName { get; set; } = "";
    }

    /// <summary>
    /// Diagnostic is always created here, so a diagnostic submission never arrives without a
    /// snapshot object.
    /// </summary>
    public sealed class PrivateDiagnosticSubmitRequest : PrivateCustomerIdentity
    {
        // Momentaufnahme beim Senden.
        public PrivatePcDiagnosticSnapshot Diagnostic { get; set; } = new();
    }

    /// <summary>
    /// One selected service line: ServiceCode, Title and OfferText. The stored request keeps a list
    /// of these, and PositionSummary reads the Title values.
    /// </summary>
    public sealed class PrivateServiceRequestPosition
    {
        public string ServiceCode { get; set; } = "";
        public string Title { get; set; } = "";
        public string OfferText { get; set; } = "";
    }

    public sealed class PrivateServiceRequestSubmitRequest : PrivateCustomerIdentity
    {
        public string Message { get; set; } = "";
        /// <summary>
        /// Defaults to true here but to false on the ticket request. Nothing in these classes makes
        /// the flag agree with whether Diagnostic is set, so both must be checked.
        /// </summary>
        public bool IncludeDiagnostic { get; set; } = true;
        public List<PrivateServiceRequestPosition> Positions { get; set; } = new();

        // Optionale Momentaufnahme beim Senden.
        public PrivatePcDiagnosticSnapshot? Diagnostic { get; set; }
    }

    /// <summary>
    /// Result of a service request submission; the ids and the request number are only meaningful
    /// when Success is true.
    /// </summary>
    public sealed class PrivateServiceRequestSubmitResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; } = "";
        public Guid PrivatePcId { get; set; }
        public Guid ServiceRequestId { get; set; }
        public string RequestNumber { get; set; } = "";
    }

    public sealed class PrivateSupportTicketSubmitRequest : PrivateCustomerIdentity
    {
        /// <summary>
        /// Defaults to false, so a ticket leaves out diagnostics unless the flag is set.
        /// </summary>
        public bool IncludeDiagnostic { get; set; }
        public string Category { get; set; } = "Sonstiges";
        public string Message { get; set; } = "";

        // Optionale Momentaufnahme beim Senden.
        public PrivatePcDiagnosticSnapshot? Diagnostic { get; set; }
    }

    /// <summary>
    /// Ticket counterpart of the service request response.
    /// </summary>
    public sealed class PrivateSupportSubmitResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; } = "";
        public Guid PrivatePcId { get; set; }
        public Guid TicketId { get; set; }
        public string TicketNumber { get; set; } = "";
    }

    /// <summary>
    /// Fixed labels for how a maintenance is carried out. All keeps them in declaration order, for
    /// pickers and for matching.
    /// </summary>
    public static class PrivateMaintenanceModeValues
    {
        public const string Undecided = "Noch nicht festgelegt";
        public const string Remote = "Remote";
        public const string Otti = "Otti / Büro";
        public const string OnSite = "Vor Ort";

        public static IReadOnlyList<string> All { get; } = new[] { Undecided, Remote, Otti, OnSite };

        /// <summary>
        /// Trims the input, then compares it with each label using ordinal, case-insensitive rules
        /// and returns the canonical constant. For example, "  remote" gives "Remote". Null, empty
        /// input or a partial match such as "Ort" falls back to Undecided.
        /// </summary>
        public static string Normalize(string? value)
        {
            return All.FirstOrDefault(x => string.Equals(x, (value ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
                   ?? Undecided;
        }
    }

    /// <summary>
    /// Steps of the appointment workflow, from no appointment to confirmed or an alternative
    /// requested.
    /// </summary>
    public static class PrivateMaintenanceAppointmentStatusValues
    {
        public const string None = "Kein Termin";
        public const string Planned = "Vorgemerkt";
        public const string ProposalSent = "Terminvorschlag gesendet";
        public const string Confirmed = "Bestätigt";
        public const string AlternativeRequested = "Alternativtermin gewünscht";

        public static IReadOnlyList<string> All { get; } = new[]
        {
            None,
            Planned,
            ProposalSent,
            Confirmed,
            AlternativeRequested
        };

        /// <summary>
        /// Same matching as the mode Normalize; any input that is not a known label, including
        /// null, becomes None.
        /// </summary>
        public static string Normalize(string? value)
        {
            return All.FirstOrDefault(x => string.Equals(x, (value ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
                   ?? None;
        }
    }

    /// <summary>
    /// Maintenance fields an update can set; the mode defaults to Undecided, the same as on the
    /// stored PC.
    /// </summary>
    public sealed class PrivateMaintenanceSettingsUpdateRequest
    {
        public bool AnnualMaintenanceEnabled { get; set; }
        public string PreferredMaintenanceMode { get; set; } = PrivateMaintenanceModeValues.Undecided;
        public DateTime? LastMaintenanceAt { get; set; }
        public DateTime? NextMaintenanceDueAt { get; set; }
    }

    public sealed class PrivateMaintenanceAppointmentPlanRequest
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Type { get; set; } = "";
        public string Location { get; set; } = "";
        /// <summary>
        /// Defaults to Remote, while every other mode field in this file defaults to Undecided.
        /// </summary>
        public string Mode { get; set; } = PrivateMaintenanceModeValues.Remote;
    }

    public sealed class PrivateMaintenanceCompleteRequest
    {
        /// <summary>
        /// Nullable, so a caller can leave the completion time unset.
        /// </summary>
        public DateTime? CompletedAt { get; set; }
    }

    public sealed class PrivateMaintenanceProposalSendRequest
    {
        /// <summary>
        /// Defaults to 14, the number of days the proposal token stays valid, going by the property
        /// name.
        /// </summary>
        public int TokenValidDays { get; set; } = 14;
    }

    /// <summary>
    /// Adds the resulting appointment status and time range to the shared ApiResult.
    /// </summary>
    public sealed class PrivateMaintenanceActionResponse : ApiResult
    {
        public string Status { get; set; } = "";
        public DateTime? AppointmentStart { get; set; }
        public DateTime? AppointmentEnd { get; set; }
    }

    /// <summary>
    /// The stored record for one private customer's PC, with contact data, its latest diagnostic
    /// and all maintenance planning state.
    /// </summary>
    public sealed class PrivateCustomerPcItem
    {
        /// <summary>
        /// Each new instance gets a fresh Guid. A deserialized record keeps the Id from its payload
        /// only if the payload contains it.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Email { get; set; } = "";
        public string Phone { get; set; } = "";
        public string PreferredContact { get; set; } = "E-Mail";
        public string ComputerName { get; set; } = "";
        public string MachineFingerprint { get; set; } = "";
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        public DateTime UpdatedAt { get; set; } = DateTime.Now;
        public DateTime? LastDiagnosticAt { get; set; }
        public int DiagnosticSubmissionCount { get; set; }
        public PrivatePcDiagnosticSnapshot? LastDiagnostic { get; set; }

        // Moderne fachliche Wartungskennzeichen.
        public bool AnnualMaintenanceEnabled { get; set; }
        public string PreferredMaintenanceMode { get; set; } = PrivateMaintenanceModeValues.Undecided;
        public DateTime? LastMaintenanceAt { get; set; }
        public DateTime? NextMaintenanceDueAt { get; set; }

        // Erinnerungsstatus pro Fälligkeitsdatum.
        public DateTime? LastMaintenanceDueReminderSentAt { get; set; }
        /// <summary>
        /// Records which due date the last reminder was for, so a changed NextMaintenanceDueAt can
        /// be detected by comparing the two.
        /// </summary>
        public DateTime? LastMaintenanceDueReminderForDate { get; set; }

        // Wunschtermin und Kundenantwort werden separat vom Kalendereintrag gespeichert.
        public DateTime? PlannedMaintenanceStart { get; set; }
        public DateTime? PlannedMaintenanceEnd { get; set; }
        public DateTime? PlannedMaintenanceProposalSentAt { get; set; }
        public DateTime? PlannedMaintenanceTokenExpiresAt { get; set; }
        public DateTime? PlannedMaintenanceAlternativeRequestedAt { get; set; }
        public string PlannedMaintenanceType { get; set; } = "";
        public string PlannedMaintenanceLocation { get; set; } = "";
        public string PlannedMaintenanceMode { get; set; } = PrivateMaintenanceModeValues.Undecided;
        public string PlannedMaintenanceStatus { get; set; } = PrivateMaintenanceAppointmentStatusValues.None;
        /// <summary>
        /// Stores a hash rather than the token itself. No code in this class computes or checks it.
        /// </summary>
        public string PlannedMaintenanceTokenHash { get; set; } = "";

        // Optionale Kalenderverknüpfung.
        public string MaintenanceCalendarEventId { get; set; } = "";
        public string MaintenanceCalendarWebLink { get; set; } = "";

        /// <summary>
        /// Blank parts are dropped before the join, so a last name of Meier with an empty first
        /// name gives "Meier" with no leading space, and two blank parts give "".
        /// </summary>
        public string FullName => string.Join(" ", new[] { FirstName, LastName }.Where(x => !string.IsNullOrWhiteSpace(x)));
        public string AnnualMaintenanceDisplay => AnnualMaintenanceEnabled ? "Ja" : "Nein";
        /// <summary>
        /// Normalizes on read, so a stored value that is misspelled or unknown is shown as the
        /// Undecided label.
        /// </summary>
        public string PreferredMaintenanceModeDisplay => PrivateMaintenanceModeValues.Normalize(PreferredMaintenanceMode);
        /// <summary>
        /// '.' is literal in this custom format, so the result reads as day.month.year.
        /// </summary>
        public string NextMaintenanceDueDisplay => NextMaintenanceDueAt.HasValue ? NextMaintenanceDueAt.Value.ToString("dd.MM.yyyy") : "—";
        /// <summary>
        /// Shows the send time only if the reminder's date matches the current due date by day.
        /// Once the due date moves, the old reminder no longer counts and "—" appears. The ':' in
        /// the format is replaced by the culture's time separator.
        /// </summary>
        public string LastMaintenanceDueReminderDisplay => LastMaintenanceDueReminderSentAt.HasValue &&
                                                            LastMaintenanceDueReminderForDate.HasValue &&
                                                            NextMaintenanceDueAt.HasValue &&
                                                            LastMaintenanceDueReminderForDate.Value.Date == NextMaintenanceDueAt.Value.Date
            ? LastMaintenanceDueReminderSentAt.Value.ToString("dd.MM.yyyy HH:mm")
            : "—";
        /// <summary>
        /// The planned mode wins unless it normalizes to Undecided. In that case the preferred mode
        /// is shown, which covers both an empty value and an unknown value.
        /// </summary>
        public string PlannedMaintenanceModeDisplay
        {
            get
            {
                var value = PrivateMaintenanceModeValues.Normalize(PlannedMaintenanceMode);
                return value == PrivateMaintenanceModeValues.Undecided
                    ? PrivateMaintenanceModeValues.Normalize(PreferredMaintenanceMode)
                    : value;
            }
        }

        /// <summary>
        /// Joins start time, effective mode and normalized status with " · " separators, or shows
        /// "—" when no start is planned.
        /// </summary>
        public string PlannedMaintenanceDisplay => PlannedMaintenanceStart.HasValue
            ? $"{PlannedMaintenanceStart.Value:dd.MM.yyyy HH:mm} · {PlannedMaintenanceModeDisplay} · {PrivateMaintenanceAppointmentStatusValues.Normalize(PlannedMaintenanceStatus)}"
            : "—";
    }

    /// <summary>
    /// One row of the due-maintenance list. DaysUntilDue and IsOverdue are set separately, and
    /// DueStatusDisplay reads both.
    /// </summary>
    public sealed class PrivateMaintenanceDueItem
    {
        public Guid PrivatePcId { get; set; }
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Email { get; set; } = "";
        public string Phone { get; set; } = "";
        public string ComputerName { get; set; } = "";
        public DateTime DueAt { get; set; }
        public int DaysUntilDue { get; set; }
        public bool IsOverdue { get; set; }
        public string PreferredMaintenanceMode { get; set; } = PrivateMaintenanceModeValues.Undecided;

        // Termin-/Ansprache-Zustand für den internen Workflow.
        public bool AppointmentInProgress { get; set; }
        public string AppointmentStatus { get; set; } = PrivateMaintenanceAppointmentStatusValues.None;
        public DateTime? PlannedMaintenanceStart { get; set; }
        public bool ReminderSentForCurrentDueDate { get; set; }
        public DateTime? ReminderSentAt { get; set; }
        public bool CanEmail { get; set; }
        public bool NeedsContact { get; set; }

        public string FullName => string.Join(" ", new[] { FirstName, LastName }.Where(x => !string.IsNullOrWhiteSpace(x)));
        public string DueDisplay => DueAt.ToString("dd.MM.yyyy");
        /// <summary>
        /// With IsOverdue true and DaysUntilDue -3 the text is "Überfällig seit 3 Tag(en)". When
        /// IsOverdue is false, 0 gives "Heute fällig" and 5 gives "Fällig in 5 Tag(en)".
        /// </summary>
        public string DueStatusDisplay => IsOverdue
            ? $"Überfällig seit {Math.Abs(DaysUntilDue)} Tag(en)"
            : (DaysUntilDue == 0 ? "Heute fällig" : $"Fällig in {DaysUntilDue} Tag(en)");
        public string ReminderDisplay => ReminderSentAt.HasValue ? ReminderSentAt.Value.ToString("dd.MM.yyyy HH:mm") : "—";
        /// <summary>
        /// Checks in a fixed order: an appointment in progress wins, then a sent reminder, then
        /// whether email is possible. AppointmentStatus is shown as stored, without Normalize.
        /// </summary>
        public string WorkflowStatusDisplay
        {
            get
            {
                if (AppointmentInProgress)
                {
                    return AppointmentStatus + (PlannedMaintenanceStart.HasValue
                        ? $" · {PlannedMaintenanceStart.Value:dd.MM.yyyy HH:mm}"
                        : "");
                }
                if (ReminderSentForCurrentDueDate)
                {
                    return "Angeschrieben";
                }
                return CanEmail ? "Ansprache offen" : "Keine E-Mail";
            }
        }
    }

    /// <summary>
    /// The due list together with its mail settings. LeadDays defaults to 30 and AutoMailMinutes to
    /// 540, and nothing in this class interprets either number.
    /// </summary>
    public sealed class PrivateMaintenanceDueOverviewResponse : ApiResult
    {
        public List<PrivateMaintenanceDueItem> Items { get; set; } = new();
        public int LeadDays { get; set; } = 30;
        public bool AutoMailEnabled { get; set; }
        public int AutoMailMinutes { get; set; } = 540;
    }

    public sealed class PrivateMaintenanceDueMailRequest
    {
        /// <summary>
        /// The PCs whose customers should get a due-date mail; an empty list selects none.
        /// </summary>
        public List<Guid> PrivatePcIds { get; set; } = new();
    }

    /// <summary>
    /// Reports recipients, PCs, skipped PCs and failed recipients as separate counts.
    /// </summary>
    public sealed class PrivateMaintenanceDueMailResponse : ApiResult
    {
        public int RecipientCount { get; set; }
        public int PcCount { get; set; }
        public int SkippedCount { get; set; }
        public int FailedRecipientCount { get; set; }
    }

    /// <summary>
    /// A stored support ticket. It copies the customer's contact fields, so the ticket keeps the
    /// values it was created with.
    /// </summary>
    public sealed class PrivateSupportTicketItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid PrivatePcId { get; set; }
        public string TicketNumber { get; set; } = "";
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Email { get; set; } = "";
        public string Phone { get; set; } = "";
        public string PreferredContact { get; set; } = "E-Mail";
        public string ComputerName { get; set; } = "";
        public string Category { get; set; } = "Sonstiges";
        public string Message { get; set; } = "";
        /// <summary>
        /// Uses the literal "Offen", which equals PrivateSupportTicketStatusValues.Open; if one
        /// changes, the other must change with it.
        /// </summary>
        public string Status { get; set; } = "Offen";
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        public DateTime UpdatedAt { get; set; } = DateTime.Now;
        public bool DiagnosticIncluded { get; set; }
        public PrivatePcDiagnosticSnapshot? Diagnostic { get; set; }

        /// <summary>
        /// Joins the name parts the same way as the PC record's FullName.
        /// </summary>
        public string FullName => string.Join(" ", new[] { FirstName, LastName }.Where(x => !string.IsNullOrWhiteSpace(x)));
    }

    /// <summary>
    /// A stored service request with its selected positions and an optional snapshot.
    /// </summary>
    public sealed class PrivateServiceRequestItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid PrivatePcId { get; set; }
        public string RequestNumber { get; set; } = "";
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Email { get; set; } = "";
        public string Phone { get; set; } = "";
        public string PreferredContact { get; set; } = "E-Mail";
        public string ComputerName { get; set; } = "";
        public string Message { get; set; } = "";
        /// <summary>
        /// Literal default matching PrivateServiceRequestStatusValues.Open; keep both in sync.
        /// </summary>
        public string Status { get; set; } = "Offen";
        public List<PrivateServiceRequestPosition> Positions { get; set; } = new();
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        public DateTime UpdatedAt { get; set; } = DateTime.Now;
        public bool DiagnosticIncluded { get; set; }
        public PrivatePcDiagnosticSnapshot? Diagnostic { get; set; }

        public string FullName => string.Join(" ", new[] { FirstName, LastName }.Where(x => !string.IsNullOrWhiteSpace(x)));
        /// <summary>
        /// 0 positions give "Allgemeine Anfrage", 1 gives that position's title, and 3 give "first
        /// title + 2 weitere". Only the first title is ever shown.
        /// </summary>
        public string PositionSummary => Positions.Count switch
        {
            0 => "Allgemeine Anfrage",
            1 => Positions[0].Title,
            _ => $"{Positions[0].Title} + {Positions.Count - 1} weitere"
        };
    }

    /// <summary>
    /// Service request statuses. Open, InProgress and Done use the same strings as the ticket
    /// statuses, while OfferPrepared exists only here.
    /// </summary>
    public static class PrivateServiceRequestStatusValues
    {
        public const string Open = "Offen";
        public const string InProgress = "In Bearbeitung";
        public const string OfferPrepared = "Angebot erstellt";
        public const string Done = "Erledigt";

        public static IReadOnlyList<string> All { get; } = new[] { Open, InProgress, OfferPrepared, Done };

        /// <summary>
        /// Unknown, empty or null input falls back to Open, so an update with a mistyped status
        /// resets to Open instead of failing.
        /// </summary>
        public static string Normalize(string? value)
        {
            return All.FirstOrDefault(x => string.Equals(x, (value ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
                   ?? Open;
        }
    }

    public sealed class PrivateServiceRequestStatusUpdateRequest
    {
        public string Status { get; set; } = PrivateServiceRequestStatusValues.Open;
    }

    /// <summary>
    /// Ticket statuses, a subset of the service request labels.
    /// </summary>
    public static class PrivateSupportTicketStatusValues
    {
        public const string Open = "Offen";
        public const string InProgress = "In Bearbeitung";
        public const string Done = "Erledigt";

        public static IReadOnlyList<string> All { get; } = new[] { Open, InProgress, Done };

        /// <summary>
        /// Same matching rules as the other Normalize methods, with Open as the fallback.
        /// </summary>
        public static string Normalize(string? value)
        {
            return All.FirstOrDefault(x => string.Equals(x, (value ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
                   ?? Open;
        }
    }

    /// <summary>
    /// Lists PCs, tickets, service requests and workshop orders together in one response.
    /// </summary>
    public sealed class PrivateSupportOverviewResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; } = "";
        public List<PrivateCustomerPcItem> Pcs { get; set; } = new();
        public List<PrivateSupportTicketItem> Tickets { get; set; } = new();
        public List<PrivateServiceRequestItem> ServiceRequests { get; set; } = new();
        public List<FrontdeskServiceOrderItem> WorkshopOrders { get; set; } = new();
    }

    public sealed class PrivateTicketStatusUpdateRequest
    {
        public string Status { get; set; } = PrivateSupportTicketStatusValues.Open;
    }

    /// <summary>
    /// Status of the recovery key setup. Algorithm is only a default text label; nothing in this
    /// class encrypts anything. Configured starts as false.
    /// </summary>
    public sealed class RecoveryVaultPublicKeyStatus
    {
        public bool Configured { get; set; }
        public string KeyId { get; set; } = "";
        public string RootKeyId { get; set; } = "";
        public string Algorithm { get; set; } = "RSA-4096 OAEP-SHA256 + AES-256-GCM";
        public DateTime? RegisteredAt { get; set; }
        public int MigratedLegacyPackages { get; set; }
        public string Message { get; set; } = "";
        public List<RecoveryVaultAdminKeyInfo> AdminKeys { get; set; } = new();
        public List<RecoveryVaultEnrollmentRequestInfo> PendingRequests { get; set; } = new();
        public List<RecoveryVaultAuditEntry> AuditEntries { get; set; } = new();
    }
}
