using System;

namespace EvroTo.Connect.Shared.Contracts
{
    /// <summary>
    /// Automatische Update-Prüfung für den Private Support Client.
    /// </summary>
    public sealed class PrivateSupportVersionResponse
    {
        public bool Success { get; set; }

        /// <summary>
        /// Technische Paketversion. Bestehende Installationen vergleichen
        /// anschließend zusätzlich den Pakethash.
        /// </summary>
        public string Version { get; set; } = "";

        /// <summary>
        /// Sprechende, normale App-Version für die Anzeige.
        /// </summary>
        public string ReleaseVersion { get; set; } = "";

        /// <summary>
        /// A relative path, resolved against the API base address.
        /// </summary>
        public string DownloadUrl { get; set; } = "/api/private-support/download";
        /// <summary>
        /// The package hash that existing installations compare as well as Version; it must match
        /// the bytes served at DownloadUrl.
        /// </summary>
        public string Sha256 { get; set; } = "";
        /// <summary>
        /// Size of the package in bytes; 0 means not set.
        /// </summary>
        public long Size { get; set; }
        public DateTime? PublishedAtUtc { get; set; }
        public string Message { get; set; } = "";
    }
}
