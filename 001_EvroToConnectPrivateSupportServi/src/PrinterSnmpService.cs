/*
 * Fills in SNMP data for the given printers. Enrich pulls an IPv4 address out of each port name,
 * asks the printer for its system description and then for up to sixteen supply rows, and writes
 * percentages, a joined summary and a low flag back onto the item. Get builds one SNMP v1 GET
 * message by nesting Tlv calls, sends it over UDP and hands the reply to ParseResponse, which
 * walks it with Read. EncodeInteger, DecodeInteger and EncodeOid cover the BER value forms. A
 * failure inside one printer is swallowed, so the loop goes on to the next.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using EvroTo.Connect.Shared.Contracts;

namespace EvroTo.Connect.PrivateSupport.Services;

/// <summary>
/// Fragt Netzwerkdrucker per SNMP v1 (Community "public") nach Systembeschreibung und
/// Verbrauchsmaterial (Printer-MIB prtMarkerSupplies). Nur die BER-Teile eines GET werden kodiert.
/// </summary>
public static class PrinterSnmpService
{
    /// <summary>A supply at or under this share of its capacity counts as low.</summary>
    public const int LowSupplyPercent = 10;

    private const int SnmpPort = 161;
    private const string Community = "public";
    // One unanswered request costs this long, so a silent printer costs about a second.
    private const int TimeoutMilliseconds = 900;
    private const int MaxSupplies = 16;
    private const string SysDescrOid = "1.3.6.1.2.1.1.1.0";
    private const string SupplyDescriptionOid = "1.3.6.1.2.1.43.11.1.1.6.1.";
    private const string SupplyMaxCapacityOid = "1.3.6.1.2.1.43.11.1.1.8.1.";
    private const string SupplyLevelOid = "1.3.6.1.2.1.43.11.1.1.9.1.";

    /// <summary>
    /// The lookarounds stop a match from starting or ending inside a longer run of digits, so
    /// "1192.168.1.20" yields nothing rather than a shorter address.
    /// </summary>
    private static readonly Regex Ipv4Pattern = new(@"(?<!\d)\d{1,3}(?:\.\d{1,3}){3}(?!\d)", RegexOptions.Compiled);

    public static void Enrich(List<PrivatePrinterDiagnosticItem> printers)
    {
        foreach (var printer in printers)
        {
            // Ports such as "IP_192.168.1.20", "192.168.1.20" or "192.168.1.20_1" carry the address;
            // a network printer without one (WSD, host name) cannot be asked.
            var match = Ipv4Pattern.Match(printer.PortName ?? "");
            if (!match.Success || !IPAddress.TryParse(match.Value, out var address)) continue;
            // The address is set before any network traffic, so a printer that never answers still
            // carries it.
            printer.IpAddress = address.ToString();

            try
            {
                // sysDescr works as a reachability probe: no answer, an error or a non-text value
                // skips the printer after one timeout.
                var description = Get(address, [SysDescrOid])?[0] as string;
                if (description is null) continue;

                var supplies = new List<string>();
                var low = false;
                // Indexes are walked from 1, and the loop stops at the first row that is missing,
                // reports an error or stays silent, so a gap at index 3 hides rows 4 to 16.
                for (var index = 1; index <= MaxSupplies; index++)
                {
                    var values = Get(address, [SupplyDescriptionOid + index, SupplyMaxCapacityOid + index, SupplyLevelOid + index]);
                    if (values is null || values[0] is not string name) break;
                    // Get returns integers boxed as long; text or null falls back to -2 and so
                    // takes the unknown branch below.
                    var max = values[1] as long? ?? -2;
                    var level = values[2] as long? ?? -2;
                    // Negative levels are the MIB's "other" (-1), "unknown" (-2) and "some remaining" (-3).
                    if (max > 0 && level >= 0)
                    {
                        // The level is capped at max, so the share never passes 100. For example,
                        // level 3 of max 20 gives 15 and is not low, while level 5 of max 100
                        // gives 5 and is.
                        var percent = (int)Math.Round(Math.Min(level, max) * 100d / max);
                        // One low supply marks the whole printer, and supplies without a usable
                        // level never set the flag.
                        low |= percent <= LowSupplyPercent;
                        supplies.Add($"{name} {percent}%");
                    }
                    else
                    {
                        supplies.Add(level == -3 ? name + " vorhanden" : name + " Füllstand unbekannt");
                    }
                }

                // These fields are written only after every request has finished, so an exception
                // part-way through leaves them at their earlier values.
                printer.SnmpAvailable = true;
                printer.SnmpDescription = description;
                printer.SuppliesSummary = string.Join(" · ", supplies);
                printer.TonerOrInkLow = low;
            }
            catch
            {
                // Nicht erreichbar oder unlesbare Antwort: Drucker bleibt unverändert.
            }
        }
    }

    /// <summary>
    /// One GET; the values in request order (string, long or null), or null when the printer
    /// does not answer in time or reports an error such as noSuchName.
    /// </summary>
    private static object?[]? Get(IPAddress address, string[] oids)
    {
        // Each request gets a fresh nonzero id, which lets ParseResponse drop a reply that belongs
        // to another request.
        var requestId = Random.Shared.Next(1, int.MaxValue);
        // Each variable binding is a SEQUENCE of the OID and an ASN.1 NULL (05 00), the
        // placeholder value that a GET carries.
        var bindings = oids.SelectMany(oid => Tlv(0x30, [.. Tlv(0x06, EncodeOid(oid)), 0x05, 0x00])).ToArray();
        // The GetRequest PDU (context tag 0xA0) holds the request id, error status 0, error index
        // 0 and then the binding list.
        var pdu = Tlv(0xA0, [.. Tlv(0x02, EncodeInteger(requestId)), .. Tlv(0x02, [0]), .. Tlv(0x02, [0]), .. Tlv(0x30, bindings)]);
        // The outer message holds version 0, which is SNMP v1, then the community string, then the
        // PDU.
        var message = Tlv(0x30, [.. Tlv(0x02, [0]), .. Tlv(0x04, Encoding.ASCII.GetBytes(Community)), .. pdu]);

        using var udp = new UdpClient(AddressFamily.InterNetwork);
        udp.Client.ReceiveTimeout = TimeoutMilliseconds;
        // Connecting the socket makes the later Receive accept datagrams only from this printer
        // and port.
        udp.Connect(address, SnmpPort);
        udp.Send(message, message.Length);
        byte[] response;
        try
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            // A receive timeout after TimeoutMilliseconds surfaces as a SocketException and yields
            // null. A failing Send is not caught here and reaches the catch in Enrich.
            response = udp.Receive(ref remote);
        }
        catch (SocketException)
        {
            return null;
        }

        return ParseResponse(response, requestId, oids.Length);
    }

    private static object?[]? ParseResponse(byte[] response, int requestId, int count)
    {
        // Read returns a copy of each element's content, so position is reset to 0 each time
        // parsing moves into a nested element.
        var position = 0;
        var message = Read(response, ref position, 0x30);
        position = 0;
        Read(message, ref position, 0x02);
        // Version and community are read only to step past them; their values are not checked.
        Read(message, ref position, 0x04);
        // Only a GetResponse PDU (0xA2) is accepted; any other tag makes Read throw.
        var pdu = Read(message, ref position, 0xA2);
        position = 0;
        var id = DecodeInteger(Read(pdu, ref position, 0x02));
        var errorStatus = DecodeInteger(Read(pdu, ref position, 0x02));
        // The error index is skipped, and a nonzero error status alone rejects the reply.
        Read(pdu, ref position, 0x02);
        if (id != requestId || errorStatus != 0) return null;

        var list = Read(pdu, ref position, 0x30);
        var values = new List<object?>();
        position = 0;
        while (position < list.Length)
        {
            var binding = Read(list, ref position, 0x30);
            var inner = 0;
            Read(binding, ref inner, 0x06);
            // The value's tag is peeked and then passed in as the expected tag, so Read accepts
            // whatever type the printer sent.
            var tag = binding[inner];
            var content = Read(binding, ref inner, tag);
            // INTEGER and the application types 0x41 and 0x42 (Counter32, Gauge32) decode to long.
            // OCTET STRING becomes text stripped of NULs and spaces, and every other type, such as
            // NULL, becomes null.
            values.Add(tag switch
            {
                0x02 or 0x41 or 0x42 => DecodeInteger(content),
                0x04 => Encoding.UTF8.GetString(content).Trim('\0', ' '),
                _ => null
            });
        }

        // The reply must hold exactly as many bindings as were requested; the returned OIDs are
        // not compared with the requested ones.
        return values.Count == count ? values.ToArray() : null;
    }

    private static byte[] Tlv(byte tag, byte[] content)
    {
        // This writes a definite BER length: one byte below 128, 0x81 plus one byte up to 255,
        // otherwise 0x82 plus two bytes. For example, 200 bytes of content get the tag, then 81,
        // then C8.
        byte[] length = content.Length < 0x80 ? [(byte)content.Length]
            : content.Length < 0x100 ? [0x81, (byte)content.Length]
            : [0x82, (byte)(content.Length >> 8), (byte)content.Length];
        return [tag, .. length, .. content];
    }

    private static byte[] Read(byte[] data, ref int position, byte expectedTag)
    {
        // An unexpected tag throws InvalidDataException, and reading past the end of the array
        // throws as well; Enrich catches both.
        if (data[position++] != expectedTag) throw new InvalidDataException("Unerwartete SNMP-Antwort.");
        int length = data[position++];
        if (length >= 0x80)
        {
            // In the long form, the low seven bits give the number of length bytes that follow, so
            // 82 01 2C means 300.
            var count = length & 0x7F;
            length = 0;
            for (var i = 0; i < count; i++) length = (length << 8) | data[position++];
        }

        var content = data[position..(position + length)];
        position += length;
        return content;
    }

    private static byte[] EncodeInteger(int value)
    {
        // Shortest two's complement: stop once the remaining bits only repeat the sign bit.
        var bytes = new List<byte>();
        // For 200, the first pass yields C8 with value 0. Because C8 has its top bit set and would
        // read as negative, 00 is prepended, giving 00 C8. For 127 the loop stops at 7F, and for
        // -1 at FF.
        do
        {
            bytes.Insert(0, (byte)value);
            value >>= 8;
        }
        while (!(value == 0 && (bytes[0] & 0x80) == 0) && !(value == -1 && (bytes[0] & 0x80) != 0));
        return [.. bytes];
    }

    private static long DecodeInteger(byte[] content)
    {
        // Starting at -1 when the first byte's top bit is set sign-extends the value: FF 38
        // becomes -200, while 00 FF stays 255. Empty content gives 0.
        long value = content.Length > 0 && (content[0] & 0x80) != 0 ? -1 : 0;
        foreach (var b in content) value = (value << 8) | b;
        return value;
    }

    private static byte[] EncodeOid(string oid)
    {
        var arcs = oid.Split('.').Select(uint.Parse).ToArray();
        // BER folds the first two arcs into one byte, 40 times the first plus the second, so "1.3"
        // becomes 43.
        var bytes = new List<byte> { (byte)(arcs[0] * 40 + arcs[1]) };
        foreach (var arc in arcs.Skip(2))
        {
            var chunk = new Stack<byte>();
            var rest = arc;
            // Each further arc is written in base 128 with the high bit set on every byte but the
            // last. The stack reverses the low-first extraction so the most significant group
            // comes first; 311 becomes 82 37.
            chunk.Push((byte)(rest & 0x7F));
            while ((rest >>= 7) > 0) chunk.Push((byte)(0x80 | (rest & 0x7F)));
            bytes.AddRange(chunk);
        }

        return [.. bytes];
    }
}
