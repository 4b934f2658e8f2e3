/*
 * Records whether a program was found installed, with version, publisher and install date
 * defaulting to "-"; StatusText turns the flag into German status text.
 */
namespace EvroTo.Connect.Shared.Models;

public class ProgramCheckResult
{
    public string Name { get; set; } = "";
    public string SearchText { get; set; } = "";
    public string Category { get; set; } = "";
    public string Icon { get; set; } = "📦";
    public bool IsInstalled { get; set; }
    public string Version { get; set; } = "-";
    public string Publisher { get; set; } = "-";
    public string InstallDate { get; set; } = "-";
    public string StatusText => IsInstalled ? "Installiert" : "Nicht gefunden";
}
