/*
 * Holds a fixed, in-memory catalogue of default service and price entries and looks entries up by
 * their dotted code. Each entry gives a code, a German display name and notes, and a net price in
 * PriceNet. Most entries also give CustomerPriceNet, and some add one-off setup prices, a billing
 * unit, a category, a device limit or included storage. The list is built once when the static
 * class is initialised and is shared by every caller, and Find reads only from it, so no call
 * order is needed.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Static, with no instance state, so All and Find behave the same from every caller. Nothing in
/// this class changes the list after it is built, and callers can't add or remove entries through
/// the IReadOnlyList interface.
/// </summary>
public static class MaintenanceCatalogDefaults
{
    /// <summary>
    /// Scans All in list order and returns the first entry whose Code equals the argument under
    /// ordinal, case-insensitive comparison, so "Maintenance.Client.Remote" finds
    /// "maintenance.client.remote". Because the comparison is ordinal, the search ignores culture
    /// rules. If no code matches, FirstOrDefault returns the default value of
    /// MaintenanceCatalogDefaultItem, so callers must check for a miss. A null argument never
    /// equals a non-null Code under static string.Equals, so it also gives that default. Each call
    /// is a linear search over the whole list. If two entries ever shared a code, the one listed
    /// earlier would always win.
    /// </summary>
    public static MaintenanceCatalogDefaultItem Find(string code) => All.FirstOrDefault(item => string.Equals(item.Code, code, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Initialised once with the class and returned as the same list on every get. Entries are
    /// grouped by code prefix: maintenance, management, license, setup, siteagent, backup and
    /// support. Any property an entry doesn't set keeps the item type's default. For example,
    /// several maintenance entries set PriceNet but no CustomerPriceNet, and many leave Category
    /// and BillingUnit unset. Setup-style entries put PriceNet at 0m and carry their amounts in
    /// SetupPriceNet and CustomerSetupPriceNet. The infrastructure tiers cap devices at 5, 15 and
    /// 30, while the individual tier and the 500 GB backup use MaxDevices 0 with their own pricing.
    /// The yearly licence prices are exactly twelve times the matching 1M1J monthly prices: 142.80
    /// / 12 = 11.90, and 46.80 / 12 = 3.90.
    /// </summary>
    public static IReadOnlyList<MaintenanceCatalogDefaultItem> All { get; } =
    [
        new() { Code = "maintenance.client.remote", Name = "Client – Remote-Wartung", PriceNet = 29.00m, CustomerPriceNet = 35.00m, Notes = "EvroTo Standardpreis je Remote-Wartungstermin." },
        new() { Code = "maintenance.client.onsite", Name = "Client – Vor-Ort-Wartung", PriceNet = 49.00m, CustomerPriceNet = 59.00m, Notes = "EvroTo Standardpreis je Vor-Ort-Wartungstermin." },
        new() { Code = "maintenance.server.remote", Name = "Server – Remote-Wartung", PriceNet = 49.00m, CustomerPriceNet = 59.00m, Notes = "EvroTo Standardpreis je Remote-Wartungstermin; laufende Statusüberwachung über EvroTo Connect ist Bestandteil der Wartung." },
        new() { Code = "maintenance.server.onsite", Name = "Server – Vor-Ort-Wartung", PriceNet = 189.00m, CustomerPriceNet = 219.00m, Notes = "EvroTo Standardpreis je Vor-Ort-Wartungstermin; laufende Statusüberwachung über EvroTo Connect ist Bestandteil der Wartung." },

        new() { Code = "maintenance.nas.remote", Name = "NAS – Remote-Wartung", PriceNet = 39.00m, CustomerPriceNet = 45.00m, Notes = "EvroTo Standardpreis je Remote-Wartungstermin; laufende Statusüberwachung über EvroTo Connect ist Bestandteil der Wartung." },
        new() { Code = "maintenance.nas.onsite", Name = "NAS – Vor-Ort-Wartung", PriceNet = 79.00m, CustomerPriceNet = 89.00m, Notes = "EvroTo Standardpreis je Vor-Ort-Wartungstermin; laufende Statusüberwachung über EvroTo Connect ist Bestandteil der Wartung." },

        new()
        {
            Code = "maintenance.firewall.monthly",
            Name = "Firewall / OPNsense – Betreuung & Wartung",
            Category = "Wartung",
            BillingUnit = "pro Firewall / Monat",
            PriceNet = 32.90m,
            CustomerPriceNet = 39.90m,
            Notes = "Monatliche Pauschale für laufende Remote-Betreuung, Monitoring, Updates, Konfigurations-/VPN-/Regelprüfung und Sicherung der Konfiguration. Eine planmäßige Vor-Ort-Prüfung pro Jahr ist enthalten. Zusätzliche Störungsbeseitigung, Umbauten und Projektarbeiten werden nach Supportaufwand abgerechnet. Keine zusätzliche Router-Jahreswartung oder Infrastruktur-Geräteposition für dieselbe Firewall."
        },

        new()
        {
            Code = "maintenance.router.avm.onsite",
            Name = "FRITZ!Box – Jahreswartung vor Ort",
            PriceNet = 19.00m,
            CustomerPriceNet = 29.00m,
            Notes = "Einmal jährlich vor Ort: Firmwarestand, Erreichbarkeit, Internetstatus, grundlegende Konfiguration/Sicherung sowie Sichtprüfung von Router und Verkabelung. Arbeiten zwischen den Jahreswartungen werden als Support nach Aufwand abgerechnet."
        },
        new()
        {
            Code = "maintenance.router.generic.onsite",
            Name = "Router / Gateway – Jahreswartung vor Ort",
            PriceNet = 49.00m,
            CustomerPriceNet = 59.00m,
            Notes = "Einmal jährlich vor Ort: Firmware, Routing, VPN, WAN/LAN-Status, Konfiguration/Sicherung sowie Sichtprüfung von Hardware und Verkabelung. Gilt für Business-Router und sonstige Router außer FRITZ!Box und separat betreute Firewalls."
        },
        new()
        {
            Code = "maintenance.switch.onsite",
            Name = "Managed Switch – Jahreswartung vor Ort",
            PriceNet = 39.00m,
            CustomerPriceNet = 49.00m,
            Notes = "Einmal jährlich vor Ort: Firmware, Port-/Fehlerprüfung, Konfiguration/Sicherung sowie Sichtprüfung von Hardware, Uplinks und Verkabelung."
        },
        new()
        {
            Code = "maintenance.ap.onsite",
            Name = "Access Point – Jahreswartung vor Ort",
            PriceNet = 29.00m,
            CustomerPriceNet = 39.00m,
            Notes = "Einmal jährlich vor Ort: Firmware, Funktion, Controller-/WLAN-Status, PoE, Montage und Funkversorgung prüfen."
        },
        new()
        {
            Code = "maintenance.printer.onsite",
            Name = "Drucker / MFP – Prüfung & Reinigung – Jahreswartung vor Ort",
            PriceNet = 49.00m,
            CustomerPriceNet = 59.00m,
            Notes = "Einmal jährlich vor Ort: Gerät reinigen, technischen Zustand prüfen, Netzwerk-/Anschlussprüfung und Funktionstest. Ersatzteile, Reparaturen und Verbrauchsmaterial werden separat berechnet."
        },
        new()
        {
            Code = "maintenance.nvr.onsite",
            Name = "NVR / Recorder – Jahreswartung vor Ort",
            PriceNet = 59.00m,
            CustomerPriceNet = 79.00m,
            Notes = "Einmal jährlich vor Ort: Firmware, Speicherstatus, Aufzeichnung/Wiedergabe, Zeit/Datum, Kameraverbindungen sowie Hardware und Anschlüsse prüfen."
        },
        new()
        {
            Code = "maintenance.camera.onsite",
            Name = "IP-Kamera – Jahreswartung vor Ort / Reinigung",
            PriceNet = 29.00m,
            CustomerPriceNet = 39.00m,
            Notes = "Einmal jährlich vor Ort: Erreichbarkeit, Bild, Zeit, Verbindung zum NVR, Sichtprüfung und Reinigung von Linse/Gehäuse; Halterung soweit ohne Spezialzugang erreichbar. Hebebühne/Spezialzugang separat."
        },
        new()
        {
            Code = "maintenance.phonesystem.onsite",
            Name = "Telefonanlage – Jahreswartung vor Ort",
            PriceNet = 45.00m,
            Notes = "Einmal jährlich vor Ort: Anlagenzustand, Konfiguration/Backup, Updatezustand, Endgeräteanbindung und Funktion prüfen. Zwischenarbeiten nach Supportaufwand."
        },
        new()
        {
            Code = "maintenance.ti.onsite",
            Name = "TI-Gerät – Jahreswartung vor Ort",
            PriceNet = 18.00m,
            Notes = "Einmal jährlich vor Ort: dokumentierten Gerätezustand, Erreichbarkeit, Anschlüsse und Funktion prüfen; TI-Herstellerdienstleistungen sind nicht enthalten."
        },
        new()
        {
            Code = "maintenance.ups.onsite",
            Name = "USV / UPS – Jahreswartung vor Ort & Funktionstest",
            PriceNet = 39.00m,
            CustomerPriceNet = 49.00m,
            Notes = "Einmal jährlich vor Ort: Sichtprüfung, Status-/Fehlerprüfung, Batteriezustand soweit auslesbar, Selbst-/Funktionstest, angeschlossene Last und Dokumentation. Batterie, Batterietausch und Reparaturen separat."
        },
        new()
        {
            Code = "maintenance.controller.onsite",
            Name = "Controller / CloudKey – Jahreswartung vor Ort",
            PriceNet = 27.00m,
            Notes = "Einmal jährlich vor Ort: Update-/Backupzustand, Controllerfunktion, Stromversorgung und Anschluss prüfen."
        },
        new()
        {
            Code = "maintenance.other.onsite",
            Name = "Sonstiges Netzwerkgerät – Jahreswartung vor Ort",
            PriceNet = 12.00m,
            Notes = "Einmal jährlich vor Ort: technischer Zustand, Erreichbarkeit/Funktion, Stromversorgung und Anschlüsse prüfen. Arbeiten zwischen den Jahreswartungen nach Supportaufwand."
        },

        new()
        {
            Code = "management.infrastructure.device.monthly",
            Name = "Infrastruktur-/Dokumentationspauschale (Legacy)",
            Category = "Geräteverwaltung",
            BillingUnit = "Legacy",
            PriceNet = 0.00m,
            CustomerPriceNet = 0.00m,
            Notes = "Altposition bis 1.2.16.92. Neue Abrechnung erfolgt standortweise über Infrastruktur 5 / 15 / 30."
        },
        new()
        {
            Code = "management.infrastructure.site.basis.monthly",
            Name = "Infrastruktur 5 – Verwaltung & Monitoring",
            Category = "Geräteverwaltung",
            BillingUnit = "pro Standort / Monat",
            PriceNet = 19.90m,
            CustomerPriceNet = 24.90m,
            MaxDevices = 5,
            Notes = "Bis 5 überwachte Infrastrukturgeräte je Standort. Diese Pauschale deckt laufendes Monitoring, Status-/Ausfallmeldungen, Verwaltung und Pflege der bestehenden Netzwerkdokumentation ab. Aktive technische Jahreswartungen einzelner Geräte, Neuinstallationen, Umbauten, Störungsbeseitigung und Projektarbeiten werden separat berechnet."
        },
        new()
        {
            Code = "management.infrastructure.site.standard.monthly",
            Name = "Infrastruktur 15 – Verwaltung & Monitoring",
            Category = "Geräteverwaltung",
            BillingUnit = "pro Standort / Monat",
            PriceNet = 29.90m,
            CustomerPriceNet = 39.90m,
            MaxDevices = 15,
            Notes = "Bis 15 überwachte Infrastrukturgeräte je Standort. Enthalten sind Monitoring, Verwaltung und Pflege der bestehenden Netzwerkdokumentation; aktive technische Jahreswartungen und Projektarbeiten sind nicht enthalten."
        },
        new()
        {
            Code = "management.infrastructure.site.plus.monthly",
            Name = "Infrastruktur 30 – Verwaltung & Monitoring",
            Category = "Geräteverwaltung",
            BillingUnit = "pro Standort / Monat",
            PriceNet = 49.90m,
            CustomerPriceNet = 59.90m,
            MaxDevices = 30,
            Notes = "Bis 30 überwachte Infrastrukturgeräte je Standort. Enthalten sind Monitoring, Verwaltung und Pflege der bestehenden Netzwerkdokumentation; aktive technische Jahreswartungen und Projektarbeiten sind nicht enthalten."
        },
        new()
        {
            Code = "management.infrastructure.site.individual.monthly",
            Name = "Infrastruktur Individual – Verwaltung & Monitoring",
            Category = "Geräteverwaltung",
            BillingUnit = "pro Standort / Monat",
            PriceNet = 0.00m,
            CustomerPriceNet = 0.00m,
            MaxDevices = 0,
            Notes = "Für Standorte mit mehr als 30 überwachten Infrastrukturgeräten. Preis individuell festlegen; kein automatischer Standardpreis."
        },
        new()
        {
            Code = "management.miradore.device.monthly",
            Name = "Miradore-Geräteverwaltung",
            Category = "Geräteverwaltung",
            BillingUnit = "pro Miradore-Gerät / Monat",
            PriceNet = 2.75m,
            CustomerPriceNet = 5.00m,
            Notes = "EvroTo Standardpauschale je aktiv über Miradore verwaltetem Endgerät. Aktuell Handys/Tablets; PCs/Notebooks können später über dieselbe Leistung abgerechnet werden."
        },
        new()
        {
            Code = "management.domain.monitoring.monthly",
            Name = "Domain- & Website-Monitoring",
            Category = "Website / Monitoring",
            BillingUnit = "pro Domain / Monat",
            PriceNet = 4.90m,
            CustomerPriceNet = 6.90m,
            Notes = "Laufende Überwachung von DNS, Website/HTTPS, SSL/TLS, Mail-DNS und Reputation/Blacklists. Keine WordPress-Updateüberwachung und keine Backups enthalten."
        },
        new()
        {
            Code = "management.wordpress.monitoring.monthly",
            Name = "WordPress-Monitoring",
            Category = "Website / Monitoring",
            BillingUnit = "pro WordPress-Domain / Monat",
            PriceNet = 9.90m,
            CustomerPriceNet = 12.90m,
            Notes = "Enthält Domain-Monitoring plus WordPress-Core-, Plugin- und Theme-Updateüberwachung über SSH/WP-CLI. Keine Sicherungen und keine ausgeführten Updates enthalten."
        },
        new()
        {
            Code = "management.wordpress.backup.monthly",
            Name = "WordPress-Backup",
            Category = "Website / Backup",
            BillingUnit = "pro WordPress-Domain / Monat",
            PriceNet = 14.90m,
            CustomerPriceNet = 19.90m,
            Notes = "Enthält WordPress-Monitoring plus vollständige Website-Sicherungen aus Dateien und Datenbank. Intervall und Aufbewahrung werden pro Domain festgelegt; vor Updates wird unabhängig vom Intervall zusätzlich gesichert."
        },
        new()
        {
            Code = "management.wordpress.care.monthly",
            Name = "WordPress-Betreuung",
            Category = "Website / Betreuung",
            BillingUnit = "pro WordPress-Domain / Monat",
            PriceNet = 29.90m,
            CustomerPriceNet = 39.90m,
            Notes = "Enthält Monitoring und Backup sowie planmäßige Standardupdates mit Vorab-Sicherung und anschließender Prüfung. Fehlerbehebung bei inkompatiblen Plugins/Themes oder Individualentwicklungen nach Aufwand."
        },


        new()
        {
            Code = "license.gdata.enterprise_host.1_10.monthly",
            Name = "G DATA Enterprise Host – 1 bis 10 Hosts",
            Category = "Software / Lizenzen",
            BillingUnit = "pro Host / Monat",
            PriceNet = 4.99m,
            CustomerPriceNet = 5.99m,
            Notes = "Standardpreis bei 1 bis 10 abrechenbaren G DATA Enterprise Hosts."
        },
        new()
        {
            Code = "license.gdata.enterprise_host.11_plus.monthly",
            Name = "G DATA Enterprise Host – ab 11 Hosts",
            Category = "Software / Lizenzen",
            BillingUnit = "pro Host / Monat",
            PriceNet = 4.79m,
            CustomerPriceNet = 5.79m,
            Notes = "Staffelpreis ab 11 abrechenbaren Hosts; der Preis gilt dann für alle Hosts des Kunden."
        },

        new()
        {
            Code = "setup.microsoft365.tenant",
            Name = "Microsoft 365 – Tenant-Ersteinrichtung",
            Category = "Einrichtung / Onboarding",
            BillingUnit = "einmalig pro Firma",
            PriceNet = 0m,
            SetupPriceNet = 99.00m,
            CustomerSetupPriceNet = 149.00m,
            Notes = "Einmalige Tenant-Grundeinrichtung inkl. Domain-/DNS-Anbindung, grundlegender Sicherheits-/Mandanteneinstellungen, Lizenzgrundstruktur und technischer Dokumentation. Benutzeranlage, Geräteeinrichtung und Migrationen werden separat nach Aufwand abgerechnet."
        },
        new()
        {
            Code = "setup.gdata.enterprise_host",
            Name = "G DATA Enterprise Host – Ersteinrichtung",
            Category = "Einrichtung / Onboarding",
            BillingUnit = "einmalig pro Firma",
            PriceNet = 0m,
            SetupPriceNet = 49.00m,
            CustomerSetupPriceNet = 79.00m,
            Notes = "Einmalige Einrichtung der G DATA-Umgebung inkl. Mandanten-/Gruppenzuordnung, Grundkonfiguration der Sicherheitsrichtlinien und Vorbereitung der zentralen Verwaltung. Installation und Sonderanpassungen werden separat nach Aufwand abgerechnet."
        },
        new()
        {
            Code = "setup.miradore.mdm",
            Name = "Miradore MDM – Ersteinrichtung",
            Category = "Einrichtung / Onboarding",
            BillingUnit = "einmalig pro Firma",
            PriceNet = 0m,
            SetupPriceNet = 39.00m,
            CustomerSetupPriceNet = 59.00m,
            Notes = "Einmalige Einrichtung der zentralen Geräteverwaltung inkl. Kunden-/Mandantenzuordnung, Grundkonfiguration, Basisrichtlinien und Vorbereitung der Geräteaufnahme. Umfangreiche Geräteeinrichtung und individuelle Richtlinien werden separat nach Aufwand abgerechnet."
        },
        new()
        {
            Code = "license.microsoft365.business_standard.1m1m",
            Name = "Microsoft 365 Business Standard – 1M1M",
            Category = "Software / Lizenzen",
            BillingUnit = "pro Lizenz / Monat",
            PriceNet = 14.04m,
            CustomerPriceNet = 14.90m,
            Notes = "Monatlich kündbar, monatliche Abrechnung. Bestandskunde 14,04 EUR / Kunde 14,90 EUR netto je Lizenz und Monat."
        },
        new()
        {
            Code = "license.microsoft365.business_standard.1m1j",
            Name = "Microsoft 365 Business Standard – 1M1J",
            Category = "Software / Lizenzen",
            BillingUnit = "pro Lizenz / Monat",
            PriceNet = 11.90m,
            CustomerPriceNet = 12.90m,
            Notes = "12 Monate Vertragslaufzeit, monatliche Abrechnung. Bestandskunde 11,90 EUR / Kunde 12,90 EUR netto je Lizenz und Monat."
        },
        new()
        {
            Code = "license.microsoft365.business_standard.1j1j",
            Name = "Microsoft 365 Business Standard – 1J1J",
            Category = "Software / Lizenzen",
            BillingUnit = "pro Lizenz / Jahr",
            PriceNet = 142.80m,
            CustomerPriceNet = 154.80m,
            Notes = "12 Monate Vertragslaufzeit, jährliche Abrechnung. Jahrespreis; die Monatsübersicht zeigt aus Sicherheitsgründen nur 1/12 als kalkulatorischen Monatswert."
        },
        new()
        {
            Code = "license.microsoft365.exchange_plan1.1m1m",
            Name = "Exchange Online Plan 1 – 1M1M",
            Category = "Software / Lizenzen",
            BillingUnit = "pro Lizenz / Monat",
            PriceNet = 4.44m,
            CustomerPriceNet = 4.90m,
            Notes = "Monatlich kündbar, monatliche Abrechnung. Bestandskunde 4,44 EUR / Kunde 4,90 EUR netto je Lizenz und Monat."
        },
        new()
        {
            Code = "license.microsoft365.exchange_plan1.1m1j",
            Name = "Exchange Online Plan 1 – 1M1J",
            Category = "Software / Lizenzen",
            BillingUnit = "pro Lizenz / Monat",
            PriceNet = 3.90m,
            CustomerPriceNet = 4.20m,
            Notes = "12 Monate Vertragslaufzeit, monatliche Abrechnung. Bestandskunde 3,90 EUR / Kunde 4,20 EUR netto je Lizenz und Monat."
        },
        new()
        {
            Code = "license.microsoft365.exchange_plan1.1j1j",
            Name = "Exchange Online Plan 1 – 1J1J",
            Category = "Software / Lizenzen",
            BillingUnit = "pro Lizenz / Jahr",
            PriceNet = 46.80m,
            CustomerPriceNet = 50.40m,
            Notes = "12 Monate Vertragslaufzeit, jährliche Abrechnung. Jahrespreis; die Monatsübersicht zeigt aus Sicherheitsgründen nur 1/12 als kalkulatorischen Monatswert."
        },
        new()
        {
            Code = "siteagent.hardware.purchase",
            Name = "Site Agent – Kaufgerät",
            Category = "Site Agent",
            BillingUnit = "einmalig pro Gerät",
            PriceNet = 0m,
            SetupPriceNet = 249.00m,
            CustomerSetupPriceNet = 279.00m,
            Notes = "Betriebsfertige EvroTo Site-Agent-Hardware als Kaufgerät. Hardwarepreis ohne Ersteinrichtung; die Site-Agent-Ersteinrichtung wird separat berechnet."
        },
        new()
        {
            Code = "siteagent.hardware.rental.monthly",
            Name = "Site Agent – Mietgerät",
            Category = "Site Agent",
            BillingUnit = "pro Gerät / Monat",
            PriceNet = 12.90m,
            CustomerPriceNet = 14.90m,
            Notes = "Mietgerät inkl. Hardwarebereitstellung und normalem Hardware-Austauschrisiko. Mindestlaufzeit 24 Monate; das Gerät bleibt Eigentum von EvroTo. Ersteinrichtung separat."
        },
        new()
        {
            Code = "setup.siteagent",
            Name = "Site Agent – Ersteinrichtung",
            Category = "Site Agent",
            BillingUnit = "einmalig pro Gerät",
            PriceNet = 0m,
            SetupPriceNet = 79.00m,
            CustomerSetupPriceNet = 99.00m,
            Notes = "Einmalige Montage, Grundinstallation, Registrierung in EvroTo Connect, Netzwerkkonfiguration sowie Funktions- und Update-Test des Site Agents."
        },
        new()
        {
            Code = "management.phone.monthly",
            Name = "IP-Telefon – Verwaltung",
            Category = "Geräteverwaltung",
            BillingUnit = "pro Gerät / Monat",
            PriceNet = 1.50m,
            Notes = "Provisionierung/Firmware; derzeit nicht automatisch gebucht."
        },
        new()
        {
            Code = "backup.synology.m365.user.monthly",
            Name = "Synology Microsoft-365-Backup",
            Category = "Backup",
            BillingUnit = "pro Benutzer / Monat",
            PriceNet = 4.99m,
            CustomerPriceNet = 6.99m,
            SetupPriceNet = 49.00m,
            CustomerSetupPriceNet = 79.00m,
            Notes = "Buchbare M365-Backup-Leistung je aktivem Mitarbeiter. Einrichtung einmal pro Firma; Bestandskunden werden beim Hinzufügen standardmäßig auf Nicht berechnen gesetzt. Die Freigabe im Client erfolgt über die Mitarbeiter-Zuordnung."
        },
        new()
        {
            Code = "backup.terra.cloud.100gb.monthly",
            Name = "TERRA Cloud Backup – 100 GB",
            Category = "Backup",
            BillingUnit = "pro Kunde / Monat",
            PriceNet = 39.00m,
            CustomerPriceNet = 39.00m,
            IncludedStorageGb = 100,
            MaxDevices = 5,
            Notes = "TERRA Cloud Backup mit 100 GB Sicherungsspeicher inkl. laufender Statusüberwachung über EvroTo Connect. Wiederherstellungen, Störungsbeseitigungen und weiterführende Arbeiten werden separat nach Aufwand bzw. Supportkontingent abgerechnet."
        },
        new()
        {
            Code = "backup.terra.cloud.500gb.monthly",
            Name = "TERRA Cloud Backup – 500 GB",
            Category = "Backup",
            BillingUnit = "pro Kunde / Monat",
            PriceNet = 69.00m,
            CustomerPriceNet = 69.00m,
            IncludedStorageGb = 500,
            MaxDevices = 0,
            Notes = "TERRA Cloud Backup mit 500 GB Sicherungsspeicher inkl. laufender Statusüberwachung über EvroTo Connect. Wiederherstellungen, Störungsbeseitigungen und weiterführende Arbeiten werden separat nach Aufwand bzw. Supportkontingent abgerechnet."
        },
        new()
        {
            Code = "setup.terra.cloud.backup",
            Name = "TERRA Cloud Backup – Ersteinrichtung",
            Category = "Backup",
            BillingUnit = "einmalig pro System",
            PriceNet = 0m,
            SetupPriceNet = 79.00m,
            CustomerSetupPriceNet = 99.00m,
            Notes = "Einmalige Einrichtung des TERRA Cloud Backups inkl. Vault-/Agent-Anbindung, Anlage der Sicherungsaufgabe, Zeitplan und erstem Funktionstest. Größere Datenmigrationen und Wiederherstellungen werden separat nach Aufwand abgerechnet."
        },
        new() { Code = "support.work.15min", Name = "Zusätzliche Support-/Arbeitszeit", Category = "Support / Arbeitszeit", BillingUnit = "pro 15 Minuten", PriceNet = 20.00m, Notes = "Fallbackpreis für zusätzliche Arbeitszeit. Normalerweise gilt der Preis des gewählten Vertragspakets; kundenindividuelle Abweichungen sind unter Abrechnung / Wartung möglich." },
        new()
        {
            Code = "support.afterhours.incident",
            Name = "Support außerhalb gebuchter Servicezeit",
            Category = "Support / Sonderzeit",
            BillingUnit = "je Vorgang",
            PriceNet = 39.00m,
            CustomerPriceNet = 49.00m,
            Notes = "Nur bei vom berechtigten Ansprechpartner freigegebener, tatsächlich außerhalb des gebuchten Supportfensters ausgeführter Supportarbeit. Geplante Wartungen und interne Arbeiten von EvroTo sind ausdrücklich ausgenommen."
        },
        new()
        {
            Code = "support.emergency.base",
            Name = "Notdienst – Grundpauschale",
            Category = "Support / Sonderzeit",
            BillingUnit = "je Vorgang",
            PriceNet = 89.00m,
            CustomerPriceNet = 109.00m,
            Notes = "Für außerplanmäßige Notdienste nachts, an Wochenenden oder Feiertagen nach Verfügbarkeit. Keine garantierte 24/7-Bereitschaft. Geplante Wartungen sind ausgenommen."
        },
        new()
        {
            Code = "support.emergency.15min",
            Name = "Notdienst – Arbeitszeit",
            Category = "Support / Sonderzeit",
            BillingUnit = "pro 15 Minuten",
            PriceNet = 30.00m,
            CustomerPriceNet = 35.00m,
            Notes = "Arbeitszeit für beauftragten Notdienst. Vertragskontingente werden für Notdienst nicht verwendet. Geplante Wartungen sind ausgenommen."
        }
    ];
}
