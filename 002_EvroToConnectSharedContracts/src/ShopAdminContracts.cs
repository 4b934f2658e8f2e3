/*
 * Defines the data passed between the shop and its administration: incoming reservation requests,
 * stored reservations with display helpers, live stock snapshots, publishing and SFTP settings,
 * and reports on deployment and catalog sync. List responses derive from ApiResult and start with
 * empty lists, so a response without items serializes an empty list rather than null. Several
 * types carry raw UTC timestamps next to computed local-time text for display.
 */
namespace EvroTo.Connect.Shared.Contracts;

public sealed class ShopReservationRequest
{
    public Guid RequestId { get; set; }
    public Guid ProductId { get; set; }
    public int Quantity { get; set; }
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string Email { get; set; } = "";
    public string Phone { get; set; } = "";
    public string Honeypot { get; set; } = "";
    public bool PrivacyAccepted { get; set; }
    public DateTimeOffset FormStartedUtc { get; set; }
    public DateTimeOffset CreatedUtc { get; set; }
}

public sealed class ShopReservationItem
{
    public Guid Id { get; set; }
    public Guid ProductId { get; set; }
    public Guid? PrivateCustomerId { get; set; }
    /// <summary>
    /// Depends on PrivateCustomerId alone: any value, even an empty Guid, gives "Zugeordnet", and
    /// only null gives "Offen".
    /// </summary>
    public string CustomerLinkStatus => PrivateCustomerId.HasValue ? "Zugeordnet" : "Offen";
    public string ProductName { get; set; } = "";
    public string CustomerName { get; set; } = "";
    public string Email { get; set; } = "";
    public string Phone { get; set; } = "";
    public string PrivateCustomerNumber { get; set; } = "";
    public int Quantity { get; set; }
    /// <summary>
    /// New items start in status "Angefragt" unless the sender sets another.
    /// </summary>
    public string Status { get; set; } = "Angefragt";
    public DateTimeOffset CreatedUtc { get; set; }
    public DateTimeOffset? ExpiresUtc { get; set; }
    public DateTimeOffset? UpdatedUtc { get; set; }

    /// <summary>
    /// Converts from the stored offset to the machine's local zone before formatting, so text
    /// differs between zones; e.g. 10:00 +00:00 shows as 12:00 in a UTC+2 zone.
    /// </summary>
    public string CreatedLocalText => CreatedUtc.ToLocalTime().ToString("dd.MM.yyyy HH:mm");
    /// <summary>
    /// A missing expiry shows as a dash instead of a date.
    /// </summary>
    public string ExpiresLocalText => ExpiresUtc?.ToLocalTime().ToString("dd.MM.yyyy HH:mm") ?? "–";
}

public sealed class ShopReservationListResponse : ApiResult
{
    public List<ShopReservationItem> Items { get; set; } = [];
}

public sealed class ShopReservationQueueResponse : ApiResult
{
    public List<ShopReservationRequest> Items { get; set; } = [];
}

public sealed class ShopReservationCustomerLinkRequest
{
    /// <summary>
    /// Nullable, so the request can carry no customer at all as well as a specific one.
    /// </summary>
    public Guid? PrivateCustomerId { get; set; }
}

public sealed class ShopReservationActionRequest
{
    /// <summary>
    /// A free-form string; this type does not restrict which actions are accepted.
    /// </summary>
    public string Action { get; set; } = "";
}

public sealed class ShopLiveStockItem
{
    public Guid ProductId { get; set; }
    public int AvailableOtti { get; set; }
}

public sealed class ShopLiveStockSnapshot : ApiResult
{
    /// <summary>
    /// Defaults to the instance's creation time, so a deserialized snapshot without this field
    /// keeps that time.
    /// </summary>
    public DateTimeOffset UpdatedUtc { get; set; } = DateTimeOffset.UtcNow;
    public List<ShopLiveStockItem> Items { get; set; } = [];
}

public sealed class ShopSettingsItem
{
    public bool Enabled { get; set; }
    public bool AllowSearchIndexing { get; set; }
    public string Domain { get; set; } = "https://vendor.example/shop/";
    public string SourceFolder { get; set; } = "ShopSite";
    public string PublicRelayBaseUrl { get; set; } = "https://relay.vendor-support.example:8444";
    public string ImprintUrl { get; set; } = "https://vendor.example/impressum.html";
    public string PrivacyUrl { get; set; } = "https://vendor.example/datenschutz.html";
    public string SftpHost { get; set; } = "";
    public int SftpPort { get; set; } = 22;
    public string SftpUser { get; set; } = "";
    /// <summary>
    /// PasswordConfigured and SftpPassword are separate, so settings can report that a password
    /// exists while the password string itself stays empty.
    /// </summary>
    public bool PasswordConfigured { get; set; }
    public string SftpPassword { get; set; } = "";
    public string RemoteRoot { get; set; } = ".";
    public bool ShopRootConfirmed { get; set; }
    public DateTime UpdatedAt { get; set; }
}

public sealed class ShopDeploymentSettingsResponse
{
    public bool Success { get; set; }
    public ShopSettingsItem Settings { get; set; } = new();
}

public sealed class ShopDeploymentStatusItem
{
    public DateTime? LastAttemptUtc { get; set; }
    public DateTime? LastSuccessUtc { get; set; }
    public bool LastSucceeded { get; set; }
    public string TargetDomain { get; set; } = "";
    /// <summary>
    /// Default message shown until a first deployment result has been reported.
    /// </summary>
    public string LastMessage { get; set; } = "Noch keine Veröffentlichung gemeldet.";
}

public sealed class ShopDeploymentReportItem
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public string TargetDomain { get; set; } = "";
}

public sealed class ShopCatalogPreviewResponse : ApiResult
{
    public int PublishedArticles { get; set; }
    public int NewArticles { get; set; }
    public int UsedArticles { get; set; }
    public int PublishedStockOtti { get; set; }
    public int TotalArticles { get; set; }
    public int ActiveArticles { get; set; }
    public int ShopMarkedArticles { get; set; }
    public int ValidPriceArticles { get; set; }
    public int OttiStockArticles { get; set; }
    public int WithImageReferenceArticles { get; set; }
    public int ExistingImageArticles { get; set; }
    public List<ShopPublicProductItem> Products { get; set; } = [];
}

public sealed class ShopCatalogSyncStatusItem
{
    public DateTime? LastAttemptUtc { get; set; }
    public DateTime? LastSuccessUtc { get; set; }
    public bool LastSucceeded { get; set; }
    public bool InProgress { get; set; }
    public int PublishedArticles { get; set; }
    public int UploadedImages { get; set; }
    public int SkippedImages { get; set; }
    public int DeletedImages { get; set; }
    public string LastMessage { get; set; } = "Noch kein automatischer Shop-Abgleich durchgeführt.";
    /// <summary>
    /// NextScheduledLocal is already text, unlike the UTC timestamps above, so no conversion
    /// happens on this side.
    /// </summary>
    public string NextScheduledLocal { get; set; } = "";
}
