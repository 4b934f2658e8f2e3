/*
 * Provides the built-in customer onboarding checklist and merges it into a customer's checklist
 * items. Definitions is the fixed source. CreateDefaultTemplate turns it into editable template
 * rows, ApplyTemplate rebuilds a checklist from such rows, and EnsureDefaults rebuilds it from
 * Definitions directly while keeping extra items. Both merges match existing items by key,
 * ignoring case, and reuse those objects so their other data is kept, but group, title and
 * description are overwritten. Given a non-null onboarding, each merge replaces onboarding.Items
 * with a new list.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Gemeinsamer, konfigurierbarer Standardkatalog für die Kunden-Ersteinrichtung.
/// Dieselben Schritte werden im Customer Onboarding Wizard sowie auf der Infoseite
/// "Kundendaten-Onboarding" verwendet.
/// </summary>
public static class CustomerOnboardingCatalog
{
    /// <summary>
    /// Keys need to stay unique ignoring case, because both merges look items up by key. This order
    /// becomes the default SortOrder and the order EnsureDefaults produces, and each group text
    /// begins with its step number.
    /// </summary>
    public static IReadOnlyList<CustomerOnboardingDefinition> Definitions { get; } = new[]
    {
        new CustomerOnboardingDefinition("master-data","1 · Stammdaten","Firmenstammdaten vollständig","Firma, Anschrift, Telefon, E-Mail, Webseite und Branche prüfen."),
        new CustomerOnboardingDefinition("contacts","1 · Stammdaten","Ansprechpartner hinterlegt","Mindestens einen verantwortlichen Ansprechpartner erfassen."),
        new CustomerOnboardingDefinition("billing","1 · Stammdaten","Abrechnung und Vertragsdaten geprüft","Preisgruppe, Rechnungsdaten, gebuchte Leistungen und Wartungsmodell prüfen."),

        new CustomerOnboardingDefinition("site","2 · Standort & Netzwerk","Standort angelegt","Standortname, Anschrift und Hauptnetz dokumentieren."),
        new CustomerOnboardingDefinition("internet-router","2 · Standort & Netzwerk","Internetanschluss / Router dokumentiert","Provider, Router/Fritzbox und Besonderheiten wie zweites WAN erfassen."),
        new CustomerOnboardingDefinition("opnsense","2 · Standort & Netzwerk","OPNsense eingerichtet und dokumentiert","Interfaces, Firewall und Managementzugriff prüfen."),
        new CustomerOnboardingDefinition("subnets","2 · Standort & Netzwerk","Subnetze / DHCP dokumentiert","Produktiv-, Gast-, Site-Agent- und weitere Netze inklusive DHCP-Bereiche erfassen."),

        new CustomerOnboardingDefinition("wireguard","3 · VPN / WireGuard","WireGuard zum EvroTo Hub verbunden","Handshake und Routing zum zentralen VPN-Hub prüfen."),
        new CustomerOnboardingDefinition("wireguard-admins","3 · VPN / WireGuard","Admin-PCs als /32 freigegeben","Beim Kunden-Peer 10.255.0.1/32 sowie 192.168.123.51/32, .56/32, .57/32 und .58/32 vorsehen; nicht das komplette Büro-LAN freigeben."),
        new CustomerOnboardingDefinition("vpn-access-test","3 · VPN / WireGuard","Zugriff aus Berti getestet","Kunden-OPNsense und mindestens ein Gerät vom freigegebenen Admin-PC erreichen; Zugriff aus nicht freigegebenen Netzen bleibt gesperrt."),

        new CustomerOnboardingDefinition("servers-nas","4 · Infrastruktur","Server / NAS erfasst","Server, NAS, Rollen, Backups und Managementzugänge dokumentieren."),
        new CustomerOnboardingDefinition("switches-wlan","4 · Infrastruktur","Switches / Access Points erfasst","Switches, Ports, PoE, WLAN und Managementadressen dokumentieren."),
        new CustomerOnboardingDefinition("printers","4 · Infrastruktur","Drucker / MFP erfasst","SNMP-Erkennung, Verbrauchsmaterial und Bestelloptionen prüfen."),
        new CustomerOnboardingDefinition("backup","4 · Infrastruktur","Backup-Lösungen geprüft","TERRA, NAS, M365 oder andere gebuchte Sicherungen dokumentieren und Status prüfen."),

        new CustomerOnboardingDefinition("site-agent-hardware","5 · Site Agent","Site-Agent-Gerät vorbereitet","Gerät, Netzwerkschnittstellen und Stromversorgung prüfen."),
        new CustomerOnboardingDefinition("site-agent-enroll","5 · Site Agent","Site Agent registriert","Einrichtungscode verwenden und korrekte Kunden-/Standortbindung prüfen."),
        new CustomerOnboardingDefinition("site-agent-heartbeat","5 · Site Agent","Heartbeat und Netzwerkdaten vorhanden","Agent muss im Control Center aktuell und mit plausiblen Netzwerkdaten erscheinen."),
        new CustomerOnboardingDefinition("site-agent-monitor","5 · Site Agent","Site Agent im Monitoring sichtbar","Network Monitor und Ausfallerkennung prüfen."),

        new CustomerOnboardingDefinition("registration-code","6 · Erster Arbeitsplatz","Frischen Registrierungscode erzeugt","Für den richtigen Kunden und Standort einen neuen Code verwenden."),
        new CustomerOnboardingDefinition("first-client","6 · Erster Arbeitsplatz","Ersten Windows-Client registriert","Kunde, Standort, Gerätename und Systeminformationen prüfen."),
        new CustomerOnboardingDefinition("remote-support","6 · Erster Arbeitsplatz","Fernwartung geprüft","PC-Visit-Erkennung/Installation und Verbindungsstart aus Connect testen."),
        new CustomerOnboardingDefinition("client-health","6 · Erster Arbeitsplatz","Client Health / Monitoring geprüft","Heartbeat, Health-Daten und Monitoring müssen plausibel sein."),
        new CustomerOnboardingDefinition("client-update","6 · Erster Arbeitsplatz","Client-Update getestet","Release erkennen, laden, SHA256 prüfen, installieren und erneuten Heartbeat kontrollieren."),

        new CustomerOnboardingDefinition("security-services","7 · Dienste & Sicherheit","G DATA / M365 / Zusatzdienste zugeordnet","Nur tatsächlich gebuchte Dienste aktivieren und Abrechnung prüfen."),
        new CustomerOnboardingDefinition("documents","7 · Dienste & Sicherheit","Kundendokumente hinterlegt","Technische Dokumente, Zugänge entsprechend Profil und wichtige Hinweise erfassen."),

        new CustomerOnboardingDefinition("customer-documentation","8 · Abschluss","Kundendokumentation geprüft","Gewähltes Dokumentationsprofil erzeugen und Inhalt gegen den Ist-Stand prüfen."),
        new CustomerOnboardingDefinition("final-monitoring","8 · Abschluss","Monitoring-Abschlussprüfung bestanden","Wichtige Geräte, VPN, Site Agent und Clients müssen erwartungsgemäß angezeigt werden."),
        new CustomerOnboardingDefinition("handover","8 · Abschluss","Onboarding abgeschlossen","Offene Punkte dokumentieren, Ansprechpartner informieren und technische Übergabe abschließen.")
    };

    /// <summary>
    /// Turns each definition into an active template row, numbering SortOrder from 1, so the third
    /// definition gets SortOrder 3. Each call returns a new list that the caller may edit.
    /// </summary>
    public static List<CustomerOnboardingTemplateItem> CreateDefaultTemplate()
        => Definitions.Select((definition, index) => new CustomerOnboardingTemplateItem
        {
            Key = definition.Key,
            Group = definition.Group,
            Title = definition.Title,
            Description = definition.Description,
            Active = true,
            SortOrder = index + 1
        }).ToList();

    /// <summary>
    /// Unlike EnsureDefaults, this keeps only items whose key appears among the usable template
    /// rows; every other existing item is dropped.
    /// </summary>
    public static void ApplyTemplate(CustomerOnboardingItem? onboarding, IEnumerable<CustomerOnboardingTemplateItem>? template)
    {
        // A null onboarding is left untouched.
        if (onboarding is null) return;
        // A null Items list is replaced so that the key index below can be built.
        onboarding.Items ??= new List<CustomerOnboardingChecklistItem>();

        // Null rows, inactive rows and rows with a blank title are ignored. The rest are ordered
        // by SortOrder, then by group and title ignoring case in the current culture, and this
        // order becomes the checklist order.
        var activeTemplate = (template ?? Enumerable.Empty<CustomerOnboardingTemplateItem>())
            .Where(item => item is not null && item.Active && !string.IsNullOrWhiteSpace(item.Title))
            .OrderBy(item => item.SortOrder)
            .ThenBy(item => item.Group, StringComparer.CurrentCultureIgnoreCase)
            .ThenBy(item => item.Title, StringComparer.CurrentCultureIgnoreCase)
            .ToList();
        // When no usable row remains, the checklist is emptied and all existing items are removed.
        if (activeTemplate.Count == 0)
        {
            onboarding.Items = new List<CustomerOnboardingChecklistItem>();
            return;
        }

        // Indexes existing items by key, ignoring case. Items without a key are left out, and when
        // a key repeats only the first item is indexed, so its duplicates are not carried over.
        var existing = onboarding.Items
            .Where(item => !string.IsNullOrWhiteSpace(item.Key))
            .GroupBy(item => item.Key, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);
        var result = new List<CustomerOnboardingChecklistItem>();
        foreach (var definition in activeTemplate)
        {
            // Template keys are trimmed before lookup, so the key " Login " matches an existing
            // item "login". Existing keys are not trimmed, and a row whose key is blank after
            // trimming is skipped even if it is active.
            var key = (definition.Key ?? "").Trim();
            if (string.IsNullOrWhiteSpace(key)) continue;
            // A key with no existing item gets a new checklist item that holds only that key.
            if (!existing.TryGetValue(key, out var item)) item = new CustomerOnboardingChecklistItem { Key = key };
            // Texts come from the template, trimmed, with null turned into empty.
            item.Group = (definition.Group ?? "").Trim();
            item.Title = (definition.Title ?? "").Trim();
            item.Description = (definition.Description ?? "").Trim();
            result.Add(item);
        }
        onboarding.Items = result;
    }
    /// <summary>
    /// Rebuilds the checklist in Definitions order and then appends items whose keys are not in the
    /// catalog, so catalog items always come first and customer extras follow.
    /// </summary>
    public static void EnsureDefaults(CustomerOnboardingItem? onboarding)
    {
        if (onboarding is null) return;
        onboarding.Items ??= new List<CustomerOnboardingChecklistItem>();
        // Uses the same key index as ApplyTemplate: keys compared ignoring case, the first item
        // kept when a key repeats, and keyless items excluded.
        var existing = onboarding.Items
            .Where(item => !string.IsNullOrWhiteSpace(item.Key))
            .GroupBy(item => item.Key, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);

        var result = new List<CustomerOnboardingChecklistItem>();
        foreach (var definition in Definitions)
        {
            // Catalog keys are looked up exactly as written, without the trimming ApplyTemplate
            // applies to template keys.
            if (!existing.TryGetValue(definition.Key, out var item))
                item = new CustomerOnboardingChecklistItem { Key = definition.Key };
            // Texts are always reset to the catalog's own, so edits to the group, title or
            // description of a catalog item do not survive this call.
            item.Group = definition.Group;
            item.Title = definition.Title;
            item.Description = definition.Description;
            result.Add(item);
        }

        // Vorhandene kundenspezifische Zusatzpunkte nie stillschweigend löschen.
        result.AddRange(onboarding.Items.Where(item =>
            !string.IsNullOrWhiteSpace(item.Key) &&
            !Definitions.Any(definition => definition.Key.Equals(item.Key, StringComparison.OrdinalIgnoreCase))));
        // Extras keep their original relative order, and repeated extra keys are all kept, whereas
        // a repeated catalog key keeps only its first item. Items without a key are dropped.
        onboarding.Items = result;
    }
}

/// <summary>
/// A new row is inactive with an empty title and SortOrder 0, so ApplyTemplate ignores it until
/// Active is set and a title is given.
/// </summary>
public class CustomerOnboardingTemplateItem
{
    public string Key { get; set; } = "";
    public string Group { get; set; } = "";
    public string Title { get; set; } = "";
    public string Description { get; set; } = "";
    public bool Active { get; set; }
    /// <summary>
    /// Rows with equal SortOrder are then ordered by group and title.
    /// </summary>
    public int SortOrder { get; set; }
}
