/*
 * Holds the built-in default service catalogue for private customers and the response types that
 * carry the published price lists. The defaults are one static read-only list, built once on first
 * use, whose entries are told apart by a code string and carry a gross price, a sort position and,
 * for some entries, list visibility flags. The price list response keeps regular and emergency
 * entries in separate lists, each with its own notice text. Each price item carries its price only
 * as display text.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Zentrale 2026-Standardwerte für privatkundenbezogene Dienstleistungen.
/// Bestehende Datenbankwerte haben in WerkzeugApi Vorrang; ausschließlich
/// passende, nicht verwendete Code-Aliaswerte werden mit diesen Werten
/// aktualisiert. So wird kein CatalogServiceId kopiert oder überschrieben.
/// </summary>
public static class PrivateCustomerCatalogDefaults
{
    /// <summary>
    /// Every entry sets Code, Name, GrossPrice, SortOrder and Description. Category, BillingUnit
    /// and the three ShowIn flags are set only where an entry needs them, so the other entries take
    /// the item type's own defaults. SortOrder rises in steps of ten, which leaves room to insert
    /// entries between neighbours. The two emergency entries start at 1010, so they sort after all
    /// sixteen regular ones.
    /// </summary>
    public static IReadOnlyList<PrivateCustomerCatalogDefaultItem> All { get; } =
    [
        new()
        {
            // Each code in the list is distinct. The express entry is a surcharge rather than a
            // full price: its description adds it to the standard diagnosis, so 29.95 plus 20.00
            // gives an express total of 49.95. The over-25 km travel entry has GrossPrice null and
            // supplies PublicPriceText instead.
            Code = "PRIVATE_QUICK_DIAGNOSTIC",
            Name = "Standard-Diagnose (3-5 Werktage)",
            GrossPrice = 29.95m,
            SortOrder = 10,
            Description = "Technische Diagnose und erste Einschätzung des Problems. Bearbeitungszeit in der Regel 3-5 Werktage."
        },
        new()
        {
            Code = "PRIVATE_EXPRESS_DIAGNOSTIC",
            Name = "Express-/24h-Zuschlag",
            GrossPrice = 20.00m,
            SortOrder = 20,
            Description = "Zuschlag zur Standard-Diagnose für priorisierte Bearbeitung innerhalb von ca. 24 Stunden. Gesamtpreis der Express-Diagnose: Standard-Diagnose plus Express-Zuschlag."
        },
        new()
        {
            Code = "PRIVATE_TRAVEL_UP_TO_25KM",
            Name = "Anfahrt im Raum Münster (bis 25 km)",
            GrossPrice = 25.00m,
            SortOrder = 30,
            Description = "Anfahrt zum Kunden innerhalb eines Radius von 25 km."
        },
        new()
        {
            Code = "PRIVATE_TRAVEL_OVER_25KM",
            Name = "Anfahrten über 25 km",
            GrossPrice = null,
            PublicPriceText = "Kosten nach Vereinbarung",
            SortOrder = 40,
            Description = "Anfahrtskosten werden individuell nach Entfernung vereinbart."
        },
        new()
        {
            Code = "PRIVATE_WINDOWS_INSTALLATION",
            Name = "Windows-Installation",
            GrossPrice = 69.95m,
            SortOrder = 50,
            Description = "Neuinstallation von Windows inklusive Treiberinstallation, Updates und Grundeinstellungen. Voraussetzung ist eine funktionsfähige Hardware."
        },
        new()
        {
            Code = "PRIVATE_ANNUAL_MAINTENANCE",
            Name = "Jährliche Wartung und Überprüfung PC oder Notebook",
            GrossPrice = 99.95m,
            SortOrder = 60,
            Description = "Systemcheck, Updateprüfung, Bereinigung des Systems sowie Überprüfung der grundlegenden Sicherheit."
        },
        new()
        {
            Code = "PRIVATE_HEALTH_VIRUS_CHECK",
            Name = "PC Gesundheitscheck / Virenprüfung",
            GrossPrice = 59.95m,
            SortOrder = 70,
            Description = "Ausführlicher Scan auf Schadsoftware, Überprüfung von Autostarts, Systemzustand und Sicherheitsstatus."
        },
        new()
        {
            Code = "PRIVATE_PC_CLEANING",
            Name = "PC Reinigung",
            GrossPrice = 29.95m,
            SortOrder = 80,
            Description = "Reinigung von Lüftern und Gehäuse eines Desktop-PCs zur Verbesserung der Kühlung. Ein sauberer PC läuft meist leiser, kühler und zuverlässiger."
        },
        new()
        {
            Code = "PRIVATE_NOTEBOOK_CLEANING",
            Name = "Notebook Reinigung",
            GrossPrice = 49.95m,
            SortOrder = 90,
            Description = "Öffnen des Gerätes und Reinigung von Lüfter und Kühlsystem. Dadurch wird Überhitzung reduziert und die Lebensdauer des Geräts verbessert."
        },
        new()
        {
            Code = "PRIVATE_DATA_TRANSFER",
            Name = "Datenübertragung / Datensicherung",
            GrossPrice = 69.95m,
            SortOrder = 100,
            Description = "Übertragung persönlicher Daten von einer funktionierenden Festplatte auf ein anderes Gerät oder Speichermedium. Diese Pauschale gilt bei Durchführung in der Firma."
        },
        new()
        {
            Code = "PRIVATE_BACKUP_SETUP",
            Name = "Backup-Einrichtung",
            GrossPrice = 49.95m,
            SortOrder = 110,
            Description = "Einrichtung einer Datensicherung auf externe Festplatte oder anderes Speichermedium."
        },
        new()
        {
            Code = "PRIVATE_ROUTER_SETUP",
            Name = "Internetanschluss / Router einrichten",
            GrossPrice = 89.95m,
            SortOrder = 120,
            Description = "Einrichtung des Internetzugangs, WLAN-Konfiguration sowie Anschluss und Test der Geräte."
        },
        new()
        {
            Code = "PRIVATE_PRINTER_SETUP",
            Name = "Drucker aufbauen und einrichten",
            GrossPrice = 49.95m,
            SortOrder = 130,
            Description = "Anschluss des Druckers, Installation der Treiber und Testdruck."
        },
        new()
        {
            Code = "PRIVATE_GDATA_ANTIVIRUS",
            Name = "GData Antiviren-Programm (jährliche Lizenz)",
            BillingUnit = "pro Rechner / Jahr",
            GrossPrice = 39.95m,
            SortOrder = 140,
            Description = "Lieferung und Aktivierung der jährlichen Antivirus-Lizenz für einen Rechner."
        },
        new()
        {
            Code = "PRIVATE_PHONE_SHORT_SUPPORT",
            Name = "Telefonischer Kurz-Support (bis ca. 10 Minuten)",
            GrossPrice = 10.00m,
            SortOrder = 150,
            Description = "Kurze telefonische Unterstützung bei kleineren Problemen oder Fragen (bis ca. 10 Minuten)."
        },
        new()
        {
            Code = "PRIVATE_ONSITE_WORK",
            Name = "Vor-Ort-Arbeiten (Software & Hardware)",
            BillingUnit = "pro 30 Minuten",
            GrossPrice = 35.00m,
            SortOrder = 160,
            Description = "Allgemeine IT-Arbeiten beim Kunden vor Ort wie Fehlerbehebung, Hardwareaustausch oder Softwareprobleme."
        },
        new()
        {
            Code = "PRIVATE_EMERGENCY_FLAT_FEE",
            Name = "Notdienstpauschale",
            Category = "Privatkunden / Notdienst",
            GrossPrice = 89.95m,
            SortOrder = 1010,
            ShowInPrivateSupport = false,
            ShowInPrivatePriceList = false,
            ShowInEmergencyPriceList = true,
            Description = "Pauschale für die Aktivierung des 24h-IT-Notdienstes."
        },
        new()
        {
            Code = "PRIVATE_EMERGENCY_HOURLY",
            Name = "Arbeitszeit im Notdienst",
            Category = "Privatkunden / Notdienst",
            BillingUnit = "pro Stunde",
            GrossPrice = 100.00m,
            SortOrder = 1020,
            ShowInPrivateSupport = false,
            ShowInPrivatePriceList = false,
            ShowInEmergencyPriceList = true,
            Description = "Die erste Stunde wird vollständig berechnet; danach erfolgt die Abrechnung im 30-Minuten-Takt."
        }
    ];
}

/// <summary>
/// Einheitliche Katalogantwort für Self- und Cloud-Portal. Die listenspezifischen Flags stehen im jeweiligen
/// Katalogeintrag; die API ermittelt Privat- und Notdienstlisten aus denselben aktiven CatalogServices.
/// </summary>
public sealed class PrivateSupportPriceListResponse
{
    /// <summary>
    /// Success and Message report the outcome. When the JSON omits the lists or notices below, they
    /// stay as the empty values created here rather than null.
    /// </summary>
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public List<PrivateSupportPriceItem> Services { get; set; } = [];
    /// <summary>
    /// Emergency entries travel apart from Services, so a client can show them as a separate
    /// section without filtering a mixed list.
    /// </summary>
    public List<PrivateSupportPriceItem> EmergencyServices { get; set; } = [];
    /// <summary>
    /// GeneralNotice belongs to the regular list and EmergencyNotice to the emergency list.
    /// </summary>
    public string GeneralNotice { get; set; } = "";
    public string EmergencyNotice { get; set; } = "";
}

/// <summary>
/// Display form of one catalogue entry. It has no numeric price and no visibility flags, so a
/// client receiving it can neither filter nor reprice it.
/// </summary>
public sealed class PrivateSupportPriceItem
{
    /// <summary>
    /// Code is the catalogue key, such as PRIVATE_QUICK_DIAGNOSTIC. It is the same kind of value
    /// held in ServiceCatalogCode on packages and products.
    /// </summary>
    public string Code { get; set; } = "";
    public string Name { get; set; } = "";
    public string Category { get; set; } = "";
    /// <summary>
    /// PriceText is free text, so it can hold a formatted amount or wording for an entry without a
    /// fixed price, such as over-25 km travel with a null GrossPrice.
    /// </summary>
    public string PriceText { get; set; } = "";
    public string Description { get; set; } = "";
    /// <summary>
    /// With the default values, sorting ascending puts the standard diagnosis (10) first and the
    /// emergency hourly rate (1020) last.
    /// </summary>
    public int SortOrder { get; set; }
}
