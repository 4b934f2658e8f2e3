/*
 * Downloads the remote-support customer module into a temp subfolder, checks its size and launches
 * it through the shell. StartAsync returns a success flag with a message for the user. On any
 * failure it tries to open the fallback web page instead and returns false with the exception text
 * appended.
 */
using System.Diagnostics;
using System.IO;
using System.Net.Http;

namespace EvroTo.Connect.PrivateSupport.Services;

/// <summary>
/// Startet das pcvisit-Kundenmodul für die private Fernwartung.
/// </summary>
public sealed class PcVisitSupportService
{
    private const string DownloadUrl = "https://lb3.pcvisit.de/v1/hosted/jumplink?destname=pcvisit_Kunden-Modul&func=download&os=osWin32&topic=guestSetup";
    private const string FallbackUrl = "https://www.pcvisit.de/kundenbereich/teilnehmen/";

    public async Task<(bool ok, string message)> StartAsync()
    {
        var folder = Path.Combine(Path.GetTempPath(), "EvroTo-Soforthilfe");
        Directory.CreateDirectory(folder);
        var file = Path.Combine(folder, "pcvisit_Kunden-Modul.exe");

        try
        {
            using var client = new HttpClient { Timeout = TimeSpan.FromMinutes(2) };
            client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 EvroTo-Soforthilfe/1.0");
            // When the environment variable is set, it overrides the built-in download address.
            // The whole response is held in memory before it is written.
            var bytes = await client.GetByteArrayAsync(Environment.GetEnvironmentVariable("SOFORTHILFE_PCVISIT_URL") ?? DownloadUrl);
            // Anything under 100,000 bytes is treated as an incomplete download and goes to the
            // fallback path through the catch.
            if (bytes.Length < 100_000)
                throw new InvalidDataException("Das pcvisit-Kundenmodul wurde nicht vollständig geladen.");
            // The same file name is reused, so each call overwrites the previous download.
            await File.WriteAllBytesAsync(file, bytes);

            Process.Start(new ProcessStartInfo
            {
                FileName = file,
                UseShellExecute = true,
                WorkingDirectory = folder
            });
            return (true, "pcvisit wurde gestartet. Bitte geben Sie dort die Fernwartungs-ID ein, die Sie von AldeRen-IT erhalten.");
        }
        catch (Exception ex)
        {
            // Errors while opening the fallback page are ignored, so the failure message is still
            // returned.
            try { Process.Start(new ProcessStartInfo { FileName = FallbackUrl, UseShellExecute = true }); } catch { }
            return (false, "Das pcvisit-Kundenmodul konnte nicht direkt gestartet werden. Die pcvisit-Webseite wurde geöffnet.\n\n" + ex.Message);
        }
    }
}
