/*
 * Console front end for the help tool. The argument pattern picks one action, and each action
 * prints its outcome and returns an exit code; exactly three arguments (first name, last name, PDF
 * path) run the full diagnosis below the switch. That path installs the local copy, loads company
 * data, collects the snapshot with console progress, prints checks and recommendations, writes the
 * PDF and then uploads the same data. CollectWithRecommendationsAsync is shared by the diagnosis
 * and the service request, so both carry recommendations built the same way.
 */
using EvroTo.Connect.PrivateSupport.Services;
using EvroTo.Connect.Shared.Contracts;

// Konsolenstart der Soforthilfe: jede Aufrufform steht für eine Schaltfläche des Fensters.
var api = new PrivateSupportApiService();
// List patterns match on exact length, so "info" with extra words is not the info command. A
// three-word call whose first word is a command name still falls through to the diagnosis case.
switch (args)
{
    case ["fernwartung"]:
    {
        var (started, message) = await new PcVisitSupportService().StartAsync();
        Console.WriteLine(message);
        // Only the remote-support start reports failure through the exit code.
        return started ? 0 : 1;
    }
    case ["ticket", var firstName, var lastName, var text]:
    {
        var ticket = await api.SendTicketAsync(new PrivateSupportTicketSubmitRequest
        {
            FirstName = firstName,
            LastName = lastName,
            ComputerName = Environment.MachineName,
            Message = text
        });
        Console.WriteLine((ticket.Success ? "Übermittelt: " : "Nicht übermittelt: ") + ticket.Message);
        Console.WriteLine("Ticketnummer: " + ticket.TicketNumber);
        // The exit code stays 0 even when the server refused; only the printed prefix tells the
        // outcome, and the same holds for the service request and the diagnosis upload.
        return 0;
    }
    case ["serviceanfrage", var firstName, var lastName, var text]:
    {
        // Passing null collects without any progress output.
        var diagnostic = await CollectWithRecommendationsAsync(null);
        var request = await api.SendServiceRequestAsync(new PrivateServiceRequestSubmitRequest
        {
            FirstName = firstName,
            LastName = lastName,
            ComputerName = diagnostic.ComputerName,
            Message = text,
            Diagnostic = diagnostic,
            Positions = diagnostic.Recommendations.Where(x => !string.IsNullOrWhiteSpace(x.ServiceCode))
                .Select(x => new PrivateServiceRequestPosition { ServiceCode = x.ServiceCode, Title = x.Title, OfferText = x.OfferText }).ToList()
        });
        Console.WriteLine((request.Success ? "Übermittelt: " : "Nicht übermittelt: ") + request.Message);
        Console.WriteLine("Anfragenummer: " + request.RequestNumber);
        return 0;
    }
    case ["info"]:
    {
        var content = await api.GetPublicContentAsync();
        Console.WriteLine(content.Success
            ? $"Firma: {content.Company.CompanyName} · Stand {content.Revision} · {content.PriceList.Services.Count} Leistungen, {content.PriceList.EmergencyServices.Count} Notfallleistungen"
            : content.Message);
        var version = await api.GetVersionInfoAsync();
        Console.WriteLine(version.Success ? $"Version: {version.ReleaseVersion} ({version.Version})" : version.Message);
        Console.WriteLine("Download: " + api.ResolvePublicUrl(version.DownloadUrl));
        Console.WriteLine("PC-Kennung: " + new PrivatePcDiagnosticService().CreateMachineFingerprint());
        return 0;
    }
    // break leaves the switch, so execution continues below with args[0] to args[2] guaranteed to
    // exist.
    case [_, _, _]:
        break;
    default:
        Console.WriteLine("Aufruf: <Vorname> <Nachname> <PDF-Pfad> | fernwartung | ticket <Vorname> <Nachname> <Nachricht> | serviceanfrage <Vorname> <Nachname> <Nachricht> | info");
        return 1;
}

LocalSupportInstallService.EnsureLocalCopyAndDesktopShortcut();

var company = await api.GetCompanyInfoAsync();
// On failure the response's CompanyName is still printed, and the same response goes into the PDF
// later on.
Console.WriteLine(company.Success ? "Firma: " + company.CompanyName : "Firmendaten nicht erreichbar: " + company.CompanyName);
var snapshot = await CollectWithRecommendationsAsync(new ConsoleProgress());

Console.WriteLine();
Console.WriteLine($"Gesundheitsscore: {snapshot.HealthScore}/100 · {snapshot.HealthRating}");
foreach (var check in snapshot.Checks)
    Console.WriteLine($"[{check.Level}] {check.Title}: {check.Summary}");
Console.WriteLine();
foreach (var recommendation in snapshot.Recommendations)
    Console.WriteLine($"[{recommendation.Level}] {recommendation.Title}: {recommendation.Message} {recommendation.OfferText}");

// One request object feeds both the PDF and the upload, so the report and the server see the same
// names and snapshot.
var identity = new PrivateDiagnosticSubmitRequest
{
    FirstName = args[0],
    LastName = args[1],
    ComputerName = snapshot.ComputerName,
    Diagnostic = snapshot
};
// The PDF is written before the upload, so a failed upload still leaves the report, while an
// exception here stops before anything is sent.
PrivateDiagnosticPdfService.Create(args[2], identity, company, snapshot);
Console.WriteLine();
Console.WriteLine("PDF-Bericht: " + Path.GetFullPath(args[2]));

var sent = await api.SendDiagnosticAsync(identity);
Console.WriteLine((sent.Success ? "Übermittelt: " : "Nicht übermittelt: ") + sent.Message);
return 0;

// Preisliste, Diagnose und Empfehlungen: gemeinsam für Diagnose und Serviceanfrage.
async Task<PrivatePcDiagnosticSnapshot> CollectWithRecommendationsAsync(IProgress<PrivatePcDiagnosticService.ProgressInfo>? progress)
{
    var priceList = await api.GetPriceListAsync();
    Console.WriteLine(priceList.Success ? $"Preisliste: {priceList.Services.Count} Leistungen" : priceList.Message);
    var collected = await new PrivatePcDiagnosticService().CollectAsync(progress);
    // A failed price list is only printed; its Services go to Build whatever Success says.
    collected.Recommendations = new PrivateRecommendationService().Build(collected, priceList.Services);
    return collected;
}

sealed class ConsoleProgress : IProgress<PrivatePcDiagnosticService.ProgressInfo>
{
    /// <summary>
    /// The ,3 alignment pads the percent on the left to three characters, as in "  5 % …" and "100
    /// % …".
    /// </summary>
    public void Report(PrivatePcDiagnosticService.ProgressInfo value) => Console.WriteLine($"{value.Percent,3} % {value.Message}");
}
