/*
 * Defines the JSON-shaped request, record and envelope classes used around a recovery vault of
 * admin public keys, and builds the canonical text payloads for initialization, approval,
 * revocation and root recovery. Public keys travel as Base64 SPKI strings, and KeyIdFromPublicKey
 * turns one into a short hex id. Each payload builder joins a fixed verb and its fields with '|',
 * and Base64-encodes free-text fields so that their content cannot shift the field boundaries.
 */
using System.Security.Cryptography;
using System.Text;

namespace EvroTo.Connect.Shared.Contracts;

public sealed class RecoveryVaultPublicKeyRegistrationRequest
{
    public string PublicKeySpkiBase64 { get; set; } = "";
}

public sealed class RecoveryVaultAdminKeyInfo
{
    public string KeyId { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public string MachineName { get; set; } = "";
    public DateTime RegisteredAt { get; set; }
    public string RegisteredByKeyId { get; set; } = "";
    public bool Revoked { get; set; }
    public DateTime? RevokedAt { get; set; }
    public string RevokedByKeyId { get; set; } = "";
    public string RevokeReason { get; set; } = "";
}

public sealed class RecoveryVaultEnrollmentRequestInfo
{
    public string RequestId { get; set; } = "";
    public string KeyId { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public string MachineName { get; set; } = "";
    public DateTime RequestedAt { get; set; }
    public string PublicKeySpkiBase64 { get; set; } = "";
}

public sealed class RecoveryVaultAuditEntry
{
    public DateTime At { get; set; }
    public string Action { get; set; } = "";
    public string ActorKeyId { get; set; } = "";
    public string TargetKeyId { get; set; } = "";
    public string Message { get; set; } = "";
}

public sealed class RecoveryVaultInitializeRequest
{
    public string RootPublicKeySpkiBase64 { get; set; } = "";
    public string AdminPublicKeySpkiBase64 { get; set; } = "";
    public string AdminDisplayName { get; set; } = "";
    public string AdminMachineName { get; set; } = "";
    /// <summary>
    /// Holds two separate signatures; the key ids the Initialize payload expects can be derived
    /// from the two public keys above with KeyIdFromPublicKey.
    /// </summary>
    public string SignatureBase64 { get; set; } = "";
    public string ExistingAdminSignatureBase64 { get; set; } = "";
}

public sealed class RecoveryVaultEnrollmentRequest
{
    public string PublicKeySpkiBase64 { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public string MachineName { get; set; } = "";
}

public sealed class RecoveryVaultApprovalRequest
{
    public string RequestId { get; set; } = "";
    public string ApproverKeyId { get; set; } = "";
    public string SignatureBase64 { get; set; } = "";
}

public sealed class RecoveryVaultRevokeRequest
{
    public string OperationId { get; set; } = "";
    public string TargetKeyId { get; set; } = "";
    public string ApproverKeyId { get; set; } = "";
    public string Reason { get; set; } = "";
    public string SignatureBase64 { get; set; } = "";
}

public sealed class RecoveryVaultRootRecoveryRequest
{
    public string OperationId { get; set; } = "";
    public string AdminPublicKeySpkiBase64 { get; set; } = "";
    public string AdminDisplayName { get; set; } = "";
    public string AdminMachineName { get; set; } = "";
    /// <summary>
    /// Becomes the last field of the RootRecover payload: true is written as "RESET", false as
    /// "ADD".
    /// </summary>
    public bool ResetTrustChain { get; set; }
    public string SignatureBase64 { get; set; } = "";
}

public sealed class RecoveryVaultRecipientPublicKey
{
    public string KeyId { get; set; } = "";
    public string PublicKeySpkiBase64 { get; set; } = "";
    /// <summary>
    /// Keeps "Admin" whenever the sender leaves the field out, because System.Text.Json only
    /// overwrites the initializer value for properties present in the JSON.
    /// </summary>
    public string Role { get; set; } = "Admin";
}

public sealed class RecoveryVaultEnvelopeRecipient
{
    public string KeyId { get; set; } = "";
    public string EncryptedKeyBase64 { get; set; } = "";
}

public sealed class RecoveryVaultEnvelope
{
    /// <summary>
    /// Defaults to 3 for new envelopes, and an envelope read from JSON without this field also
    /// reads as 3.
    /// </summary>
    public int Version { get; set; } = 3;
    public string KeyId { get; set; } = "";
    public string EncryptedKeyBase64 { get; set; } = "";
    public List<RecoveryVaultEnvelopeRecipient> Recipients { get; set; } = new();
    /// <summary>
    /// The label names RSA-OAEP with SHA-256 and AES-256-GCM; GCM needs a nonce and an
    /// authentication tag, which is why both are stored next to the ciphertext.
    /// </summary>
    public string Algorithm { get; set; } = "RSA-OAEP-SHA256+AES-256-GCM";
    public string NonceBase64 { get; set; } = "";
    public string TagBase64 { get; set; } = "";
    public string CiphertextBase64 { get; set; } = "";
    public string PlaintextSha256 { get; set; } = "";
}

public sealed class KeePassRecoveryPortablePackage
{
    public int Version { get; set; }
    public string CustomerNumber { get; set; } = "";
    public Guid EmployeeId { get; set; }
    public string RecoveryId { get; set; } = "";
    public string DatabaseFileName { get; set; } = "";
    public long DatabaseSizeBytes { get; set; }
    public DateTime? DatabaseLastWriteAt { get; set; }
    public string DatabaseSha256 { get; set; } = "";
    public string KeePassXcVersion { get; set; } = "";
    public DateTime StoredAt { get; set; }
    public bool RecoveryCheckSucceeded { get; set; }
    public string RecoveryCheckMessage { get; set; } = "";
    public string MasterPassword { get; set; } = "";
    public string DatabaseBase64 { get; set; } = "";
    public string KeyFileBase64 { get; set; } = "";
}

public static class RecoveryVaultSignaturePayloads
{
    /// <summary>
    /// Trims the Base64 SPKI, decodes it, hashes it with SHA-256 and keeps the first 24 of the 64
    /// uppercase hex characters, which is 12 bytes of the digest. Surrounding whitespace does not
    /// change the id, and invalid Base64 throws FormatException.
    /// </summary>
    public static string KeyIdFromPublicKey(string publicKeySpkiBase64) =>
        Convert.ToHexString(SHA256.HashData(Convert.FromBase64String(publicKeySpkiBase64.Trim()))).Substring(0,24);

    public static string Initialize(string rootKeyId, string adminKeyId, string adminDisplayName, string adminMachineName) =>
        $"INIT|{rootKeyId}|{adminKeyId}|{Encode(adminDisplayName)}|{Encode(adminMachineName)}";

    /// <summary>
    /// Both ids are concatenated exactly as given, with no trimming or encoding, so any rebuild of
    /// this payload has to use exactly the same strings.
    /// </summary>
    public static string Approve(string requestId, string targetKeyId) =>
        "APPROVE|" + requestId + "|" + targetKeyId;

    public static string Revoke(string operationId, string targetKeyId, string reason) =>
        $"REVOKE|{operationId}|{targetKeyId}|{Encode(reason)}";

    /// <summary>
    /// Example: with resetTrustChain false the payload ends in "|ADD".
    /// </summary>
    public static string RootRecover(string operationId, string adminKeyId, string adminDisplayName, string adminMachineName, bool resetTrustChain) =>
        $"ROOTRECOVER|{operationId}|{adminKeyId}|{Encode(adminDisplayName)}|{Encode(adminMachineName)}|{(resetTrustChain ? "RESET" : "ADD")}";

    /// <summary>
    /// Null becomes empty and whitespace is trimmed before UTF-8 and Base64 encoding, so " ab " and
    /// "ab" both give "YWI=". Base64 output never contains '|', so the separators stay unambiguous.
    /// </summary>
    private static string Encode(string value) =>
        Convert.ToBase64String(Encoding.UTF8.GetBytes((value ?? "").Trim()));
}
