/*
 * Integration tests for the private support client against a local HTTP server process.
 * SupportServerFixture starts that server once for the test class, waits until its version
 * endpoint answers, and exposes its URL, a URL where nothing listens, and a directory that a test
 * puts first on PATH. Each test points the relay and internal API at either URL through
 * environment variables, then checks the results, the fallbacks and the error messages.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using EvroTo.Connect.PrivateSupport.Services;
using EvroTo.Connect.Shared.Contracts;

namespace EvroToConnect.Tests;

/// <summary>Starts the support server stand-in (stubs/SupportServer) on a free loopback port.</summary>
public sealed class SupportServerFixture : IDisposable
{
    private readonly Process _server;

    public SupportServerFixture()
    {
        // The test's output is tests/EvroToConnect.Tests/bin/<configuration>/<framework>/.
        var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
        // Five parents above bin/<configuration>/<framework> is the repository root. The server's
        // output uses the same configuration and framework folder names as the tests.
        var root = output.Parent!.Parent!.Parent!.Parent!.Parent!.FullName;
        var serverOutput = Path.Combine(root, "stubs", "SupportServer", "bin", output.Parent.Name, output.Name);
        Url = "http://127.0.0.1:" + FreePort();
        ShellStandIns = Path.Combine(root, "stubs", "bin");
        // Standard output is redirected, so the server's log stays out of the test console.
        _server = Process.Start(new ProcessStartInfo("dotnet", ["exec", Path.Combine(serverOutput, "SupportServer.dll"), "--urls", Url])
        {
            RedirectStandardOutput = true
        })!;
        using var client = new HttpClient();
        // Polls up to 100 times at 100 ms, about ten seconds, until the version endpoint answers.
        // If it never does, the constructor throws and the class's tests fail.
        for (var attempt = 0; attempt < 100; attempt++)
        {
            try { client.GetStringAsync(Url + "/api/private-support/version").Wait(); return; }
            catch { Thread.Sleep(100); }
        }
        throw new InvalidOperationException("Support server stand-in did not start.");
    }

    public string Url { get; }
    public string ShellStandIns { get; }
    /// <summary>
    /// A second probed port on which nothing is started, so calls to it are refused as from a
    /// server that is down.
    /// </summary>
    public string ClosedUrl { get; } = "http://127.0.0.1:" + FreePort();

    /// <summary>
    /// Binding port 0 lets the OS choose a free port, which is read and released at once.
    /// </summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        // Kill(true) ends the whole process tree, including the server started under the dotnet
        // host.
        _server.Kill(true);
        _server.Dispose();
    }
}

public class SupportServerTests(SupportServerFixture server) : IClassFixture<SupportServerFixture>
{
    /// <summary>
    /// Environment variables are process-wide, so the service is built right after both are set and
    /// sees the URLs just passed.
    /// </summary>
    private static PrivateSupportApiService Api(string relay, string api)
    {
        Environment.SetEnvironmentVariable("SOFORTHILFE_RELAY_URL", relay);
        Environment.SetEnvironmentVariable("SOFORTHILFE_API_URL", api);
        return new PrivateSupportApiService();
    }

    [Fact]
    public async Task CompanyInfoAndPriceListFallBackFromRelayToInternalServer()
    {
        // Company info comes from the relay when it answers, even though the internal API is
        // unreachable.
        var fromRelay = await Api(server.Url, server.ClosedUrl).GetCompanyInfoAsync();
        Assert.Equal((true, "AldeRen-IT Services", "01234 567890"), (fromRelay.Success, fromRelay.CompanyName, fromRelay.Phone));

        // With the relay down, company info and prices come from the internal server. Its services
        // must equal the client's fallback prices, and its emergency list must hold the catalog
        // entries flagged for it, in sort order.
        var internalOnly = Api(server.ClosedUrl, server.Url);
        Assert.True((await internalOnly.GetCompanyInfoAsync()).Success);
        var prices = await internalOnly.GetPriceListAsync();
        Assert.True(prices.Success);
        var expected = new PrivateRecommendationService().BuildFallbackPrices();
        Assert.Equal(expected.Select(x => (x.Code, x.PriceText)), prices.Services.Select(x => (x.Code, x.PriceText)));
        Assert.Equal(
            PrivateCustomerCatalogDefaults.All.Where(x => x.ShowInEmergencyPriceList).OrderBy(x => x.SortOrder).Select(x => x.Code),
            prices.EmergencyServices.Select(x => x.Code));

        // With both down, company info fails but still carries the default company name, and the
        // price list message starts with the load-failure text.
        var down = Api(server.ClosedUrl, server.ClosedUrl);
        var company = await down.GetCompanyInfoAsync();
        Assert.Equal((false, "AldeRen-IT Services"), (company.Success, company.CompanyName));
        Assert.StartsWith("Preisliste konnte nicht geladen werden: ", (await down.GetPriceListAsync()).Message);
    }

    [Fact]
    public async Task PublicContentComesOnlyFromTheRelay()
    {
        // Public content is read only from the relay. The internal server is not used, so a relay
        // outage fails.
        var content = await Api(server.Url, server.ClosedUrl).GetPublicContentAsync();
        Assert.True(content.Success);
        Assert.Equal("AldeRen-IT Services", content.Company.CompanyName);
        Assert.NotEmpty(content.PriceList.Services);
        Assert.NotEmpty(content.Revision);

        var relayDown = await Api(server.ClosedUrl, server.Url).GetPublicContentAsync();
        Assert.False(relayDown.Success);
        Assert.StartsWith("Öffentliche Inhalte konnten nicht geladen werden: ", relayDown.Message);
    }

    [Fact]
    public async Task VersionAndPublicUrlsUseTheInternalServer()
    {
        // Version info comes from the internal server. ResolvePublicUrl joins a relative path to
        // that URL, with or without a leading slash or spaces, and returns an absolute URL
        // unchanged.
        var api = Api(server.ClosedUrl, server.Url);
        var version = await api.GetVersionInfoAsync();
        Assert.Equal((true, "1.0.0.0", "1.0.0"), (version.Success, version.Version, version.ReleaseVersion));

        Assert.Equal(server.Url + "/api/private-support/download", api.ResolvePublicUrl("api/private-support/download"));
        Assert.Equal(server.Url + "/api/x", api.ResolvePublicUrl(" /api/x "));
        Assert.Equal("https://example.org/setup.exe", api.ResolvePublicUrl("https://example.org/setup.exe"));

        // When the server is down, the download URL stays the relative default path.
        var down = await Api(server.ClosedUrl, server.ClosedUrl).GetVersionInfoAsync();
        Assert.Equal((false, "/api/private-support/download"), (down.Success, down.DownloadUrl));
    }

    [Fact]
    public async Task SubmissionsAreNumberedOrRefusedWithTheServersMessage()
    {
        // The three submissions get distinct numbers starting with 'PS-'. The diagnostic and the
        // ticket send the same names and computer, so they share one private PC id.
        var api = Api(server.ClosedUrl, server.Url);
        var diagnostic = await api.SendDiagnosticAsync(new PrivateDiagnosticSubmitRequest { FirstName = "Max", LastName = "Muster", ComputerName = "PC-1" });
        var ticket = await api.SendTicketAsync(new PrivateSupportTicketSubmitRequest { FirstName = "Max", LastName = "Muster", ComputerName = "PC-1", Message = "Drucker druckt nicht" });
        var service = await api.SendServiceRequestAsync(new PrivateServiceRequestSubmitRequest { FirstName = "Max", LastName = "Muster", ComputerName = "PC-1", Message = "Backup einrichten" });
        Assert.True(diagnostic.Success && ticket.Success && service.Success);
        Assert.Equal(3, new[] { diagnostic.TicketNumber, ticket.TicketNumber, service.RequestNumber }.Distinct().Count(x => x.StartsWith("PS-")));
        Assert.Equal(diagnostic.PrivatePcId, ticket.PrivatePcId);

        // The server refuses incomplete submissions, and its own message reaches the caller: a
        // missing last name, message or first name each has its own text.
        var noName = await api.SendDiagnosticAsync(new PrivateDiagnosticSubmitRequest { FirstName = "Max" });
        Assert.Equal((false, "Bitte geben Sie Ihren Nachnamen an."), (noName.Success, noName.Message));
        var noMessage = await api.SendTicketAsync(new PrivateSupportTicketSubmitRequest { FirstName = "Max", LastName = "Muster" });
        Assert.Equal((false, "Bitte beschreiben Sie Ihr Anliegen (Nachricht fehlt)."), (noMessage.Success, noMessage.Message));
        var noRequest = await api.SendServiceRequestAsync(new PrivateServiceRequestSubmitRequest { LastName = "Muster", Message = "x" });
        Assert.Equal((false, "Bitte geben Sie Ihren Vornamen an."), (noRequest.Success, noRequest.Message));
    }

    [Fact]
    public async Task ConsoleStartSendsAServiceRequestWithDiagnosisAndRecommendations()
    {
        // Runs the built client's console entry with the service-request command, with both URLs
        // in the child's environment. The printed number must read PS-, four digits, a dash, five
        // digits.
        var start = new ProcessStartInfo("dotnet", ["exec", Path.Combine(AppContext.BaseDirectory, "EvroToConnectPrivateSupport.dll"), "serviceanfrage", "Max", "Muster", "Bitte Backup einrichten"])
        {
            RedirectStandardOutput = true,
            Environment = { ["SOFORTHILFE_API_URL"] = server.Url, ["SOFORTHILFE_RELAY_URL"] = server.Url }
        };
        using var program = Process.Start(start)!;
        var output = await program.StandardOutput.ReadToEndAsync();
        await program.WaitForExitAsync();
        Assert.Matches(@"Anfragenummer: PS-\d{4}-\d{5}", output);
    }

    [Fact]
    public async Task AnswerThatIsNotJsonGivesTheHttpStatus()
    {
        // A raw listener answers every request with 502 and an HTML body, to check how a reply
        // that is not JSON is handled.
        var url = $"http://127.0.0.1:{SupportServerFixture.FreePort()}/";
        using var listener = new HttpListener { Prefixes = { url } };
        listener.Start();
        // The loop runs until the listener is disposed at the end of the test. The task is
        // discarded, so the exception it then ends with goes unobserved.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                context.Response.StatusCode = 502;
                await context.Response.OutputStream.WriteAsync("<html>Bad Gateway</html>"u8.ToArray());
                context.Response.Close();
            }
        });

        // The API URL is the listener's prefix without its trailing slash, and the client adds its
        // own paths.
        var api = Api(server.ClosedUrl, url.TrimEnd('/'));
        Assert.Equal("Die Übertragung ist fehlgeschlagen (HTTP 502).", (await api.SendDiagnosticAsync(new PrivateDiagnosticSubmitRequest())).Message);
        var service = await api.SendServiceRequestAsync(new PrivateServiceRequestSubmitRequest());
        Assert.Equal((false, "Die Übertragung ist fehlgeschlagen (HTTP 502)."), (service.Success, service.Message));
    }

    [Fact]
    public async Task PcVisitStartsTheDownloadedModuleOrTheFallbackPage()
    {
        // A fresh temp file receives the command line the PATH replacement logs. The fixture's
        // directory goes first on PATH, with ':' as the separator, so it wins.
        var log = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
        Environment.SetEnvironmentVariable("SOFORTHILFE_SHELL_LOG", log);
        Environment.SetEnvironmentVariable("PATH", server.ShellStandIns + ":" + Environment.GetEnvironmentVariable("PATH"));
        // Deleting the module first makes the size check prove that it was downloaded in this run.
        var module = Path.Combine(Path.GetTempPath(), "EvroTo-Soforthilfe", "pcvisit_Kunden-Modul.exe");
        if (File.Exists(module)) File.Delete(module);

        // Waits up to about five seconds for the log, reads its single line and deletes the file,
        // so the next call starts fresh.
        async Task<string> ShellLine()
        {
            for (var i = 0; i < 50 && !File.Exists(log); i++) await Task.Delay(100);
            var line = File.ReadAllLines(log).Single();
            File.Delete(log);
            return line;
        }

        // This URL serves the module: it is saved to the temp folder at full size, and its path is
        // what gets opened.
        Environment.SetEnvironmentVariable("SOFORTHILFE_PCVISIT_URL", server.Url + "/pcvisit/module");
        var (ok, _) = await new PcVisitSupportService().StartAsync();
        Assert.True(ok);
        Assert.Equal(150_000, new FileInfo(module).Length);
        Assert.Equal(module, await ShellLine());

        // This URL serves something other than the module, so the start fails with the
        // incomplete-load message and an https page is opened instead.
        Environment.SetEnvironmentVariable("SOFORTHILFE_PCVISIT_URL", server.Url + "/api/private-support/version");
        var (started, message) = await new PcVisitSupportService().StartAsync();
        Assert.False(started);
        Assert.EndsWith("Das pcvisit-Kundenmodul wurde nicht vollständig geladen.", message);
        Assert.StartsWith("https://", await ShellLine());
    }
}
