/*
 * Request and result shapes for tenant calls: a tenant identifier goes in, and a consent URL or
 * sync totals come out. The sync result can also carry a tenant profile.
 */
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public class Microsoft365TenantRequest
{
    public string TenantIdentifier { get; set; } = "";
}

public class Microsoft365ConsentUrlResult : ApiResult
{
    public string ConsentUrl { get; set; } = "";
}

public class Microsoft365SyncResult : ApiResult
{
    public int SubscriptionCount { get; set; }
    public int PurchasedLicenseCount { get; set; }
    public int ConsumedLicenseCount { get; set; }
    public int NewCatalogEntries { get; set; }
    public DateTime? SyncedAt { get; set; }
    public Microsoft365TenantProfileItem? Tenant { get; set; }
}
