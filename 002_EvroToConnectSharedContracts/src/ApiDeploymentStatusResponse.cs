/*
 * Carries a node's deployment state on top of the success flag and message from ApiResult: the
 * running version, the last successful deployment with its rollback backup flag, and the outcome
 * of the most recent attempt.
 */
namespace EvroTo.Connect.Shared.Contracts;

public class ApiDeploymentStatusResponse : ApiResult
{
    public string Status { get; set; } = "Online";
    public string RunningVersion { get; set; } = "";
    public bool DeploymentStatusAvailable { get; set; }
    public string LastSuccessfulVersion { get; set; } = "";
    public DateTimeOffset? LastSuccessfulDeploymentAt { get; set; }
    public string LastSuccessfulDeploymentId { get; set; } = "";
    public string LastSuccessfulPackage { get; set; } = "";
    public bool RollbackBackupAvailable { get; set; }
    /// <summary>
    /// Starts as "unknown" rather than empty, so a reply that never sets it still reads as unknown.
    /// </summary>
    public string LastDeploymentResult { get; set; } = "unknown";
    public string LastDeploymentVersion { get; set; } = "";
    public string LastDeploymentId { get; set; } = "";
    public DateTimeOffset? LastDeploymentAt { get; set; }
    public string LastFailureReason { get; set; } = "";
}
