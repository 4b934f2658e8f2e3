/*
 * Describes the shapes used to export one customer's data. A bundle gathers the customer record,
 * profile, infrastructure and related lists. A separate envelope for a protected backup carries
 * metadata strings plus the payload as text. No type here encrypts anything or links the two; they
 * are plain settable properties with defaults.
 */
using System;
using System.Collections.Generic;

namespace EvroTo.Connect.Shared.Contracts;

public class CustomerDataExportBundle
{
    public string ExportFormat { get; set; } = "EvroTo Control Center Customer Export";
    public int SchemaVersion { get; set; } = 4;
    /// <summary>
    /// DateTime.Now gives local time without an offset, taken when the object is constructed; a
    /// deserialized value replaces it.
    /// </summary>
    public DateTime ExportedAt { get; set; } = DateTime.Now;
    public CustomerItem Customer { get; set; } = new();
    public CustomerProfileItem Profile { get; set; } = new();
    public CustomerInfrastructureItem Infrastructure { get; set; } = new();
    public List<RegistrationCodeItem> RegistrationCodes { get; set; } = new();
    public List<RegisteredClientItem> RegisteredClients { get; set; } = new();
    public List<PrinterOrderItem> PrinterOrders { get; set; } = new();
    public List<SupportTicketItem> SupportTickets { get; set; } = new();
    public List<KeePassRecoveryArchiveItem> KeePassRecoveryArchives { get; set; } = new();
}

public class ProtectedCustomerExportEnvelope
{
    public string ExportFormat { get; set; } = "EvroTo Protected Customer Backup";
    public int EnvelopeVersion { get; set; } = 1;
    public DateTime ExportedAt { get; set; } = DateTime.Now;
    public string CustomerNumber { get; set; } = "";
    public string Encryption { get; set; } = "AES-256-GCM";
    public string KeyRequirement { get; set; } = "EvroTo API master-key.bin; für KeePass-Recovery zusätzlich keepass-recovery-key.bin";
    public string EncryptedPayload { get; set; } = "";
}

public class KeePassRecoveryArchiveItem
{
    public Guid EmployeeId { get; set; }
    public string RecoveryId { get; set; } = "";
    public List<ProtectedArchiveFileItem> Files { get; set; } = new();
}

public class ProtectedArchiveFileItem
{
    public string FileName { get; set; } = "";
    /// <summary>
    /// File contents are held as Base64 text so binary data survives text-based serialization.
    /// </summary>
    public string Base64Data { get; set; } = "";
}
