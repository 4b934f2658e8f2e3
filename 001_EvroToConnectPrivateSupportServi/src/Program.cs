using EvroTo.Connect.PrivateSupport.Services;
using EvroTo.Connect.Shared.Contracts;

// Konsolenstart der Soforthilfe: Vorname, Nachname, PDF-Pfad.
if (args.Length < 3)
{
    Console.WriteLine("Aufruf: <Vorname> <Nachname> <PDF-Pfad>");
    return 1;
}

LocalSupportInstallService.EnsureLocalCopyAndDesktopShortcut();

var api = new PrivateSupportApiService();
var company = await api.GetCompanyInfoAsync();
var priceList = await api.GetPriceListAsync();
Console.WriteLine(company.Success ? "Firma: " + company.CompanyName : "Firmendaten nicht erreichbar: " + company.CompanyName);
Console.WriteLine(priceList.Success ? $"Preisliste: {priceList.Services.Count} Leistungen" : priceList.Message);

var snapshot = await new PrivatePcDiagnosticService().CollectAsync(new ConsoleProgress());
snapshot.Recommendations = new PrivateRecommendationService().Build(snapshot, priceList.Services);

Console.WriteLine();
Console.WriteLine($"Gesundheitsscore: {snapshot.HealthScore}/100 · {snapshot.HealthRating}");
foreach (var check in snapshot.Checks)
    Console.WriteLine($"[{check.Level}] {check.Title}: {check.Summary}");
Console.WriteLine();
foreach (var recommendation in snapshot.Recommendations)
    Console.WriteLine($"[{recommendation.Level}] {recommendation.Title}: {recommendation.Message} {recommendation.OfferText}");

var identity = new PrivateDiagnosticSubmitRequest
{
    FirstName = args[0],
    LastName = args[1],
    ComputerName = snapshot.ComputerName,
    Diagnostic = snapshot
};
PrivateDiagnosticPdfService.Create(args[2], identity, company, snapshot);
Console.WriteLine();
Console.WriteLine("PDF-Bericht: " + Path.GetFullPath(args[2]));

var sent = await api.SendDiagnosticAsync(identity);
Console.WriteLine((sent.Success ? "Übermittelt: " : "Nicht übermittelt: ") + sent.Message);
return 0;

sealed class ConsoleProgress : IProgress<PrivatePcDiagnosticService.ProgressInfo>
{
    public void Report(PrivatePcDiagnosticService.ProgressInfo value) => Console.WriteLine($"{value.Percent,3} % {value.Message}");
}
