/*
 * Gathers extra hardware, security, startup, battery, backup, network, drive and printer facts
 * into an existing diagnostic snapshot, then turns them into rated check items. Enrich fills the
 * snapshot fields group by group while reporting progress from 85 to 97. AppendChecks afterwards
 * only reads those fields to build entries with a key, a title, a level of Ok, Info or Warning,
 * and a summary. Each probe queries WMI, the registry, the file system or a child process (netsh,
 * PowerShell) and catches its own errors. On failure it returns a fallback such as null, false,
 * -1, 0 or a placeholder text, so one failing source does not stop the others.
 */
using System.Diagnostics;
using System.Management;
using System.IO;
using System.Net.NetworkInformation;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using EvroTo.Connect.Shared.Contracts;

namespace EvroTo.Connect.PrivateSupport.Services;

public static class PrivateAdvancedDiagnosticService
{
    /// <summary>
    /// Works on the snapshot in place. Before each group of probes, progress receives a percentage
    /// and a German status text; a null callback skips reporting. Drives, Printers, OperatingSystem
    /// and RamGb are read or extended here rather than created.
    /// </summary>
    public static void Enrich(PrivatePcDiagnosticSnapshot d, Action<int, string>? progress = null)
    {
        progress?.Invoke(85, "BIOS und Gerätealter werden geprüft …");
        d.BiosReleaseDate = GetBiosReleaseDate();
        // Age is the span since the BIOS date divided by 365.25: a date 2000 days back gives about
        // 5.5 years. A missing date gives 0, and a future date is clamped to 0 by Math.Max.
        d.EstimatedDeviceAgeYears = d.BiosReleaseDate is null ? 0 : Math.Max(0, (DateTime.Now - d.BiosReleaseDate.Value).TotalDays / 365.25);
        d.IsPortableDevice = IsPortableDevice();

        progress?.Invoke(87, "TPM, Secure Boot und BitLocker werden geprüft …");
        (d.TpmPresent, d.TpmEnabled, d.TpmVersion) = GetTpmState();
        d.SecureBootEnabled = GetSecureBootState();
        d.BitLockerStatus = GetBitLockerStatus();

        progress?.Invoke(89, "Autostart und Browser werden geprüft …");
        d.StartupPrograms = GetStartupPrograms();
        // The count is taken after GetStartupPrograms has removed duplicates, so it matches the
        // list that AppendChecks names.
        d.StartupProgramCount = d.StartupPrograms.Count;
        (d.BrowserExtensionCount, d.BrowserExtensionSummary) = GetBrowserExtensionSummary();

        progress?.Invoke(91, "Akku und Backup-Hinweise werden geprüft …");
        // The portable flag lets a notebook with no Win32_Battery instance still get a battery
        // item instead of null.
        d.Battery = GetBatteryInfo(d.IsPortableDevice);
        d.Backup = GetBackupInfo();

        progress?.Invoke(93, "Netzwerkqualität wird gemessen …");
        EnrichNetwork(d);

        progress?.Invoke(95, "Laufwerksdetails und SMART-Daten werden geprüft …");
        EnrichDriveDetails(d.Drives);

        progress?.Invoke(97, "Netzwerkdrucker und Verbrauchsdaten werden geprüft …");
        // The order that matters is that TPM, Secure Boot and Drives are set before
        // GetWindows11Suitability reads them.
        PrinterSnmpService.Enrich(d.Printers);
        d.Windows11Suitability = GetWindows11Suitability(d);
    }

    /// <summary>
    /// Adds device age, battery, per-drive and per-printer items only when their data exists; the
    /// remaining topics are added on every call. It reads Windows11Suitability, Backup and
    /// StartupPrograms, which Enrich sets.
    /// </summary>
    public static void AppendChecks(List<PrivateDiagnosticCheckItem> checks, PrivatePcDiagnosticSnapshot d)
    {
        void Add(string key, string title, string level, string summary) => checks.Add(new PrivateDiagnosticCheckItem { Key = key, Title = title, Level = level, Summary = summary });

        if (d.BiosReleaseDate is not null)
        {
            // 9 years or more is Warning, 7 to under 9 is Info, and anything younger is Ok; an
            // estimated 8.2 years gives Info.
            var level = d.EstimatedDeviceAgeYears >= 9 ? "Warning" : d.EstimatedDeviceAgeYears >= 7 ? "Info" : "Ok";
            Add("device-age", "Gerätealter", level,
                $"BIOS-Datum {d.BiosReleaseDate:dd.MM.yyyy} · geschätztes Gerätealter ca. {d.EstimatedDeviceAgeYears:0.0} Jahre. Das BIOS-Datum ist nur ein technischer Anhaltspunkt und nicht zwingend das Kaufdatum.");
        }

        // Warning only when the text begins with "Nicht", which is how GetWindows11Suitability
        // starts its result when it found problems.
        Add("win11-suitability", "Windows-11-Grundprüfung", d.Windows11Suitability.StartsWith("Nicht", StringComparison.OrdinalIgnoreCase) ? "Warning" : "Info", d.Windows11Suitability);

        var secOk = d.TpmPresent && d.SecureBootEnabled;
        var secSummary = $"TPM {(d.TpmPresent ? (d.TpmEnabled ? "vorhanden/aktiv" : "vorhanden, Status unklar") : "nicht erkannt")}" +
                         (string.IsNullOrWhiteSpace(d.TpmVersion) ? "" : $" ({d.TpmVersion})") +
                         $" · Secure Boot {(d.SecureBootEnabled ? "aktiv" : "nicht als aktiv erkannt")} · BitLocker {d.BitLockerStatus}";
        // The level is Info only for a portable device without Secure Boot; every other case, even
        // a missing TPM, stays Ok and the details appear only in the summary.
        Add("device-security", "Gerätesicherheit", d.IsPortableDevice && !d.SecureBootEnabled ? "Info" : "Ok", secSummary);

        var battery = d.Battery;
        if (battery is not null && battery.Present)
        {
            // Wear of 50% or more is Warning and 30% or more is Info. An unknown wear of -1 stays
            // Ok, and negative wear or cycle values are left out of the text.
            var level = battery.WearPercent >= 50 ? "Warning" : battery.WearPercent >= 30 ? "Info" : "Ok";
            var wear = battery.WearPercent >= 0 ? $" · Verschleiß ca. {battery.WearPercent:0}%" : "";
            var cycles = battery.CycleCount >= 0 ? $" · {battery.CycleCount} Ladezyklen" : "";
            Add("battery", "Notebook-Akku", level, $"Ladestand {(battery.ChargePercent >= 0 ? battery.ChargePercent + "%" : "nicht ermittelbar")}{wear}{cycles}. {battery.Status}".Trim());
        }

        // 20 or more entries is Warning and 12 to 19 is Info. The text names at most six entries:
        // with 9 entries it lists six and adds "und 3 weitere".
        var startupLevel = d.StartupProgramCount >= 20 ? "Warning" : d.StartupProgramCount >= 12 ? "Info" : "Ok";
        var startupNames = string.Join(", ", d.StartupPrograms.Take(6).Select(x => x.Name));
        if (d.StartupProgramCount > 6) startupNames += $" und {d.StartupProgramCount - 6} weitere";
        Add("startup", "Autostart", startupLevel, d.StartupProgramCount == 0 ? "Keine Autostart-Einträge über Windows erkannt." : $"{d.StartupProgramCount} Autostart-Einträge erkannt{(string.IsNullOrWhiteSpace(startupNames) ? "." : ": " + startupNames + ".")}");

        Add("browser-extensions", "Browser-Erweiterungen", d.BrowserExtensionCount >= 30 ? "Warning" : d.BrowserExtensionCount >= 15 ? "Info" : "Ok",
            string.IsNullOrWhiteSpace(d.BrowserExtensionSummary) ? "Keine auffällige Anzahl an Browser-Erweiterungen erkannt." : d.BrowserExtensionSummary);

        // A missing backup is a Warning. Found evidence only raises it to Info, never Ok, because
        // the summary cannot vouch that those backups are current.
        Add("backup", "Datensicherung", d.Backup.AnyBackupEvidence ? "Info" : "Warning", string.IsNullOrWhiteSpace(d.Backup.Summary) ? "Der Backup-Status konnte nicht eindeutig ermittelt werden." : d.Backup.Summary);

        // Warning when gateway loss is at least 25% or a known Wi-Fi signal is under 45%; Info for
        // a known signal of 45 to 59%. A signal of -1 means unknown and never lowers the level, so
        // signal 50 with 0% loss gives Info.
        var netLevel = d.GatewayPacketLossPercent >= 25 || (d.WifiSignalPercent >= 0 && d.WifiSignalPercent < 45) ? "Warning" :
                       d.WifiSignalPercent >= 0 && d.WifiSignalPercent < 60 ? "Info" : "Ok";
        var wifi = d.PrimaryConnectionType.Equals("WLAN", StringComparison.OrdinalIgnoreCase)
            ? $" · WLAN {d.WifiSsid} · Signal {(d.WifiSignalPercent >= 0 ? d.WifiSignalPercent + "%" : "n/a")}"
            : "";
        var gateway = d.GatewayLatencyMs >= 0 ? $" · Gateway {d.GatewayLatencyMs:0} ms / Verlust {d.GatewayPacketLossPercent:0}%" : "";
        // Trimming spaces and separator dots removes a leading " · " left when the connection type
        // is empty.
        Add("network-quality", "Netzwerk / WLAN", netLevel, $"{d.PrimaryConnectionType} · {d.PrimaryAdapterName} · Link {d.LinkSpeedMbps} MBit/s{wifi}{gateway}".Trim(' ', '·'));

        // Each drive gets its own keyed item, and a drive with none of the detail values is
        // skipped. The level is Warning for a SMART failure flag, wear of 90% or more, or 60 °C or
        // more; otherwise it is Info.
        foreach (var drive in d.Drives)
        {
            var parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(drive.MediaType)) parts.Add(drive.MediaType);
            if (drive.TemperatureC >= 0) parts.Add($"{drive.TemperatureC:0} °C");
            if (drive.PowerOnHours >= 0) parts.Add($"{drive.PowerOnHours:N0} Betriebsstunden");
            if (drive.WearPercent >= 0) parts.Add($"Verschleiß {drive.WearPercent:0}%");
            if (!string.IsNullOrWhiteSpace(drive.SmartSummary)) parts.Add(drive.SmartSummary);
            if (parts.Count == 0) continue;
            var level = drive.SmartPredictFailure == true || drive.WearPercent >= 90 || drive.TemperatureC >= 60 ? "Warning" : "Info";
            Add("drive-health-" + drive.Name, "Datenträgerdetails " + drive.Name, level, string.Join(" · ", parts));
        }

        // Only printers reachable by SNMP or with a known IP address get an item; the others have
        // nothing to report here.
        foreach (var printer in d.Printers.Where(x => x.SnmpAvailable || !string.IsNullOrWhiteSpace(x.IpAddress)))
        {
            var summary = !string.IsNullOrWhiteSpace(printer.SuppliesSummary)
                ? printer.Name + " · " + printer.SuppliesSummary
                : $"{printer.Name} · IP {printer.IpAddress} · SNMP {(printer.SnmpAvailable ? "erreichbar" : "nicht erreichbar")}";
            Add("printer-supplies-" + printer.Name, "Drucker-Verbrauchsmaterial", printer.TonerOrInkLow ? "Warning" : "Info", summary);
        }
    }

    /// <summary>
    /// Returns the first release date that converts from the WMI datetime string. An unparsable
    /// value moves on to the next instance, and null means no date was found or the query failed.
    /// </summary>
    private static DateTime? GetBiosReleaseDate()
    {
        try
        {
            using var searcher = new ManagementObjectSearcher("SELECT ReleaseDate FROM Win32_BIOS");
            foreach (ManagementObject obj in searcher.Get())
            {
                var raw = obj["ReleaseDate"]?.ToString() ?? "";
                if (!string.IsNullOrWhiteSpace(raw))
                {
                    try { return ManagementDateTimeConverter.ToDateTime(raw); }
                    catch { }
                }
            }
        }
        catch { }
        return null;
    }
    /// <summary>
    /// A parsed PCSystemType of 2 counts as portable, and any other parsed value returns false at
    /// once. Only when no instance gives a number, or the query fails, does the existence of any
    /// Win32_Battery instance decide.
    /// </summary>
    private static bool IsPortableDevice()
    {
        try
        {
            using var searcher = new ManagementObjectSearcher("SELECT PCSystemType FROM Win32_ComputerSystem");
            foreach (ManagementObject obj in searcher.Get())
                if (int.TryParse(obj["PCSystemType"]?.ToString(), out var t)) return t == 2;
        }
        catch { }
        try { using var battery = new ManagementObjectSearcher("SELECT * FROM Win32_Battery"); return battery.Get().Count > 0; } catch { return false; }
    }
    /// <summary>
    /// The first Win32_Tpm instance means present, with enabled and version taken from it. No
    /// instance, or any exception such as a failed namespace connection, reports no TPM.
    /// </summary>
    private static (bool Present, bool Enabled, string Version) GetTpmState()
    {
        try
        {
            var scope = new ManagementScope(@"\\.\root\CIMV2\Security\MicrosoftTpm"); scope.Connect();
            using var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT IsEnabled_InitialValue, SpecVersion FROM Win32_Tpm"));
            foreach (ManagementObject obj in searcher.Get())
            {
                var enabled = ToBool(obj["IsEnabled_InitialValue"]);
                var version = obj["SpecVersion"]?.ToString()?.Trim() ?? "";
                return (true, enabled, version);
            }
        }
        catch { }
        return (false, false, "");
    }

    /// <summary>
    /// True only when the registry value converts to exactly 1; a missing key or value, another
    /// number or a conversion error gives false.
    /// </summary>
    private static bool GetSecureBootState()
    {
        try
        {
            using var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\SecureBoot\State");
            var value = key?.GetValue("UEFISecureBootEnabled");
            return value is not null && Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture) == 1;
        }
        catch { return false; }
    }

    /// <summary>
    /// Only the volume whose letter equals the system drive counts. The letter is built from the
    /// system directory, so "C:\Windows\system32" becomes "C:". Protection 1 splits on conversion
    /// status 1 versus any other; protection 0 is "nicht aktiv". Other values, no match or any
    /// error end in "Unbekannt".
    /// </summary>
    private static string GetBitLockerStatus()
    {
        try
        {
            var scope = new ManagementScope(@"\\.\root\CIMV2\Security\MicrosoftVolumeEncryption");
            scope.Connect();
            using var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT DriveLetter, ProtectionStatus, ConversionStatus FROM Win32_EncryptableVolume"));
            var systemDrive = Path.GetPathRoot(Environment.SystemDirectory)?.TrimEnd('\\') ?? "C:";
            foreach (ManagementObject obj in searcher.Get())
            {
                var letter = obj["DriveLetter"]?.ToString()?.Trim() ?? "";
                if (!letter.Equals(systemDrive, StringComparison.OrdinalIgnoreCase)) continue;
                var protection = ConvertToInt(obj["ProtectionStatus"], -1);
                var conversion = ConvertToInt(obj["ConversionStatus"], -1);
                if (protection == 1) return conversion == 1 ? "aktiv / vollständig verschlüsselt" : "aktiv / Verschlüsselung läuft oder teilweise";
                if (protection == 0) return "nicht aktiv";
            }
        }
        catch { }
        return "Unbekannt";
    }

    /// <summary>
    /// Entries without a name are dropped. Entries with the same name and command, compared
    /// case-insensitively, keep only the first, so one program listed in two locations appears
    /// once. The list is then sorted by name.
    /// </summary>
    private static List<PrivateStartupDiagnosticItem> GetStartupPrograms()
    {
        var result = new List<PrivateStartupDiagnosticItem>();
        try
        {
            using var searcher = new ManagementObjectSearcher("SELECT Name, Command, Location FROM Win32_StartupCommand");
            foreach (ManagementObject obj in searcher.Get())
            {
                var name = obj["Name"]?.ToString()?.Trim() ?? "";
                if (string.IsNullOrWhiteSpace(name)) continue;
                result.Add(new PrivateStartupDiagnosticItem { Name = name, Command = obj["Command"]?.ToString()?.Trim() ?? "", Location = obj["Location"]?.ToString()?.Trim() ?? "" });
            }
        }
        catch { }
        return result.GroupBy(x => x.Name + "|" + x.Command, StringComparer.OrdinalIgnoreCase).Select(x => x.First()).OrderBy(x => x.Name).ToList();
    }

    /// <summary>
    /// Each subfolder of the default profile's Extensions folder counts as one extension, for Edge
    /// and Chrome only. Browsers with no subfolders or an unreadable folder are left out of the
    /// detail text.
    /// </summary>
    private static (int Count, string Summary) GetBrowserExtensionSummary()
    {
        var browsers = new List<(string Name, int Count)>();
        var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        foreach (var (name, folder) in new[] {
            ("Microsoft Edge", Path.Combine(local, "Microsoft", "Edge", "User Data", "Default", "Extensions")),
            ("Google Chrome", Path.Combine(local, "Google", "Chrome", "User Data", "Default", "Extensions"))
        })
        {
            try
            {
                if (!Directory.Exists(folder)) continue;
                var count = Directory.EnumerateDirectories(folder).Count();
                if (count > 0) browsers.Add((name, count));
            }
            catch { }
        }

        var total = browsers.Sum(x => x.Count);
        if (total == 0) return (0, "Keine Chrome-/Edge-Erweiterungen im Standardprofil gefunden oder nicht auslesbar.");
        var detail = string.Join(" · ", browsers.Select(x => $"{x.Name}: {x.Count}"));
        // The 15 threshold matches the Info threshold that AppendChecks applies to the same count.
        var warning = total >= 15 ? " Viele Erweiterungen können den Browser verlangsamen; die Soforthilfe bewertet einzelne Erweiterungen bewusst nicht automatisch als schädlich." : " Einzelne Erweiterungen werden aus Sicherheitsgründen nicht automatisch als gut oder schädlich eingestuft.";
        return (total, detail + "." + warning);
    }

    /// <summary>
    /// Takes charge and status from the first Win32_Battery instance. Returns null only when no
    /// battery was found and the device is not portable; a portable device is always reported as
    /// present.
    /// </summary>
    private static PrivateBatteryDiagnosticItem? GetBatteryInfo(bool portable)
    {
        int charge = -1;
        string status = "";
        bool present = false;
        try
        {
            using var searcher = new ManagementObjectSearcher("SELECT EstimatedChargeRemaining, Status FROM Win32_Battery");
            foreach (ManagementObject obj in searcher.Get()) { present = true; charge = ConvertToInt(obj["EstimatedChargeRemaining"], -1); status = obj["Status"]?.ToString()?.Trim() ?? ""; break; }
        }
        catch { }

        if (!present && !portable) return null;

        long design = 0, full = 0;
        int cycles = -1;
        try
        {
            var scope = new ManagementScope(@"\\.\root\wmi"); scope.Connect();
            // Each capacity query keeps the first positive value and the cycle query the first
            // non-negative one. A failure in the root\wmi namespace leaves them at 0 and -1.
            using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT DesignedCapacity FROM BatteryStaticData")))
                foreach (ManagementObject obj in searcher.Get()) { design = ConvertToLong(obj["DesignedCapacity"], 0); if (design > 0) break; }
            using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT FullChargedCapacity FROM BatteryFullChargedCapacity")))
                foreach (ManagementObject obj in searcher.Get()) { full = ConvertToLong(obj["FullChargedCapacity"], 0); if (full > 0) break; }
            using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT CycleCount FROM BatteryCycleCount")))
                foreach (ManagementObject obj in searcher.Get()) { cycles = ConvertToInt(obj["CycleCount"], -1); if (cycles >= 0) break; }
        }
        catch { }

        // Wear is the lost share of design capacity, clamped to 0–100: design 50000 and full 40000
        // give 20%. If either value is 0, wear is -1, meaning unknown.
        var wear = design > 0 && full > 0 ? Math.Clamp((design - full) * 100.0 / design, 0, 100) : -1;
        return new PrivateBatteryDiagnosticItem
        {
            Present = present || portable,
            ChargePercent = charge,
            DesignCapacityMWh = design,
            FullChargeCapacityMWh = full,
            CycleCount = cycles,
            WearPercent = wear,
            Status = string.IsNullOrWhiteSpace(status) ? "Akkuzustand nur teilweise auslesbar." : status
        };
    }

    /// <summary>
    /// Three separate checks, each in its own try, so one failure leaves the others' results
    /// intact. The hint list and summary text are built from whatever the checks found.
    /// </summary>
    private static PrivateBackupDiagnosticInfo GetBackupInfo()
    {
        var result = new PrivateBackupDiagnosticInfo();
        try
        {
            var oneDrive = Environment.GetEnvironmentVariable("OneDrive") ?? "";
            // OneDrive counts when either the environment variable or the personal account's
            // UserFolder points to an existing folder.
            if (!string.IsNullOrWhiteSpace(oneDrive) && Directory.Exists(oneDrive)) result.OneDriveDetected = true;
            using var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\OneDrive\Accounts\Personal");
            var folder = key?.GetValue("UserFolder")?.ToString() ?? "";
            if (!string.IsNullOrWhiteSpace(folder) && Directory.Exists(folder)) result.OneDriveDetected = true;
        }
        catch { }

        try
        {
            var fileHistory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "Windows", "FileHistory", "Configuration");
            // The file history configuration folder must exist and contain at least one file
            // directly inside it.
            result.FileHistoryDetected = Directory.Exists(fileHistory) && Directory.EnumerateFiles(fileHistory, "*", SearchOption.TopDirectoryOnly).Any();
        }
        catch { }

        try
        {
            var removable = new List<string>();
            foreach (var drive in DriveInfo.GetDrives())
            {
                // The inner try lets one unreadable drive be skipped without losing the others.
                try
                {
                    if (!drive.IsReady) continue;
                    // Only ready removable drives of at least 32 GiB (34,359,738,368 bytes) count,
                    // named like "E: Backup" from letter and volume label.
                    if (drive.DriveType == DriveType.Removable && drive.TotalSize >= 32L * 1024 * 1024 * 1024)
                        removable.Add((drive.Name.TrimEnd('\\') + " " + drive.VolumeLabel).Trim());
                }
                catch { }
            }
            result.ExternalBackupDriveDetected = removable.Count > 0;
            result.ExternalDriveNames = string.Join(", ", removable);
        }
        catch { }

        var hints = new List<string>();
        if (result.OneDriveDetected) hints.Add("OneDrive erkannt");
        if (result.FileHistoryDetected) hints.Add("Windows-Dateiversionsverlauf erkannt");
        if (result.ExternalBackupDriveDetected) hints.Add("externes Laufwerk erkannt: " + result.ExternalDriveNames);
        result.Summary = hints.Count > 0
            ? "Backup-Hinweise: " + string.Join(" · ", hints) + ". Die Soforthilfe kann nicht garantieren, dass diese Sicherungen aktuell und vollständig sind."
            : "Keine eindeutige regelmäßige Datensicherung erkannt. Das bedeutet nicht zwingend, dass kein Backup vorhanden ist; eine Prüfung wird empfohlen.";
        return result;
    }

    /// <summary>
    /// Picks the first interface that is up and has both an IPv4 gateway and an IPv4 unicast
    /// address. Without one, all network fields of the snapshot stay unchanged.
    /// </summary>
    private static void EnrichNetwork(PrivatePcDiagnosticSnapshot d)
    {
        NetworkInterface? adapter = null;
        foreach (var nic in NetworkInterface.GetAllNetworkInterfaces().Where(x => x.OperationalStatus == OperationalStatus.Up))
        {
            try
            {
                var props = nic.GetIPProperties();
                var gateway = props.GatewayAddresses.FirstOrDefault(x => x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.Address.ToString() ?? "";
                var ip = props.UnicastAddresses.FirstOrDefault(x => x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.Address.ToString() ?? "";
                if (!string.IsNullOrWhiteSpace(gateway) && !string.IsNullOrWhiteSpace(ip)) { adapter = nic; break; }
            }
            catch { }
        }
        if (adapter is null) return;

        d.PrimaryAdapterName = adapter.Name;
        // Every non-wireless interface type is reported as LAN.
        d.PrimaryConnectionType = adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? "WLAN" : "LAN";
        // Speed is in bit/s, so 866,700,000 becomes 866 MBit/s; an unreported speed stays 0.
        d.LinkSpeedMbps = adapter.Speed > 0 ? Math.Max(0, adapter.Speed / 1000000) : 0;
        if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
            (d.WifiSsid, d.WifiSignalPercent) = GetWifiInfo();
        // Pinging runs only when PrimaryGateway already holds a value on the snapshot.
        if (!string.IsNullOrWhiteSpace(d.PrimaryGateway))
            (d.GatewayLatencyMs, d.GatewayPacketLossPercent) = PingGateway(d.PrimaryGateway);
    }

    /// <summary>
    /// Reads netsh's whole output before waiting up to 2.5 seconds for exit. Later matching lines
    /// overwrite earlier ones, so with several interfaces the last one listed wins. A start failure
    /// or exception gives an empty SSID and -1.
    /// </summary>
    private static (string Ssid, int Signal) GetWifiInfo()
    {
        try
        {
            var psi = new ProcessStartInfo("netsh", "wlan show interfaces") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true };
            using var process = Process.Start(psi);
            if (process is null) return ("", -1);
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit(2500);
            string ssid = ""; int signal = -1;
            foreach (var rawLine in output.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries))
            {
                var line = rawLine.Trim();
                // The BSSID check keeps access-point address lines from replacing the network
                // name; the value is everything after the first colon.
                if (Regex.IsMatch(line, @"^SSID\s*:", RegexOptions.IgnoreCase) && !Regex.IsMatch(line, @"^BSSID", RegexOptions.IgnoreCase))
                    ssid = line[(line.IndexOf(':') + 1)..].Trim();
                if (line.StartsWith("Signal", StringComparison.OrdinalIgnoreCase))
                {
                    // Takes the first one- to three-digit number before a percent sign and clamps
                    // it to 0–100.
                    var match = Regex.Match(line, @"(\d{1,3})\s*%");
                    if (match.Success && int.TryParse(match.Groups[1].Value, out var percent)) signal = Math.Clamp(percent, 0, 100);
                }
            }
            return (ssid, signal);
        }
        catch { return ("", -1); }
    }

    /// <summary>
    /// Sends four pings with an 800 ms timeout each. Latency averages only the successful replies
    /// and loss is the failed share: replies of 10, 12 and 14 ms with one timeout give 12 ms and
    /// 25%. No success gives (-1, 100), while an exception outside the loop gives (-1, -1).
    /// </summary>
    private static (double Latency, double Loss) PingGateway(string gateway)
    {
        try
        {
            using var ping = new System.Net.NetworkInformation.Ping();
            const int attempts = 4;
            int ok = 0; long total = 0;
            for (var i = 0; i < attempts; i++)
            {
                try
                {
                    var reply = ping.Send(gateway, 800);
                    if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) { ok++; total += reply.RoundtripTime; }
                }
                catch { }
            }
            if (ok == 0) return (-1, 100);
            return ((double)total / ok, (attempts - ok) * 100.0 / attempts);
        }
        catch { return (-1, -1); }
    }

    /// <summary>
    /// Copies physical disk data onto the snapshot's drives. Model and status keep their earlier
    /// values when the disk reports them empty; media type, serial, firmware and the SMART values
    /// are overwritten even with empty or -1. Nothing changes when there are no drives or no disk
    /// data.
    /// </summary>
    private static void EnrichDriveDetails(List<PrivateDriveDiagnosticItem> drives)
    {
        if (drives.Count == 0) return;
        var physical = GetPhysicalDiskInfo();
        if (physical.Count == 0) return;

        for (var i = 0; i < drives.Count; i++)
        {
            // A drive takes the physical disk whose model matches the disk that Windows assigned to
            // its volume; without a match it falls back to position: drive i takes physical disk i,
            // and every drive beyond the last disk reuses the last one.
            var p = physical.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Model) && x.Model.Equals(drives[i].DiskModel, StringComparison.OrdinalIgnoreCase))
                ?? physical[Math.Min(i, physical.Count - 1)];
            drives[i].DiskModel = string.IsNullOrWhiteSpace(p.Model) ? drives[i].DiskModel : p.Model;
            drives[i].DiskStatus = string.IsNullOrWhiteSpace(p.Health) ? drives[i].DiskStatus : p.Health;
            drives[i].MediaType = p.MediaType;
            drives[i].SerialNumber = p.Serial;
            drives[i].FirmwareRevision = p.Firmware;
            drives[i].TemperatureC = p.TemperatureC;
            drives[i].PowerOnHours = p.PowerOnHours;
            drives[i].WearPercent = p.WearPercent;
            drives[i].SmartPredictFailure = p.PredictFailure;
            var parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(p.Health)) parts.Add("Health " + p.Health);
            if (p.PredictFailure == true) parts.Add("SMART meldet möglichen Ausfall");
            drives[i].SmartSummary = string.Join(" · ", parts);
        }
    }

    /// <summary>
    /// Prefers PowerShell's Get-PhysicalDisk with reliability counters, emitted as
    /// semicolon-separated CSV. The header row is skipped and rows with fewer than eight columns
    /// are ignored. Win32_DiskDrive is queried only if no row was parsed, and those entries keep -1
    /// for temperature, hours and wear.
    /// </summary>
    private static List<PhysicalDiskInfo> GetPhysicalDiskInfo()
    {
        var result = new List<PhysicalDiskInfo>();
        try
        {
            var script = "$ErrorActionPreference='SilentlyContinue'; Get-PhysicalDisk | ForEach-Object { $d=$_; $r=$d | Get-StorageReliabilityCounter; [PSCustomObject]@{Model=$d.FriendlyName;Serial=$d.SerialNumber;Media=$d.MediaType;Health=$d.HealthStatus;Firmware=$d.FirmwareVersion;Temperature=$r.Temperature;PowerOnHours=$r.PowerOnHours;Wear=$r.Wear} } | ConvertTo-Csv -NoTypeInformation -Delimiter ';'";
            // The script sits inside double quotes on the command line, so its own quotes are
            // escaped with backslashes.
            var psi = new ProcessStartInfo("powershell.exe", "-NoProfile -ExecutionPolicy Bypass -Command \"" + script.Replace("\"", "\\\"") + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true
            };
            using var process = Process.Start(psi);
            if (process is not null)
            {
                var output = process.StandardOutput.ReadToEnd();
                // Output is read to the end before waiting, and the wait is capped at five
                // seconds.
                process.WaitForExit(5000);
                foreach (var line in output.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries).Skip(1))
                {
                    var cols = SplitCsvSemicolon(line);
                    if (cols.Length < 8) continue;
                    result.Add(new PhysicalDiskInfo
                    {
                        Model = cols[0], Serial = cols[1], MediaType = cols[2], Health = cols[3], Firmware = cols[4],
                        TemperatureC = ParseDouble(cols[5], -1), PowerOnHours = ParseLong(cols[6], -1), WearPercent = ParseDouble(cols[7], -1)
                    });
                }
            }
        }
        catch { }

        if (result.Count == 0)
        {
            try
            {
                using var searcher = new ManagementObjectSearcher("SELECT Model, SerialNumber, MediaType, Status, FirmwareRevision FROM Win32_DiskDrive");
                foreach (ManagementObject obj in searcher.Get())
                    result.Add(new PhysicalDiskInfo { Model = obj["Model"]?.ToString()?.Trim() ?? "", Serial = obj["SerialNumber"]?.ToString()?.Trim() ?? "", MediaType = obj["MediaType"]?.ToString()?.Trim() ?? "", Health = obj["Status"]?.ToString()?.Trim() ?? "", Firmware = obj["FirmwareRevision"]?.ToString()?.Trim() ?? "" });
            }
            catch { }
        }

        try
        {
            var scope = new ManagementScope(@"\\.\root\wmi"); scope.Connect();
            using var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT InstanceName, PredictFailure FROM MSStorageDriver_FailurePredictStatus"));
            bool? anyPredict = null;
            // ORs the failure flag of every instance into one value, which stays null when there
            // are no instances. Only the first disk receives this combined flag; the others keep
            // null.
            foreach (ManagementObject obj in searcher.Get()) anyPredict = (anyPredict ?? false) | ToBool(obj["PredictFailure"]);
            if (anyPredict.HasValue && result.Count > 0) result[0].PredictFailure = anyPredict;
        }
        catch { }

        return result;
    }

    /// <summary>
    /// Numeric fields use -1 for values that were not reported, and a null PredictFailure means
    /// unknown.
    /// </summary>
    private sealed class PhysicalDiskInfo
    {
        public string Model { get; set; } = "";
        public string Serial { get; set; } = "";
        public string MediaType { get; set; } = "";
        public string Health { get; set; } = "";
        public string Firmware { get; set; } = "";
        public double TemperatureC { get; set; } = -1;
        public long PowerOnHours { get; set; } = -1;
        public double WearPercent { get; set; } = -1;
        public bool? PredictFailure { get; set; }
    }

    /// <summary>
    /// An installed Windows 11, detected from the OS name, returns a short note without checks.
    /// Otherwise it collects every unmet condition: under 4 GB RAM, a system drive under 64 GiB, no
    /// TPM, no active Secure Boot, or a 32-bit OS.
    /// </summary>
    private static string GetWindows11Suitability(PrivatePcDiagnosticSnapshot d)
    {
        if (d.OperatingSystem.Contains("Windows 11", StringComparison.OrdinalIgnoreCase))
            return "Windows 11 ist bereits installiert. Die Hardware-Grundprüfung ist damit nur ein ergänzender Hinweis.";

        var problems = new List<string>();
        if (d.RamGb < 4) problems.Add("weniger als 4 GB RAM");
        // The system drive is the drive named like "C:", taken from the system directory root;
        // without a match the first drive is used, and with no drives the size check is skipped.
        var systemDrive = d.Drives.FirstOrDefault(x => x.Name.Equals(Path.GetPathRoot(Environment.SystemDirectory)?.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)) ?? d.Drives.FirstOrDefault();
        if (systemDrive is not null && systemDrive.TotalBytes < 64L * 1024 * 1024 * 1024) problems.Add("Systemdatenträger kleiner als 64 GB");
        if (!d.TpmPresent) problems.Add("TPM nicht erkannt");
        if (!d.SecureBootEnabled) problems.Add("Secure Boot nicht als aktiv erkannt");
        if (!Environment.Is64BitOperatingSystem) problems.Add("kein 64-Bit-Windows erkannt");

        if (problems.Count == 0) return "Grundsätzlich sieht die Hardware für Windows 11 geeignet aus. Die CPU-Kompatibilität und weitere Microsoft-Vorgaben müssen vor einem Upgrade separat geprüft werden.";
        return "Nicht eindeutig Windows-11-tauglich: " + string.Join(", ", problems) + ". Eine genaue Prüfung durch AldeRen-IT wird empfohlen.";
    }

    /// <summary>
    /// Null or an unconvertible value gives false.
    /// </summary>
    private static bool ToBool(object? value)
    {
        try { return value is not null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture); }
        catch { return false; }
    }
    /// <summary>
    /// The conversion helpers return the fallback for null or failed conversion, so -1 or 0 marks
    /// unknown values upstream.
    /// </summary>
    private static int ConvertToInt(object? value, int fallback) { try { return value is null ? fallback : Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture); } catch { return fallback; } }
    private static long ConvertToLong(object? value, long fallback) { try { return value is null ? fallback : Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture); } catch { return fallback; } }
    /// <summary>
    /// Parses with any number style in the invariant culture, so "12.5" gives 12.5, while an empty
    /// or non-numeric column gives the fallback.
    /// </summary>
    private static double ParseDouble(string value, double fallback) => double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : fallback;
    private static long ParseLong(string value, long fallback) => long.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : fallback;

    /// <summary>
    /// Splits at every semicolon, then trims spaces and surrounding quotes and turns doubled quotes
    /// into one: "Disk 1";"Healthy" gives Disk 1 and Healthy.
    /// </summary>
    private static string[] SplitCsvSemicolon(string line) => line.Split(';').Select(x => x.Trim().Trim('"').Replace("\"\"", "\"")).ToArray();
}
