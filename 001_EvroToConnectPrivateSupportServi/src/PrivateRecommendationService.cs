/*
 * Builds a ranked list of support recommendations for a private customer's PC from one diagnostic
 * snapshot and a price list. Build picks the supplied prices, or the catalog defaults when none
 * are supplied. It then runs each rule method in turn against a shared result list. Each rule
 * checks its own thresholds and appends at most a few items, whose offer text is filled from the
 * matching price entry or from generic wording when that entry is missing. Build then drops items
 * with a repeated Key and sorts the rest by urgency and title. No state is kept between calls.
 */
using EvroTo.Connect.Shared.Contracts;

namespace EvroTo.Connect.PrivateSupport.Services;

public sealed class PrivateRecommendationService
{
    /// <summary>
    /// Every rule appends to the same list, so the list order before the final sort is simply call
    /// order. Display order comes only from the sort below.
    /// </summary>
    public List<PrivateSupportRecommendationItem> Build(PrivatePcDiagnosticSnapshot diagnostic, IReadOnlyList<PrivateSupportPriceItem> priceList)
    {
        // The property pattern is false for both null and an empty list, so either case switches
        // to the catalog defaults instead of producing offers with no prices.
        IReadOnlyList<PrivateSupportPriceItem> prices = priceList is { Count: > 0 } ? priceList : BuildFallbackPrices();
        List<PrivateSupportRecommendationItem> result = [];

        // If two rules ever produced the same Key, the item from the earlier call here would be
        // the one kept, because the grouping below takes the first of each group.
        AddOperatingSystemRecommendation(result, diagnostic, prices);
        AddDeviceAgeRecommendation(result, diagnostic, prices);
        AddMemoryRecommendation(result, diagnostic, prices);
        AddBatteryRecommendation(result, diagnostic, prices);
        AddSecurityRecommendation(result, diagnostic, prices);
        AddStorageRecommendation(result, diagnostic, prices);
        AddBackupRecommendation(result, diagnostic, prices);
        AddNetworkRecommendation(result, diagnostic, prices);
        AddMaintenanceRecommendation(result, diagnostic, prices);
        AddPrinterRecommendations(result, diagnostic, prices);

        // Keys are compared case-insensitively, so "Disk-Status" and "disk-status" would collapse
        // to one item. The sort puts "Handlungsbedarf" (rank 3) first, then "Empfehlung" (2), then
        // "Info" and any other label (1). Ties are ordered by Title using the default string
        // comparer.
        return result
            .GroupBy(x => x.Key, StringComparer.OrdinalIgnoreCase)
            .Select(x => x.First())
            .OrderByDescending(x => LevelRank(x.Level))
            .ThenBy(x => x.Title)
            .ToList();
    }

    /// <summary>
    /// Used by Build when no prices are passed in, and callable on its own. It keeps only catalog
    /// entries flagged for private support and orders them by SortOrder. Each entry is mapped to a
    /// price item whose text comes from FormatFallbackPrice.
    /// </summary>
    public IReadOnlyList<PrivateSupportPriceItem> BuildFallbackPrices()
    {
        return EvroTo.Connect.Shared.Contracts.PrivateCustomerCatalogDefaults.All
            .Where(x => x.ShowInPrivateSupport)
            .OrderBy(x => x.SortOrder)
            .Select(x => new PrivateSupportPriceItem
            {
                Code = x.Code,
                Name = x.Name,
                Category = x.Category,
                PriceText = FormatFallbackPrice(x),
                Description = x.Description,
                SortOrder = x.SortOrder
            })
            .ToList();
    }

    /// <summary>
    /// Adds the "legacy-windows" item only when IsLegacyWindows matches the reported OS string. The
    /// OS string is inserted verbatim into both the message and the suggested ticket text.
    /// </summary>
    private static void AddOperatingSystemRecommendation(
        ICollection<PrivateSupportRecommendationItem> result,
        PrivatePcDiagnosticSnapshot d,
        IReadOnlyList<PrivateSupportPriceItem> prices)
    {
        if (!IsLegacyWindows(d.OperatingSystem))
        {
            return;
        }

        // When the installation price is absent, the offer falls back to a generic check-or-new-PC
        // sentence instead of a name and price.
        PrivateSupportPriceItem? price = Find(prices, "PRIVATE_WINDOWS_INSTALLATION");
        string offer = price is null
            ? "Prüfung auf Windows-11-Eignung bzw. Angebot für einen neuen PC."
            : $"{price.Name}: {price.PriceText}, sofern die Hardware für Windows 11 geeignet ist. Alternativ erstellt AldeRen-IT gern ein Angebot für einen neuen PC.";

        result.Add(new PrivateSupportRecommendationItem
        {
            Key = "legacy-windows",
            Level = "Handlungsbedarf",
            Title = "Windows / PC modernisieren",
            Message = $"Auf diesem PC läuft {d.OperatingSystem}. Ältere Windows-Versionen sollten aus Sicherheits- und Supportgründen nicht dauerhaft weiterbetrieben werden. AldeRen-IT kann prüfen, ob ein Upgrade sinnvoll möglich ist oder ob ein neuer Rechner wirtschaftlicher ist.",
            OfferText = offer,
            ServiceCode = "PRIVATE_WINDOWS_INSTALLATION",
            TicketCategory = "Aufrüstung / neuer PC",
            SuggestedTicketText = $"Die AldeRen-IT Soforthilfe hat auf meinem PC {d.OperatingSystem} erkannt. Bitte prüfen Sie, ob ein Upgrade auf Windows 11 sinnvoll möglich ist oder ob Sie mir einen neuen PC empfehlen würden."
        });
    }

    /// <summary>
    /// Devices estimated under 8 years old get nothing. From 8 to just under 10 years the item is
    /// "Info", and from 10 years it is "Empfehlung". For example, 9.3 years gives "Info" and is
    /// shown as "9.3" or "9,3" depending on the current culture. Unlike most rules, no ServiceCode
    /// is set here.
    /// </summary>
    private static void AddDeviceAgeRecommendation(
        ICollection<PrivateSupportRecommendationItem> result,
        PrivatePcDiagnosticSnapshot d,
        IReadOnlyList<PrivateSupportPriceItem> prices)
    {
        if (d.EstimatedDeviceAgeYears < 8)
        {
            return;
        }

        PrivateSupportPriceItem? price = Find(prices, "PRIVATE_QUICK_DIAGNOSTIC");


        result.Add(new PrivateSupportRecommendationItem
        {
            Key = "older-device",
            Level = d.EstimatedDeviceAgeYears >= 10 ? "Empfehlung" : "Info",
            Title = "Wirtschaftlichkeit von Aufrüstung oder neuem PC prüfen",
            Message = $"Das BIOS-Datum deutet auf ein Gerätealter von ungefähr {d.EstimatedDeviceAgeYears:0.0} Jahren hin. Das ist nur ein technischer Richtwert. Bei älteren Geräten lohnt sich vor größeren Investitionen eine kurze Prüfung, ob RAM/SSD-Aufrüstung noch sinnvoll ist oder ein neuer PC wirtschaftlicher wäre.",
            OfferText = price is null ? "AldeRen-IT prüft gern Aufrüstbarkeit und Alternativen." : $"{price.Name}: {price.PriceText}; bei Kauf/Beauftragung kann die weitere Vorgehensweise individuell abgestimmt werden.",
            TicketCategory = "Aufrüstung / neuer PC",
            SuggestedTicketText = "Die AldeRen-IT Soforthilfe stuft meinen PC als älteres Gerät ein. Bitte prüfen Sie, ob sich eine Aufrüstung noch lohnt oder ob Sie mir einen neuen PC empfehlen würden."
        });
    }

    /// <summary>
    /// Nothing is added when there is no battery object, when it reports as not present, or when
    /// wear is below 30 percent. Wear from 30 up to just under 50 gives "Info", and 50 or more
    /// gives "Empfehlung". For example, 42 percent wear gives "Info" with the text "42%".
    /// </summary>
    private static void AddBatteryRecommendation(
        ICollection<PrivateSupportRecommendationItem> result,
        PrivatePcDiagnosticSnapshot d,
        IReadOnlyList<PrivateSupportPriceItem> prices)
    {
        PrivateBatteryDiagnosticItem? battery = d.Battery;
        if (battery is null || !battery.Present || battery.WearPercent < 30)
        {
            return;
        }

        // This reuses the quick-diagnostic price. The offer quotes only its PriceText, because the
        // battery and its installation are priced separately.
        PrivateSupportPriceItem? price = Find(prices, "PRIVATE_QUICK_DIAGNOSTIC");
        result.Add(new PrivateSupportRecommendationItem
        {
            Key = "battery-wear",
            Level = battery.WearPercent >= 50 ? "Empfehlung" : "Info",
            Title = "Notebook-Akku prüfen",
            Message = $"Der Akku zeigt, soweit Windows die Werte bereitstellt, etwa {battery.WearPercent:0}% Verschleiß. Bei deutlich kürzerer Laufzeit kann ein Akkutausch sinnvoll sein.",
            OfferText = price is null ? "AldeRen-IT kann einen passenden Akku und die Austauschmöglichkeit prüfen." : $"Prüfung/Diagnose: {price.PriceText}. Akku und Einbau nach Gerät und Aufwand.",
            TicketCategory = "Aufrüstung / neuer PC",
            SuggestedTicketText = $"Die AldeRen-IT Soforthilfe meldet bei meinem Notebook-Akku etwa {battery.WearPercent:0}% Verschleiß. Bitte prüfen Sie, ob ein Akkutausch sinnvoll und möglich ist."
        });
    }

    /// <summary>
    /// d.Backup is read without a null check, so the snapshot must always carry a backup object.
    /// Any positive backup evidence suppresses the item entirely.
    /// </summary>
    private static void AddBackupRecommendation(
        ICollection<PrivateSupportRecommendationItem> result,
        PrivatePcDiagnosticSnapshot d,
        IReadOnlyList<PrivateSupportPriceItem> prices)
    {
        if (d.Backup.AnyBackupEvidence)
        {
            return;
        }

        PrivateSupportPriceItem? price = Find(prices, "PRIVATE_BACKUP_SETUP");
        result.Add(new PrivateSupportRecommendationItem
        {
            Key = "backup-missing",
            Level = "Empfehlung",
            Title = "Regelmäßige Datensicherung einrichten",
            Message = "Die Soforthilfe konnte keine eindeutige regelmäßige Datensicherung erkennen. Das ist kein Beweis, dass kein Backup vorhanden ist, aber wichtige Fotos, Dokumente und E-Mails sollten auf mindestens einem zusätzlichen Datenträger oder geeigneten Cloud-Ziel gesichert werden.",
            OfferText = price is null ? "AldeRen-IT kann eine passende Datensicherung einrichten." : $"{price.Name}: {price.PriceText} (Speichermedium ggf. zusätzlich).",
            ServiceCode = "PRIVATE_BACKUP_SETUP",
            TicketCategory = "Wartung / Pflege",
            SuggestedTicketText = "Die AldeRen-IT Soforthilfe konnte bei meinem PC keine eindeutige regelmäßige Datensicherung erkennen. Bitte beraten Sie mich zu einer passenden Backup-Lösung."
        });
    }

    private static void AddNetworkRecommendation(
        ICollection<PrivateSupportRecommendationItem> result,
        PrivatePcDiagnosticSnapshot d,
        IReadOnlyList<PrivateSupportPriceItem> prices)
    {
        // A negative signal value is never counted as weak, so a negative reading does not trigger
        // this rule. For example, 35 counts as weak, while -1 and 50 do not. Packet loss to the
        // gateway counts from 25 percent upward.
        bool weakWifi = d.WifiSignalPercent >= 0 && d.WifiSignalPercent < 50;
        bool gatewayLoss = d.GatewayPacketLossPercent >= 25;
        if (!weakWifi && !gatewayLoss)
        {
            return;
        }

        PrivateSupportPriceItem? price = Find(prices, "PRIVATE_ROUTER_SETUP");
        // Only the findings that actually fired are listed, joined with "; ". With both, the
        // message reads like "WLAN-Signal nur 35%; 30% Paketverlust zum Router/Gateway.".
        List<string> findings = [];
        if (weakWifi)
        {
            findings.Add($"WLAN-Signal nur {d.WifiSignalPercent}%");
        }

        if (gatewayLoss)
        {
            findings.Add($"{d.GatewayPacketLossPercent:0}% Paketverlust zum Router/Gateway");
        }

        result.Add(new PrivateSupportRecommendationItem
        {
            Key = "network-quality",
            Level = "Empfehlung",
            Title = "WLAN / Netzwerk prüfen",
            Message = "Die Soforthilfe hat Hinweise auf eine schwache oder instabile lokale Netzwerkverbindung gefunden: " + string.Join("; ", findings) + ".",
            OfferText = price is null ? "AldeRen-IT kann Router, WLAN und Netzwerkverbindung prüfen." : price.Name + ": " + price.PriceText + ".",
            ServiceCode = "PRIVATE_ROUTER_SETUP",
            TicketCategory = "Internet",
            SuggestedTicketText = "Die AldeRen-IT Soforthilfe meldet eine auffällige WLAN-/Netzwerkverbindung. Bitte prüfen Sie Router, WLAN und Verbindung."
        });
    }


    /// <summary>
    /// This fires only when the OS string contains "Windows 11" and RAM is above 0 and at most 8.5
    /// GB. For example, 7.9 GB triggers the item, while 0 (unknown) and 16 GB do not.
    /// OperatingSystem is dereferenced directly here, so it must not be null.
    /// </summary>
    private static void AddMemoryRecommendation(
        ICollection<PrivateSupportRecommendationItem> result,
        PrivatePcDiagnosticSnapshot d,
        IReadOnlyList<PrivateSupportPriceItem> prices)
    {
        if (!d.OperatingSystem.Contains("Windows 11", StringComparison.OrdinalIgnoreCase) ||
            d.RamGb <= 0 || d.RamGb > 8.5m)
        {
            return;
        }

        // No RAM price is quoted. The on-site work price is mentioned only as an optional add-on
        // when it exists.
        PrivateSupportPriceItem? onsitePrice = Find(prices, "PRIVATE_ONSITE_WORK");
        string offer = onsitePrice is null
            ? "AldeRen-IT kann prüfen, ob und zu welchem Preis Ihr Gerät auf 16 GB RAM aufgerüstet werden kann."
            : $"RAM und Hardware werden passend zum Gerät angeboten. Falls Arbeiten vor Ort gewünscht sind: {onsitePrice.Name}: {onsitePrice.PriceText}.";

        result.Add(new PrivateSupportRecommendationItem
        {
            Key = "windows11-low-ram",
            Level = "Empfehlung",
            Title = "16 GB Arbeitsspeicher prüfen",
            Message = $"Windows 11 läuft auf diesem PC mit {d.RamGb:0.0} GB RAM. Für mehrere Programme, Browser-Tabs und einen flüssigeren Alltag sind 16 GB bei vielen PCs sinnvoll. Eine Aufrüstung sollte geräteabhängig geprüft werden.",
            OfferText = offer,
            TicketCategory = "Aufrüstung / neuer PC",
            SuggestedTicketText = $"Die AldeRen-IT Soforthilfe hat auf meinem Windows-11-PC {d.RamGb:0.0} GB RAM erkannt. Bitte prüfen Sie, ob eine Aufrüstung auf 16 GB möglich und sinnvoll ist."
        });
    }

    /// <summary>
    /// All three price lookups run up front, because several of the checks below share them.
    /// </summary>
    private static void AddSecurityRecommendation(
        ICollection<PrivateSupportRecommendationItem> result,
        PrivatePcDiagnosticSnapshot d,
        IReadOnlyList<PrivateSupportPriceItem> prices)
    {
        PrivateSupportPriceItem? healthPrice = Find(prices, "PRIVATE_HEALTH_VIRUS_CHECK");
        PrivateSupportPriceItem? gdataPrice = Find(prices, "PRIVATE_GDATA_ANTIVIRUS");
        PrivateSupportPriceItem? onsitePrice = Find(prices, "PRIVATE_ONSITE_WORK");

        // A null or blank antivirus string gives the "no-antivirus" item and returns at once. In
        // that case the firewall and encryption checks below are skipped for this snapshot.
        if (string.IsNullOrWhiteSpace(d.Antivirus))
        {
            result.Add(new PrivateSupportRecommendationItem
            {
                Key = "no-antivirus",
                Level = "Handlungsbedarf",
                Title = "Virenschutz prüfen lassen",
                Message = "Windows meldet der Soforthilfe keinen aktiven Virenschutz. Das kann technische Gründe haben, sollte aber zeitnah geprüft werden.",
                OfferText = JoinOffers(healthPrice, gdataPrice),
                ServiceCode = "PRIVATE_HEALTH_VIRUS_CHECK",
                TicketCategory = "Virus / Sicherheit",
                SuggestedTicketText = "Die AldeRen-IT Soforthilfe konnte auf meinem PC keinen Virenschutz erkennen. Bitte prüfen Sie den Sicherheitsstatus und beraten Sie mich zu G DATA."
            });
            return;
        }

        // Reached only with a non-blank antivirus string. The item is added only when every listed
        // product is a built-in Windows one.
        if (IsDefenderOnly(d.Antivirus))
        {
            string defenderOffer = gdataPrice is null
                ? "AldeRen-IT kann Sie zu einer zusätzlich betreuten G-DATA-Sicherheitslösung beraten."
                : $"{gdataPrice.Name}: {gdataPrice.PriceText}.";
            // The on-site suffix is added after the base offer, which may be either the generic
            // sentence or the antivirus price.
            if (onsitePrice is not null)
            {
                defenderOffer += $" Einrichtung durch AldeRen-IT nach Terminvereinbarung; bei gewünschter Vor-Ort-Einrichtung gilt {onsitePrice.PriceText}.";
            }
            else
            {
                defenderOffer += " Einrichtung durch AldeRen-IT nach Terminvereinbarung.";
            }

            result.Add(new PrivateSupportRecommendationItem
            {
                Key = "defender-only",
                Level = "Info",
                Title = "G DATA als betreute Sicherheitslösung",
                Message = "Microsoft Defender ist aktiv und bietet einen grundlegenden Windows-Schutz. Wenn Sie eine zusätzlich durch AldeRen-IT betreute Sicherheitslösung wünschen, können wir G DATA einrichten und bei Fragen unterstützen.",
                OfferText = defenderOffer,
                ServiceCode = "PRIVATE_GDATA_ANTIVIRUS",
                TicketCategory = "Virus / Sicherheit",
                SuggestedTicketText = "Auf meinem PC ist derzeit Microsoft Defender aktiv. Ich interessiere mich für G DATA über AldeRen-IT und möchte mich zur Einrichtung beraten lassen."
            });
        }

        // This check is independent of the Defender branch, so a Defender-only PC with the
        // firewall off gets both items.
        if (!d.FirewallEnabled)
        {
            result.Add(new PrivateSupportRecommendationItem
            {
                Key = "firewall-off",
                Level = "Handlungsbedarf",
                Title = "Firewall ist nicht vollständig aktiv",
                Message = "Die Windows-Firewall wurde nicht als aktiv erkannt. Bitte lassen Sie die Sicherheitseinstellungen prüfen, bevor Sie diese dauerhaft deaktiviert lassen.",
                OfferText = healthPrice is null ? "Sicherheitsprüfung durch AldeRen-IT." : $"{healthPrice.Name}: {healthPrice.PriceText}.",
                ServiceCode = "PRIVATE_HEALTH_VIRUS_CHECK",
                TicketCategory = "Virus / Sicherheit",
                SuggestedTicketText = "Die AldeRen-IT Soforthilfe meldet, dass meine Windows-Firewall nicht vollständig aktiv ist. Bitte prüfen Sie die Sicherheitseinstellungen."
            });
        }

        // Only the exact status "nicht aktiv" (case-insensitive) on a portable device triggers
        // this item. Any other value, including unknown states, adds nothing. BitLockerStatus must
        // not be null for this comparison.
        if (d.IsPortableDevice && d.BitLockerStatus.Equals("nicht aktiv", StringComparison.OrdinalIgnoreCase))
        {
            result.Add(new PrivateSupportRecommendationItem
            {
                Key = "bitlocker-off",
                Level = "Info",
                Title = "Notebook-Verschlüsselung prüfen",
                Message = "Auf einem mobilen Gerät wurde BitLocker für das Systemlaufwerk nicht als aktiv erkannt. Eine Laufwerksverschlüsselung kann persönliche Daten bei Verlust oder Diebstahl besser schützen. Vor Änderungen sollte der Wiederherstellungsschlüssel sauber gesichert werden.",
                OfferText = healthPrice is null ? "AldeRen-IT kann Gerätesicherheit und Verschlüsselung prüfen." : $"{healthPrice.Name}: {healthPrice.PriceText}.",
                ServiceCode = "PRIVATE_HEALTH_VIRUS_CHECK",
                TicketCategory = "Virus / Sicherheit",
                SuggestedTicketText = "Die AldeRen-IT Soforthilfe empfiehlt, die Laufwerksverschlüsselung meines Notebooks zu prüfen. Bitte beraten Sie mich dazu."
            });
        }
    }

    private static void AddStorageRecommendation(
        ICollection<PrivateSupportRecommendationItem> result,
        PrivatePcDiagnosticSnapshot d,
        IReadOnlyList<PrivateSupportPriceItem> prices)
    {
        // A drive counts as problematic if any one condition holds. These are a SMART failure
        // prediction that is explicitly true (null counts as no prediction), wear of at least 90,
        // a temperature of at least 60 °C, or a non-blank status other than "OK", "Healthy" or
        // "Unbekannt". Blank statuses are ignored.
        List<PrivateDriveDiagnosticItem> problematicDrives = d.Drives.Where(x =>
            x.SmartPredictFailure == true ||
            x.WearPercent >= 90 ||
            x.TemperatureC >= 60 ||
            (!string.IsNullOrWhiteSpace(x.DiskStatus) &&
             !x.DiskStatus.Equals("OK", StringComparison.OrdinalIgnoreCase) &&
             !x.DiskStatus.Equals("Healthy", StringComparison.OrdinalIgnoreCase) &&
             !x.DiskStatus.Equals("Unbekannt", StringComparison.OrdinalIgnoreCase))).ToList();
        if (problematicDrives.Count == 0)
        {
            return;
        }

        PrivateSupportPriceItem? backupPrice = Find(prices, "PRIVATE_BACKUP_SETUP");
        PrivateSupportPriceItem? transferPrice = Find(prices, "PRIVATE_DATA_TRANSFER");

        // The message lists each flagged drive as "Name: DiskStatus". A drive flagged only for
        // heat or wear can therefore appear with its status still shown as "OK".
        result.Add(new PrivateSupportRecommendationItem
        {
            Key = "disk-status",
            Level = "Handlungsbedarf",
            Title = "Datenträger und Datensicherung prüfen",
            Message = "Mindestens ein Datenträger meldet einen auffälligen Status (" + string.Join(", ", problematicDrives.Select(x => x.Name + ": " + x.DiskStatus)) + "). Wichtige Daten sollten vorsorglich gesichert und der Datenträger genauer geprüft werden.",
            OfferText = JoinOffers(backupPrice, transferPrice),
            ServiceCode = "PRIVATE_BACKUP_SETUP",
            TicketCategory = "Sonstiges",
            SuggestedTicketText = "Die AldeRen-IT Soforthilfe hat bei einem Datenträger einen auffälligen Status erkannt. Bitte prüfen Sie den Datenträger und meine Datensicherung."
        });
    }

    private static void AddMaintenanceRecommendation(
        ICollection<PrivateSupportRecommendationItem> result,
        PrivatePcDiagnosticSnapshot d,
        IReadOnlyList<PrivateSupportPriceItem> prices)
    {
        // Findings are collected first, and the item is emitted only if at least one threshold
        // below is met.
        List<string> findings = [];
        int errors = d.RecentSystemErrorCount + d.RecentApplicationErrorCount;
        // Converts bytes to binary gigabytes. For example, 3,221,225,472 bytes gives 3.0.
        double tempGb = d.TemporaryFileBytes / 1024d / 1024d / 1024d;
        // 10737418240 bytes is 10 × 1024³, so a drive counts as low when it has under 10 percent
        // free or under 10 GiB free. Either condition is enough.
        List<PrivateDriveDiagnosticItem> lowDrives = d.Drives.Where(x => x.FreePercent < 10 || x.FreeBytes < 10737418240).ToList();

        // System and application error counts are summed before the 20 threshold is applied. For
        // example, 12 + 9 = 21 triggers it.
        if (errors >= 20)
        {
            findings.Add($"{errors} kritische/Fehler-Ereignisse in den letzten 7 Tagen");
        }

        // Either 2 GiB of temporary data or 5000 temporary files is enough on its own.
        if (tempGb >= 2 || d.TemporaryFileCount >= 5000)
        {
            findings.Add($"ca. {tempGb:0.0} GB / {d.TemporaryFileCount:N0} temporäre Dateien");
        }

        if (d.PendingWindowsUpdates >= 10)
        {
            findings.Add($"{d.PendingWindowsUpdates} ausstehende Windows-Updates");
        }

        if (d.StartupProgramCount >= 15)
        {
            findings.Add($"{d.StartupProgramCount} Autostart-Einträge");
        }

        if (d.BrowserExtensionCount >= 20)
        {
            findings.Add($"{d.BrowserExtensionCount} Browser-Erweiterungen in Edge/Chrome");
        }

        if (lowDrives.Count > 0)
        {
            findings.Add("knapper freier Speicherplatz auf " + string.Join(", ", lowDrives.Select(x => x.Name)));
        }

        // Uptime is checked only after this return. A long uptime therefore adds detail to an
        // existing item but never creates one by itself.
        if (findings.Count == 0)
        {
            return;
        }

        if (TimeSpan.FromSeconds(d.UptimeSeconds).TotalDays >= 30)
        {
            // The day count is rounded for display. For example, 45.6 days is shown as "46 Tage
            // ohne Neustart".
            findings.Add($"{TimeSpan.FromSeconds(d.UptimeSeconds).TotalDays:0} Tage ohne Neustart");
        }

        PrivateSupportPriceItem? price = Find(prices, "PRIVATE_ANNUAL_MAINTENANCE");
        result.Add(new PrivateSupportRecommendationItem
        {
            Key = "annual-maintenance",
            Level = "Empfehlung",
            Title = "Jährliche Wartung empfohlen",
            Message = "Die Soforthilfe hat mehrere Punkte gefunden, die sich für eine gründliche Wartung eignen: " + string.Join("; ", findings) + ". Bei der Wartung werden System, Updates, Bereinigung und grundlegende Sicherheit gemeinsam geprüft.",
            OfferText = price is null ? "Jährliche Wartung und Überprüfung durch AldeRen-IT." : price.Name + ": " + price.PriceText + ".",
            ServiceCode = "PRIVATE_ANNUAL_MAINTENANCE",
            TicketCategory = "Wartung / Pflege",
            SuggestedTicketText = "Die AldeRen-IT Soforthilfe empfiehlt für meinen PC eine Wartung. Bitte melden Sie sich bei mir zur Terminvereinbarung."
        });
    }


    /// <summary>
    /// With no printers nothing is added. With any printers the consumables item is always added,
    /// and an offline item is added too when at least one printer reports WorkOffline.
    /// </summary>
    private static void AddPrinterRecommendations(
        ICollection<PrivateSupportRecommendationItem> result,
        PrivatePcDiagnosticSnapshot d,
        IReadOnlyList<PrivateSupportPriceItem> prices)
    {
        if (d.Printers.Count == 0)
        {
            return;
        }

        List<PrivatePrinterDiagnosticItem> offlinePrinters = d.Printers.Where(x => x.WorkOffline).ToList();
        PrivateSupportPriceItem? printerPrice = Find(prices, "PRIVATE_PRINTER_SETUP");

        if (offlinePrinters.Count > 0)
        {
            result.Add(new PrivateSupportRecommendationItem
            {
                Key = "printer-offline",
                Level = "Empfehlung",
                Title = "Drucker-Verbindung prüfen",
                Message = "Windows meldet mindestens einen Drucker als offline: " + string.Join(", ", offlinePrinters.Select(x => x.Name)) + ".",
                OfferText = printerPrice is null ? "AldeRen-IT kann Drucker, Treiber und Verbindung prüfen." : printerPrice.Name + ": " + printerPrice.PriceText + ".",
                ServiceCode = "PRIVATE_PRINTER_SETUP",
                TicketCategory = "Drucker",
                SuggestedTicketText = "Die AldeRen-IT Soforthilfe meldet folgenden Drucker als offline: " + string.Join(", ", offlinePrinters.Select(x => x.Name)) + ". Bitte helfen Sie mir bei der Prüfung."
            });
        }

        // At most four names are listed. For example, six printers give four names followed by "
        // und 2 weitere".
        string detected = string.Join(", ", d.Printers.Take(4).Select(x => x.Name));
        if (d.Printers.Count > 4)
        {
            detected += $" und {d.Printers.Count - 4} weitere";
        }

        // The nullable flag must be explicitly true, so a printer with an unknown state never
        // counts as low. The supplies text takes at most four printers that have a non-blank
        // summary, joined with " · ".
        bool lowSupplies = d.Printers.Any(x => x.TonerOrInkLow == true);
        string suppliesText = string.Join(" · ", d.Printers.Where(x => !string.IsNullOrWhiteSpace(x.SuppliesSummary)).Take(4).Select(x => x.Name + ": " + x.SuppliesSummary));
        result.Add(new PrivateSupportRecommendationItem
        {
            Key = "printer-consumables",
            Level = lowSupplies ? "Empfehlung" : "Info",
            Title = lowSupplies ? "Toner / Tinte wird knapp" : "Toner oder Tinte passend zum Drucker anfragen",
            Message = lowSupplies
                ? "Mindestens ein SNMP-fähiger Drucker meldet einen niedrigen Verbrauchsmaterialstand. " + suppliesText
                : "Die Soforthilfe hat folgende physische Drucker erkannt: " + detected + ". AldeRen-IT kann auf Wunsch passenden Toner bzw. passende Tinte anbieten." + (string.IsNullOrWhiteSpace(suppliesText) ? "" : " Erkannte Füllstände: " + suppliesText),
            OfferText = "Preis abhängig von Druckermodell und Verbrauchsmaterial. Anfrage unverbindlich übermitteln.",
            TicketCategory = "Drucker",
            SuggestedTicketText = "Bitte erstellen Sie mir ein Angebot für passendes Verbrauchsmaterial für meinen Drucker. Erkannte Geräte: " + detected + "." + (string.IsNullOrWhiteSpace(suppliesText) ? "" : " Füllstände: " + suppliesText)
        });
    }

    /// <summary>
    /// A null OS string is treated as empty, which matches nothing, so the method returns false
    /// instead of throwing.
    /// </summary>
    private static bool IsLegacyWindows(string value)
    {
        string winVersion = (value ?? "").Trim();
        // This is a substring match, so "Windows 8" also matches "Windows 8.1". A Windows 11
        // string contains none of these names, so it is not flagged.
        return winVersion.Contains("Windows 10", StringComparison.OrdinalIgnoreCase)
            || winVersion.Contains("Windows 8", StringComparison.OrdinalIgnoreCase)
            || winVersion.Contains("Windows 7", StringComparison.OrdinalIgnoreCase)
            || winVersion.Contains("Windows Vista", StringComparison.OrdinalIgnoreCase)
            || winVersion.Contains("Windows XP", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Returns true only when every comma-separated, trimmed entry mentions "Defender" or "Windows
    /// Security". For example, "Windows Defender, Windows Security" gives true, "Windows Defender,
    /// Foo" gives false, and "," gives false because no entries are left.
    /// </summary>
    private static bool IsDefenderOnly(string antivirus)
    {
        string value = (antivirus ?? "").Trim();
        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        string[] parts = value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return parts.Length > 0 && parts.All(x =>
            x.Contains("Defender", StringComparison.OrdinalIgnoreCase) ||
            x.Contains("Windows Security", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Codes are matched case-insensitively, and the first match wins if the list has duplicate
    /// codes. It returns null when nothing matches, which every caller handles by falling back to
    /// generic offer text. Each item's Code must be non-null.
    /// </summary>
    private static PrivateSupportPriceItem? Find(IReadOnlyList<PrivateSupportPriceItem> prices, string code)
    {
        return prices.FirstOrDefault(x => x.Code.Equals(code, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Skips missing prices, formats each remaining one as "Name: PriceText" and removes
    /// case-insensitive duplicates. The rest are joined with " · " and a final period. For example,
    /// two distinct prices give "A: 10 € · B: 20 €."; when both are missing, the appointment
    /// request is returned instead.
    /// </summary>
    private static string JoinOffers(params PrivateSupportPriceItem?[] items)
    {
        string[] available = items
            .Where(x => x is not null)
            .Select(x => x!.Name + ": " + x.PriceText)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToArray();

        return available.Length == 0
            ? "Bitte vereinbaren Sie einen Termin mit AldeRen-IT."
            : string.Join(" · ", available) + ".";
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so an unexpected spelling falls to rank 1 alongside
    /// "Info".
    /// </summary>
    private static int LevelRank(string level)
    {
        return level switch
        {
            "Handlungsbedarf" => 3,
            "Empfehlung" => 2,
            _ => 1,
        };
    }

    /// <summary>
    /// A published price text takes precedence. If there is none and no gross price, the result is
    /// "Preis auf Anfrage".
    /// </summary>
    private static string FormatFallbackPrice(EvroTo.Connect.Shared.Contracts.PrivateCustomerCatalogDefaultItem item)
    {
        if (!string.IsNullOrWhiteSpace(item.PublicPriceText))
        {
            return item.PublicPriceText;
        }

        if (!item.GrossPrice.HasValue)
        {
            return "Preis auf Anfrage";
        }

        // German formatting gives a thousands dot and a decimal comma. For example, 1234.5 becomes
        // "1.234,50 €".
        string price = item.GrossPrice.Value.ToString("N2", System.Globalization.CultureInfo.GetCultureInfo("de-DE")) + " €";
        // The billing unit is appended unless it is blank or "pauschal". For example, 89.5 with
        // the unit "pro Stunde" gives "89,50 € pro Stunde", while "pauschal" leaves "89,50 €".
        return string.IsNullOrWhiteSpace(item.BillingUnit) || item.BillingUnit.Equals("pauschal", StringComparison.OrdinalIgnoreCase)
            ? price
            : $"{price} {item.BillingUnit}";
    }
}
