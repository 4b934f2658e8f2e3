/*
 * Holds the fixed value sets for document visibility and category, plus the response and request
 * shapes for document lists and uploads. Each Normalize trims the input, matches it against All
 * ignoring case and returns the canonical spelling. When nothing matches it falls back to a
 * default, so normalized values always stay within the set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts;

public static class CustomerDocumentVisibilityValues
{
    public const string Customer = "Customer";
    public const string Site = "Site";
    public const string Employee = "Employee";
    public const string Client = "Client";
    public const string PartnerInternal = "PartnerInternal";

    public static IReadOnlyList<string> All { get; } = new[] { Customer, Site, Employee, Client, PartnerInternal };

    public static string Normalize(string? value)
    {
        var candidate = (value ?? "").Trim();
        // Example: " site " becomes "Site", while null or "Sitz" finds no match and yields
        // Customer.
        return All.FirstOrDefault(x => x.Equals(candidate, StringComparison.OrdinalIgnoreCase)) ?? Customer;
    }

    /// <summary>
    /// Because the value is normalized first, any unknown input lands on Customer, which the
    /// discard arm maps to the whole-customer label.
    /// </summary>
    public static string ToDisplayText(string? value)
        => Normalize(value) switch
        {
            Site => "Standort",
            Employee => "Mitarbeiter",
            Client => "Arbeitsplatz",
            PartnerInternal => "Partner / intern",
            _ => "Gesamter Kunde"
        };
}

public static class CustomerDocumentCategoryValues
{
    public const string General = "Allgemein";
    public const string Contract = "Vertrag";
    public const string Instruction = "Anleitung";
    public const string Security = "Sicherheit";
    public const string Form = "Formular";
    public const string Other = "Sonstiges";

    public static IReadOnlyList<string> All { get; } = new[] { General, Contract, Instruction, Security, Form, Other };

    public static string Normalize(string? value)
    {
        var candidate = (value ?? "").Trim();
        // Unknown or empty categories fall back to General; for example "vertrag" gives "Vertrag"
        // and "misc" gives "Allgemein".
        return All.FirstOrDefault(x => x.Equals(candidate, StringComparison.OrdinalIgnoreCase)) ?? General;
    }
}

public class CustomerDocumentListResponse
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public List<CustomerDocumentItem> Documents { get; set; } = [];
}

public class CustomerDocumentUploadResponse : ApiResult
{
    public CustomerDocumentItem? Document { get; set; }
}

public class CustomerDocumentClientRequest
{
    public string ClientId { get; set; } = "";
    public string Token { get; set; } = "";
    public string WindowsUser { get; set; } = "";
}

public class CustomerDocumentItem
{
}
