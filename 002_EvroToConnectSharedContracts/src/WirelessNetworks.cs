/*
 * Defines the wireless network record and its password history entries. A network holds its
 * current password plus a history list, and nothing here adds an entry when Password changes.
 * DisplayName picks the SSID, then the name, then a placeholder.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace EvroTo.Connect.Shared.Contracts;

public class WirelessPasswordHistoryItem
{
    /// <summary>
    /// The UTC time at construction is the default, and a value read from JSON overwrites it.
    /// </summary>
    public DateTime ChangedAtUtc { get; set; } = DateTime.UtcNow;

    public string Password { get; set; } = string.Empty;

    public string Source { get; set; } = "UniFi";
}

public class WirelessNetworkItem
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string UniFiBroadcastId { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public string Ssid { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;

    public string Encryption { get; set; } = "WPA2/WPA3";

    public string VlanId { get; set; } = string.Empty;

    public bool Enabled { get; set; } = true;

    public bool HiddenSsid { get; set; }

    public bool ClientIsolation { get; set; }

    public bool FastRoaming { get; set; }

    public bool BandSteering { get; set; }

    /// <summary>
    /// The frequencies are kept as free text, not as parsed numbers.
    /// </summary>
    public string FrequenciesGHz { get; set; } = string.Empty;

    public string PmfMode { get; set; } = string.Empty;

    public bool MissingFromUniFi { get; set; }

    public bool IsGuestNetwork { get; set; }

    public List<WirelessPasswordHistoryItem> PasswordHistory { get; set; } = new();

    [JsonIgnore]
    public string DisplayName =>
        !string.IsNullOrWhiteSpace(Ssid)
            ? Ssid
            : !string.IsNullOrWhiteSpace(Name)
                ? Name
                : "Neues WLAN";
}
