/*
 * Holds the Miradore connection settings, the mobile device records and the shapes used to preview
 * and apply a device import. The preview lists MiradoreSyncPreviewItem entries, each marked with
 * whether it already exists and with an optional suggested employee. The apply result counts the
 * devices added, updated and skipped. MobileDeviceItem keeps manually entered data beside
 * Miradore-sourced fields and derives its display and management texts from them.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public class MiradoreConfigurationItem
{
    public bool Enabled { get; set; }
    public string SiteName { get; set; } = "";
    public string ApiKey { get; set; } = "";
    public DateTime? LastSyncAt { get; set; }
    public string LastSyncStatus { get; set; } = "Noch nicht synchronisiert";
    public string LastSyncMessage { get; set; } = "";

    /// <summary>
    /// Enabled is not part of this check, unlike ExchangeCalendarSettingsItem.IsConfigured, so a
    /// disabled configuration with a site name and key still counts as configured.
    /// </summary>
    [JsonIgnore]
    public bool IsConfigured => !string.IsNullOrWhiteSpace(SiteName) && !string.IsNullOrWhiteSpace(ApiKey);
}

public class MobileDeviceItem
{
    /// <summary>
    /// A new instance receives a random Guid. When a deserialized object carries no Id, this random
    /// value remains.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string DeviceType { get; set; } = "Handy";
    public string Name { get; set; } = "Mobiles Gerät";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string Imei1 { get; set; } = "";
    public string Imei2 { get; set; } = "";
    public string OperatingSystem { get; set; } = "";
    public string OperatingSystemVersion { get; set; } = "";
    public string PhoneNumber { get; set; } = "";
    public string SimType { get; set; } = "";
    public string IccId { get; set; } = "";
    public string MobileOperator { get; set; } = "";
    public Guid? AssignedEmployeeId { get; set; }
    public DateTime? PurchaseDate { get; set; }
    public string Pin { get; set; } = "";
    public string Pin2 { get; set; } = "";
    public string Puk { get; set; } = "";
    public string Puk2 { get; set; } = "";
    public string DeviceUnlockCode { get; set; } = "";
    public string OwnershipType { get; set; } = "Firma";
    public int WarrantyYears { get; set; } = 2;
    public string Accessories { get; set; } = "";
    public string Notes { get; set; } = "";
    public bool IsMiradoreManaged { get; set; }
    public string MiradoreDeviceId { get; set; } = "";
    public string MiradoreDeviceType { get; set; } = "";
    public string MiradoreStatus { get; set; } = "";
    public DateTime? MiradoreLastSeenAt { get; set; }
    public string MiradoreUserEmail { get; set; } = "";
    public string MiradoreUserName { get; set; } = "";
    public DateTime? LastMiradoreSyncAt { get; set; }
    public List<string> MiradoreManagedFields { get; set; } = new();

    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            // A blank Name falls back to DeviceType, and a non-blank Model is appended. Name
            // "Dienstgerät" with Model "X2" gives "Dienstgerät – X2"; a blank Name with DeviceType
            // "Handy" and no model gives "Handy".
            var text = string.IsNullOrWhiteSpace(Name) ? DeviceType : Name;
            if (!string.IsNullOrWhiteSpace(Model)) text = text + " – " + Model;
            return text;
        }
    }

    /// <summary>
    /// Devices without management read "Manuell". Managed ones read "Miradore", followed by " · "
    /// and the status when a status is set.
    /// </summary>
    [JsonIgnore]
    public string MdmText => IsMiradoreManaged
        ? string.IsNullOrWhiteSpace(MiradoreStatus) ? "Miradore" : "Miradore · " + MiradoreStatus
        : "Manuell";
}

public class MiradoreSyncRequest
{
    public Guid FallbackSiteId { get; set; }
}

public class MiradoreSyncPreviewItem
{
    public string MiradoreDeviceId { get; set; } = "";
    public string DeviceType { get; set; } = "Handy";
    public string Name { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string Imei1 { get; set; } = "";
    public string Imei2 { get; set; } = "";
    public string OperatingSystem { get; set; } = "";
    public string OperatingSystemVersion { get; set; } = "";
    public string PhoneNumber { get; set; } = "";
    public string IccId { get; set; } = "";
    public string MobileOperator { get; set; } = "";
    public string UserEmail { get; set; } = "";
    public string UserName { get; set; } = "";
    public string Status { get; set; } = "";
    public DateTime? LastSeenAt { get; set; }
    /// <summary>
    /// AlreadyExists and ExistingDeviceId link a preview row to a stored device.
    /// SuggestedEmployeeId stays null when no employee is proposed.
    /// </summary>
    public bool AlreadyExists { get; set; }
    public Guid? ExistingDeviceId { get; set; }
    public Guid? SuggestedEmployeeId { get; set; }
    public string SuggestedEmployeeName { get; set; } = "";
}

public class MiradoreSyncPreviewResult
{
    /// <summary>
    /// Unlike MiradoreSyncApplyResult, the preview result does not derive from ApiResult and
    /// declares its own Success and Message.
    /// </summary>
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public List<MiradoreSyncPreviewItem> Devices { get; set; } = new();
}

public class MiradoreSyncApplyResult : ApiResult
{
    public int Added { get; set; }
    public int Updated { get; set; }
    public int Skipped { get; set; }
}
