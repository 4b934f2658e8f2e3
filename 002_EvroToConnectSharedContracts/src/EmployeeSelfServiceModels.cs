/*
 * Request and response shapes for employee self-service. The base request carries client id,
 * token, Windows user and session token, and the password, two-factor and master-password requests
 * inherit these and add their own payload. The overview response returns the employee's accounts
 * plus a status block for the password database. A separate upload request and response carry
 * database backups together with the result of their recovery check.
 */
namespace EvroTo.Connect.Shared.Contracts
{
    /// <summary>
    /// Base of the employee requests below; every derived request inherits these four identifying
    /// strings, all defaulting to empty.
    /// </summary>
    public class EmployeeSelfServiceRequest
    {
        public string ClientId { get; set; } = "";
        public string Token { get; set; } = "";
        public string WindowsUser { get; set; } = "";
        public string SessionToken { get; set; } = "";
    }

    public class EmployeeSelfServiceOverview
    {
        public bool Success { get; set; }
        public string Message { get; set; } = "";
        public string EmployeeName { get; set; } = "";
        public List<EmployeeSelfServiceAccountItem> Accounts { get; set; } = new();
        /// <summary>
        /// Starts as an empty item, so the status block is present unless explicitly set to null.
        /// </summary>
        public EmployeeSelfServiceKeePassItem KeePass { get; set; } = new();
    }

    /// <summary>
    /// Status of the employee's password database. The nullable timestamps default to null,
    /// matching the default texts that say no backup or check has happened yet.
    /// </summary>
    public class EmployeeSelfServiceKeePassItem
    {
        public string Scope { get; set; } = "";
        public string Product { get; set; } = "KeePassXC";
        public string TargetVersion { get; set; } = "2.7.12";
        public bool AutoInstallEnabled { get; set; } = true;
        public bool Enabled { get; set; }
        public bool AutoBackupEnabled { get; set; }
        public bool UseDocumentsFolder { get; set; }
        public bool IsNetworkPath { get; set; }
        public string DatabasePath { get; set; } = "";
        public bool KeePassXcInstalled { get; set; }
        public string KeePassXcVersion { get; set; } = "";
        public bool DatabaseExists { get; set; }
        public DateTime? LastBackupAt { get; set; }
        public string LastBackupStatus { get; set; } = "Noch nicht gesichert";
        public bool RecoverySecured { get; set; }
        public bool RecoveryCheckSucceeded { get; set; }
        public string RecoveryCheckMessage { get; set; } = "Noch nicht geprüft";
        public bool CanUpdateMasterPassword { get; set; }
        public string RecoveryId { get; set; } = "";
        public long DatabaseSizeBytes { get; set; }
        public DateTime? LastGoodRecoveryAt { get; set; }
        public int RecoveryVersionCount { get; set; }
        /// <summary>
        /// Unlike the other flags, AutoInstallEnabled and this one default to true, so an item
        /// built without setting them reports both as on.
        /// </summary>
        public bool BrowserIntegrationEnabled { get; set; } = true;
    }

    public class EmployeeKeePassMasterPasswordUpdateRequest : EmployeeSelfServiceRequest
    {
        public string NewMasterPassword { get; set; } = "";
    }

    public class EmployeeKeePassMasterPasswordResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; } = "";
        public string MasterPassword { get; set; } = "";
    }

    /// <summary>
    /// Does not derive from EmployeeSelfServiceRequest, so it has no SessionToken. The byte arrays
    /// default to empty arrays, so an unset payload has length zero instead of null.
    /// </summary>
    public class KeePassBackupUploadRequest
    {
        public string ClientId { get; set; } = "";
        public string Token { get; set; } = "";
        public string WindowsUser { get; set; } = "";
        public string RecoveryId { get; set; } = "";
        public byte[] EncryptedPackageBytes { get; set; } = Array.Empty<byte>();
        public string RecoveryKeyId { get; set; } = "";
        public byte[] DatabaseBytes { get; set; } = Array.Empty<byte>();
        public byte[] KeyFileBytes { get; set; } = Array.Empty<byte>();
        /// <summary>
        /// Hash, size and last write time describe the database file sent in the same request.
        /// </summary>
        public string DatabaseSha256 { get; set; } = "";
        public long DatabaseSizeBytes { get; set; }
        public DateTime? DatabaseLastWriteAt { get; set; }
        public bool RecoveryCheckSucceeded { get; set; }
        public string RecoveryCheckMessage { get; set; } = "";
        public string KeePassXcVersion { get; set; } = "";
    }

    public class KeePassBackupUploadResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; } = "";
        public bool AcceptedAsGoodRecovery { get; set; }
        public bool Quarantined { get; set; }
        public DateTime? StoredAt { get; set; }
        public DateTime? LastGoodRecoveryAt { get; set; }
        public int RecoveryVersionCount { get; set; }
    }

    public class EmployeeSelfServiceAccountItem
    {
        public Guid AccountId { get; set; }
        public string AccountType { get; set; } = "";
        public string Name { get; set; } = "";
        public string UserName { get; set; } = "";
        public string PortalUrl { get; set; } = "";
        public List<TwoFactorMethodItem> TwoFactorMethods { get; set; } = new();
        public bool AllowPasswordUpdate { get; set; }
        public bool AllowTwoFactorUpdate { get; set; }
        public DateTime? PasswordUpdatedAt { get; set; }

        /// <summary>
        /// Falls back to AccountType when Name is null, empty or whitespace. Example: Name " " with
        /// AccountType "Mail" shows "Mail".
        /// </summary>
        public string DisplayName => string.IsNullOrWhiteSpace(Name) ? AccountType : Name;
    }

    /// <summary>
    /// Requires the current password. EmployeePasswordUpdateRequest below instead targets an
    /// account by AccountId and carries only new values.
    /// </summary>
    public class EmployeeClientPasswordChangeRequest : EmployeeSelfServiceRequest
    {
        public string CurrentPassword { get; set; } = "";
        public string NewPassword { get; set; } = "";
    }

    public class EmployeePasswordUpdateRequest : EmployeeSelfServiceRequest
    {
        public Guid AccountId { get; set; }
        public string NewPassword { get; set; } = "";
        public string NewGoogleSyncPassphrase { get; set; } = "";
    }

    public class EmployeeTwoFactorUpdateRequest : EmployeeSelfServiceRequest
    {
        public Guid AccountId { get; set; }
        /// <summary>
        /// Defaults to an empty list, so a request without methods serializes an empty array rather
        /// than null.
        /// </summary>
        public List<TwoFactorMethodItem> Methods { get; set; } = new();
    }
}
