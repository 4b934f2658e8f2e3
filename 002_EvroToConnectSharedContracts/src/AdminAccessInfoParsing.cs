/*
 * Plain data shapes for password-protected access: the admin program lock status, setting and
 * verifying the admin program password, and setting, checking and unlocking employee client and
 * offboarding passwords. Every password string defaults to empty rather than null, so a request
 * whose JSON omits it still yields "".
 */
using System.Text.Json;
using EvroTo.Connect.Shared.Models;

namespace EvroTo.Connect.Shared.Contracts;

public sealed class AdminProgramLockStatus
{
    public bool Configured { get; set; }
    public DateTime? UpdatedAt { get; set; }
}

public sealed class AdminProgramPasswordVerifyRequest
{
    public string Password { get; set; } = "";
}

public sealed class AdminProgramPasswordSetRequest
{
    public string CurrentPassword { get; set; } = "";
    public string NewPassword { get; set; } = "";
}

public sealed class EmployeeClientPasswordSetRequest
{
    public string NewPassword { get; set; } = "";
}

public sealed class EmployeeClientAccessStatusResponse
{
    public bool Success { get; set; }
    public string Message { get; set; } = "";
    public bool EmployeeAssigned { get; set; }
    public string EmployeeName { get; set; } = "";
    public bool PasswordConfigured { get; set; }
    public bool UnlockRequired { get; set; }
}

public sealed class EmployeeClientUnlockRequest : EmployeeSelfServiceRequest
{
    public string Password { get; set; } = "";
}

public sealed class EmployeeOffboardingPasswordSetRequest
{
    public string NewPassword { get; set; } = "";
}

/// <summary>
/// Like the unlock request, this adds a password on top of the fields inherited from
/// EmployeeSelfServiceRequest, so verifying also carries the base request's data.
/// </summary>
public sealed class EmployeeOffboardingPasswordVerifyRequest : EmployeeSelfServiceRequest
{
    public string Password { get; set; } = "";
}
