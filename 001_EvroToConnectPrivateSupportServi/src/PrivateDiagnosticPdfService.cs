/*
 * Builds a one-section A4 PDF report of a PC diagnostic snapshot with MigraDoc and saves it to the
 * given path. Create lays out content in a fixed order: an optional logo, a title and subtitle, a
 * label/value summary table, a three-column table of check results, optional recommendations, and
 * a footer with contact details. Only after all of that does it render the document. The logo is
 * copied from an application resource into a temp file, which the finally block deletes whether or
 * not rendering succeeds. Small helpers format headings, rows and cells so that blank values show
 * a dash and labels stay bold.
 */
using System.IO;
using System.Management;
using System.Net.Http.Json;
using System.Net.NetworkInformation;
using System.Text.Json;
using EvroTo.Connect.PrivateSupport.Services;
using EvroTo.Connect.Shared.Contracts;
using Microsoft.Win32;

namespace EvroTo.Connect.PrivateSupport.Services;
using MigraDoc = MigraDocCore;

/// <summary>
/// PDF-Bericht der PC-Diagnose für Privatkunden.
/// </summary>
public static class PrivateDiagnosticPdfService
{
    /// <summary>
    /// identity, company and d are dereferenced without null checks; any exception from layout,
    /// rendering or saving reaches the caller after the temp logo is removed.
    /// </summary>
    public static void Create(string filePath, PrivateCustomerIdentity identity, PrivateSupportCompanyInfoResponse company, PrivatePcDiagnosticSnapshot d)
    {
        // Declared outside the try so the finally block can delete the temp file created below.
        string? logoPath = null;
        try
        {
            var document = new MigraDoc.DocumentObjectModel.Document();
            document.Info.Title = "AldeRen-IT PC-Diagnose " + identity.ComputerName;
            document.Info.Author = string.IsNullOrWhiteSpace(company.CompanyName) ? "AldeRen-IT Services" : company.CompanyName;

            var normal = document.Styles["Normal"]!;
            normal.Font.Name = "Arial";
            normal.Font.Size = MigraDoc.DocumentObjectModel.Unit.FromPoint(9);

            var section = document.AddSection();
            section.PageSetup.PageFormat = MigraDoc.DocumentObjectModel.PageFormat.A4;
            section.PageSetup.TopMargin = MigraDoc.DocumentObjectModel.Unit.FromCentimeter(1.2);
            section.PageSetup.BottomMargin = MigraDoc.DocumentObjectModel.Unit.FromCentimeter(1.2);
            section.PageSetup.LeftMargin = MigraDoc.DocumentObjectModel.Unit.FromCentimeter(1.4);
            section.PageSetup.RightMargin = MigraDoc.DocumentObjectModel.Unit.FromCentimeter(1.4);

            // Null when the resource is missing or copying fails; the report is then built without
            // a logo.
            logoPath = ExtractLogo();
            if (!string.IsNullOrWhiteSpace(logoPath))
            {
                var logoParagraph = section.AddParagraph();
                // Sets the ImageSharp-based image loader only if none is set yet; this is static
                // state shared by later calls.
                MigraDoc.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes.ImageSource.ImageSourceImpl ??= new PdfSharpCore.Utils.ImageSharpImageSource<SixLabors.ImageSharp.PixelFormats.Rgba32>();
                var image = logoParagraph.AddImage(MigraDoc.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes.ImageSource.FromFile(logoPath));
                image.LockAspectRatio = true;
                // The logo is 15.8 cm wide with its aspect ratio locked, which fits the usable
                // width of 21 − 2 × 1.4 = 18.2 cm.
                image.Width = MigraDoc.DocumentObjectModel.Unit.FromCentimeter(15.8);
                logoParagraph.Format.SpaceAfter = MigraDoc.DocumentObjectModel.Unit.FromPoint(4);
            }

            var heading = section.AddParagraph();
            heading.AddFormattedText("PC-Diagnosebericht", MigraDoc.DocumentObjectModel.TextFormat.Bold);
            heading.Format.Font.Size = MigraDoc.DocumentObjectModel.Unit.FromPoint(18);
            heading.Format.SpaceAfter = MigraDoc.DocumentObjectModel.Unit.FromPoint(2);

            var subtitle = section.AddParagraph();
            // CollectedAt is shown as day.month.year hours:minutes, e.g. 03.02.2025 14:07.
            subtitle.AddText($"{identity.FirstName} {identity.LastName} · {identity.ComputerName} · {d.CollectedAt:dd.MM.yyyy HH:mm}");
            subtitle.Format.Font.Size = MigraDoc.DocumentObjectModel.Unit.FromPoint(10);
            subtitle.Format.SpaceAfter = MigraDoc.DocumentObjectModel.Unit.FromPoint(10);

            var table = section.AddTable();
            table.Borders.Width = MigraDoc.DocumentObjectModel.Unit.FromPoint(0.4);
            // The two columns total 5.4 + 11.2 = 16.6 cm, inside the 18.2 cm text width.
            table.AddColumn(MigraDoc.DocumentObjectModel.Unit.FromCentimeter(5.4));
            table.AddColumn(MigraDoc.DocumentObjectModel.Unit.FromCentimeter(11.2));
            AddRow(table, "Gesamtbewertung", $"{d.HealthRating} · {d.HealthScore}/100", true);
            AddRow(table, "Windows", d.OperatingSystem);
            // Trim drops the joining space when the manufacturer or model is empty; if both are
            // empty, AddRow shows a dash.
            AddRow(table, "Gerät", (d.Manufacturer + " " + d.Model).Trim());
            AddRow(table, "CPU / RAM", $"{d.Cpu} · {d.RamGb:0.0} GB RAM");
            // The device-age row appears only when a BIOS release date was collected.
            if (d.BiosReleaseDate.HasValue)
            {
                AddRow(table, "Gerätealter (Hinweis)", $"BIOS {d.BiosReleaseDate:dd.MM.yyyy} · ca. {d.EstimatedDeviceAgeYears:0.0} Jahre");
            }

            AddRow(table, "Windows-11-Grundprüfung", d.Windows11Suitability);
            AddRow(table, "Datensicherung", d.Backup.Summary);
            AddRow(table, "Netzwerk", BuildNetworkText(d));

            AddHeading(section, "Prüfergebnisse");
            var checks = section.AddTable();
            checks.Borders.Width = MigraDoc.DocumentObjectModel.Unit.FromPoint(0.3);
            // The column widths 3.4 + 2.2 + 11 = 16.6 cm match the summary table's width.
            checks.AddColumn(MigraDoc.DocumentObjectModel.Unit.FromCentimeter(3.4));
            checks.AddColumn(MigraDoc.DocumentObjectModel.Unit.FromCentimeter(2.2));
            checks.AddColumn(MigraDoc.DocumentObjectModel.Unit.FromCentimeter(11));
            var header = checks.AddRow();
            header.Shading.Color = MigraDoc.DocumentObjectModel.Colors.LightGray;
            SetCell(header.Cells[0], "Prüfung", true);
            SetCell(header.Cells[1], "Status", true);
            SetCell(header.Cells[2], "Ergebnis", true);
            // Checks keep the snapshot's order, and their level strings are shown through
            // LevelText's German labels.
            foreach (var item in d.Checks)
            {
                var row = checks.AddRow();
                SetCell(row.Cells[0], item.Title);
                SetCell(row.Cells[1], LevelText(item.Level));
                SetCell(row.Cells[2], item.Summary);
            }

            if (d.Recommendations.Count > 0)
            {
                AddHeading(section, "Empfehlungen von AldeRen-IT");
                foreach (var r in d.Recommendations)
                {
                    var p = section.AddParagraph();
                    p.AddFormattedText($"[{r.Level}] {r.Title}", MigraDoc.DocumentObjectModel.TextFormat.Bold);
                    p.AddLineBreak();
                    p.AddText(r.Message);
                    // The offer line is appended only when OfferText is non-blank.
                    if (!string.IsNullOrWhiteSpace(r.OfferText)) { p.AddLineBreak(); p.AddFormattedText("Passende Leistung: ", MigraDoc.DocumentObjectModel.TextFormat.Bold); p.AddText(r.OfferText); }
                    p.Format.SpaceAfter = MigraDoc.DocumentObjectModel.Unit.FromPoint(6);
                }
            }

            var footer = section.AddParagraph();
            footer.Format.SpaceBefore = MigraDoc.DocumentObjectModel.Unit.FromPoint(8);
            footer.Format.Borders.Top.Width = MigraDoc.DocumentObjectModel.Unit.FromPoint(0.5);
            footer.AddText("Hinweis: Dieser automatische Diagnosebericht ist eine technische Ersteinschätzung und ersetzt keine vollständige Prüfung vor Ort. ");
            // Blank phone, email or website entries are dropped; if all are blank, the contact
            // text is omitted.
            var contact = string.Join(" · ", new[] { company.Phone, company.Email, company.Website }.Where(x => !string.IsNullOrWhiteSpace(x)));
            if (!string.IsNullOrWhiteSpace(contact)) footer.AddText("AldeRen-IT: " + contact);

            var renderer = new MigraDoc.Rendering.PdfDocumentRenderer { Document = document };
            renderer.RenderDocument();
            renderer.PdfDocument.Save(filePath);
        }
        finally
        {
            // Delete errors are swallowed so that a leftover temp file cannot replace the outcome
            // of Create with a different exception.
            if (!string.IsNullOrWhiteSpace(logoPath)) { try { File.Delete(logoPath); } catch { } }
        }
    }

    /// <summary>
    /// Joins the non-blank parts with " · ". Link speed is added only when positive, and signal and
    /// gateway only when zero or more, so negative values count as absent. Example: type "LAN",
    /// adapter "Ethernet", speed 1000, latency 3.4, loss 0 gives "LAN · Ethernet · 1000 MBit/s ·
    /// Gateway 3 ms / Verlust 0%".
    /// </summary>
    private static string BuildNetworkText(PrivatePcDiagnosticSnapshot d)
    {
        var items = new List<string?> { d.PrimaryConnectionType, d.PrimaryAdapterName };
        if (d.LinkSpeedMbps > 0) items.Add($"{d.LinkSpeedMbps} MBit/s");
        if (!string.IsNullOrWhiteSpace(d.WifiSsid)) items.Add("WLAN " + d.WifiSsid);
        if (d.WifiSignalPercent >= 0) items.Add("Signal " + d.WifiSignalPercent + "%");
        if (d.GatewayLatencyMs >= 0) items.Add($"Gateway {d.GatewayLatencyMs:0} ms / Verlust {d.GatewayPacketLossPercent:0}%");
        return string.Join(" · ", items.Where(x => !string.IsNullOrWhiteSpace(x)));
    }

    private static void AddHeading(MigraDoc.DocumentObjectModel.Section section, string text)
    {
        var p = section.AddParagraph();
        p.AddFormattedText(text, MigraDoc.DocumentObjectModel.TextFormat.Bold);
        p.Format.Font.Size = MigraDoc.DocumentObjectModel.Unit.FromPoint(12.5);
        p.Format.SpaceBefore = MigraDoc.DocumentObjectModel.Unit.FromPoint(10);
        p.Format.SpaceAfter = MigraDoc.DocumentObjectModel.Unit.FromPoint(5);
    }

    /// <summary>
    /// In Create, only the overall-rating row passes highlight, which shades it light blue.
    /// </summary>
    private static void AddRow(MigraDoc.DocumentObjectModel.Tables.Table table, string label, string value, bool highlight = false)
    {
        var row = table.AddRow();
        if (highlight) row.Shading.Color = MigraDoc.DocumentObjectModel.Colors.LightBlue;
        SetCell(row.Cells[0], label, true);
        SetCell(row.Cells[1], string.IsNullOrWhiteSpace(value) ? "–" : value);
    }

    /// <summary>
    /// Null text is written as an empty string, and zero spacing after the paragraph keeps rows
    /// compact.
    /// </summary>
    private static void SetCell(MigraDoc.DocumentObjectModel.Tables.Cell cell, string text, bool bold = false)
    {
        var p = cell.AddParagraph();
        if (bold) p.AddFormattedText(text ?? "", MigraDoc.DocumentObjectModel.TextFormat.Bold); else p.AddText(text ?? "");
        p.Format.SpaceAfter = MigraDoc.DocumentObjectModel.Unit.FromPoint(0);
        cell.VerticalAlignment = MigraDoc.DocumentObjectModel.Tables.VerticalAlignment.Center;
    }

    /// <summary>
    /// Any other value, including null or "OK", falls back to "OK".
    /// </summary>
    private static string LevelText(string level) => level switch { "Critical" => "Kritisch", "Warning" => "Hinweis", "Info" => "Info", _ => "OK" };

    /// <summary>
    /// Copies the packaged logo to a uniquely named temp .jpg so MigraDoc can load it by path; any
    /// exception yields null.
    /// </summary>
    private static string? ExtractLogo()
    {
        try
        {
            var resource = System.Windows.Application.GetResourceStream(new Uri("Assets/Logo_AldeRen.jpg", UriKind.Relative));
            if (resource == null) return null;
            var path = Path.Combine(Path.GetTempPath(), "EvroTo_Logo_" + Guid.NewGuid().ToString("N") + ".jpg");
            // Both streams are disposed before the return, so the file is complete and closed when
            // MigraDoc reads it.
            using var logo = resource.Stream;
            using var file = File.Create(path);
            logo.CopyTo(file);
            return path;
        }
        catch { return null; }
    }
}
