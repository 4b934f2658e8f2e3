/*
 * Gathers a server health snapshot in one object: version and node role, configuration and client
 * counts, update folder presence, disk usage with growth and a full-disk estimate, and local and
 * NAS backup state. DiskState and BackupState hold BackupHealthStates strings, so readers can fold
 * them with BackupHealthStates.Normalize.
 */
namespace EvroTo.Connect.Shared.Contracts;

public class ApiHealthInfo
{
    public string Status { get; set; } = "";
    public string Version { get; set; } = "";

    /// <summary>
    /// Defaults to local time at construction, unlike the UTC-suffixed fields, so a value never set
    /// still shows when the object was made.
    /// </summary>
    public DateTime ServerTime { get; set; } = DateTime.Now;

    public string MachineName { get; set; } = "";
    public string NodeRole { get; set; } = "";
    public bool FailoverActive { get; set; }
    public DateTime? DatabaseSnapshotAtUtc { get; set; }
    public DateTime? ReplicaAppliedAtUtc { get; set; }

    public bool ConfigurationExists { get; set; }
    public string ConfigurationFolder { get; set; } = "";
    public int Customers { get; set; }
    public int RegistrationCodes { get; set; }
    public int OpenRegistrationCodes { get; set; }
    public int UsedRegistrationCodes { get; set; }
    public int RegisteredClients { get; set; }
    public int OnlineClients { get; set; }
    public int OfflineClients { get; set; }

    public bool UpdatesFolderExists { get; set; }
    public bool StableUpdateManifestExists { get; set; }

    public long DiskTotalBytes { get; set; }
    public long DiskUsedBytes { get; set; }
    public long DiskFreeBytes { get; set; }
    public double DiskUsedPercent { get; set; }
    /// <summary>
    /// Both state fields start as Unknown rather than empty.
    /// </summary>
    public string DiskState { get; set; } = BackupHealthStates.Unknown;
    public long LocalBackupBytes { get; set; }
    public long PersistentDataBytes { get; set; }
    public long DiskGrowth30DaysBytes { get; set; }
    /// <summary>
    /// Nullable, so a missing estimate can be told apart from zero days left.
    /// </summary>
    public double? EstimatedDaysUntilFull { get; set; }

    public DateTime? LastLocalBackupUtc { get; set; }
    public DateTime? LastNasBackupUtc { get; set; }
    public int BackupIntervalHours { get; set; }
    public string BackupState { get; set; } = BackupHealthStates.Unknown;
    public string BackupMessage { get; set; } = "";
    public bool BackupEnabled { get; set; }
    public bool NasBackupEnabled { get; set; }
    public bool NasWriteReady { get; set; }
    public string NasWriteMessage { get; set; } = "";
    public string LocalRetentionMode { get; set; } = "Normal";
}
