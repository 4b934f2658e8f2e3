/*
 * Collects a one-off health snapshot of the local Windows PC from WMI, the registry, the event
 * logs, the file system, the network interfaces and the Windows Update COM API, then turns it into
 * levelled check items and a score. CollectAsync runs the synchronous Collect on the thread pool.
 * Collect fills the snapshot in a fixed order and reports progress as it goes. It then hands the
 * snapshot to PrivateAdvancedDiagnosticService.Enrich, builds the checks from the filled fields,
 * and calls PrivateHealthScoringService.Apply last. Most probes catch their own exceptions and
 * fall back to an empty string, zero, false or -1, so one failing source leaves defaults rather
 * than ending the run.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using EvroTo.Connect.Shared.Contracts;

namespace EvroTo.Connect.PrivateSupport.Services;

public sealed class PrivatePcDiagnosticService
{
    /// <summary>
    /// Moves the blocking WMI, registry and event-log work off the caller's thread. Progress
    /// reports are raised from that worker thread, and only reach another thread if the IProgress
    /// implementation marshals them.
    /// </summary>
    public Task<PrivatePcDiagnosticSnapshot> CollectAsync(IProgress<ProgressInfo>? progress = null) =>
        Task.Run(() => Collect(progress));

    /// <summary>
    /// Joins the machine name, BIOS serial, board serial and board product with "|" and returns the
    /// uppercase hex SHA-256 of the UTF-8 bytes, always 64 characters. Unreadable WMI values become
    /// empty strings, so the hash still computes but rests on fewer inputs. Unlike the snapshot
    /// fields, these values are not passed through Clean. Renaming the PC changes the result.
    /// </summary>
    public string CreateMachineFingerprint()
    {
        var raw = string.Join("|",
            Environment.MachineName,
            GetWmiValue("Win32_BIOS", "SerialNumber"),
            GetWmiValue("Win32_BaseBoard", "SerialNumber"),
            GetWmiValue("Win32_BaseBoard", "Product"));
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(raw)));
    }

    private PrivatePcDiagnosticSnapshot Collect(IProgress<ProgressInfo>? progress)
    {
        // Clamps every percent to 0..100 before reporting. The same delegate is handed to Enrich,
        // so its values are clamped too. With a null progress nothing is reported.
        void Report(int percent, string message) =>
            progress?.Report(new ProgressInfo(Math.Clamp(percent, 0, 100), message));

        Report(3, "PC-Hardware wird gesammelt");
        // Each identity field costs one WMI query through GetWmiValue. Clean blanks known firmware
        // placeholder text, so a missing value and a placeholder both end up as "". CollectedAt is
        // local time.
        var snapshot = new PrivatePcDiagnosticSnapshot
        {
            CollectedAt = DateTime.Now,
            ComputerName = Environment.MachineName,
            Manufacturer = Clean(GetWmiValue("Win32_ComputerSystem", "Manufacturer")),
            Model = Clean(GetWmiValue("Win32_ComputerSystem", "Model")),
            SerialNumber = Clean(GetWmiValue("Win32_BIOS", "SerialNumber")),
            BiosVersion = Clean(GetWmiValue("Win32_BIOS", "SMBIOSBIOSVersion")),
            OperatingSystem = Clean(GetWmiValue("Win32_OperatingSystem", "Caption")),
            OperatingSystemVersion = Environment.OSVersion.Version.ToString(),
            Cpu = Clean(GetWmiValue("Win32_Processor", "Name")),
            RamGb = GetRamGb()
        };
        Report(15, "Arbeitsspeicher, Prozessor und Neustartstatus werden geprüft");
        snapshot.MemoryUsedPercent = GetMemoryUsedPercent();
        snapshot.CpuLoadPercent = GetCpuLoadPercent();
        // TickCount64 counts milliseconds since boot. For example, 90,061,000 ms becomes 90,061 s,
        // just over one day.
        snapshot.UptimeSeconds = Math.Max(0L, Environment.TickCount64 / 1000L);
        snapshot.PendingReboot = IsRebootPending();

        Report(25, "Windows-Sicherheitscenter, Updates und Firewall werden geprüft");
        // -1 means the COM class was not found or the search threw. BuildChecks treats -1 as
        // "Info" rather than as a count.
        snapshot.PendingWindowsUpdates = GetPendingWindowsUpdateCount();
        snapshot.Antivirus = GetAntivirusProducts();

        var hotFix = GetLatestHotFix();
        snapshot.LatestHotFix = hotFix.text;
        snapshot.LatestHotFixInstalledAt = hotFix.installedAt;

        // FirewallEnabled is true when at least one of the three profiles is on. The summary still
        // lists each profile separately.
        var firewall = GetFirewallState();
        snapshot.FirewallEnabled = firewall.enabled;
        snapshot.FirewallSummary = firewall.summary;

        Report(38, "Netzwerkstatus wird geprüft");
        // Returns the first up interface that has both an IPv4 address and an IPv4 gateway. If
        // none qualifies, both fields are empty strings.
        var network = GetPrimaryNetwork();
        snapshot.PrimaryIpAddress = network.ip;
        snapshot.PrimaryGateway = network.gateway;

        Report(50, "Windows-Ereignisprotokolle werden geprüft");
        // Each log contributes at most 500 events, so each count tops out at 500.
        var errors = GetRecentErrors();
        snapshot.RecentSystemErrorCount = errors.system;
        snapshot.RecentApplicationErrorCount = errors.application;
        snapshot.LastEventSummary = errors.last;
        var eventLog = GetEventLogFootprint();
        snapshot.EventLogBytes = eventLog.totalBytes;
        snapshot.EventLogRecordCount = eventLog.recordCount;

        Report(62, "Speicherbelegung der TEMP-Ordner wird geprüft");
        var tempFootprint = GetTemporaryFileFootprint();
        snapshot.TemporaryFileBytes = tempFootprint.totalBytes;
        snapshot.TemporaryFileCount = tempFootprint.fileCount;

        Report(72, "Festplatten und Volumes werden geprüft");
        snapshot.Drives = GetDrives();

        Report(80, "Drucker und Druckerspooler werden geprüft");
        snapshot.Printers = GetPrinters();

        Report(84, "Dienste, Autostart, Treiber, Geräte und Batteriezustand werden geprüft");
        // Enrich runs before BuildChecks and the scoring step, so whatever it sets on the snapshot
        // is already present when AppendChecks and Apply read it. It may report progress between
        // 84 and 98 through the shared callback.
        PrivateAdvancedDiagnosticService.Enrich(snapshot, Report);

        Report(98, "Befunde, Empfehlungen und Gesundheitsscore werden zusammengefasst");
        // Checks is assigned before Apply is called, so the scoring step sees the complete list.
        snapshot.Checks = BuildChecks(snapshot);
        PrivateHealthScoringService.Apply(snapshot);
        Report(100, "PC-Diagnose vollständig abgeschlossen");
        return snapshot;
    }

    /// <summary>
    /// Turns the filled snapshot into an ordered list of check items with levels "Ok", "Info",
    /// "Warning" or "Critical". Order is: one item per drive, then os, memory, cpu, reboot, uptime,
    /// antivirus, firewall, updates, events, temporary-files, printers, then whatever AppendChecks
    /// adds.
    /// </summary>
    private static List<PrivateDiagnosticCheckItem> BuildChecks(PrivatePcDiagnosticSnapshot d)
    {
        var checks = new List<PrivateDiagnosticCheckItem>();
        void Add(string key, string title, string level, string summary)
        {
            checks.Add(new PrivateDiagnosticCheckItem { Key = key, Title = title, Level = level, Summary = summary });
        }

        // With no drives, a single Warning item keyed "drives" is added. Otherwise there is one
        // item per drive, keyed "drive-" plus the drive name, e.g. "drive-C:".
        if (d.Drives.Count == 0)
            Add("drives", "Festplatten", "Warning", "Es konnten keine lokalen Laufwerke geprüft werden.");
        else
            foreach (var drive in d.Drives)
            {
                var freeGb = drive.FreeBytes / 1024d / 1024d / 1024d;
                // Either threshold can trigger a level. Example: a 2 TB drive with 8 GB free is
                // 0.4 % free, so Critical. A 500 GB drive with 30 GB free is 6 %, which is under
                // 10 %, so Warning even though 30 GB exceeds both GB limits.
                var level = drive.FreePercent < 5 || freeGb < 5 ? "Critical" : drive.FreePercent < 10 || freeGb < 10 ? "Warning" : "Ok";
                // Any non-blank status other than "OK" sets the level to Warning, replacing
                // whatever the free-space test chose, including Critical. GetDrives fills unknown
                // statuses with "Unbekannt", which also lands here.
                if (!string.IsNullOrWhiteSpace(drive.DiskStatus) && !drive.DiskStatus.Equals("OK", StringComparison.OrdinalIgnoreCase))
                    level = "Warning";
                Add("drive-" + drive.Name, "Laufwerk " + drive.Name, level, $"{freeGb:0.0} GB frei ({drive.FreePercent:0} %) · Status {drive.DiskStatus}");
            }

        // Substring match on the WMI caption. A blank caption is not legacy, so it takes the "Ok"
        // branch with the not-detected message.
        var legacyWindows = IsLegacyWindows(d.OperatingSystem);
        Add("os", "Windows-Version", legacyWindows ? "Warning" : "Ok",
            legacyWindows ? d.OperatingSystem + " sollte aus Sicherheits- und Supportgründen modernisiert werden." : string.IsNullOrWhiteSpace(d.OperatingSystem) ? "Windows-Version konnte nicht eindeutig erkannt werden." : d.OperatingSystem);
        // At 95 % or more the level is Critical, at 85 % or more Warning. A failed memory query
        // yields 0 and therefore reads as Ok.
        Add("memory", "Arbeitsspeicher", d.MemoryUsedPercent >= 95 ? "Critical" : d.MemoryUsedPercent >= 85 ? "Warning" : "Ok",
            $"{d.RamGb:0.0} GB installiert · aktuell {d.MemoryUsedPercent:0} % belegt.");
        // A single WMI load sample is taken, so a momentary spike can reach the 95 % Warning
        // threshold.
        Add("cpu", "Prozessor", d.CpuLoadPercent >= 95 ? "Warning" : "Ok", $"Aktuelle Auslastung {d.CpuLoadPercent:0} %.");
        Add("reboot", "Neustart", d.PendingReboot ? "Warning" : "Ok", d.PendingReboot ? "Windows wartet auf einen Neustart." : "Kein ausstehender Neustart erkannt.");
        // 2,592,000 seconds is exactly 30.0 days, the point where this turns into a Warning.
        var uptimeDays = TimeSpan.FromSeconds(d.UptimeSeconds).TotalDays;
        Add("uptime", "Laufzeit", uptimeDays >= 30 ? "Warning" : "Ok", $"Der PC läuft seit etwa {uptimeDays:0.0} Tagen ohne Neustart.");

        // An empty antivirus string is Critical. That covers both "no product registered" and a
        // failed Security Center query.
        Add("antivirus", "Virenschutz", string.IsNullOrWhiteSpace(d.Antivirus) ? "Critical" : "Ok", string.IsNullOrWhiteSpace(d.Antivirus) ? "Kein Virenschutz wurde über Windows Security Center erkannt." : d.Antivirus);
        Add("firewall", "Windows-Firewall", d.FirewallEnabled ? "Ok" : "Critical", d.FirewallSummary);
        var updateText = d.PendingWindowsUpdates < 0
            ? "Der Windows-Update-Status konnte nicht vollständig abgefragt werden."
            : d.PendingWindowsUpdates == 0
                ? "Keine ausstehenden Windows-Updates gefunden."
                : $"{d.PendingWindowsUpdates} Windows-Update(s) stehen aus.";
        // The update level maps as follows: -1 gives Info, 10 or more gives Warning, 1 to 9 gives
        // Info, and 0 gives Ok.
        Add("updates", "Windows Update", d.PendingWindowsUpdates < 0 ? "Info" : d.PendingWindowsUpdates >= 10 ? "Warning" : d.PendingWindowsUpdates > 0 ? "Info" : "Ok", updateText);
        // Because each log is capped at 500, the sum is at most 1000. Twenty or more events across
        // both logs give a Warning.
        var recentErrors = d.RecentSystemErrorCount + d.RecentApplicationErrorCount;
        Add("events", "Windows-Ereignisse", recentErrors >= 20 ? "Warning" : "Ok",
            $"In den letzten 7 Tagen wurden {recentErrors} kritische/Fehler-Ereignisse gefunden. Die Protokolle enthalten insgesamt etwa {d.EventLogRecordCount:N0} Einträge.");
        // Five GB or 10,000 files give a Warning; 2 GB or 5,000 files give Info. Since the scan
        // stops at 25,000 files or 20 GB, values at those caps are lower bounds.
        var tempGb = d.TemporaryFileBytes / 1024d / 1024d / 1024d;
        Add("temporary-files", "Temporäre Dateien",
            tempGb >= 5 || d.TemporaryFileCount >= 10000 ? "Warning" : tempGb >= 2 || d.TemporaryFileCount >= 5000 ? "Info" : "Ok",
            $"Etwa {tempGb:0.0} GB in {d.TemporaryFileCount:N0} temporären Dateien gefunden (nur Analyse, keine automatische Löschung).");
        if (d.Printers.Count > 0)
        {
            // Printers arrive default-first and then by name. The preview shows the first three,
            // so five printers yield "A, B, C und 2 weitere".
            var preview = string.Join(", ", d.Printers.Take(3).Select(x => x.Name));
            if (d.Printers.Count > 3)
                preview += $" und {d.Printers.Count - 3} weitere";
            Add("printers", "Drucker", "Info", $"{d.Printers.Count} installierte(r) physische(r) Drucker erkannt: {preview}.");
        }
        else
        {
            Add("printers", "Drucker", "Ok", "Kein physischer Drucker wurde in Windows erkannt.");
        }

        // Advanced checks are appended after the basic ones, keeping the basic order stable.
        PrivateAdvancedDiagnosticService.AppendChecks(checks, d);
        return checks;
    }

    private static bool IsLegacyWindows(string operatingSystem)
    {
        // Null-safe, case-insensitive substring test. "Windows 8" also matches "Windows 8.1",
        // while a caption containing "Windows 11" matches none of the markers.
        var os = (operatingSystem ?? "").Trim();
        return os.Contains("Windows 10", StringComparison.OrdinalIgnoreCase)
               || os.Contains("Windows 8", StringComparison.OrdinalIgnoreCase)
               || os.Contains("Windows 7", StringComparison.OrdinalIgnoreCase)
               || os.Contains("Windows Vista", StringComparison.OrdinalIgnoreCase)
               || os.Contains("Windows XP", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Sums the size and count of files under the user temp folder and the Windows Temp folder,
    /// walking directories iteratively with a stack rather than by recursion. Roots are
    /// de-duplicated case-insensitively, and missing roots are skipped. Unreadable files and
    /// directories are silently skipped.
    /// </summary>
    private static (long totalBytes, int fileCount) GetTemporaryFileFootprint()
    {
        long totalBytes = 0;
        var fileCount = 0;
        var roots = new List<string>();

        try
        {
            var tempPath = Path.GetTempPath();
            if (!string.IsNullOrWhiteSpace(tempPath))
                roots.Add(tempPath);
        }
        catch
        {
        }

        try
        {
            var windowsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            if (!string.IsNullOrWhiteSpace(windowsDirectory))
                roots.Add(Path.Combine(windowsDirectory, "Temp"));
        }
        catch
        {
        }

        // fileCount and totalBytes are not reset per root. Once the first root reaches a cap, the
        // loop for the second root exits at once.
        const int maxFiles = 25000;
        const long maxBytes = 20L * 1024L * 1024L * 1024L;
        foreach (var root in roots.Distinct(StringComparer.OrdinalIgnoreCase).Where(Directory.Exists))
        {
            var stack = new Stack<string>();
            stack.Push(root);
            // Popping from a stack makes the walk depth-first. The loop condition rechecks the
            // caps before each directory.
            while (stack.Count > 0 && fileCount < maxFiles && totalBytes < maxBytes)
            {
                var directory = stack.Pop();
                try
                {
                    foreach (var file in Directory.EnumerateFiles(directory))
                    {
                        try
                        {
                            var info = new FileInfo(file);
                            totalBytes += Math.Max(0L, info.Length);
                            fileCount++;
                            // The break leaves only the file loop. The current directory's
                            // subdirectories are still pushed, but the while condition then stops
                            // the walk.
                            if (fileCount >= maxFiles || totalBytes >= maxBytes) break;
                        }
                        catch { }
                    }
                }
                catch { }

                try
                {
                    foreach (var subDirectory in Directory.EnumerateDirectories(directory))
                    {
                        // At most 5,000 directories wait on the stack. Further subdirectories
                        // found while it is that full are never visited, so very wide trees are
                        // counted only partly.
                        if (stack.Count < 5000) stack.Push(subDirectory);
                    }
                }
                catch { }
            }
        }

        return (totalBytes, fileCount);
    }

    /// <summary>
    /// Sums FileSize and NumberOfRecords of the System and Application logs via WMI. Values that
    /// don't parse are skipped; if the query throws, zeros are returned.
    /// </summary>
    private static (long totalBytes, long recordCount) GetEventLogFootprint()
    {
        long totalBytes = 0;
        long recordCount = 0;
        try
        {
            using var searcher = new ManagementObjectSearcher("SELECT LogfileName, FileSize, NumberOfRecords FROM Win32_NTEventlogFile WHERE LogfileName='System' OR LogfileName='Application'");
            foreach (ManagementObject info in searcher.Get())
            {
                if (long.TryParse(info["FileSize"]?.ToString(), out var fileSize))
                    totalBytes += Math.Max(0L, fileSize);
                if (long.TryParse(info["NumberOfRecords"]?.ToString(), out var records))
                    recordCount += Math.Max(0L, records);
            }
        }
        catch
        {
        }

        return (totalBytes, recordCount);
    }

    private static List<PrivatePrinterDiagnosticItem> GetPrinters()
    {
        var printers = new List<PrivatePrinterDiagnosticItem>();
        try
        {
            // Virtual printers are dropped by substring markers. The rest are de-duplicated by
            // name and sorted. Any WMI failure yields whatever was gathered before it, possibly an
            // empty list.
            using var searcher = new ManagementObjectSearcher("SELECT Name, DriverName, PortName, Network, Default, WorkOffline FROM Win32_Printer");
            foreach (ManagementObject printer in searcher.Get())
            {
                var name = printer["Name"]?.ToString()?.Trim() ?? "";
                var driver = printer["DriverName"]?.ToString()?.Trim() ?? "";
                var port = printer["PortName"]?.ToString()?.Trim() ?? "";
                if (IsVirtualPrinter(name, driver, port)) continue;

                printers.Add(new PrivatePrinterDiagnosticItem
                {
                    Name = name,
                    DriverName = driver,
                    PortName = port,
                    IsNetworkPrinter = ToBool(printer["Network"]) || LooksLikeNetworkPrinterPort(port),
                    IsDefault = ToBool(printer["Default"]),
                    WorkOffline = ToBool(printer["WorkOffline"])
                });
            }
        }
        catch
        {
        }

        // Blank names are removed. Duplicates, compared case-insensitively, keep their first
        // occurrence. Sorting puts the default printer first, then the rest by name.
        return printers
            .Where(x => !string.IsNullOrWhiteSpace(x.Name))
            .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
            .Select(x => x.First())
            .OrderByDescending(x => x.IsDefault)
            .ThenBy(x => x.Name)
            .ToList();
    }

    /// <summary>
    /// Null, or a value Convert can't turn into a bool, yields false instead of throwing.
    /// </summary>
    private static bool ToBool(object? value)
    {
        try
        {
            return value != null && Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// A port counts as network if it starts with "IP_", "WSD-" or "http", or if the whole trimmed
    /// string parses as an IPv4 or IPv6 address.
    /// </summary>
    private static bool LooksLikeNetworkPrinterPort(string port)
    {
        var value = (port ?? "").Trim();
        if (value.StartsWith("IP_", StringComparison.OrdinalIgnoreCase)
            || value.StartsWith("WSD-", StringComparison.OrdinalIgnoreCase)
            || value.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            return true;

        return System.Net.IPAddress.TryParse(value, out _);
    }

    /// <summary>
    /// Markers are matched case-insensitively anywhere in the combined name, driver and port. So
    /// any printer whose name, driver or port contains "fax" is treated as virtual.
    /// </summary>
    private static bool IsVirtualPrinter(string name, string driver, string port)
    {
        var combined = $"{name} {driver} {port}";
        var markers = new[] { "Microsoft Print to PDF", "Microsoft XPS", "OneNote", "Fax", "PDFCreator", "Adobe PDF", "CutePDF", "doPDF", "Bullzip", "Send To OneNote" };
        return markers.Any(marker => combined.Contains(marker, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Maps each logical disk ID such as "C:" to its physical disk's model and status by following
    /// WMI associations from disk to partition to logical disk. Then it lists ready fixed volumes
    /// from DriveInfo.
    /// </summary>
    private static List<PrivateDriveDiagnosticItem> GetDrives()
    {
        var model = "";
        var status = "OK";
        var volumeDisks = new Dictionary<string, (string model, string status)>(StringComparer.OrdinalIgnoreCase);
        try
        {
            using var searcher = new ManagementObjectSearcher("SELECT DeviceID, Model, Status FROM Win32_DiskDrive");
            foreach (ManagementObject disk in searcher.Get())
            {
                var diskModel = disk["Model"]?.ToString()?.Trim() ?? "";
                var diskStatus = disk["Status"]?.ToString()?.Trim() ?? "Unbekannt";
                // The fallback model and status come from the first disk whose model is non-blank.
                // Until such a disk appears, each disk overwrites them.
                if (string.IsNullOrWhiteSpace(model)) { model = diskModel; status = diskStatus; }
                foreach (ManagementObject partition in disk.GetRelated("Win32_DiskPartition"))
                    foreach (ManagementObject volume in partition.GetRelated("Win32_LogicalDisk"))
                        volumeDisks[volume["DeviceID"]?.ToString() ?? ""] = (diskModel, diskStatus);
            }
        }
        catch
        {
        }

        var result = new List<PrivateDriveDiagnosticItem>();
        foreach (var drive in System.IO.DriveInfo.GetDrives())
        {
            try
            {
                // Only ready fixed drives are listed; removable, network and optical drives are
                // skipped. An exception on one drive skips only that drive.
                if (!drive.IsReady || drive.DriveType != System.IO.DriveType.Fixed) continue;
                // Example: 120 GB available of 480 GB total gives 25. A zero total gives 0 instead
                // of dividing by zero.
                var free = drive.TotalSize > 0 ? drive.AvailableFreeSpace * 100d / drive.TotalSize : 0;
                // Volumes without a mapped disk, or all volumes if the WMI walk failed, get the
                // fallback model and status.
                var (diskModel, diskStatus) = volumeDisks.TryGetValue(drive.Name.TrimEnd('\\'), out var volumeDisk) ? volumeDisk : (model, status);
                result.Add(new PrivateDriveDiagnosticItem
                {
                    Name = drive.Name.TrimEnd('\\'),
                    VolumeLabel = drive.VolumeLabel,
                    TotalBytes = drive.TotalSize,
                    FreeBytes = drive.AvailableFreeSpace,
                    FreePercent = free,
                    DiskModel = diskModel,
                    DiskStatus = string.IsNullOrWhiteSpace(diskStatus) ? "Unbekannt" : diskStatus
                });
            }
            catch
            {
            }
        }

        return result;
    }

    /// <summary>
    /// Queries the SecurityCenter2 namespace and returns distinct display names, compared
    /// case-insensitively, joined with ", ". No products or any failure gives "".
    /// </summary>
    private static string GetAntivirusProducts()
    {
        try
        {
            var entries = new List<string>();
            var scope = new ManagementScope(@"\\.\root\SecurityCenter2");
            scope.Connect();
            using var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT displayName FROM AntivirusProduct"));
            foreach (ManagementBaseObject item in searcher.Get())
            {
                var value = item["displayName"]?.ToString()?.Trim() ?? "";
                if (!string.IsNullOrWhiteSpace(value) && !entries.Contains(value, StringComparer.OrdinalIgnoreCase))
                    entries.Add(value);
            }

            return string.Join(", ", entries);
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    /// Reads the EnableFirewall value of the domain, standard (private) and public policy profiles
    /// from the registry.
    /// </summary>
    private static (bool enabled, string summary) GetFirewallState()
    {
        var domain = ReadFirewallEnabled("DomainProfile");
        var standard = ReadFirewallEnabled("StandardProfile");
        var publicProfile = ReadFirewallEnabled("PublicProfile");
        var any = domain || standard || publicProfile;
        return (any, $"Domäne {(domain ? "an" : "aus")}, Privat {(standard ? "an" : "aus")}, Öffentlich {(publicProfile ? "an" : "aus")}");
    }

    /// <summary>
    /// A missing key or value, or a value that won't convert, counts as off.
    /// </summary>
    private static bool ReadFirewallEnabled(string profile)
    {
        try
        {
            using var key = Registry.LocalMachine.OpenSubKey($@"SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy\{profile}");
            var value = key?.GetValue("EnableFirewall");
            return value != null && Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture) != 0;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Interfaces are checked in the order the OS returns them. Loopback normally has no gateway
    /// and so is passed over.
    /// </summary>
    private static (string ip, string gateway) GetPrimaryNetwork()
    {
        foreach (var nic in NetworkInterface.GetAllNetworkInterfaces().Where(x => x.OperationalStatus == OperationalStatus.Up))
        {
            try
            {
                var properties = nic.GetIPProperties();
                var gateway = properties.GatewayAddresses.FirstOrDefault(x => x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.Address.ToString() ?? "";
                var ip = properties.UnicastAddresses.FirstOrDefault(x => x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.Address.ToString() ?? "";
                if (!string.IsNullOrWhiteSpace(gateway) && !string.IsNullOrWhiteSpace(ip))
                    return (ip, gateway);
            }
            catch
            {
            }
        }

        return ("", "");
    }

    /// <summary>
    /// Counts critical (Level 1) and error (Level 2) events from the last seven days in the System
    /// and Application logs. It also keeps one summary line for the newest such event across both
    /// logs.
    /// </summary>
    private static (int system, int application, string last) GetRecentErrors()
    {
        var system = 0;
        var application = 0;
        DateTime? latestTime = null;
        var latestText = "";
        foreach (var logName in new[] { "System", "Application" })
        {
            try
            {
                // 604,800,000 ms is 7 × 24 × 3600 × 1000, i.e. seven days measured back from now.
                var query = "*[System[(Level=1 or Level=2) and TimeCreated[timediff(@SystemTime) <= 604800000]]]";
                using var reader = new System.Diagnostics.Eventing.Reader.EventLogReader(new System.Diagnostics.Eventing.Reader.EventLogQuery(logName, System.Diagnostics.Eventing.Reader.PathType.LogName, query) { ReverseDirection = true });
                var count = 0;
                // ReverseDirection yields newest first, and reading stops after 500 events per
                // log.
                for (var entry = reader.ReadEvent(); entry != null && count < 500; entry = reader.ReadEvent())
                {
                    using (entry)
                    {
                        count++;
                        // TimeCreated is nullable, and a comparison with null is false. The first
                        // event seen sets the baseline; a later event replaces it only if strictly
                        // newer, which lets the Application log's newest event win over System's.
                        if (latestTime == null || entry.TimeCreated > latestTime)
                        {
                            latestTime = entry.TimeCreated;
                            latestText = $"{logName}: {entry.ProviderName} · Ereignis {entry.Id} · {entry.TimeCreated:dd.MM.yyyy HH:mm}";
                        }
                    }
                }

                // If a log throws, its count stays 0 and the other log is still read.
                if (logName == "System") system = count;
                else application = count;
            }
            catch
            {
            }
        }

        return (system, application, latestText);
    }

    /// <summary>
    /// Calls the Windows Update Agent through late-bound COM, searching for updates that are
    /// neither installed nor hidden. It returns -1 if the ProgID is missing or any step throws.
    /// </summary>
    private static int GetPendingWindowsUpdateCount()
    {
        try
        {
            var type = Type.GetTypeFromProgID("Microsoft.Update.Session");
            if (type == null) return -1;
            dynamic session = Activator.CreateInstance(type)!;
            dynamic searcher = session.CreateUpdateSearcher();
            dynamic result = searcher.Search("IsInstalled=0 and IsHidden=0");
            return Convert.ToInt32(result.Updates.Count, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch
        {
            return -1;
        }
    }

    private static (string text, DateTime? installedAt) GetLatestHotFix()
    {
        try
        {
            var entries = new List<(string id, DateTime? when)>();
            using var searcher = new ManagementObjectSearcher("SELECT HotFixID, InstalledOn FROM Win32_QuickFixEngineering");
            foreach (ManagementObject item in searcher.Get())
            {
                var id = item["HotFixID"]?.ToString()?.Trim() ?? "";
                var raw = item["InstalledOn"]?.ToString()?.Trim() ?? "";
                // Parsing uses the invariant culture. An unparsable date becomes null, while the
                // hotfix is still kept if it has an ID.
                DateTime? when = DateTime.TryParse(raw, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var parsed) ? parsed : null;
                if (!string.IsNullOrWhiteSpace(id)) entries.Add((id, when));
            }

            // Null dates sort as DateTime.MinValue. With no entries, the default tuple has a null
            // id, mapped to "" and a null date.
            var latest = entries.OrderByDescending(x => x.when ?? DateTime.MinValue).FirstOrDefault();
            return (latest.id ?? "", latest.when);
        }
        catch
        {
            return ("", null);
        }
    }

    /// <summary>
    /// Checks three registry indicators in order and returns true on the first hit. A read failure
    /// on one indicator only skips that indicator.
    /// </summary>
    private static bool IsRebootPending()
    {
        try
        {
            using var component = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Component Based Servicing\RebootPending");
            if (component != null) return true;
        }
        catch
        {
        }

        try
        {
            using var windowsUpdate = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update\RebootRequired");
            if (windowsUpdate != null) return true;
        }
        catch
        {
        }

        try
        {
            using var session = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager");
            // PendingFileRenameOperations is a multi-string value, read as string[]. Only a
            // non-empty array counts as pending.
            var pendingRename = session?.GetValue("PendingFileRenameOperations") as string[];
            if (pendingRename is { Length: > 0 }) return true;
        }
        catch
        {
        }

        return false;
    }

    /// <summary>
    /// Averages LoadPercentage over all processor instances and clamps the result to 0..100. No
    /// parsable value, or a failure, gives 0.
    /// </summary>
    private static double GetCpuLoadPercent()
    {
        try
        {
            var values = new List<double>();
            using var searcher = new ManagementObjectSearcher("SELECT LoadPercentage FROM Win32_Processor");
            foreach (ManagementObject item in searcher.Get())
                if (double.TryParse(item["LoadPercentage"]?.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var value))
                    values.Add(value);
            return values.Count == 0 ? 0 : Math.Clamp(values.Average(), 0, 100);
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// Both WMI values are in kilobytes. Example: a total of 16,000,000 and free 4,000,000 give 75
    /// %. The first instance with two parsable values and a positive total wins.
    /// </summary>
    private static double GetMemoryUsedPercent()
    {
        try
        {
            using var searcher = new ManagementObjectSearcher("SELECT TotalVisibleMemorySize, FreePhysicalMemory FROM Win32_OperatingSystem");
            foreach (ManagementObject item in searcher.Get())
            {
                if (!double.TryParse(item["TotalVisibleMemorySize"]?.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var total)) continue;
                if (!double.TryParse(item["FreePhysicalMemory"]?.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var free)) continue;
                if (total > 0) return Math.Clamp(((total - free) * 100d / total), 0, 100);
            }
        }
        catch
        {
        }

        return 0;
    }

    /// <summary>
    /// Converts TotalPhysicalMemory bytes to GiB rounded to one decimal, so 17,179,869,184 becomes
    /// 16.0. Unparsable or non-positive values give 0.
    /// </summary>
    private static decimal GetRamGb()
    {
        if (!long.TryParse(GetWmiValue("Win32_ComputerSystem", "TotalPhysicalMemory"), out var bytes) || bytes <= 0) return 0;
        return Math.Round(bytes / 1024m / 1024m / 1024m, 1);
    }

    /// <summary>
    /// Returns the first instance's property, trimmed. No instance, a null value, or any exception
    /// yields "". Class and property names are inserted directly into the WQL text.
    /// </summary>
    private static string GetWmiValue(string className, string propertyName)
    {
        try
        {
            using var searcher = new ManagementObjectSearcher($"SELECT {propertyName} FROM {className}");
            foreach (ManagementObject item in searcher.Get())
                return item[propertyName]?.ToString()?.Trim() ?? "";
        }
        catch
        {
        }

        return "";
    }

    /// <summary>
    /// Null-safe trim that also blanks two common firmware placeholder strings, compared
    /// case-insensitively.
    /// </summary>
    private static string Clean(string value)
    {
        var cleaned = (value ?? "").Trim();
        return cleaned.Equals("To Be Filled By O.E.M.", StringComparison.OrdinalIgnoreCase)
               || cleaned.Equals("Default string", StringComparison.OrdinalIgnoreCase)
            ? "" : cleaned;
    }

    /// <summary>
    /// Progress payload: Percent is already clamped to 0..100 by Collect's Report helper, and
    /// Message is the step text.
    /// </summary>
    public sealed record ProgressInfo(int Percent, string Message);
}
