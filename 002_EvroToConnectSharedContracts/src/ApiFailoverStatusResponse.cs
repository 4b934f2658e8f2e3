/*
 * Reports a node's role and failover state, when failover began and who started it, when replica
 * data was last applied, and the pre-failover backup path; it carries its own Success and Message
 * instead of inheriting ApiResult.
 */
namespace EvroTo.Connect.Shared.Contracts;

public sealed class ApiFailoverStatusResponse
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public string MachineName { get; set; } = "";
    public string NodeRole { get; set; } = "";
    public bool FailoverActive { get; set; }
    public DateTime? FailoverStartedAtUtc { get; set; }
    public DateTime? ReplicaAppliedAtUtc { get; set; }
    public string FailoverStartedBy { get; set; } = "";
    public string PreFailoverBackupPath { get; set; } = "";
}
