/*
 * Models private-customer contacts: a two-value contact type with normalization, a contact record
 * with Lexware sync fields and computed display strings, a save request and an overview response.
 * The save request carries only the editable fields, not the timestamps, Lexware fields or linked
 * PC count. The display properties choose between real data and German placeholder texts depending
 * on which fields are blank.
 */
using System.Linq;

namespace EvroTo.Connect.Shared.Contracts;

public static class PrivateCustomerContactTypeValues
{
    public const string Prospect = "Interessent";
    public const string Customer = "Kunde";

    public static IReadOnlyList<string> All { get; } = [Prospect, Customer];

    /// <summary>
    /// Only "Kunde" (trimmed, case-insensitive) maps to Customer. Null, empty and any other text
    /// map to Prospect, so " kunde " becomes "Kunde" and "Stammkunde" becomes "Interessent".
    /// </summary>
    public static string Normalize(string? value)
        => string.Equals((value ?? "").Trim(), Customer, StringComparison.OrdinalIgnoreCase)
            ? Customer
            : Prospect;
}

public sealed class PrivateCustomerContactItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string CustomerNumber { get; set; } = "";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string Email { get; set; } = "";
    public string Phone { get; set; } = "";
    public string Street { get; set; } = "";
    public string PostalCode { get; set; } = "";
    public string City { get; set; } = "";
    public string PreferredContact { get; set; } = "E-Mail";
    public string ContactType { get; set; } = PrivateCustomerContactTypeValues.Prospect;
    public string Notes { get; set; } = "";
    public DateTime CreatedAt { get; set; } = DateTime.Now;
    public DateTime UpdatedAt { get; set; } = DateTime.Now;
    public string LexwareContactId { get; set; } = "";
    public string LexwareCustomerNumber { get; set; } = "";
    public string LexwareSyncedFingerprint { get; set; } = "";
    public string LexwareRemoteFingerprint { get; set; } = "";
    public DateTime? LexwareLastSyncedUtc { get; set; }
    public DateTime? LastAnnualMaintenanceOfferSentAt { get; set; }
    public DateTime? LastWelcomeMailSentAt { get; set; }
    public int LinkedPcCount { get; set; }

    /// <summary>
    /// Shows the Lexware number when present. Without one, it shows "Lexware offen" for customers
    /// and "—" otherwise. The check uses exact == against "Kunde", so a non-normalized value such
    /// as "kunde" falls to "—".
    /// </summary>
    public string DisplayCustomerNumber
        => string.IsNullOrWhiteSpace(LexwareCustomerNumber)
            ? ContactType == PrivateCustomerContactTypeValues.Customer ? "Lexware offen" : "—"
            : LexwareCustomerNumber;

    public string FullName
    {
        get
        {
            // Joins whichever of FirstName and LastName are not blank with a single space, so
            // FirstName "" and LastName "Muster" give "Muster". When both are blank, the
            // placeholder text adds the Lexware number if one is set.
            var name = string.Join(" ",
                new[] { FirstName, LastName }.Where(x => !string.IsNullOrWhiteSpace(x)));

            if (string.IsNullOrWhiteSpace(name))
            {
                return string.IsNullOrWhiteSpace(LexwareCustomerNumber)
                    ? "Ohne Namensangabe"
                    : "Ohne Namensangabe (Lexware " + LexwareCustomerNumber + ")";
            }

            return name;
        }
    }

    public string LastAnnualMaintenanceOfferDisplay
        => LastAnnualMaintenanceOfferSentAt is { } value
            ? value.ToString("dd.MM.yyyy HH:mm")
            : "—";

    public string AddressDisplay
        => string.Join(", ",
            new[] { Street, string.Join(" ", new[] { PostalCode, City }.Where(x => !string.IsNullOrWhiteSpace(x))) }
                .Where(x => !string.IsNullOrWhiteSpace(x)));
}

public sealed class PrivateCustomerContactSaveRequest
{
    public Guid? Id { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string Email { get; set; } = "";
    public string Phone { get; set; } = "";
    public string Street { get; set; } = "";
    public string PostalCode { get; set; } = "";
    public string City { get; set; } = "";
    public string PreferredContact { get; set; } = "E-Mail";
    public string ContactType { get; set; } = PrivateCustomerContactTypeValues.Prospect;
    public string Notes { get; set; } = "";
}

public sealed class PrivateCustomerContactOverviewResponse : ApiResult
{
    public List<PrivateCustomerContactItem> Contacts { get; set; } = [];
}
