/*
 * Answers a takeover request with the node's role before and after, failover and replica state,
 * and the backup path. It also says whether a restart was scheduled.
 */
namespace EvroTo.Connect.Shared.Contracts;

public sealed class ApiFailoverTakeoverResult
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public string MachineName { get; set; } = "";
    public string PreviousRole { get; set; } = "";
    public string NewRole { get; set; } = "";
    public bool FailoverActive { get; set; }
    public DateTime? ReplicaAppliedAtUtc { get; set; }
    public string PreFailoverBackupPath { get; set; } = "";
    public bool RestartScheduled { get; set; }
    /// <summary>
    /// Not nullable, so an unset value is DateTime.MinValue.
    /// </summary>
    public DateTime RequestedAtUtc { get; set; }
}
