// Stand-in for the company's support API and its public relay (one process serves both): only
// what the help tool's PrivateSupportApiService and PcVisitSupportService call. Submissions are
// kept in memory; the pcvisit module download is a generated placeholder, not the real module.
// Start: dotnet run --project stubs/SupportServer -- --urls http://127.0.0.1:5121
using System.Collections.Concurrent;
using System.Globalization;
using EvroTo.Connect.Shared.Contracts;

// appsettings.json is read beside the program, whatever the working directory.
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var app = builder.Build();

var company = app.Configuration.GetSection("Company").Get<PrivateSupportCompanyInfoResponse>() ?? new();
company.Success = true;
var submissions = new ConcurrentQueue<object>();
var privatePcIds = new ConcurrentDictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
var runningNumber = 0;

app.MapGet("/api/private-support/company-info", () => company);
app.MapGet("/api/private-support/price-list", BuildPriceList);
app.MapGet("/api/private-support/content", () => new PrivateCustomerPublicContentSnapshot
{
    Success = true,
    Revision = app.Configuration["Version:Version"] ?? "",
    GeneratedUtc = DateTimeOffset.UtcNow,
    Company = company,
    PriceList = BuildPriceList()
});
app.MapGet("/api/private-support/version", () =>
{
    var version = app.Configuration.GetSection("Version").Get<PrivateSupportVersionResponse>() ?? new();
    version.Success = true;
    return version;
});

app.MapPost("/api/private-support/diagnostics", (PrivateDiagnosticSubmitRequest request) =>
{
    if (MissingName(request) is { } missing) return Results.BadRequest(new PrivateSupportSubmitResponse { Message = missing });
    var number = Submit(request);
    return Results.Ok(new PrivateSupportSubmitResponse
    {
        Success = true,
        Message = $"Die PC-Diagnose wurde unter der Nummer {number} übermittelt.",
        PrivatePcId = PrivatePcId(request),
        TicketId = Guid.NewGuid(),
        TicketNumber = number
    });
});
app.MapPost("/api/private-support/tickets", (PrivateSupportTicketSubmitRequest request) =>
{
    var missing = MissingName(request) ?? MissingMessage(request.Message);
    if (missing is not null) return Results.BadRequest(new PrivateSupportSubmitResponse { Message = missing });
    var number = Submit(request);
    return Results.Ok(new PrivateSupportSubmitResponse
    {
        Success = true,
        Message = $"Ihre Supportanfrage wurde unter der Nummer {number} angelegt.",
        PrivatePcId = PrivatePcId(request),
        TicketId = Guid.NewGuid(),
        TicketNumber = number
    });
});
app.MapPost("/api/private-support/service-requests", (PrivateServiceRequestSubmitRequest request) =>
{
    var missing = MissingName(request) ?? MissingMessage(request.Message);
    if (missing is not null) return Results.BadRequest(new PrivateServiceRequestSubmitResponse { Message = missing });
    var number = Submit(request);
    return Results.Ok(new PrivateServiceRequestSubmitResponse
    {
        Success = true,
        Message = $"Ihre Serviceanfrage wurde unter der Nummer {number} angelegt.",
        PrivatePcId = PrivatePcId(request),
        ServiceRequestId = Guid.NewGuid(),
        RequestNumber = number
    });
});

// Placeholder for the remote-support module: a marker line padded to the configured size.
app.MapGet("/pcvisit/module", () =>
{
    var marker = "Platzhalter für das Fernwartungsmodul (Stand-in)\n"u8;
    var module = new byte[Math.Max(app.Configuration.GetValue("PcVisitModuleBytes", 150_000), marker.Length)];
    marker.CopyTo(module);
    return Results.File(module, "application/octet-stream", "pcvisit_Kunden-Modul.exe");
});

app.Run();

PrivateSupportPriceListResponse BuildPriceList()
{
    var catalog = PrivateCustomerCatalogDefaults.All.OrderBy(x => x.SortOrder).ToList();
    return new PrivateSupportPriceListResponse
    {
        Success = true,
        Services = catalog.Where(x => x.ShowInPrivateSupport).Select(ToPriceItem).ToList(),
        EmergencyServices = catalog.Where(x => x.ShowInEmergencyPriceList).Select(ToPriceItem).ToList()
    };
}

static PrivateSupportPriceItem ToPriceItem(PrivateCustomerCatalogDefaultItem item) => new()
{
    Code = item.Code,
    Name = item.Name,
    Category = item.Category,
    Description = item.Description,
    SortOrder = item.SortOrder,
    PriceText = !string.IsNullOrWhiteSpace(item.PublicPriceText) ? item.PublicPriceText
        : item.GrossPrice is not { } price ? "Preis auf Anfrage"
        : price.ToString("N2", CultureInfo.GetCultureInfo("de-DE")) + " €"
          + (string.IsNullOrWhiteSpace(item.BillingUnit) || item.BillingUnit.Equals("pauschal", StringComparison.OrdinalIgnoreCase) ? "" : " " + item.BillingUnit)
};

static string? MissingName(PrivateCustomerIdentity request) =>
    string.IsNullOrWhiteSpace(request.FirstName) ? "Bitte geben Sie Ihren Vornamen an."
    : string.IsNullOrWhiteSpace(request.LastName) ? "Bitte geben Sie Ihren Nachnamen an."
    : null;

static string? MissingMessage(string message) =>
    string.IsNullOrWhiteSpace(message) ? "Bitte beschreiben Sie Ihr Anliegen (Nachricht fehlt)." : null;

string Submit(object request)
{
    submissions.Enqueue(request);
    return $"PS-{DateTime.Now:yyyy}-{Interlocked.Increment(ref runningNumber):D5}";
}

Guid PrivatePcId(PrivateCustomerIdentity request) =>
    privatePcIds.GetOrAdd($"{request.FirstName.Trim()}|{request.LastName.Trim()}|{request.ComputerName.Trim()}", _ => Guid.NewGuid());
