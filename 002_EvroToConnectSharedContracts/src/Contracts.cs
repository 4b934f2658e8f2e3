/*
 * Defines the data shapes for service orders and client hardware snapshots. An order record holds
 * customer, device, status and timestamp fields along with its lines and history. The two response
 * classes add either an order list or one order plus a mail outcome on top of ApiResult. The
 * hardware snapshot groups mainboard, BIOS, CPU and memory figures with lists for modules, disks
 * and graphics adapters. The read-only properties store nothing themselves: the total, local
 * times, device label and memory slot, capacity and speed text are recomputed from the stored
 * fields on every read.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>Frontdeskauftrag / Service order record.</summary>
public sealed class FrontdeskServiceOrderItem
{
    public Guid Id { get; set; }
    public string ServiceNumber { get; set; } = "";
    public Guid PrivateCustomerId { get; set; }
    public string CustomerNumber { get; set; } = "";
    public string CustomerName { get; set; } = "";
    public string CustomerEmail { get; set; } = "";
    public string CustomerPhone { get; set; } = "";
    public string DeviceType { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string ProblemDescription { get; set; } = "";
    public string Accessories { get; set; } = "";
    public string ExteriorCondition { get; set; } = "";
    /// <summary>
    /// Priority starts as "Standard" and Status as "Angenommen", so a freshly constructed order
    /// already has both set rather than empty.
    /// </summary>
    public string Priority { get; set; } = "Standard";
    public string Status { get; set; } = "Angenommen";
    public string InternalNotes { get; set; } = "";
    public string WorkPerformed { get; set; } = "";
    public string CustomerInfo { get; set; } = "";
    public string Actor { get; set; } = "";
    public DateTime CreatedAtUtc { get; set; }
    public DateTime UpdatedAtUtc { get; set; }
    public DateTime StatusChangedAtUtc { get; set; }
    public DateTime? ReadyAtUtc { get; set; }
    public DateTime? PickedUpAtUtc { get; set; }
    public DateTime? LastCustomerMailAtUtc { get; set; }
    public List<FrontdeskServiceOrderLineItem> Lines { get; set; } = [];
    public List<FrontdeskServiceOrderHistoryItem> History { get; set; } = [];
    /// <summary>
    /// Adds up each line's TotalGross. Because the Lines setter is public, Lines can be null, and
    /// the null-conditional then yields 0. An empty list also sums to 0.
    /// </summary>
    public decimal TotalGross => Lines?.Sum(x => x.TotalGross) ?? 0m;
    /// <summary>
    /// An unset timestamp (default DateTime) is returned as DateTime.MinValue rather than being
    /// shifted by the local offset, so callers can still recognise it as unset. UpdatedAtLocal
    /// follows the same rule.
    /// </summary>
    public DateTime CreatedAtLocal => CreatedAtUtc == default ? DateTime.MinValue : CreatedAtUtc.ToLocalTime();
    public DateTime UpdatedAtLocal => UpdatedAtUtc == default ? DateTime.MinValue : UpdatedAtUtc.ToLocalTime();
    /// <summary>
    /// Joins the non-blank Manufacturer and Model with a space, for example "X" and "" giving "X".
    /// If both are blank or whitespace the joined text is empty, so the pattern fails and
    /// DeviceType is returned instead.
    /// </summary>
    public string DeviceDisplay => string.Join(" ", new[] { Manufacturer, Model }.Where(x => !string.IsNullOrWhiteSpace(x))).Trim() is { Length: > 0 } value ? value : DeviceType;
}

/// <summary>Überblick über Frontdeskaufträge / Service orders overview.</summary>
public sealed class FrontdeskServiceOrdersOverviewResponse : ApiResult
{
    public List<FrontdeskServiceOrderItem> Orders { get; set; } = [];
}

/// <summary>Einzelner Frontdeskauftrag / Single service order response.</summary>
public sealed class FrontdeskServiceOrderResponse : ApiResult
{
    public FrontdeskServiceOrderItem? Order { get; set; }
    public bool MailSent { get; set; }
    public string MailMessage { get; set; } = "";
}

/// <summary>Hardware-Aufschlüsselung / Client hardware detail snapshot.</summary>
public sealed class ClientHardwareDetailsSnapshot
{
    public string MainboardManufacturer { get; set; } = "";
    public string MainboardModel { get; set; } = "";
    public string MainboardVersion { get; set; } = "";
    public string MainboardSerialNumber { get; set; } = "";
    public string BiosManufacturer { get; set; } = "";
    public DateTime? BiosReleaseDate { get; set; }
    public int CpuCoreCount { get; set; }
    public int CpuLogicalProcessorCount { get; set; }
    public int CpuMaxClockMhz { get; set; }
    public string CpuSocket { get; set; } = "";
    public int MemorySlotCount { get; set; }
    public int MemorySlotsUsed { get; set; }
    public long MaxMemoryCapacityBytes { get; set; }
    public List<ClientMemoryModuleSnapshot> MemoryModules { get; set; } = [];
    public List<ClientPhysicalDiskSnapshot> PhysicalDisks { get; set; } = [];
    public List<ClientGraphicsAdapterSnapshot> GraphicsAdapters { get; set; } = [];
    /// <summary>
    /// Nullable, so null keeps "not reported" apart from an explicit false. BiosReleaseDate is
    /// handled the same way.
    /// </summary>
    public bool? SecureBootEnabled { get; set; }
}

/// <summary>Speichermodul / Client memory module snapshot.</summary>
public sealed class ClientMemoryModuleSnapshot
{
    public long CapacityBytes { get; set; }
    public int SpeedMhz { get; set; }
    public int ConfiguredSpeedMhz { get; set; }
    public string DeviceLocator { get; set; } = "";
    public string BankLabel { get; set; } = "";
    public string MemoryType { get; set; } = "";
    public string FormFactor { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string PartNumber { get; set; } = "";
    public string SerialNumber { get; set; } = "";

    /// <summary>
    /// Joins the non-blank BankLabel and DeviceLocator with " / " and drops a case-insensitive
    /// duplicate. "BANK 0" and "DIMM0" give "BANK 0 / DIMM0", "DIMM0" and "dimm0" give "DIMM0", and
    /// both blank gives "".
    /// </summary>
    public string SlotText => string.Join(" / ", new[] { BankLabel, DeviceLocator }.Where(value => !string.IsNullOrWhiteSpace(value)).Distinct(StringComparer.OrdinalIgnoreCase));
    /// <summary>
    /// Converts bytes with binary divisors and keeps at most one decimal, using the current
    /// culture's separator. 17179869184 gives "16 GB" and 1610612736 gives "1.5 GB". Zero or
    /// negative capacity gives "-".
    /// </summary>
    public string CapacityText => CapacityBytes > 0 ? $"{CapacityBytes / 1024d / 1024d / 1024d:0.#} GB" : "-";
    /// <summary>
    /// Prefers ConfiguredSpeedMhz when it is positive and otherwise falls back to SpeedMhz.
    /// Configured 0 with speed 3200 gives "3200 MHz", and both 0 gives "-". The "is { }" pattern
    /// always matches for an int, so only the "&gt; 0" test decides.
    /// </summary>
    public string SpeedText =>
        (ConfiguredSpeedMhz > 0 ? ConfiguredSpeedMhz : SpeedMhz) is { } speed && speed > 0
        ? $"{speed} MHz"
        : "-";
}

public class ClientPhysicalDiskSnapshot
{
}

public class ClientGraphicsAdapterSnapshot
{
}
