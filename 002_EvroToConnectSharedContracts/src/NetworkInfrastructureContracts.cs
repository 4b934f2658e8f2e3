/*
 * Defines the serializable records for the devices and services a network inventory keeps: access
 * points, printers, video recorders, cameras, other network devices, TI devices and services,
 * phone systems and phones. Every type except TiServiceItem carries a NetworkId, and most also
 * carry an optional SwitchId and SwitchPortNumber for the switch port they hang off. Cameras can
 * also point at a recorder through RecorderId, and phones at a phone system through PhoneSystemId,
 * always by Guid rather than by object reference. Properties marked JsonIgnore are computed on
 * each read from the stored fields and are not written to JSON. The warranty texts also depend on
 * the current date, so the same record can read differently from day to day.
 */
using System.Collections.Generic;
using System;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Access point record holding per-band radio settings (2.4, 5 and 6 GHz), its wireless network
/// assignments, controller-related fields, credentials, monitoring and maintenance settings.
/// </summary>
public class AccessPointItem
{
    /// <summary>
    /// A new Guid is made on construction; when System.Text.Json deserializes a record whose JSON
    /// has an Id, the setter overwrites it, but JSON without an Id gets a fresh Guid on every load.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid NetworkId { get; set; }
    public string Name { get; set; } = "Access Point";
    public string Manufacturer { get; set; } = "Ubiquiti";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string MacAddress { get; set; } = "";
    public string FirmwareVersion { get; set; } = "";
    public string ManagementIpAddress { get; set; } = "";
    public string ManagementUrl { get; set; } = "";
    public string PhysicalLocation { get; set; } = "";
    public DateTime? PurchaseDate { get; set; }
    public int WarrantyYears { get; set; } = 5;
    /// <summary>
    /// SwitchId and SwitchPortNumber are independent nullables; nothing here requires them to be
    /// set together or checks the port against the switch.
    /// </summary>
    public Guid? SwitchId { get; set; }
    public int? SwitchPortNumber { get; set; }
    public string PoeMode { get; set; } = "PoE+";
    public string UplinkSpeed { get; set; } = "1 Gbit/s";
    public bool MonitoringEnabled { get; set; } = true;
    /// <summary>
    /// Priority is free text rather than an enum, and its default differs by type (Wichtig here,
    /// Normal or Kritisch elsewhere), so comparisons elsewhere must match these exact strings.
    /// </summary>
    public string MonitoringPriority { get; set; } = "Wichtig";
    public bool MonitorUniFiState { get; set; } = true;
    public bool UniFiAdopted { get; set; }
    public bool IsUniFi { get; set; } = true;
    public string UniFiControllerUrl { get; set; } = "";
    public string UniFiSiteName { get; set; } = "Default";
    public string UniFiDeviceAlias { get; set; } = "";
    public string UniFiDeviceId { get; set; } = "";

    /// <summary>
    /// Supports6Ghz and Radio6Enabled are separate flags; nothing in this class stops the 6 GHz
    /// radio being enabled when support is false.
    /// </summary>
    public bool Supports6Ghz { get; set; }
    public bool Radio24Enabled { get; set; } = true;
    public string Radio24Channel { get; set; } = "Auto";
    public string Radio24ChannelWidth { get; set; } = "20 MHz";
    public string Radio24TransmitPower { get; set; } = "Auto";
    public bool Radio5Enabled { get; set; } = true;
    public string Radio5Channel { get; set; } = "Auto";
    public string Radio5ChannelWidth { get; set; } = "80 MHz";
    public string Radio5TransmitPower { get; set; } = "Auto";
    public bool Radio6Enabled { get; set; }
    public string Radio6Channel { get; set; } = "Auto";
    public string Radio6ChannelWidth { get; set; } = "160 MHz";
    public string Radio6TransmitPower { get; set; } = "Auto";
    /// <summary>
    /// Holds Ids of wireless networks only; the list is not checked for duplicates or for Ids that
    /// resolve.
    /// </summary>
    public List<Guid> WirelessNetworkIds { get; set; } = new();
    public List<RouterCredentialItem> Credentials { get; set; } = new();
    /// <summary>
    /// The check flags are all set explicitly, so a new access point monitors by ping only,
    /// whatever DeviceMonitoringItem's own defaults are.
    /// </summary>
    public DeviceMonitoringItem Monitoring { get; set; } = new() { CheckPing = true, CheckHttps = false, CheckRdp = false, CheckSmb = false, CheckStorage = false, CheckRaid = false };
    public DeviceMaintenanceItem Maintenance { get; set; } = new() { PlanName = "Access-Point-Wartung" };
    public string Notes { get; set; } = "";

    /// <summary>
    /// Joins Name and Model with an en dash, e.g. Name "AP Flur" and Model "A1" give "AP Flur –
    /// A1"; a blank or whitespace-only Model gives Name alone, and unlike several other types a
    /// blank Name is not replaced.
    /// </summary>
    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(Model) ? Name : $"{Name} – {Model}";
    /// <summary>
    /// Drops the time of day before adding whole years, so a purchase at 14:30 with 5 years ends at
    /// midnight of the same calendar day five years on; a missing date or WarrantyYears of zero or
    /// less yields null.
    /// </summary>
    [JsonIgnore]
    public DateTime? WarrantyEndDate => PurchaseDate is null || WarrantyYears <= 0 ? null : PurchaseDate.Value.Date.AddYears(WarrantyYears);
    /// <summary>
    /// Counts whole days from today to the end date: below zero gives the expired text, 0 to 90 the
    /// ending-soon text with the count (end date today gives "(0 Tage)"), above 90 the plain
    /// valid-until text; the dots in dd.MM.yyyy are literal, so the date format does not follow the
    /// culture's separator.
    /// </summary>
    [JsonIgnore]
    public string WarrantyStatusText => WarrantyEndDate is null ? "Garantie noch nicht vollständig erfasst" : (WarrantyEndDate.Value.Date - DateTime.Today).Days is var days && days < 0 ? $"Garantie abgelaufen am {WarrantyEndDate:dd.MM.yyyy}" : days <= 90 ? $"Garantie endet am {WarrantyEndDate:dd.MM.yyyy} ({days} Tage)" : $"Garantie bis {WarrantyEndDate:dd.MM.yyyy}";
}

/// <summary>
/// Printer record with capability flags, consumables in Supplies, and fields that remember when and
/// which values came from automatic detection.
/// </summary>
public class PrinterItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid NetworkId { get; set; }
    public string Name { get; set; } = "Drucker";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string HostName { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string MacAddress { get; set; } = "";
    public string ManagementUrl { get; set; } = "";
    public string SnmpDescription { get; set; } = "";
    /// <summary>
    /// Nullable, so an unknown counter stays distinct from a counter of zero.
    /// </summary>
    public long? PageCount { get; set; }
    /// <summary>
    /// LastAutomaticDetectionAt and AutomaticallyDetectedFields are plain storage here; nothing in
    /// this class fills, clears or checks them against the other fields.
    /// </summary>
    public DateTime? LastAutomaticDetectionAt { get; set; }
    public List<string> AutomaticallyDetectedFields { get; set; } = new();
    public string PhysicalLocation { get; set; } = "";
    public string ConnectionType { get; set; } = "Netzwerk";
    public bool IsColor { get; set; }
    public bool SupportsA3 { get; set; }
    public bool HasScanner { get; set; }
    public bool SupportsDuplex { get; set; } = true;
    public DateTime? PurchaseDate { get; set; }
    /// <summary>
    /// Printers, recorders, cameras and other devices default to three warranty years, against five
    /// for access points; the warranty properties below use whatever value is stored.
    /// </summary>
    public int WarrantyYears { get; set; } = 3;
    public string Department { get; set; } = "";
    public Guid? AssignedEmployeeId { get; set; }
    public Guid? SwitchId { get; set; }
    public int? SwitchPortNumber { get; set; }
    public bool MonitoringEnabled { get; set; } = true;
    public string MonitoringPriority { get; set; } = "Normal";
    public List<RouterCredentialItem> Credentials { get; set; } = new();
    public List<PrinterSupplyItem> Supplies { get; set; } = new();
    /// <summary>
    /// Maintenance defaults differ between types only by PlanName; any other settings come from
    /// DeviceMaintenanceItem's own defaults.
    /// </summary>
    public DeviceMaintenanceItem Maintenance { get; set; } = new() { PlanName = "Druckerwartung" };
    public string Notes { get; set; } = "";

    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(Model) ? Name : $"{Name} – {Model}";
    /// <summary>
    /// Only IsColor decides the text; SupportsA3, HasScanner and SupportsDuplex do not change it.
    /// </summary>
    [JsonIgnore]
    public string TypeText => IsColor ? "Farbdrucker / MFP" : "S/W-Drucker / MFP";
    [JsonIgnore]
    public DateTime? WarrantyEndDate => PurchaseDate is null || WarrantyYears <= 0 ? null : PurchaseDate.Value.Date.AddYears(WarrantyYears);
    [JsonIgnore]
    public string WarrantyStatusText => WarrantyEndDate is null ? "Garantie noch nicht vollständig erfasst" : (WarrantyEndDate.Value.Date - DateTime.Today).Days is var days && days < 0 ? $"Garantie abgelaufen am {WarrantyEndDate:dd.MM.yyyy}" : days <= 90 ? $"Garantie endet am {WarrantyEndDate:dd.MM.yyyy} ({days} Tage)" : $"Garantie bis {WarrantyEndDate:dd.MM.yyyy}";
}

/// <summary>
/// Recorder record for NVR-style devices, covering channel and PoE port counts, storage, retention
/// and RAID mode alongside the shared identity, warranty, monitoring and maintenance fields.
/// </summary>
public class VideoRecorderItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid NetworkId { get; set; }
    public string Name { get; set; } = "NVR";
    public string RecorderType { get; set; } = "NVR";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string FirmwareVersion { get; set; } = "";
    public string HostName { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string MacAddress { get; set; } = "";
    public string ManagementUrl { get; set; } = "";
    public string PhysicalLocation { get; set; } = "";
    public DateTime? PurchaseDate { get; set; }
    public int WarrantyYears { get; set; } = 3;
    /// <summary>
    /// Defaults to 8 channels; cameras refer to a recorder channel by number, but nothing here
    /// checks those numbers against this count.
    /// </summary>
    public int ChannelCount { get; set; } = 8;
    public int IntegratedPoePortCount { get; set; }
    public double StorageCapacityTb { get; set; }
    public int RecordingRetentionDays { get; set; }
    public string RaidMode { get; set; } = "";
    public bool OnvifSupported { get; set; } = true;
    public Guid? SwitchId { get; set; }
    public int? SwitchPortNumber { get; set; }
    public bool MonitoringEnabled { get; set; } = true;
    public string MonitoringPriority { get; set; } = "Wichtig";
    public List<RouterCredentialItem> Credentials { get; set; } = new();
    /// <summary>
    /// Enables ping, HTTPS, storage and RAID checks; flags not named here keep
    /// DeviceMonitoringItem's defaults.
    /// </summary>
    public DeviceMonitoringItem Monitoring { get; set; } = new() { CheckPing = true, CheckHttps = true, CheckStorage = true, CheckRaid = true };
    public DeviceMaintenanceItem Maintenance { get; set; } = new() { PlanName = "NVR-/Recorder-Wartung" };
    public string Notes { get; set; } = "";

    /// <summary>
    /// Substitutes "NVR" for a blank Name, so the result is never empty, e.g. Name " " and Model
    /// "X" give "NVR – X".
    /// </summary>
    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(Model) ? (string.IsNullOrWhiteSpace(Name) ? "NVR" : Name) : $"{(string.IsNullOrWhiteSpace(Name) ? "NVR" : Name)} – {Model}";
    [JsonIgnore]
    public DateTime? WarrantyEndDate => PurchaseDate is null || WarrantyYears <= 0 ? null : PurchaseDate.Value.Date.AddYears(WarrantyYears);
    [JsonIgnore]
    public string WarrantyStatusText => WarrantyEndDate is null ? "Garantie noch nicht vollständig erfasst" : (WarrantyEndDate.Value.Date - DateTime.Today).Days is var days && days < 0 ? $"Garantie abgelaufen am {WarrantyEndDate:dd.MM.yyyy}" : days <= 90 ? $"Garantie endet am {WarrantyEndDate:dd.MM.yyyy} ({days} Tage)" : $"Garantie bis {WarrantyEndDate:dd.MM.yyyy}";
}

/// <summary>
/// Camera record with stream settings (codec, ONVIF and RTSP ports and path) and two ways of
/// attaching it: to a switch port or to a recorder by RecorderId with channel and PoE port numbers.
/// </summary>
public class CameraItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid NetworkId { get; set; }
    public string Name { get; set; } = "Kamera";
    public string CameraType { get; set; } = "Außenkamera";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string FirmwareVersion { get; set; } = "";
    public string HostName { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string MacAddress { get; set; } = "";
    public string ManagementUrl { get; set; } = "";
    public string PhysicalLocation { get; set; } = "";
    public string ViewDescription { get; set; } = "";
    public string Resolution { get; set; } = "";
    public string Codec { get; set; } = "H.265";
    public bool OnvifEnabled { get; set; } = true;
    /// <summary>
    /// The ports default to 80 and 554 and are plain ints with no range check, so zero or negative
    /// values are kept as given.
    /// </summary>
    public int OnvifPort { get; set; } = 80;
    public int RtspPort { get; set; } = 554;
    public string RtspPath { get; set; } = "";
    public string ConnectionType { get; set; } = "Switch";
    public string PoeMode { get; set; } = "PoE";
    /// <summary>
    /// RecorderId, the recorder channel and both port numbers are all optional and independent; a
    /// camera can hold switch and recorder links at the same time.
    /// </summary>
    public Guid? RecorderId { get; set; }
    public int? RecorderChannelNumber { get; set; }
    public Guid? SwitchId { get; set; }
    public int? SwitchPortNumber { get; set; }
    public int? RecorderPoePortNumber { get; set; }
    public DateTime? PurchaseDate { get; set; }
    public int WarrantyYears { get; set; } = 3;
    public bool MonitoringEnabled { get; set; } = true;
    public string MonitoringPriority { get; set; } = "Normal";
    public List<RouterCredentialItem> Credentials { get; set; } = new();
    public DeviceMonitoringItem Monitoring { get; set; } = new() { CheckPing = true, CheckHttps = true };
    public DeviceMaintenanceItem Maintenance { get; set; } = new() { PlanName = "Kamerawartung" };
    public string Notes { get; set; } = "";

    /// <summary>
    /// True only when ConnectionType equals "NVR-PoE" ignoring case, so "nvr-poe" matches but the
    /// default "Switch" does not; ConnectionType must not be null, since Equals is called on it.
    /// </summary>
    [JsonIgnore]
    public bool IsConnectedToRecorderPoe => ConnectionType.Equals("NVR-PoE", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Same pattern as the recorder, with "Kamera" as the fallback name when Name is blank.
    /// </summary>
    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(Model) ? (string.IsNullOrWhiteSpace(Name) ? "Kamera" : Name) : $"{(string.IsNullOrWhiteSpace(Name) ? "Kamera" : Name)} – {Model}";
    [JsonIgnore]
    public DateTime? WarrantyEndDate => PurchaseDate is null || WarrantyYears <= 0 ? null : PurchaseDate.Value.Date.AddYears(WarrantyYears);
    [JsonIgnore]
    public string WarrantyStatusText => WarrantyEndDate is null ? "Garantie noch nicht vollständig erfasst" : (WarrantyEndDate.Value.Date - DateTime.Today).Days is var days && days < 0 ? $"Garantie abgelaufen am {WarrantyEndDate:dd.MM.yyyy}" : days <= 90 ? $"Garantie endet am {WarrantyEndDate:dd.MM.yyyy} ({days} Tage)" : $"Garantie bis {WarrantyEndDate:dd.MM.yyyy}";
}

/// <summary>
/// Catch-all record for network devices without their own type, with DeviceType as free text plus
/// IP mode, VLAN, PoE mode and a flag for topology display.
/// </summary>
public class OtherNetworkDeviceItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid NetworkId { get; set; }
    public string DeviceType { get; set; } = "Sonstiges Netzwerkgerät";
    public string Name { get; set; } = "Netzwerkgerät";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string FirmwareVersion { get; set; } = "";
    public string HostName { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string MacAddress { get; set; } = "";
    public string ManagementUrl { get; set; } = "";
    public string PhysicalLocation { get; set; } = "";
    public string IpConfiguration { get; set; } = "DHCP";
    /// <summary>
    /// VLAN is kept as text, so an empty value is allowed and no numeric range is enforced.
    /// </summary>
    public string VlanId { get; set; } = "";
    public Guid? SwitchId { get; set; }
    public int? SwitchPortNumber { get; set; }
    public string PoeMode { get; set; } = "Keine / extern";
    public DateTime? PurchaseDate { get; set; }
    public int WarrantyYears { get; set; } = 3;
    public bool MonitoringEnabled { get; set; } = true;
    public string MonitoringPriority { get; set; } = "Normal";
    /// <summary>
    /// ShowInTopology defaults to true and is only stored here; deciding what the flag hides is
    /// left to the code that reads it.
    /// </summary>
    public bool ShowInTopology { get; set; } = true;
    public List<RouterCredentialItem> Credentials { get; set; } = new();
    public DeviceMonitoringItem Monitoring { get; set; } = new() { CheckPing = true, CheckHttps = false };
    public DeviceMaintenanceItem Maintenance { get; set; } = new() { PlanName = "Gerätewartung" };
    public string Notes { get; set; } = "";

    /// <summary>
    /// Falls back to "Netzwerkgerät" for a blank Name, so the text is never empty.
    /// </summary>
    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(Model) ? (string.IsNullOrWhiteSpace(Name) ? "Netzwerkgerät" : Name) : $"{(string.IsNullOrWhiteSpace(Name) ? "Netzwerkgerät" : Name)} – {Model}";
    [JsonIgnore]
    public DateTime? WarrantyEndDate => PurchaseDate is null || WarrantyYears <= 0 ? null : PurchaseDate.Value.Date.AddYears(WarrantyYears);
    [JsonIgnore]
    public string WarrantyStatusText => WarrantyEndDate is null ? "Garantie noch nicht vollständig erfasst" : (WarrantyEndDate.Value.Date - DateTime.Today).Days is var days && days < 0 ? $"Garantie abgelaufen am {WarrantyEndDate:dd.MM.yyyy}" : days <= 90 ? $"Garantie endet am {WarrantyEndDate:dd.MM.yyyy} ({days} Tage)" : $"Garantie bis {WarrantyEndDate:dd.MM.yyyy}";
}

/// <summary>
/// TI device record; it has no single IP address or credential list but a list of network
/// interfaces and one credential reference by Id, and it exposes no computed warranty properties.
/// </summary>
public class TiDeviceItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid NetworkId { get; set; }
    public string DeviceType { get; set; } = "Kartenterminal (stationär)";
    public string Name { get; set; } = "TI-Gerät";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string FirmwareVersion { get; set; } = "";
    public string HostName { get; set; } = "";
    public string ManagementUrl { get; set; } = "";
    public string PhysicalLocation { get; set; } = "";
    public DateTime? PurchaseDate { get; set; }
    public string SmcbReference { get; set; } = "";
    public string TiVersion { get; set; } = "";
    public int WarrantyYears { get; set; } = 3;
    public bool MonitoringEnabled { get; set; } = true;
    /// <summary>
    /// Defaults to Kritisch, the highest default priority among these types.
    /// </summary>
    public string MonitoringPriority { get; set; } = "Kritisch";

    /// <summary>
    /// The profile is free text defaulting to "Automatisch"; nothing here limits it to a fixed set
    /// of values.
    /// </summary>
    public string MonitoringProfile { get; set; } = "Automatisch";

    /// <summary>
    /// Stored as text only; its format is not validated here.
    /// </summary>
    public string RemoteApiTlsCertificateThumbprint { get; set; } = "";

    /// <summary>
    /// Refers to a credential by Guid rather than embedding it; null means none is linked, and an
    /// Id that resolves to nothing is not detected here.
    /// </summary>
    public Guid? RemoteApiCredentialId { get; set; }
    public bool ShowInTopology { get; set; } = true;
    /// <summary>
    /// Several interfaces per device are possible, which is why address fields live on each
    /// interface instead of on the device.
    /// </summary>
    public List<DeviceNetworkInterfaceItem> NetworkInterfaces { get; set; } = new();
    public DeviceMonitoringItem Monitoring { get; set; } = new() { CheckPing = true, CheckHttps = true };
    public DeviceMaintenanceItem Maintenance { get; set; } = new() { PlanName = "TI-Gerätewartung" };
    public string Notes { get; set; } = "";

    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(Model) ? (string.IsNullOrWhiteSpace(Name) ? "TI-Gerät" : Name) : $"{(string.IsNullOrWhiteSpace(Name) ? "TI-Gerät" : Name)} – {Model}";
}

/// <summary>
/// Service record with no NetworkId, so it is not tied to any network; it links to a credential by
/// optional Id and can carry an expiry date.
/// </summary>
public class TiServiceItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string ServiceType { get; set; } = "KIM";
    public string Name { get; set; } = "TI-Dienst";
    public string Provider { get; set; } = "";
    public string KimAddress { get; set; } = "";
    public string PortalUrl { get; set; } = "";
    public string CustomerReference { get; set; } = "";
    public bool IsActive { get; set; } = true;
    public Guid? CredentialId { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public string Notes { get; set; } = "";

    /// <summary>
    /// Uses ServiceType when Name is blank; if both are blank it returns ServiceType as it stands,
    /// which may be empty.
    /// </summary>
    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(Name) ? ServiceType : Name;
}

/// <summary>
/// Phone system record, local or cloud as chosen by SystemType, with provider, trunk and number
/// details, portal login fields, switch link, monitoring and maintenance.
/// </summary>
public class PhoneSystemItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid NetworkId { get; set; }
    public string Name { get; set; } = "Telefonanlage";
    public string SystemType { get; set; } = "Lokal";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string HostName { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string ManagementUrl { get; set; } = "";
    public string PhysicalLocation { get; set; } = "";
    public string Provider { get; set; } = "";
    public string SipTrunk { get; set; } = "";
    public string MainPhoneNumbers { get; set; } = "";
    public string BspPortalUrl { get; set; } = "https://bsp.t-mobile.de/portal/";
    public string BspUserName { get; set; } = "";
    public string BspPassword { get; set; } = "";
    public Guid? SwitchId { get; set; }
    public int? SwitchPortNumber { get; set; }
    public bool MonitoringEnabled { get; set; } = true;
    public string MonitoringPriority { get; set; } = "Wichtig";
    public List<RouterCredentialItem> Credentials { get; set; } = new();
    public DeviceMaintenanceItem Maintenance { get; set; } = new() { PlanName = "Telefonanlagenwartung" };
    public string Notes { get; set; } = "";

    /// <summary>
    /// True only for a case-insensitive match on "Cloud", so the default "Lokal" gives false;
    /// SystemType must not be null, since Equals is called on it.
    /// </summary>
    [JsonIgnore]
    public bool IsCloudOnly => SystemType.Equals("Cloud", StringComparison.OrdinalIgnoreCase);

    [JsonIgnore]
    public string DisplayName => string.IsNullOrWhiteSpace(Model) ? (string.IsNullOrWhiteSpace(Name) ? "Telefonanlage" : Name) : $"{(string.IsNullOrWhiteSpace(Name) ? "Telefonanlage" : Name)} – {Model}";

    /// <summary>
    /// Shows SystemType as written, or "Telefonanlage" when it is blank.
    /// </summary>
    [JsonIgnore]
    public string TypeText => string.IsNullOrWhiteSpace(SystemType) ? "Telefonanlage" : SystemType;
}

/// <summary>
/// Phone record linked to an optional phone system and employee, holding SIP account, provisioning
/// and detection data plus a stored configuration backup with its hash.
/// </summary>
public class PhoneItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid NetworkId { get; set; }
    public Guid? PhoneSystemId { get; set; }
    public string Name { get; set; } = "Telefon";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string FirmwareVersion { get; set; } = "";
    public string HostName { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string MacAddress { get; set; } = "";
    public string ManagementUrl { get; set; } = "";
    public DateTime? LastAutomaticDetectionAt { get; set; }
    public List<string> AutomaticallyDetectedFields { get; set; } = new();
    public string PhysicalLocation { get; set; } = "";
    public string Extension { get; set; } = "";
    public string DirectDialNumber { get; set; } = "";
    public Guid? AssignedEmployeeId { get; set; }
    public string SipDisplayName { get; set; } = "";
    public string SipUserName { get; set; } = "";
    public string SipAuthName { get; set; } = "";
    public string SipPassword { get; set; } = "";
    public string SipServer { get; set; } = "";
    /// <summary>
    /// Ports are kept as strings, so empty values are allowed and no numeric range check happens
    /// here.
    /// </summary>
    public string SipServerPort { get; set; } = "";
    public string SipTransport { get; set; } = "";
    public string SipOutboundProxy { get; set; } = "";
    public string SipOutboundProxyPort { get; set; } = "";
    public string XsiHost { get; set; } = "";
    public string XsiUserName { get; set; } = "";
    public string ProvisioningUrl { get; set; } = "";
    public string ProvisioningUserName { get; set; } = "";
    public string ProvisioningPassword { get; set; } = "";
    /// <summary>
    /// Provisioning begin, end and interval are stored as text and are not parsed or checked for
    /// order here.
    /// </summary>
    public string ProvisioningBeginTime { get; set; } = "";
    public string ProvisioningEndTime { get; set; } = "";
    public string ProvisioningInterval { get; set; } = "";
    public DateTime? LastConfigurationImportAt { get; set; }
    public string LastConfigurationImportFile { get; set; } = "";
    /// <summary>
    /// The backup content and its SHA-256 value are stored side by side; nothing in this class
    /// computes the hash or compares it with the content.
    /// </summary>
    public string ConfigurationBackupBase64 { get; set; } = "";
    public string ConfigurationBackupSha256 { get; set; } = "";
    public Guid? SwitchId { get; set; }
    public int? SwitchPortNumber { get; set; }
    public string PoeMode { get; set; } = "PoE";
    /// <summary>
    /// Unlike every other device type in this file, phones start with monitoring switched off.
    /// </summary>
    public bool MonitoringEnabled { get; set; }
    public string MonitoringPriority { get; set; } = "Normal";
    public List<RouterCredentialItem> Credentials { get; set; } = new();
    public string Notes { get; set; } = "";

    /// <summary>
    /// Builds up to three parts: the name (fallback "Telefon"), then " · NSt. " plus Extension if
    /// set, then " – " plus Model if set; e.g. Name "Empfang", Extension "21", Model "X1" give
    /// "Empfang · NSt. 21 – X1", and with all three blank the result is "Telefon".
    /// </summary>
    [JsonIgnore]
    public string DisplayName => (string.IsNullOrWhiteSpace(Name) ? "Telefon" : Name) + (string.IsNullOrWhiteSpace(Extension) ? "" : " · NSt. " + Extension) + (string.IsNullOrWhiteSpace(Model) ? "" : " – " + Model);
}
