/*
 * Defines the data exchanged about API key security: a status report of which keys and protections
 * are in place, and two rotation results that each return a newly issued key with its update time.
 */
namespace EvroTo.Connect.Shared.Contracts;

public class ApiSecurityKeyStatus
{
    public bool SecurityEnabled { get; set; }
    public bool ApiKeysHashed { get; set; }

    public bool AdminApiKeyConfigured { get; set; }
    public DateTime? AdminApiKeyUpdatedAtUtc { get; set; }

    public bool BuilderDeployKeyConfigured { get; set; }
    public DateTime? BuilderDeployKeyUpdatedAtUtc { get; set; }

    public bool LegacyApiSecurityFilePresent { get; set; }
    public bool MasterKeyDpapiProtected { get; set; }
    public bool MasterKeyLinuxProtected { get; set; }
    public bool MasterKeyRecoveryAvailable { get; set; }
}

public class BuilderDeployKeyRotationResult : ApiResult
{
    /// <summary>
    /// The key string defaults to empty, so a result that sets no key serializes an empty value
    /// rather than null.
    /// </summary>
    public string BuilderDeployKey { get; set; } = "";
    public DateTime UpdatedAtUtc { get; set; }
}

public class AdminApiKeyRotationResult : ApiResult
{
    public string AdminApiKey { get; set; } = "";
    public DateTime UpdatedAtUtc { get; set; }
}
