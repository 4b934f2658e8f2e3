/*
 * Unit tests for the client monitoring evaluators: the health summary of a registered client, the
 * filter that hides virtual and tunnel network adapters, the comparison of installed printers with
 * a configured target, and the ranking of check states. The health test builds one client that
 * trips every kind of finding and pins both the text and the order of the critical and warning
 * lists.
 */
using EvroTo.Connect.Shared.Contracts;

namespace EvroToConnect.Tests;

public class ClientMonitoringTests
{
    /// <summary>
    /// This is a binary gigabyte, so 10 * Gb prints as "10.0 GB".
    /// </summary>
    private const long Gb = 1024L * 1024 * 1024;

    [Fact]
    public void ClientHealthCollectsFindingsAndSetsTheLevel()
    {
        // The drive E: with zero total size yields no finding, since no free share can be computed
        // for it.
        var client = new RegisteredClientItem
        {
            DiskHealthAlertLevel = "warning",
            DiskHealthAlertMessage = "SMART-Hinweis",
            Drives =
            [
                new ClientDriveItem { Name = "C:\\", TotalBytes = 200 * Gb, FreeBytes = 10 * Gb },
                new ClientDriveItem { Name = "D:\\", TotalBytes = 1000 * Gb, FreeBytes = 95 * Gb },
                new ClientDriveItem { Name = "E:\\", TotalBytes = 0 }
            ],
            HealthLastCheckedAt = DateTime.Now,
            HealthStatus = new ClientHealthSnapshot
            {
                MemoryUsedPercent = 90,
                UptimeSeconds = (long)TimeSpan.FromDays(31).TotalSeconds,
                LatestHotFixInstalledAt = DateTime.Today.AddDays(-91),
                DiskErrorEvents7Days = 0,
                DiskWarningEvents7Days = 3
            },
            RemoteSupportInstalled = true,
            CrystalDiskInfoDetected = true,
            SoftwareConfiguration = new WorkstationSoftwareConfigurationItem { InstallGData = true, InstallSevenZip = true },
            ManagedSoftware = [new ClientManagedSoftwareSnapshot { Key = "7ZIP", Installed = true }],
            BackupStatuses =
            [
                new ClientBackupStatusItem { Installed = true, ProductName = "Veeam", HealthState = " error " },
                new ClientBackupStatusItem { Installed = false, ProviderName = "Alt", HealthState = "Error" }
            ]
        };

        var result = ClientHealthEvaluator.Evaluate(client);
        // C: has 10 of 200 GB free, which is 5% and critical. A package the configuration requires
        // but ManagedSoftware lacks is critical, and so is an installed backup reporting " error "
        // once trimmed. The error of a backup that is not installed is ignored.
        Assert.Equal(["C:: nur 10.0 GB / 5% frei", "G DATA fehlt", "Veeam: Backup-Fehler"], result.CriticalIssues);
        // D: has 95 of 1000 GB free, which is 9.5%, printed rounded as 10% and only a warning. RAM
        // at 90%, the latest Windows update 91 days old, 31 days of uptime and three disk warnings
        // are warnings too, with the SMART message listed first.
        Assert.Equal(
        [
            "Festplatte: SMART-Hinweis",
            "D:: nur 95.0 GB / 10% frei",
            "RAM 90% belegt",
            "Letzter Hotfix vom " + DateTime.Today.AddDays(-91).ToString("dd.MM.yyyy"),
            "Uptime 31 Tage",
            "Windows-Systemprotokoll: 3 Datenträgerwarnungen in 7 Tagen"
        ], result.Warnings);
        // A single critical finding makes the level Critical.
        Assert.Equal(("Critical", true), (result.Level, result.IsCritical));

        var fresh = new RegisteredClientItem { RemoteSupportInstalled = true, CrystalDiskInfoDetected = true };
        // Without any sync timestamp the client is Unknown; setting HardwareLastSyncAt alone is
        // enough for an evaluation, which then finds nothing.
        Assert.Equal(("Unknown", "Noch keine Health-Daten"), (ClientHealthEvaluator.Evaluate(fresh).Level, ClientHealthEvaluator.Evaluate(fresh).Summary));
        fresh.HardwareLastSyncAt = DateTime.Now;
        Assert.Equal(("Healthy", "Keine Auffälligkeiten"), (ClientHealthEvaluator.Evaluate(fresh).Level, ClientHealthEvaluator.Evaluate(fresh).Summary));
        fresh.RemoteSupportInstalled = false;
        fresh.SoftwareConfiguration.InstallMicrosoft365Apps = true;
        // Missing remote support and a required install flagged by InstallMicrosoft365Apps but not
        // present are joined with " · " in the summary.
        Assert.Equal("pcvisit fehlt · Microsoft 365 Apps fehlt", ClientHealthEvaluator.Evaluate(fresh).Summary);
    }

    [Fact]
    public void NetworkAdapterNoiseIsRecognizedByTypeNameAndDescription()
    {
        // Noise is recognized by a tunnel type, by the starred name form and by a virtual Wi-Fi
        // Direct description; a null name and description count as a real adapter.
        Assert.True(ClientNetworkAdapterFilter.IsNoise("Ethernet", "Intel", "tunnel"));
        Assert.True(ClientNetworkAdapterFilter.IsNoise("LAN-Verbindung* 3", ""));
        Assert.True(ClientNetworkAdapterFilter.IsNoise(new ClientNetworkAdapterItem { Name = "WLAN", Description = "Microsoft Wi-Fi Direct Virtual Adapter #2" }));
        Assert.False(ClientNetworkAdapterFilter.IsNoise("Ethernet", "Intel(R) Ethernet Connection I219-V", "Ethernet"));
        Assert.False(ClientNetworkAdapterFilter.IsNoise(null, null));
    }

    [Fact]
    public void PrinterMonitoringComparesExpectedPrintersDriversAndDefault()
    {
        // The expected "Büro" is found as " büro " with driver "hp pcl", so names and driver names
        // match ignoring case and spaces, yet the version 1.0 versus 2.0 still counts as a
        // deviation.
        var configuration = new ClientPrinterMonitoringConfigurationItem
        {
            Enabled = true,
            ExpectedDefaultPrinterName = "Büro",
            ExpectedPrinters =
            [
                new ClientExpectedPrinterItem { Name = "Büro", DriverName = "HP PCL", DriverVersion = "1.0" },
                new ClientExpectedPrinterItem { Name = "Etiketten", DriverName = "Zebra" },
                new ClientExpectedPrinterItem { Name = "Lager", DriverName = "Brother" }
            ]
        };
        var current = new List<ClientPrinterSnapshot>
        {
            new() { Name = " büro ", DriverName = "hp pcl", DriverVersion = "2.0" },
            new() { Name = "Lager", DriverName = "Kyocera" },
            new() { Name = "PDF", IsVirtual = true },
            new() { Name = "Neu", DriverName = "" }
        };

        // Without a configuration the result is Unknown with a fixed text, whatever printers are
        // installed.
        Assert.Equal(("Unknown", "Druckerüberwachung nicht aktiviert."), ClientPrinterMonitoringEvaluator.Evaluate(null, current, "Büro"));
        var (status, message) = ClientPrinterMonitoringEvaluator.Evaluate(configuration, current, "Lager");
        Assert.Equal("Warning", status);
        // Five deviations arise. The default printer comes first and the expected printers follow
        // in list order; only four are spelled out before the rest is counted.
        Assert.Equal("Standarddrucker: Soll 'Büro', Ist 'Lager' · Treiber-Version geändert bei Büro: Soll '1.0', Ist '2.0' · Drucker fehlt: Etiketten · Treiber geändert bei Lager: Soll 'Brother', Ist 'Kyocera' · +1 weitere Abweichung(en)", message);

        configuration.ExpectedPrinters = [new ClientExpectedPrinterItem { Name = "Büro", DriverName = "HP PCL" }];
        // With no expected version, the installed 2.0 is not compared, and the default name
        // matches despite case and a leading space.
        Assert.Equal("Healthy", ClientPrinterMonitoringEvaluator.Evaluate(configuration, current.Take(1), " büro").Status);
    }

    [Fact]
    public void TiCheckSeverityRanksStates()
    {
        // Ranking trims but is case-sensitive: " Critical " ranks 4, while "healthy" is not
        // recognized and ranks 2 like Unknown and null. Healthy and Disabled both rank 0.
        Assert.Equal([4, 3, 2, 1, 0, 0, 2, 2], new[] { " Critical ", "Warning", "Unknown", "Info", "Healthy", "Disabled", "healthy", null }.Select(TiCheckStateValues.Severity));
    }
}
