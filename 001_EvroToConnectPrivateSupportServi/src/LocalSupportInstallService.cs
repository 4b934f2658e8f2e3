/*
 * Copies the running executable into a fixed folder under the user's local application data and
 * puts a desktop shortcut to that copy on the desktop. EnsureLocalCopyAndDesktopShortcut makes the
 * checks and the copy, then passes the installed path to CreateDesktopShortcut. Any exception from
 * either step is swallowed, so the caller never sees a failure.
 */
using System.IO;

namespace EvroTo.Connect.PrivateSupport.Services;

public static class LocalSupportInstallService
{
    public static void EnsureLocalCopyAndDesktopShortcut()
    {
        try
        {
            var currentExe = Environment.ProcessPath;
            if (string.IsNullOrWhiteSpace(currentExe) || !File.Exists(currentExe)) return;

            var fullExe = Path.GetFullPath(currentExe);
            var low = fullExe.ToLowerInvariant();
            // The check is case-insensitive through lowercasing: C:\src\app\bin\Debug\x.exe
            // matches "\bin\" and returns before anything is written.
            if (low.Contains("\\bin\\") || low.Contains("\\obj\\") || low.Contains("\\publish\\")) return;

            var installDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AldeRen-IT", "Soforthilfe");
            var installedExe = Path.Combine(installDir, "AldeRen-IT-Soforthilfe.exe");
            Directory.CreateDirectory(installDir);

            // When already running from the installed copy, the copy step is skipped because a
            // file cannot be copied onto itself. Otherwise overwrite replaces an older copy.
            if (!Path.GetFullPath(installedExe).Equals(fullExe, StringComparison.OrdinalIgnoreCase))
                File.Copy(fullExe, installedExe, true);

            CreateDesktopShortcut(installedExe);
        }
        catch { /* nicht kritisch */ }
    }

    private static void CreateDesktopShortcut(string targetExe)
    {
        var desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        if (string.IsNullOrWhiteSpace(desktop)) return;
        var shortcutPath = Path.Combine(desktop, "AldeRen-IT Soforthilfe.lnk");
        // The shortcut is made through the WScript.Shell COM object by late binding. If that
        // ProgID is not registered, no shortcut is created.
        var wshType = Type.GetTypeFromProgID("WScript.Shell");
        if (wshType == null) return;
        dynamic wsh = Activator.CreateInstance(wshType)!;
        if (wsh == null) return;
        dynamic shortcut = wsh.CreateShortcut(shortcutPath);
        shortcut.TargetPath = targetExe;
        shortcut.WorkingDirectory = Path.GetDirectoryName(targetExe) ?? "";
        shortcut.Description = "AldeRen-IT Soforthilfe";
        // ",0" selects the first icon resource inside the executable.
        shortcut.IconLocation = targetExe + ",0";
        shortcut.Save();
    }
}
