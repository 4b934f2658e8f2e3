/*
 * Defines the data exchanged for two inventories: a sales stock of products counted separately at
 * "Otti" and "Auto" with a log of stock movements, and a per-piece hardware inventory with article
 * master data, barcode lookup and change history. Static value classes hold the fixed German
 * labels, the category trees and normalizers that map free input onto a known label. The item
 * classes store those labels as plain strings and derive display text and reorder figures in
 * [JsonIgnore] properties, so these values stay out of the JSON and are recomputed from the stored
 * fields. Request types pair an item or command with an actor, and response types extend ApiResult
 * to return the saved item, the movement or an overview bundle.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Only two sales conditions exist, and any unrecognised input falls back to New.
/// </summary>
public static class SalesInventoryConditionValues
{
    public const string New = "Neu";
    public const string Used = "Gebraucht";

    public static IReadOnlyList<string> All { get; } = new[] { New, Used };

    /// <summary>
    /// Only the Used label, trimmed and compared case-insensitively, yields Used; null, empty or
    /// unknown text such as "Defekt" becomes New, and " gebraucht " becomes "Gebraucht".
    /// </summary>
    public static string Normalize(string? value)
        => string.Equals(value?.Trim(), Used, StringComparison.OrdinalIgnoreCase) ? Used : New;
}

/// <summary>
/// Movement type labels are stored as display text, so they must be matched as exact strings,
/// ignoring case.
/// </summary>
public static class SalesInventoryMovementTypeValues
{
    public const string ReceiveOtti = "Zugang Otti";
    public const string ReceiveVehicle = "Zugang Auto";
    public const string SaleOtti = "Verkauf Otti";
    public const string ShopPickup = "Shop-Abholung (nicht abgerechnet)";
    public const string SaleVehicle = "Verkauf Auto";
    public const string TransferToVehicle = "Otti → Auto";
    public const string TransferToOtti = "Auto → Otti";
    public const string CorrectionOttiPlus = "Korrektur Otti +";
    public const string CorrectionOttiMinus = "Korrektur Otti -";
    public const string CorrectionVehiclePlus = "Korrektur Auto +";
    public const string CorrectionVehicleMinus = "Korrektur Auto -";
    public const string DirectCorrection = "Direktkorrektur";
    public const string InitialStock = "Anfangsbestand";

    /// <summary>
    /// Ten of the thirteen labels are listed here; ShopPickup, DirectCorrection and InitialStock
    /// are left out, so IsManual returns false for them.
    /// </summary>
    public static IReadOnlyList<string> Manual { get; } = new[]
    {
        ReceiveOtti,
        ReceiveVehicle,
        SaleOtti,
        SaleVehicle,
        TransferToVehicle,
        TransferToOtti,
        CorrectionOttiPlus,
        CorrectionOttiMinus,
        CorrectionVehiclePlus,
        CorrectionVehicleMinus
    };

    /// <summary>
    /// The input is trimmed before the case-insensitive compare, so "verkauf otti " matches
    /// SaleOtti; a null value compares against null and matches nothing.
    /// </summary>
    public static bool IsManual(string? value)
        => Manual.Any(item => item.Equals(value?.Trim(), StringComparison.OrdinalIgnoreCase));
}

public static class SalesInventoryCategoryValues
{
    /// <summary>
    /// The comparer ignores case, so a lookup with "netzwerk" finds "Netzwerk". Subcategory names
    /// are not unique across keys ("Netzteil" sits under both Komponenten and USV / Strom), so a
    /// subcategory alone does not identify its category.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, IReadOnlyList<string>> CategoryTree
        = new Dictionary<string, IReadOnlyList<string>>(StringComparer.OrdinalIgnoreCase)
        {
            ["PC / Notebook"] = new[]
            {
                "Desktop-PC", "Mini-PC", "Notebook", "Gaming-PC", "Thin Client",
                "Barebone", "2-in-1 / Convertible"
            },
            ["Server / Workstation"] = new[]
            {
                "Server", "Tower-Server", "Rack-Server", "Workstation", "Server-Komponente"
            },
            ["Komponenten"] = new[]
            {
                "CPU / Prozessor", "Mainboard", "Arbeitsspeicher / RAM", "Grafikkarte", "Netzteil",
                "Gehäuse", "CPU-Kühler", "Lüfter", "Controller / Erweiterungskarte", "Optisches Laufwerk"
            },
            ["Festplatte / SSD"] = new[]
            {
                "SSD 2,5 Zoll", "SSD M.2 NVMe", "SSD M.2 SATA", "HDD 2,5 Zoll", "HDD 3,5 Zoll",
                "Externe HDD", "Externe SSD", "USB-Stick", "Speicherkarte", "Festplattengehäuse"
            },
            ["Monitor / Display"] = new[]
            {
                "Monitor", "Business-Monitor", "Gaming-Monitor", "Portable Monitor", "Display / TV",
                "Monitorhalterung"
            },
            ["Netzwerk"] = new[]
            {
                "FRITZ!Box / Router", "Business-Router", "Firewall / OPNsense", "Managed Switch",
                "Unmanaged Switch", "Access Point", "Repeater / Mesh", "LTE / 5G Modem",
                "Netzwerkkarte", "USB-LAN / WLAN-Adapter", "SFP / SFP+ Modul", "PoE-Injektor",
                "Powerline", "Controller / CloudKey"
            },
            ["Kabel"] = new[]
            {
                "LAN / Patchkabel", "LAN / Verlegekabel", "Glasfaser / LWL", "USB-A",
                "USB-C / Thunderbolt", "HDMI", "DisplayPort", "DVI / VGA", "Strom / Netzkabel",
                "Netzteil / DC-Kabel", "SATA", "Telefon / RJ11", "Audio", "Adapterkabel",
                "Kabelzubehör"
            },
            ["Drucker / Scanner"] = new[]
            {
                "Drucker", "Multifunktionsgerät / MFP", "Scanner", "Toner", "Tinte",
                "Trommel / Bildtrommel", "Druckerzubehör"
            },
            ["Telefonie / Kommunikation"] = new[]
            {
                "IP-Telefon", "DECT-Telefon", "Headset", "Telefonanlage", "SIP / VoIP Zubehör"
            },
            ["NAS / Backup"] = new[]
            {
                "NAS", "NAS-Festplatte", "Backup-Festplatte", "Backup-Appliance",
                "RDX / Wechselmedium", "NAS-Zubehör"
            },
            ["USV / Strom"] = new[]
            {
                "USV / UPS", "Ersatzakku", "PDU / Steckdosenleiste", "Überspannungsschutz",
                "Netzteil"
            },
            ["Videoüberwachung"] = new[]
            {
                "IP-Kamera", "NVR / Recorder", "Kamera-Zubehör", "Kamerahalterung", "PoE-Zubehör"
            },
            ["Eingabegeräte / Multimedia"] = new[]
            {
                "Tastatur", "Maus", "Tastatur-/Maus-Set", "Webcam", "Lautsprecher", "Mikrofon"
            },
            ["Zubehör / Adapter"] = new[]
            {
                "Dockingstation", "USB-Hub", "Kartenleser", "Notebook-Netzteil", "Tasche / Hülle",
                "Adapter", "Halterung", "Werkzeug / Reinigung"
            },
            ["Mobile Geräte"] = new[]
            {
                "Tablet", "Smartphone", "Mobilfunk-Router / Hotspot", "Mobilgeräte-Zubehör"
            },
            ["Sonstiges"] = new[]
            {
                "Sonstige Hardware", "Bundle / Set"
            }
        };

    /// <summary>
    /// The keys are copied once, when the type is first used, with the casing written in the tree.
    /// </summary>
    public static IReadOnlyList<string> Defaults { get; } = CategoryTree.Keys.ToList();

    public static IReadOnlyList<string> GetSubcategories(string? category)
    {
        // Null turns into an empty string and surrounding blanks are trimmed; an unknown or empty
        // category returns an empty array rather than null, so callers can always enumerate the
        // result.
        var normalized = (category ?? "").Trim();
        return CategoryTree.TryGetValue(normalized, out var subcategories) ? subcategories : Array.Empty<string>();
    }
}

/// <summary>
/// Hardware conditions form a separate, finer list than the sales conditions, though both use the
/// same New label.
/// </summary>
public static class HardwareInventoryConditionValues
{
    public const string New = "Neu";
    public const string UsedTested = "Gebraucht geprüft";
    public const string UsedUntested = "Gebraucht ungeprüft";
    public const string Defective = "Defekt";

    public static IReadOnlyList<string> All { get; } = new[]
    {
        New,
        UsedTested,
        UsedUntested,
        Defective
    };

    public static string Normalize(string? value)
    {
        var raw = (value ?? "").Trim();
        // The canonical spelling from All is returned, so "defekt" becomes "Defekt"; null, blank
        // or unmatched input becomes New.
        return All.FirstOrDefault(item => item.Equals(raw, StringComparison.OrdinalIgnoreCase)) ?? New;
    }
}

/// <summary>
/// Status "Defekt" has the same text as the hardware condition Defective, so the two fields can
/// hold identical strings with different meanings.
/// </summary>
public static class HardwareInventoryStatusValues
{
    public const string InStock = "Im Lager";
    public const string Reserved = "Reserviert";
    public const string Installed = "Verbaut";
    public const string Sold = "Verkauft";
    public const string Defective = "Defekt";
    public const string Destroyed = "Vernichtet";
    public const string Retired = "Ausgesondert";

    public static IReadOnlyList<string> All { get; } = new[]
    {
        InStock,
        Reserved,
        Installed,
        Sold,
        Defective,
        Destroyed,
        Retired
    };

    public static string Normalize(string? value)
    {
        var raw = (value ?? "").Trim();
        // The canonical spelling is returned as for conditions; anything unmatched becomes
        // InStock.
        return All.FirstOrDefault(item => item.Equals(raw, StringComparison.OrdinalIgnoreCase)) ?? InStock;
    }
}

public static class HardwareInventoryCategoryValues
{
    /// <summary>
    /// This tree is separate from the sales tree: several keys share names but have other type
    /// lists, for example "PC / Notebook" here lacks "Gaming-PC". The key "Datenträger" matches the
    /// default Category of HardwareInventoryItem and HardwareArticleItem.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, IReadOnlyList<string>> CategoryTree
        = new Dictionary<string, IReadOnlyList<string>>(StringComparer.OrdinalIgnoreCase)
        {
            ["Datenträger"] = new[]
            {
                "HDD 3,5 Zoll", "HDD 2,5 Zoll", "SSD 2,5 Zoll", "SSD M.2",
                "Externe HDD", "Externe SSD", "USB-Stick", "Speicherkarte"
            },
            ["RAM"] = new[]
            {
                "DDR3", "DDR4", "DDR5", "SO-DIMM DDR3", "SO-DIMM DDR4", "SO-DIMM DDR5",
                "ECC / Server-RAM"
            },
            ["CPU"] = new[]
            {
                "Intel CPU", "AMD CPU", "Server-CPU"
            },
            ["Mainboards"] = new[]
            {
                "Desktop-Mainboard", "Server-Mainboard", "Notebook-Mainboard"
            },
            ["Grafikkarten"] = new[]
            {
                "Grafikkarte", "Workstation-GPU"
            },
            ["Netzteile"] = new[]
            {
                "ATX-Netzteil", "SFX-Netzteil", "Notebook-Netzteil", "Externes Netzteil"
            },
            ["Netzwerk"] = new[]
            {
                "Router / FRITZ!Box", "Firewall / OPNsense", "Managed Switch", "Unmanaged Switch",
                "Access Point", "Netzwerkkarte", "USB-LAN / WLAN", "SFP / SFP+", "LTE / 5G Modem",
                "CloudKey / Controller"
            },
            ["Drucker / Scanner"] = new[]
            {
                "Drucker", "Multifunktionsgerät / MFP", "Scanner", "Druckerzubehör"
            },
            ["PC / Notebook"] = new[]
            {
                "Desktop-PC", "Mini-PC", "Notebook", "Thin Client", "Barebone"
            },
            ["Server / Workstation"] = new[]
            {
                "Server", "Tower-Server", "Rack-Server", "Workstation", "Server-Komponente"
            },
            ["Monitor / Display"] = new[]
            {
                "Monitor", "Portable Monitor", "Display / TV", "Monitorhalterung"
            },
            ["NAS / Backup"] = new[]
            {
                "NAS", "Backup-Appliance", "RDX / Wechselmedium", "NAS-Zubehör"
            },
            ["USV / Strom"] = new[]
            {
                "USV / UPS", "Ersatzakku", "PDU / Steckdosenleiste", "Überspannungsschutz"
            },
            ["Telefonie"] = new[]
            {
                "IP-Telefon", "DECT-Telefon", "Headset", "Telefonanlage", "Telefonie-Zubehör"
            },
            ["Videoüberwachung"] = new[]
            {
                "IP-Kamera", "NVR / Recorder", "Kamera-Zubehör"
            },
            ["Eingabegeräte / Multimedia"] = new[]
            {
                "Tastatur", "Maus", "Tastatur-/Maus-Set", "Webcam", "Lautsprecher", "Mikrofon"
            },
            ["Kabel"] = new[]
            {
                "LAN / Patchkabel", "Glasfaser / LWL", "USB", "HDMI", "DisplayPort", "Strom",
                "SATA", "Telefon", "Audio", "Adapterkabel"
            },
            ["Zubehör / Adapter"] = new[]
            {
                "Dockingstation", "USB-Hub", "Kartenleser", "Adapter", "Halterung",
                "Werkzeug / Reinigung"
            },
            ["Sonstiges"] = new[]
            {
                "Sonstige Hardware", "Bundle / Set"
            }
        };

    public static IReadOnlyList<string> Defaults { get; } = CategoryTree.Keys.ToList();

    public static IReadOnlyList<string> GetTypes(string? category)
    {
        var normalized = (category ?? "").Trim();
        // Works like the sales subcategory lookup: null and unknown categories give an empty
        // array, and case is ignored.
        return CategoryTree.TryGetValue(normalized, out var types) ? types : Array.Empty<string>();
    }
}

public static class HardwareInterfaceValues
{
    /// <summary>
    /// There is no normalizer, and the Interface fields are free strings, so values outside this
    /// list are still accepted.
    /// </summary>
    public static IReadOnlyList<string> Defaults { get; } = new[]
    {
        "SATA",
        "SAS",
        "NVMe / PCIe",
        "PCIe",
        "USB",
        "USB-C",
        "Thunderbolt",
        "IDE / PATA",
        "SCSI",
        "mSATA",
        "Sonstiges"
    };
}

/// <summary>
/// One record in the hardware inventory. Condition and Status defaults come from the value classes,
/// but the setters do not normalize, so any string assigned stays as is unless a caller runs it
/// through Normalize.
/// </summary>
public sealed class HardwareInventoryItem
{
    public Guid Id { get; set; }
    public Guid? ArticleMasterId { get; set; }
    public string HardwareId { get; set; } = "";
    public string Category { get; set; } = "Datenträger";
    public string Type { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string Description { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string Ean { get; set; } = "";
    public string Mpn { get; set; } = "";
    /// <summary>
    /// New records start with a quantity of one.
    /// </summary>
    public int Quantity { get; set; } = 1;
    public string ImageFileName { get; set; } = "";
    public string ImageSourceUrl { get; set; } = "";
    public string Condition { get; set; } = HardwareInventoryConditionValues.New;
    public string Status { get; set; } = HardwareInventoryStatusValues.InStock;
    public string StorageLocation { get; set; } = "";
    public string TechnicalDetails { get; set; } = "";
    public string Interface { get; set; } = "";
    /// <summary>
    /// Raw byte count; zero or negative means unknown and leaves CapacityDisplay empty.
    /// </summary>
    public long CapacityBytes { get; set; }
    /// <summary>
    /// When set, this takes precedence over HealthRating in PropertiesSummary and is clamped to
    /// 0–100 there.
    /// </summary>
    public int? HealthPercent { get; set; }
    public string HealthRating { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Source { get; set; } = "Manuell";
    public string SourceId { get; set; } = "";
    public string WipeMethod { get; set; } = "";
    public string ReportReference { get; set; } = "";
    public DateTime? WipedAtUtc { get; set; }
    public DateTime? CheckedAtUtc { get; set; }
    public DateTime CreatedAtUtc { get; set; }
    public DateTime UpdatedAtUtc { get; set; }
    public DateTime? StatusChangedAtUtc { get; set; }

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            // Blank parts are dropped and the rest trimmed, so Manufacturer " WD " with an empty
            // Model gives "WD". After that come the trimmed Description and then the raw
            // HardwareId, which may itself be empty.
            var name = string.Join(" ", new[] { Manufacturer, Model }
                .Where(part => !string.IsNullOrWhiteSpace(part))
                .Select(part => part.Trim()));
            if (!string.IsNullOrWhiteSpace(name)) return name;
            if (!string.IsNullOrWhiteSpace(Description)) return Description.Trim();
            return HardwareId;
        }
    }

    [JsonIgnore]
    public string CapacityDisplay
    {
        get
        {
            // An empty result makes PropertiesSummary skip the capacity part.
            if (CapacityBytes <= 0) return "";
            // Binary units are used: 500,107,862,016 bytes is about 465.76 GB and prints as "465.8
            // GB", while 1,000,204,886,016 bytes is about 931.5 GB, reaches the 900 threshold and
            // prints as "0.91 TB". The formatting follows the current culture's decimal separator.
            var gb = CapacityBytes / 1024d / 1024d / 1024d;
            return gb >= 900 ? $"{gb / 1024d:0.##} TB" : $"{gb:0.#} GB";
        }
    }

    [JsonIgnore]
    public string PropertiesSummary
    {
        get
        {
            // Parts appear in a fixed order (capacity, interface, health, technical details)
            // joined by " · ", and "–" stands in when none apply.
            var parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(CapacityDisplay)) parts.Add(CapacityDisplay);
            if (!string.IsNullOrWhiteSpace(Interface)) parts.Add(Interface.Trim());
            // A stored percentage of 120 shows as "Health 100 %" and -5 as "Health 0 %";
            // HealthRating is used only when no percentage exists.
            if (HealthPercent.HasValue) parts.Add($"Health {Math.Clamp(HealthPercent.Value, 0, 100)} %");
            else if (!string.IsNullOrWhiteSpace(HealthRating)) parts.Add(HealthRating.Trim());
            if (!string.IsNullOrWhiteSpace(TechnicalDetails)) parts.Add(TechnicalDetails.Trim());
            return parts.Count > 0 ? string.Join(" · ", parts) : "–";
        }
    }
}

/// <summary>
/// Article master data with descriptive fields, an image reference and the source URL and provider
/// of researched data.
/// </summary>
public sealed class HardwareArticleItem
{
    public Guid Id { get; set; }
    public string Ean { get; set; } = "";
    public string Mpn { get; set; } = "";
    public string Category { get; set; } = "Datenträger";
    public string Type { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Name { get; set; } = "";
    public string Model { get; set; } = "";
    public string TechnicalDetails { get; set; } = "";
    public string Interface { get; set; } = "";
    public long CapacityBytes { get; set; }
    public string ImageFileName { get; set; } = "";
    public string ImageSourceUrl { get; set; } = "";
    public string ResearchSourceUrl { get; set; } = "";
    public string ResearchProvider { get; set; } = "";
    public DateTime CreatedAtUtc { get; set; }
    public DateTime UpdatedAtUtc { get; set; }
    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            // Name sits between Manufacturer and Model, and the only fallback is Ean, which may be
            // empty.
            var name = string.Join(" ", new[] { Manufacturer, Name, Model }
                .Where(part => !string.IsNullOrWhiteSpace(part))
                .Select(part => part.Trim()));
            return string.IsNullOrWhiteSpace(name) ? Ean : name;
        }
    }
}

public sealed class HardwareBarcodeLookupRequest
{
    public string Barcode { get; set; } = "";
}

/// <summary>
/// Article is nullable, so a response can come back without an article; Provider, FromCache and
/// ImageAvailable describe the result alongside it.
/// </summary>
public sealed class HardwareBarcodeLookupResponse : ApiResult
{
    public HardwareArticleItem? Article { get; set; }
    public string Provider { get; set; } = "";
    public bool FromCache { get; set; }
    public bool ImageAvailable { get; set; }
}

/// <summary>
/// One change event for a hardware record, with the old and new values kept as text and both the
/// record Guid and its HardwareId string.
/// </summary>
public sealed class HardwareInventoryHistoryItem
{
    public Guid Id { get; set; }
    public Guid HardwareItemId { get; set; }
    public string HardwareId { get; set; } = "";
    public string EventType { get; set; } = "";
    public string OldValue { get; set; } = "";
    public string NewValue { get; set; } = "";
    public string Note { get; set; } = "";
    public string Actor { get; set; } = "";
    public DateTime CreatedAtUtc { get; set; }

    [JsonIgnore]
    public DateTime CreatedAtLocal => CreatedAtUtc == default ? DateTime.MinValue : CreatedAtUtc.ToLocalTime();
}

public sealed class HardwareInventorySaveRequest
{
    /// <summary>
    /// Starts as a fresh instance so Item is not null unless a caller sets it so.
    /// </summary>
    public HardwareInventoryItem Item { get; set; } = new();
    public string Actor { get; set; } = "";
}

public sealed class HardwareInventoryItemResponse : ApiResult
{
    public HardwareInventoryItem? Item { get; set; }
}

/// <summary>
/// One sales product whose stock is kept at two places, Otti and Auto, each with its own minimum
/// and target level.
/// </summary>
public sealed class SalesInventoryProductItem
{
    public Guid Id { get; set; }
    public string ArticleNumber { get; set; } = "";
    public string Condition { get; set; } = SalesInventoryConditionValues.New;
    public string Category { get; set; } = "";
    public string Subcategory { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Name { get; set; } = "";
    public string Model { get; set; } = "";
    public string ShortDescription { get; set; } = "";
    public string TechnicalDetails { get; set; } = "";
    public string Ean { get; set; } = "";
    public string Mpn { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public decimal PurchasePrice { get; set; }
    public decimal SalePrice { get; set; }
    /// <summary>
    /// Plain ints that may go negative; TotalStock treats negatives as zero, but the reorder checks
    /// use the raw values.
    /// </summary>
    public int StockOtti { get; set; }
    public int StockVehicle { get; set; }
    /// <summary>
    /// A minimum of zero turns off the reorder check for that place.
    /// </summary>
    public int MinStockOtti { get; set; }
    public int TargetStockOtti { get; set; }
    public int MinStockVehicle { get; set; }
    public int TargetStockVehicle { get; set; }
    public bool PublishPrivateCustomerApp { get; set; }
    public bool PublishShowcase { get; set; }
    public bool PublishWebsite { get; set; }
    public bool PublishOnlineShop { get; set; }
    /// <summary>
    /// Inactive products are never flagged for reorder.
    /// </summary>
    public bool IsActive { get; set; } = true;
    public string ImageFileName { get; set; } = "";
    public DateTime CreatedAtUtc { get; set; }
    public DateTime UpdatedAtUtc { get; set; }

    [JsonIgnore]
    public string CategoryDisplay => string.IsNullOrWhiteSpace(Subcategory)
        ? Category
        : $"{Category} · {Subcategory}";

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            var name = string.Join(" ", new[] { Manufacturer, Name, Model }
                .Where(part => !string.IsNullOrWhiteSpace(part))
                .Select(part => part.Trim()));
            // Falls back to ArticleNumber only when Manufacturer, Name and Model are all blank.
            return string.IsNullOrWhiteSpace(name) ? ArticleNumber : name;
        }
    }

    [JsonIgnore]
    public int TotalStock => Math.Max(0, StockOtti) + Math.Max(0, StockVehicle);

    [JsonIgnore]
    public bool NeedsReorderOtti => IsActive && MinStockOtti > 0 && StockOtti <= MinStockOtti;

    [JsonIgnore]
    public bool NeedsReorderVehicle => IsActive && MinStockVehicle > 0 && StockVehicle <= MinStockVehicle;

    [JsonIgnore]
    public bool NeedsReorder => NeedsReorderOtti || NeedsReorderVehicle;

    [JsonIgnore]
    public int RecommendedOrderOtti => NeedsReorderOtti
        ? Math.Max(0, Math.Max(TargetStockOtti, MinStockOtti + 1) - StockOtti)
        : 0;

    [JsonIgnore]
    public int RecommendedOrderVehicle => NeedsReorderVehicle
        ? Math.Max(0, Math.Max(TargetStockVehicle, MinStockVehicle + 1) - StockVehicle)
        : 0;

    [JsonIgnore]
    public string ReorderText
    {
        get
        {
            var parts = new List<string>();
            // Each flagged place adds its own part, giving for example "Otti: 8 nachbestellen ·
            // Auto: 2 nachfüllen", or "OK" when neither needs stock.
            if (NeedsReorderOtti) parts.Add($"Otti: {RecommendedOrderOtti} nachbestellen");
            if (NeedsReorderVehicle) parts.Add($"Auto: {RecommendedOrderVehicle} nachfüllen");
            return parts.Count > 0 ? string.Join(" · ", parts) : "OK";
        }
    }

    [JsonIgnore]
    public string StockStatusText => NeedsReorder ? "Nachbestellen" : "OK";

    [JsonIgnore]
    public bool HasImage => !string.IsNullOrWhiteSpace(ImageFileName);
}

/// <summary>
/// One recorded stock change: Quantity next to signed per-place deltas and the stock values stored
/// after the change, none of which are computed here.
/// </summary>
public sealed class SalesInventoryMovementItem
{
    public Guid Id { get; set; }
    public Guid ProductId { get; set; }
    public string ArticleNumber { get; set; } = "";
    public string ProductName { get; set; } = "";
    public string Type { get; set; } = "";
    public int Quantity { get; set; }
    public int OttiDelta { get; set; }
    public int VehicleDelta { get; set; }
    public int StockOttiAfter { get; set; }
    public int StockVehicleAfter { get; set; }
    public string Note { get; set; } = "";
    public string Actor { get; set; } = "";
    public DateTime CreatedAtUtc { get; set; }

    [JsonIgnore]
    public DateTime CreatedAtLocal => CreatedAtUtc == default ? DateTime.MinValue : CreatedAtUtc.ToLocalTime();

    [JsonIgnore]
    public string DeltaText
    {
        get
        {
            var parts = new List<string>();
            // Negative numbers carry their own minus sign, so only a plus is added: OttiDelta -2
            // and VehicleDelta 2 give "Otti -2 · Auto +2". Zero deltas are left out, and "–" shows
            // when both are zero.
            if (OttiDelta != 0) parts.Add($"Otti {(OttiDelta > 0 ? "+" : "")}{OttiDelta}");
            if (VehicleDelta != 0) parts.Add($"Auto {(VehicleDelta > 0 ? "+" : "")}{VehicleDelta}");
            return parts.Count > 0 ? string.Join(" · ", parts) : "–";
        }
    }
}

/// <summary>
/// Counts and full lists for both inventories in one response; the lists start empty rather than
/// null.
/// </summary>
public sealed class SalesInventoryOverviewResponse : ApiResult
{
    public int HardwareItemCount { get; set; }
    public int HardwareInStockCount { get; set; }
    public int HardwareReservedCount { get; set; }
    public int ActiveProductCount { get; set; }
    public int NewProductCount { get; set; }
    public int UsedProductCount { get; set; }
    public int StockOttiTotal { get; set; }
    public int StockVehicleTotal { get; set; }
    public int ReorderProductCount { get; set; }
    public List<SalesInventoryProductItem> Products { get; set; } = new();
    public List<SalesInventoryMovementItem> Movements { get; set; } = new();
    public List<HardwareInventoryItem> HardwareItems { get; set; } = new();
    public List<HardwareInventoryHistoryItem> HardwareHistory { get; set; } = new();
}

public sealed class SalesInventorySaveProductRequest
{
    public SalesInventoryProductItem Product { get; set; } = new();
    public string Actor { get; set; } = "";
}

public sealed class SalesInventoryProductResponse : ApiResult
{
    public SalesInventoryProductItem? Product { get; set; }
}

/// <summary>
/// Type carries a movement label, and Quantity defaults to one; an unset ProductId is Guid.Empty.
/// </summary>
public sealed class SalesInventoryMovementRequest
{
    public Guid ProductId { get; set; }
    public string Type { get; set; } = "";
    public int Quantity { get; set; } = 1;
    public string Note { get; set; } = "";
    public string Actor { get; set; } = "";
}

/// <summary>
/// Returns the product next to the recorded movement; both are nullable.
/// </summary>
public sealed class SalesInventoryMovementResponse : ApiResult
{
    public SalesInventoryProductItem? Product { get; set; }
    public SalesInventoryMovementItem? Movement { get; set; }
}
