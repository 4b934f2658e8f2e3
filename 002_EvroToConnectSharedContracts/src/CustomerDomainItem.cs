/*
 * Describes one domain of a customer with its monitoring switches, service level and backup
 * settings. A new instance gets a fresh Id and starts active, with all three monitoring switches
 * and billing on and WordPress off.
 */
namespace EvroTo.Connect.Shared.Contracts;

/// <summary>
/// Domain im Mandantenmodell. Diese Liste wird beim vollständigen
/// Management-Center-Übertrag des Kunden reproduzibel ersetzt.
/// </summary>
public class CustomerDomainItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Domain { get; set; } = "";
    public bool IsPrimary { get; set; }
    public bool IsActive { get; set; } = true;
    public bool WebsiteMonitoringEnabled { get; set; } = true;
    public bool MailMonitoringEnabled { get; set; } = true;
    public bool ReputationMonitoringEnabled { get; set; } = true;
    /// <summary>
    /// Kept as raw text; DomainServiceLevels.Normalize can map blank or unknown values back to
    /// BasicMonitoring.
    /// </summary>
    public string ServiceLevel { get; set; } = DomainServiceLevels.BasicMonitoring;
    public bool WordPressEnabled { get; set; }
    /// <summary>
    /// A new domain defaults to a backup every 30 days, keeping 6 backups.
    /// </summary>
    public int WordPressBackupIntervalDays { get; set; } = 30;
    public int WordPressBackupRetentionCount { get; set; } = 6;
    public bool WordPressBackupBeforeUpdates { get; set; } = true;
    public bool BillingEnabled { get; set; } = true;
    public string Notes { get; set; } = "";
}
