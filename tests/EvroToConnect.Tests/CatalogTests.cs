/*
 * Unit tests that pin the shared contract helpers: the private-customer catalog defaults,
 * group-based price and domain-level resolution, inventory category lookups, recovery vault
 * signature payloads, and the normalizers and validators of code values. Most asserts compare
 * tuples, so several related calls are checked in one line and a failure shows every value
 * together.
 */
using System.Security.Cryptography;
using System.Text;
using EvroTo.Connect.Shared.Contracts;

namespace EvroToConnect.Tests;

public class CatalogTests
{
    [Fact]
    public void PrivateCatalogCodesAreUniqueAndEmergencyEntriesStayOffThePrivateLists()
    {
        var all = PrivateCustomerCatalogDefaults.All;
        // Codes must be unique ignoring case, so two codes that differ only in letter case count
        // as duplicates.
        Assert.Equal(all.Count, all.Select(x => x.Code).Distinct(StringComparer.OrdinalIgnoreCase).Count());
        // Comparing with the sorted sequence requires All to be stored already ordered by
        // SortOrder.
        Assert.Equal(all.Select(x => x.SortOrder).Order(), all.Select(x => x.SortOrder));
        var emergency = all.Where(x => x.ShowInEmergencyPriceList).ToList();
        // Exactly these two entries, in this order, may appear on the emergency list.
        Assert.Equal(["PRIVATE_EMERGENCY_FLAT_FEE", "PRIVATE_EMERGENCY_HOURLY"], emergency.Select(x => x.Code));
        // SortOrder 1000 splits the catalog. Emergency entries sit at or above it and stay off
        // both private lists; every other entry sits below it and appears on the private price
        // list.
        Assert.All(emergency, x => Assert.True(x.SortOrder >= 1000 && !x.ShowInPrivateSupport && !x.ShowInPrivatePriceList, x.Code));
        Assert.All(all.Except(emergency), x => Assert.True(x.SortOrder < 1000 && x.ShowInPrivatePriceList, x.Code));
    }

    [Fact]
    public void PricesAndDomainLevelsResolveByGroup()
    {
        // The expected values are as follows. The plain group keeps 40 when no second price is
        // given, and an unknown group written with spaces gets 60. The existing-customer group,
        // matched regardless of case, gets 55, and a negative price for it comes out as 0.
        Assert.Equal((40m, 60m, 0m, 55m), (
            CustomerPriceGroupValues.ResolvePrice("Kunde", 40m, null),
            CustomerPriceGroupValues.ResolvePrice(" unbekannt ", 40m, 60m),
            CustomerPriceGroupValues.ResolvePrice("bestandskunde", -5m, 60m),
            CustomerPriceGroupValues.ResolvePrice("Bestandskunde", 55m, 70m)));

        // Level names match ignoring case and a leading space. No level with wordpressEnabled set
        // gives the monitoring level, and an unknown level with it cleared gives the basic level.
        Assert.Equal(("WordPressMonitoring", "WordPressCare", "BasisMonitoring"), (
            DomainServiceLevels.ResolveForDomain(null, wordpressEnabled: true),
            DomainServiceLevels.ResolveForDomain(" wordpresscare", wordpressEnabled: true),
            DomainServiceLevels.ResolveForDomain("WordPressXL", wordpressEnabled: false)));
        Assert.Equal(("WordPress-Backup", "management.wordpress.backup.monthly", true), (
            DomainServiceLevels.GetDisplayName("wordpressbackup"), DomainServiceLevels.GetCatalogCode("WordPressBackup"), DomainServiceLevels.IncludesBackup("WordPressCare")));
        // An unknown level "x" falls back to the domain monitoring catalog code and includes
        // neither extra; the monitoring level itself has no backup.
        Assert.Equal(("management.domain.monitoring.monthly", false, false), (
            DomainServiceLevels.GetCatalogCode("x"), DomainServiceLevels.IncludesWordPress("x"), DomainServiceLevels.IncludesBackup("WordPressMonitoring")));
    }

    [Fact]
    public void InventoryCategoriesListTheirSubcategoriesAndTypes()
    {
        // Lookups trim and ignore case, and every default sales category must have subcategories.
        // Null or an unknown hardware category gives an empty list rather than throwing.
        Assert.Contains("Managed Switch", SalesInventoryCategoryValues.GetSubcategories(" netzwerk "));
        Assert.Equal(SalesInventoryCategoryValues.Defaults.Count, SalesInventoryCategoryValues.Defaults.Count(x => SalesInventoryCategoryValues.GetSubcategories(x).Count > 0));
        Assert.Empty(SalesInventoryCategoryValues.GetSubcategories(null));
        Assert.NotEmpty(HardwareInventoryCategoryValues.GetTypes(new HardwareInventoryItem().Category));
        Assert.Contains("HDMI", HardwareInventoryCategoryValues.GetTypes("KABEL"));
        Assert.Empty(HardwareInventoryCategoryValues.GetTypes("Toaster"));
    }

    [Fact]
    public void RecoveryVaultKeyIdsAndSignedPayloads()
    {
        // A new P-256 key is made on every run, so the key id is checked against a value computed
        // here rather than a fixed string.
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var spki = Convert.ToBase64String(key.ExportSubjectPublicKeyInfo());
        var keyId = RecoveryVaultSignaturePayloads.KeyIdFromPublicKey("  " + spki + "\n");
        // The key id is the first 24 uppercase hex characters of the SHA-256 hash of the public
        // key bytes; spaces and a newline around the Base64 input are ignored.
        Assert.Equal(Convert.ToHexString(SHA256.HashData(key.ExportSubjectPublicKeyInfo()))[..24], keyId);
        Assert.Throws<FormatException>(() => RecoveryVaultSignaturePayloads.KeyIdFromPublicKey("kein base64!"));

        static string B64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        // Free-text fields are trimmed and Base64-encoded, so a name that contains the "|"
        // separator cannot shift the payload fields; ids and key ids go in as they are.
        Assert.Equal($"INIT|root|{keyId}|{B64("Anna|Admin")}|{B64("PC-1")}", RecoveryVaultSignaturePayloads.Initialize("root", keyId, " Anna|Admin ", "PC-1"));
        Assert.Equal("APPROVE|r1|k2", RecoveryVaultSignaturePayloads.Approve("r1", "k2"));
        // A null reason becomes an empty last field instead of throwing.
        Assert.Equal("REVOKE|op|k2|", RecoveryVaultSignaturePayloads.Revoke("op", "k2", null!));
        // Whitespace-only text is encoded like empty text, and the flag picks the final word:
        // RESET for true, ADD for false.
        Assert.Equal($"ROOTRECOVER|op|k2|{B64("Anna")}|{B64("")}|RESET", RecoveryVaultSignaturePayloads.RootRecover("op", "k2", "Anna", "  ", true));
        Assert.EndsWith("|ADD", RecoveryVaultSignaturePayloads.RootRecover("op", "k2", "Anna", "PC", false));
    }

    [Fact]
    public void CodeValuesNormalizeDisplayValidateAndTellOpenStates()
    {
        // Normalizers map case and space variants to the canonical spelling and send unknown or
        // null input to a default, Quartalsweise for schedules and Remote for execution.
        Assert.Equal(("Halbjährlich", "Quartalsweise", "Vor Ort", "Remote"), (SoftwareMaintenanceScheduleValues.Normalize(" HALBJÄHRLICH "), SoftwareMaintenanceScheduleValues.Normalize("zweiwöchentlich"),
            SoftwareMaintenanceExecutionValues.Normalize("vor ort"), SoftwareMaintenanceExecutionValues.Normalize(null)));
        // Unknown kinds become Reminder, and ToDisplay gives the German label.
        Assert.Equal(("Note", "Reminder", "Notiz"), (AdminEntryKindValues.Normalize("NOTE"), AdminEntryKindValues.Normalize("Notizzettel"), AdminEntryKindValues.ToDisplay("note")));
        // Unknown conditions become Neu, and unknown backup states become Unknown.
        Assert.Equal(("Gebraucht geprüft", "Neu", "Warning", "Unknown"), (HardwareInventoryConditionValues.Normalize("gebraucht GEPRÜFT"), HardwareInventoryConditionValues.Normalize("kaputt"),
            BackupHealthStates.Normalize(" warning "), BackupHealthStates.Normalize("Fehler")));
        // A partial mode name is not accepted and falls back to the unset value.
        Assert.Equal(("Otti / Büro", "Noch nicht festgelegt"), (PrivateMaintenanceModeValues.Normalize(" otti / büro "), PrivateMaintenanceModeValues.Normalize("Büro")));

        // Validators trim and ignore case. Null and unlisted words are invalid, and IsOpen returns
        // false both for closed states and for unknown ones.
        Assert.Equal((true, false, false), (PrinterOrderStatusValues.IsValid(" bestellt "), PrinterOrderStatusValues.IsValid(null!), PrinterOrderStatusValues.IsValid("Versendet")));
        Assert.Equal((true, false, false), (PrinterOrderStatusValues.IsOpen("ANGEFRAGT"), PrinterOrderStatusValues.IsOpen("Geliefert"), PrinterOrderStatusValues.IsOpen("Offen")));
        Assert.Equal((true, true, false, false), (SupportTicketStatusValues.IsValid("erledigt"), SupportTicketStatusValues.IsOpen(" wartet auf rückmeldung"),
            SupportTicketStatusValues.IsOpen("Storniert"), SupportTicketCategoryValues.IsValid("Fragen")));
        Assert.Equal((true, false), (SupportBillingModeValues.IsValid("vom kontingent"), SupportWorkPlanValues.IsValid("Abends")));
    }
}
