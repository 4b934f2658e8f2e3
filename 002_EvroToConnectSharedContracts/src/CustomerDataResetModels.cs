/*
 * Carries the data for a customer-data reset: a preview of how many records of each kind exist, a
 * request holding a confirmation text, and a result built on ApiResult that reports what was
 * removed.
 */
using System.Collections.Generic;

namespace EvroTo.Connect.Shared.Contracts;

public sealed class CustomerDataResetPreview
{
    /// <summary>
    /// Defaults to true, so a preview reports success unless something sets it to false.
    /// </summary>
    public bool Success { get; set; } = true;
    public string Message { get; set; } = "";
    public int CustomerCount { get; set; }
    public int CustomerDatabaseCount { get; set; }
    public int RegistrationCodeCount { get; set; }
    public int RegisteredClientCount { get; set; }
    public int RevokedClientCount { get; set; }
    public int PartnerGrantCount { get; set; }
    public int PartnerActivityCount { get; set; }
    public int MaintenanceReminderStateCount { get; set; }
    public int WakeOnLanHistoryCount { get; set; }
    public List<string> CustomerNumbers { get; set; } = new();
}

public sealed class CustomerDataResetRequest
{
    public string Confirmation { get; set; } = "";
}

public sealed class CustomerDataResetResult : ApiResult
{
    public int DeletedCustomers { get; set; }
    /// <summary>
    /// Customer databases are counted as archived rather than deleted, reported alongside
    /// BackupPath.
    /// </summary>
    public int ArchivedCustomerDatabases { get; set; }
    public int DeletedRegistrationCodes { get; set; }
    public int DeletedRegisteredClients { get; set; }
    public int DeletedRevokedClients { get; set; }
    public int DeletedPartnerAssignments { get; set; }
    public int DeletedPartnerActivities { get; set; }
    public string BackupPath { get; set; } = "";
}
