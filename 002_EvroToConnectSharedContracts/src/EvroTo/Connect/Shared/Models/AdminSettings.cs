/*
 * Holds a salted admin code hash with its iteration count and algorithm name, a hint text and the
 * last change time.
 */
namespace EvroTo.Connect.Shared.Models;

public class AdminSettings
{
    public string AdminCodeHash { get; set; } = "";
    public string AdminCodeSalt { get; set; } = "";
    public int AdminCodeIterations { get; set; }
    public string Algorithm { get; set; } = "SHA256";
    public string Hint { get; set; } = "Admin-PIN wird zentral im Control Center verwaltet.";
    public DateTime? UpdatedAt { get; set; }
}
