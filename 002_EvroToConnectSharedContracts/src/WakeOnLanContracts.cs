/*
 * Data contracts for waking machines over the network. An admin request produces a response naming
 * the relays involved and the target MAC addresses. Agents poll with a client id and token to
 * receive commands, and report each outcome back by request id. A status item keeps per-request
 * counts of relays, including sent and failed ones.
 */
using System;
using System.Collections.Generic;

namespace EvroTo.Connect.Shared.Contracts;

public class WakeOnLanAdminRequest
{
    public string RequestedBy { get; set; } = "";
}

public class WakeOnLanRequestResponse : ApiResult
{
    public Guid RequestId { get; set; }
    public int RelayCount { get; set; }
    public List<string> RelayNames { get; set; } = [];
    public List<string> TargetMacAddresses { get; set; } = [];
}

public class WakeOnLanRequestStatusItem
{
    public Guid RequestId { get; set; }
    public string TargetClientId { get; set; } = "";
    public string TargetName { get; set; } = "";
    public DateTime RequestedAtUtc { get; set; }
    public DateTime? CompletedAtUtc { get; set; }
    /// <summary>
    /// Free-text status that starts as "Pending"; no other status values are defined among these
    /// types.
    /// </summary>
    public string Status { get; set; } = "Pending";
    public string Message { get; set; } = "";
    public int RelayCount { get; set; }
    public int SentRelayCount { get; set; }
    public int FailedRelayCount { get; set; }
}

public class WakeOnLanAgentPollRequest
{
    public string ClientId { get; set; } = "";
    public string Token { get; set; } = "";
}

public class WakeOnLanAgentPollResponse
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public List<WakeOnLanAgentCommandItem> Commands { get; set; } = [];
}

public class WakeOnLanAgentCommandItem
{
    public Guid RequestId { get; set; }
    public string TargetClientId { get; set; } = "";
    public string TargetName { get; set; } = "";
    public List<string> MacAddresses { get; set; } = [];
    /// <summary>
    /// UTC expiry carried with each command; nothing in these types checks it.
    /// </summary>
    public DateTime ExpiresAtUtc { get; set; }
}

/// <summary>
/// Ties the outcome to a command through RequestId and carries the same ClientId and Token pair
/// used when polling.
/// </summary>
public class WakeOnLanAgentResultRequest
{
    public Guid RequestId { get; set; }
    public string ClientId { get; set; } = "";
    public string Token { get; set; } = "";
    public bool Success { get; set; }
    public string Message { get; set; } = "";
}
