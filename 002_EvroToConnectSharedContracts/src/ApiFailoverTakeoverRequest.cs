/*
 * Asks a node to take over, with confirmation text, expected version and requester.
 */
namespace EvroTo.Connect.Shared.Contracts;

public sealed class ApiFailoverTakeoverRequest
{
    public string Confirmation { get; set; } = "";
    public string ExpectedVersion { get; set; } = "";
    public string RequestedBy { get; set; } = "";
}
