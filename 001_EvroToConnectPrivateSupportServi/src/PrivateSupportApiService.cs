/*
 * Reads support content and sends support submissions as JSON over two HTTP clients, one for an
 * internal API and one for a public relay. Company info and the price list try the relay first and
 * fall back to the internal API when the relay throws or answers with a null or unsuccessful body.
 * Public content uses only the relay, while version info and every submission use only the
 * internal API. Each public async method turns exceptions into a response with Success false and a
 * message, so callers check Success instead of catching.
 */
using System.Net.Http.Json;
using EvroTo.Connect.Shared.Contracts;

namespace EvroTo.Connect.PrivateSupport.Services;

public sealed class PrivateSupportApiService
{
    private const string InternalApiBaseUrl = "https://api.support-service.example:5121";
    private const string PublicRelayBaseUrl = "https://relay.support-service.example:8444";
    private readonly HttpClient _internalHttpClient;
    private readonly HttpClient _publicHttpClient;

    public PrivateSupportApiService()
    {
        // Environment variables can override either base address; a value that is not an absolute
        // URI makes new Uri throw, so the constructor fails. The internal client waits up to 35
        // seconds per request, the relay 20.
        _internalHttpClient = CreateClient(Environment.GetEnvironmentVariable("SOFORTHILFE_API_URL") ?? InternalApiBaseUrl, TimeSpan.FromSeconds(35));
        _publicHttpClient = CreateClient(Environment.GetEnvironmentVariable("SOFORTHILFE_RELAY_URL") ?? PublicRelayBaseUrl, TimeSpan.FromSeconds(20));
    }


    public async Task<PrivateCustomerPublicContentSnapshot> GetPublicContentAsync()
    {
        try
        {
            var result = await _publicHttpClient.GetFromJsonAsync<PrivateCustomerPublicContentSnapshot>("/api/private-support/content");
            // A body that deserializes to null (a literal JSON null) is reported as a failure
            // without exception text.
            return result ?? new PrivateCustomerPublicContentSnapshot { Success = false, Message = "Öffentliche Inhalte konnten nicht geladen werden." };
        }
        catch (Exception ex)
        {
            return new PrivateCustomerPublicContentSnapshot { Success = false, Message = "Öffentliche Inhalte konnten nicht geladen werden: " + ex.Message };
        }
    }

    public async Task<PrivateSupportCompanyInfoResponse> GetCompanyInfoAsync()
    {
        try
        {
            var publicResult = await _publicHttpClient.GetFromJsonAsync<PrivateSupportCompanyInfoResponse>("/api/private-support/company-info");
            // Only a non-null body with Success true is returned; a null body, Success false or
            // any exception all fall through to the internal API.
            if (publicResult != null && publicResult.Success) return publicResult;
        }
        catch
        {
            // Internen Kommunikationsrechner als Fallback verwenden.
        }

        try
        {
            var result = await _internalHttpClient.GetFromJsonAsync<PrivateSupportCompanyInfoResponse>("/api/private-support/company-info");
            return result ?? new PrivateSupportCompanyInfoResponse { Success = false };
        }
        catch
        {
            // When the internal call also throws, the failure still carries a fixed company name,
            // unlike the null-body case above, which leaves it unset.
            return new PrivateSupportCompanyInfoResponse { Success = false, CompanyName = "AldeRen-IT Services" };
        }
    }

    public async Task<PrivateSupportVersionResponse> GetVersionInfoAsync()
    {
        try
        {
            var result = await _internalHttpClient.GetFromJsonAsync<PrivateSupportVersionResponse>("/api/private-support/version");
            return result ?? new PrivateSupportVersionResponse
            {
                Success = false,
                Message = "Versionsinformation konnte nicht geladen werden."
            };
        }
        catch (Exception ex)
        {
            // The exception path still supplies a relative download path, which ResolvePublicUrl
            // can turn into an absolute address.
            return new PrivateSupportVersionResponse
            {
                Success = false,
                Message = "Versionsinformation konnte nicht geladen werden: " + ex.Message,
                DownloadUrl = "/api/private-support/download"
            };
        }
    }

    public string ResolvePublicUrl(string value)
    {
        var trimmed = (value ?? string.Empty).Trim();
        // Absolute inputs pass through unchanged; only relative paths are joined to the internal
        // base address, never to the relay. A leading slash is a path, not a Unix file URI.
        if (!trimmed.StartsWith('/') && Uri.TryCreate(trimmed, UriKind.Absolute, out var absolute)) return absolute.ToString();
        // Null or empty input becomes "/", which resolves to the root of the internal base
        // address. Because the joined path starts with '/', it replaces any path in the base
        // address and keeps only scheme, host and port; for example "files/setup.zip" becomes
        // "/files/setup.zip" on that host.
        if (!trimmed.StartsWith('/')) trimmed = "/" + trimmed;
        // BaseAddress is always set by CreateClient, so the null-forgiving operator holds here.
        return new Uri(_internalHttpClient.BaseAddress!, trimmed).ToString();
    }

    public async Task<PrivateSupportPriceListResponse> GetPriceListAsync()
    {
        try
        {
            var publicResult = await _publicHttpClient.GetFromJsonAsync<PrivateSupportPriceListResponse>("/api/private-support/price-list");
            if (publicResult != null && publicResult.Success) return publicResult;
        }
        catch
        {
            // Internen Dienst als Fallback verwenden.
        }

        try
        {
            var result = await _internalHttpClient.GetFromJsonAsync<PrivateSupportPriceListResponse>("/api/private-support/price-list");
            return result ?? new PrivateSupportPriceListResponse { Success = false, Message = "Preisliste konnte nicht geladen werden." };
        }
        catch (Exception ex)
        {
            return new PrivateSupportPriceListResponse { Success = false, Message = "Preisliste konnte nicht geladen werden: " + ex.Message };
        }
    }

    public async Task<PrivateSupportSubmitResponse> SendDiagnosticAsync(PrivateDiagnosticSubmitRequest request)
    {
        try
        {
            // Timeouts, DNS and connection failures throw and land in the catch, which appends the
            // exception text after a blank line; HTTP error statuses do not throw and are judged
            // by ReadResponseAsync.
            var response = await _internalHttpClient.PostAsJsonAsync("/api/private-support/diagnostics", request);
            return await ReadResponseAsync(response);
        }
        catch (Exception ex)
        {
            return new PrivateSupportSubmitResponse
            {
                Success = false,
                Message = "AldeRen-IT ist momentan nicht erreichbar. Bitte prüfen Sie Ihre Internetverbindung.\n\n" + ex.Message
            };
        }
    }

    public async Task<PrivateSupportSubmitResponse> SendTicketAsync(PrivateSupportTicketSubmitRequest request)
    {
        try
        {
            var response = await _internalHttpClient.PostAsJsonAsync("/api/private-support/tickets", request);
            return await ReadResponseAsync(response);
        }
        catch (Exception ex)
        {
            return new PrivateSupportSubmitResponse
            {
                Success = false,
                Message = "AldeRen-IT ist momentan nicht erreichbar. Bitte prüfen Sie Ihre Internetverbindung.\n\n" + ex.Message
            };
        }
    }

    public async Task<PrivateServiceRequestSubmitResponse> SendServiceRequestAsync(PrivateServiceRequestSubmitRequest request)
    {
        try
        {
            // Same body-then-status logic as ReadResponseAsync, repeated inline because this
            // endpoint answers with a different response type.
            var response = await _internalHttpClient.PostAsJsonAsync("/api/private-support/service-requests", request);
            try
            {
                var result = await response.Content.ReadFromJsonAsync<PrivateServiceRequestSubmitResponse>();
                if (result != null) return result;
            }
            catch
            {
                // HTTP-Status ermittelt unten die Erfolgsmeldung.
            }

            // For example, HTTP 500 with an HTML body fails to parse, giving Success false and the
            // message ending in "(HTTP 500)".
            return new PrivateServiceRequestSubmitResponse
            {
                Success = response.IsSuccessStatusCode,
                Message = response.IsSuccessStatusCode
                    ? "Die Serviceanfrage wurde an AldeRen-IT übermittelt."
                    : $"Die Übertragung ist fehlgeschlagen (HTTP {(int)response.StatusCode})."
            };
        }
        catch (Exception ex)
        {
            return new PrivateServiceRequestSubmitResponse
            {
                Success = false,
                Message = "AldeRen-IT ist momentan nicht erreichbar. Bitte prüfen Sie Ihre Internetverbindung.\n\n" + ex.Message
            };
        }
    }

    private static HttpClient CreateClient(string baseUrl, TimeSpan timeout)
    {
        // The timeout applies to each request made through this client, and relative request paths
        // resolve against BaseAddress.
        var client = new HttpClient
        {
            BaseAddress = new Uri(baseUrl),
            Timeout = timeout
        };
        client.DefaultRequestHeaders.UserAgent.ParseAdd("EvroTo-Soforthilfe/1.0");
        return client;
    }

    /// <summary>
    /// A parsed body wins over the status code: it is returned as is even on an error status, and
    /// its own Success decides. The status only matters when the body is empty, unparsable or null.
    /// </summary>
    private static async Task<PrivateSupportSubmitResponse> ReadResponseAsync(HttpResponseMessage response)
    {
        try
        {
            var result = await response.Content.ReadFromJsonAsync<PrivateSupportSubmitResponse>();
            if (result != null) return result;
        }
        catch
        {
            // Fehlerstatus wird unten ausgewertet.
        }

        return new PrivateSupportSubmitResponse
        {
            Success = response.IsSuccessStatusCode,
            Message = response.IsSuccessStatusCode
                ? "Die Daten wurden an AldeRen-IT übermittelt."
                : $"Die Übertragung ist fehlgeschlagen (HTTP {(int)response.StatusCode})."
        };
    }
}
