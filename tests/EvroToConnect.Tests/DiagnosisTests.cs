/*
 * Tests for the help tool's services: a live diagnosis of the machine running the tests, health
 * scoring, the advanced checks, the recommendation builder with its price fallback, the PDF report
 * with and without a logo, and the local install copy. The live test can only assert shape and
 * ordering, because its values depend on the host; the others build snapshots by hand and pin
 * exact levels and texts. Two tests change shared state, a logo file and an environment variable,
 * and restore it in finally blocks.
 */
using EvroTo.Connect.PrivateSupport.Services;
using EvroTo.Connect.Shared.Contracts;
using PdfSharpCore.Pdf.IO;

namespace EvroToConnect.Tests;

public class DiagnosisTests
{
    /// <summary>
    /// Records every progress report so the test can check their order afterwards.
    /// </summary>
    private sealed class ProgressLog : IProgress<PrivatePcDiagnosticService.ProgressInfo>
    {
        public List<PrivatePcDiagnosticService.ProgressInfo> Steps { get; } = [];
        public void Report(PrivatePcDiagnosticService.ProgressInfo value) => Steps.Add(value);
    }

    [Fact]
    public async Task CollectAsyncDiagnosesThisMachine()
    {
        var progress = new ProgressLog();
        var snapshot = await new PrivatePcDiagnosticService().CollectAsync(progress);

        // The last report must be 100, and the sequence of percents must never go down.
        Assert.Equal(100, progress.Steps[^1].Percent);
        Assert.Equal(progress.Steps.Select(x => x.Percent).Order(), progress.Steps.Select(x => x.Percent));
        Assert.Equal(Environment.MachineName, snapshot.ComputerName);
        Assert.Contains(snapshot.Checks, x => x.Key == "antivirus");
        Assert.Contains(snapshot.Checks, x => x.Key == "network-quality");
        Assert.NotEqual("Noch nicht bewertet", snapshot.HealthRating);
        // A real host is expected to score below 100 and to have received a rating.
        Assert.InRange(snapshot.HealthScore, 0, 99);
    }

    [Fact]
    public void HealthScoreWeighsLevelsClampsAndRates()
    {
        // Builds a snapshot with the given counts of Critical, Warning and Info checks plus three
        // Ok checks, then scores it.
        static PrivatePcDiagnosticSnapshot Scored(int critical, int warnings, int info)
        {
            var d = new PrivatePcDiagnosticSnapshot();
            foreach (var (level, count) in new[] { ("Critical", critical), ("Warning", warnings), ("Info", info), ("Ok", 3) })
                d.Checks.AddRange(Enumerable.Range(0, count).Select(_ => new PrivateDiagnosticCheckItem { Level = level }));
            PrivateHealthScoringService.Apply(d);
            return d;
        }

        // Each pair pins the score and the rating band together: 90 is "Sehr gut", 76 is "Gut" and
        // 56 is "Wartung empfohlen", while six critical checks clamp the score to 0 with
        // "Handlungsbedarf".
        Assert.Equal((56, "Wartung empfohlen"), (Scored(1, 2, 12).HealthScore, Scored(1, 2, 12).HealthRating));
        Assert.Equal((90, "Sehr gut"), (Scored(0, 0, 10).HealthScore, Scored(0, 0, 10).HealthRating));
        Assert.Equal((76, "Gut"), (Scored(0, 3, 0).HealthScore, Scored(0, 3, 0).HealthRating));
        Assert.Equal((0, "Handlungsbedarf"), (Scored(6, 0, 0).HealthScore, Scored(6, 0, 0).HealthRating));
    }

    [Fact]
    public void AdvancedChecksFollowTheirRules()
    {
        // Each field is chosen to trigger one rule: 55% battery wear, twelve startup programs, a
        // WLAN at 50% signal with a fast gateway, and a drive reporting SMART failure. The three
        // printers have low toner, an address but no SNMP data, and neither.
        var d = new PrivatePcDiagnosticSnapshot
        {
            Battery = new PrivateBatteryDiagnosticItem { Present = true, ChargePercent = 80, WearPercent = 55, CycleCount = 300 },
            StartupPrograms = Enumerable.Range(1, 12).Select(i => new PrivateStartupDiagnosticItem { Name = "App" + i }).ToList(),
            StartupProgramCount = 12,
            PrimaryConnectionType = "WLAN",
            WifiSsid = "Heimnetz",
            WifiSignalPercent = 50,
            GatewayLatencyMs = 4,
            GatewayPacketLossPercent = 0,
            Drives =
            [
                new PrivateDriveDiagnosticItem { Name = "C:", MediaType = "SSD", SmartPredictFailure = true },
                new PrivateDriveDiagnosticItem { Name = "D:" }
            ],
            Printers =
            [
                new PrivatePrinterDiagnosticItem { Name = "Laser", SnmpAvailable = true, SuppliesSummary = "Black Toner 5%", TonerOrInkLow = true },
                new PrivatePrinterDiagnosticItem { Name = "Tinte", IpAddress = "10.0.0.9" },
                new PrivatePrinterDiagnosticItem { Name = "USB" }
            ]
        };
        var checks = new List<PrivateDiagnosticCheckItem>();
        PrivateAdvancedDiagnosticService.AppendChecks(checks, d);
        // Assert.Single also proves that each key is produced exactly once.
        PrivateDiagnosticCheckItem Check(string key) => Assert.Single(checks, x => x.Key == key);

        Assert.Equal(("Warning", "Ladestand 80% · Verschleiß ca. 55% · 300 Ladezyklen."), (Check("battery").Level, Check("battery").Summary));
        Assert.Equal("Info", Check("startup").Level);
        // Only the first six startup programs are named, and the remaining six are counted.
        Assert.EndsWith("App6 und 6 weitere.", Check("startup").Summary);
        Assert.Equal("Info", Check("network-quality").Level);
        // Drive checks are keyed per drive and appear only for drives with a finding; D: carries
        // no data and gets no check.
        Assert.Equal("Warning", Check("drive-health-C:").Level);
        Assert.DoesNotContain(checks, x => x.Key == "drive-health-D:");
        Assert.Equal(("Warning", "Laser · Black Toner 5%"), (Check("printer-supplies-Laser").Level, Check("printer-supplies-Laser").Summary));
        // A printer with an address but no SNMP data gets an Info check, and one with neither gets
        // no supply check at all.
        Assert.Equal(("Info", "Tinte · IP 10.0.0.9 · SNMP nicht erreichbar"), (Check("printer-supplies-Tinte").Level, Check("printer-supplies-Tinte").Summary));
        Assert.DoesNotContain(checks, x => x.Key == "printer-supplies-USB");

        // Unknown wear (-1) must not warn, while twenty startup programs and 25% packet loss must.
        // The list is cleared because AppendChecks appends to it.
        d.Battery.WearPercent = -1;
        d.StartupProgramCount = 20;
        d.GatewayPacketLossPercent = 25;
        checks.Clear();
        PrivateAdvancedDiagnosticService.AppendChecks(checks, d);
        Assert.Equal(("Ok", "Warning", "Warning"), (Check("battery").Level, Check("startup").Level, Check("network-quality").Level));
    }

    [Fact]
    public void RecommendationsUseFallbackPricesOneItemPerKeyOrderedByLevel()
    {
        var d = new PrivatePcDiagnosticSnapshot
        {
            OperatingSystem = "Microsoft Windows 10 Pro",
            EstimatedDeviceAgeYears = 8.5,
            FirewallEnabled = true
        };
        var service = new PrivateRecommendationService();

        // With an empty price list the builder falls back to its own prices.
        var result = service.Build(d, []);
        Assert.Equal(result.Count, result.Select(x => x.Key).Distinct().Count());
        // The level order is pinned: the two Handlungsbedarf items, legacy Windows and missing
        // antivirus, precede Empfehlung, which precedes Info.
        Assert.Equal(["Handlungsbedarf", "Handlungsbedarf", "Empfehlung", "Info"], result.Select(x => x.Level));
        Assert.Equal(["legacy-windows", "no-antivirus"], result.Take(2).Select(x => x.Key).Order());
        var windows = service.BuildFallbackPrices().Single(x => x.Code == "PRIVATE_WINDOWS_INSTALLATION");
        // The offer text starts with the fallback name and price of the Windows installation
        // entry.
        Assert.StartsWith($"{windows.Name}: {windows.PriceText},", result.Single(x => x.Key == "legacy-windows").OfferText);

        // A supplied price item is matched by code ignoring case and replaces the fallback. The
        // backup offer has no matching price and keeps a text without one.
        var own = service.Build(d, [new PrivateSupportPriceItem { Code = "private_windows_installation", Name = "Neuinstallation", PriceText = "99,00 €" }]);
        Assert.StartsWith("Neuinstallation: 99,00 €,", own.Single(x => x.Key == "legacy-windows").OfferText);
        Assert.Equal("AldeRen-IT kann eine passende Datensicherung einrichten.", own.Single(x => x.Key == "backup-missing").OfferText);
    }

    [Fact]
    public void PdfReportOpensWithAndWithoutLogo()
    {
        var d = new PrivatePcDiagnosticSnapshot { ComputerName = "PC-1", OperatingSystem = "Windows 11", BiosReleaseDate = new DateTime(2018, 3, 1) };
        d.Checks.Add(new PrivateDiagnosticCheckItem { Title = "Virenschutz", Level = "Critical", Summary = "Kein Virenschutz" });
        d.Recommendations.Add(new PrivateSupportRecommendationItem { Level = "Empfehlung", Title = "Backup", Message = "Sichern", OfferText = "49,95 €" });
        var identity = new PrivateCustomerIdentity { FirstName = "Max", LastName = "Mustermann", ComputerName = "PC-1" };
        var company = new PrivateSupportCompanyInfoResponse { CompanyName = "Testfirma", Phone = "0123" };
        // The logo is looked up beside the test binaries. Moving it away tests the no-logo path,
        // and the finally block moves it back even when an assert fails.
        var logo = Path.Combine(AppContext.BaseDirectory, "Assets", "Logo_AldeRen.jpg");
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");

        int Images()
        {
            PrivateDiagnosticPdfService.Create(path, identity, company, d);
            // Import mode is enough to read Info.Author, which must carry the company name.
            using var pdf = PdfReader.Open(path, PdfDocumentOpenMode.Import);
            Assert.Equal("Testfirma", pdf.Info.Author);
            Assert.True(pdf.PageCount >= 1);
            // Latin1 maps each byte to one character, so the raw bytes can be searched for image
            // objects without decoding errors.
            var text = System.Text.Encoding.Latin1.GetString(File.ReadAllBytes(path));
            return text.Split("/Subtype /Image").Length - 1;
        }

        try
        {
            Assert.Equal(1, Images());
            File.Move(logo, logo + ".away");
            Assert.Equal(0, Images());
        }
        finally
        {
            if (File.Exists(logo + ".away")) File.Move(logo + ".away", logo);
            File.Delete(path);
        }
    }

    [Fact]
    public void LocalInstallCopiesTheRunningProgram()
    {
        // The install is expected under XDG_DATA_HOME, which .NET uses for the local application
        // data folder on Unix; a temporary folder keeps it out of the real profile.
        var data = Directory.CreateTempSubdirectory().FullName;
        var before = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
        try
        {
            LocalSupportInstallService.EnsureLocalCopyAndDesktopShortcut();
            var installed = Path.Combine(data, "AldeRen-IT", "Soforthilfe", "AldeRen-IT-Soforthilfe.exe");
            // The installed file must be a byte-for-byte copy of the process running the tests.
            Assert.Equal(File.ReadAllBytes(Environment.ProcessPath!), File.ReadAllBytes(installed));
        }
        finally
        {
            // The variable is restored, back to unset if it was null before, and the folder is
            // removed with its contents.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
            Directory.Delete(data, true);
        }
    }
}
