/*
 * Base reply with a success flag and a message that starts empty.
 */
namespace EvroTo.Connect.Shared.Contracts;

public class ApiResult
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
}
