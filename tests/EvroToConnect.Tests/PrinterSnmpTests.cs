/*
 * Tests PrinterSnmpService.Enrich against a small SNMP v1 agent on the loopback address.
 * SnmpPrinterStandIn parses each GET with a minimal BER reader, looks the requested OIDs up in its
 * dictionary and writes a GetResponse. A socket on a second loopback address never answers, so the
 * test also checks that a printer that stays silent costs at most a few seconds.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using EvroTo.Connect.PrivateSupport.Services;
using EvroTo.Connect.Shared.Contracts;

namespace EvroToConnect.Tests;

// Alone, so that no other test's load delays the stand-in's answers past the client's timeout.
[CollectionDefinition(nameof(PrinterSnmpTests), DisableParallelization = true)]
[Collection(nameof(PrinterSnmpTests))]
public class PrinterSnmpTests
{
    /// <summary>
    /// A printer's SNMP v1 agent on 127.0.0.1:161 for the test: answers GET for the OIDs it
    /// holds and noSuchName for any other, only to the community "public".
    /// </summary>
    private sealed class SnmpPrinterStandIn : IDisposable
    {
        private readonly UdpClient _udp = new(new IPEndPoint(IPAddress.Loopback, 161));
        private readonly Dictionary<string, object> _values;
        /// <summary>
        /// Volatile so that the serving thread sees the flag that Dispose sets. The flag separates
        /// a socket error caused by closing from one caused by a late reply.
        /// </summary>
        private volatile bool _disposed;

        public SnmpPrinterStandIn(Dictionary<string, object> values)
        {
            _values = values;
            // A thread of its own, so a busy thread pool cannot delay the answers past the timeout.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                var remote = new IPEndPoint(IPAddress.Any, 0);
                byte[] request;
                try { request = _udp.Receive(ref remote); }
                // A late answer to a client that gave up comes back as "port unreachable".
                catch (SocketException) when (!_disposed) { continue; }
                catch { return; }
                // A datagram too short to hold a tag and a length byte is dropped.
                if (request.Length < 2) continue;
                // The message holds the version, the community and the PDU. The PDU's children are
                // the request id, the error status, the error index and the variable-binding list.
                var message = Children(Read(request, 0).Content).ToList();
                // Requests under any other community get no answer at all, and the client sees a
                // timeout.
                if (Encoding.ASCII.GetString(message[1].Content) != "public") continue;
                var pdu = Children(message[2].Content).ToList();
                var oids = Children(pdu[3].Content).Select(b => Oid(Children(b.Content).First().Content)).ToList();
                // missing is the index of the first unknown OID, or -1 when all are known. If any
                // OID is missing, every binding carries NULL, and the response reports error
                // status 2 with the one-based index missing + 1.
                var missing = oids.FindIndex(oid => !_values.ContainsKey(oid));
                var bindings = oids.Select(oid => Encode(0x30, Encode(0x06, EncodeOid(oid)),
                    missing >= 0 ? [0x05, 0x00] : _values[oid] is string s ? Encode(0x04, Encoding.ASCII.GetBytes(s)) : Encode(0x02, Integer((int)_values[oid]))));
                // The response echoes version 0, the community and the request id inside a
                // GetResponse PDU (tag 0xA2). When all OIDs are found, the error index -1 + 1
                // becomes 0.
                var response = Encode(0x30, Encode(0x02, Integer(0)), Encode(0x04, message[1].Content),
                    Encode(0xA2, Encode(0x02, pdu[0].Content), Encode(0x02, Integer(missing >= 0 ? 2 : 0)), Encode(0x02, Integer(missing + 1)),
                        Encode(0x30, bindings.SelectMany(x => x).ToArray())));
                _udp.Send(response, response.Length, remote);
            }
        }

        /// <summary>
        /// Reads one BER element at position. A short-form length is one byte. A long form sets the
        /// high bit and gives the count of length bytes that follow: 0x81 0x90 means 144 content
        /// bytes after a three-byte header. Returns the tag, a copy of the content and the position
        /// after the element.
        /// </summary>
        private static (byte Tag, byte[] Content, int Next) Read(byte[] data, int position)
        {
            int length = data[position + 1], header = 2;
            if (length >= 0x80)
            {
                var count = length & 0x7F;
                length = 0;
                for (var i = 0; i < count; i++) length = (length << 8) | data[position + 2 + i];
                header += count;
            }
            return (data[position], data[(position + header)..(position + header + length)], position + header + length);
        }

        /// <summary>
        /// Walks the consecutive elements inside a constructed value's content, lazily.
        /// </summary>
        private static IEnumerable<(byte Tag, byte[] Content)> Children(byte[] data)
        {
            for (var position = 0; position < data.Length;)
            {
                var item = Read(data, position);
                yield return (item.Tag, item.Content);
                position = item.Next;
            }
        }

        /// <summary>
        /// Joins the parts as content and puts the tag and length in front. From 128 content bytes
        /// on, it writes the long form 0x81 with one length byte.
        /// </summary>
        private static byte[] Encode(byte tag, params byte[][] parts)
        {
            var content = parts.SelectMany(x => x).ToArray();
            byte[] length = content.Length < 0x80 ? [(byte)content.Length] : [0x81, (byte)content.Length];
            return [tag, .. length, .. content];
        }

        /// <summary>
        /// Writes a two's-complement integer in one byte for -128..127 and in two bytes otherwise.
        /// So 200 is written as 0x00 0xC8.
        /// </summary>
        private static byte[] Integer(int value) =>
            value is >= -128 and <= 127 ? [(byte)value] : [(byte)(value >> 8), (byte)value];

        /// <summary>
        /// The first byte packs the first two arcs as 40*x+y, so 0x2B gives 1.3. Each later arc is
        /// base 128, and a set high bit means more bytes follow.
        /// </summary>
        private static string Oid(byte[] content)
        {
            var arcs = new List<long> { content[0] / 40, content[0] % 40 };
            long arc = 0;
            foreach (var b in content.Skip(1))
            {
                arc = (arc << 7) | (b & 0x7Fu);
                if (b < 0x80) { arcs.Add(arc); arc = 0; }
            }
            return string.Join('.', arcs);
        }

        /// <summary>
        /// The inverse of Oid for arcs below 16384, which need at most two base-128 bytes.
        /// </summary>
        private static byte[] EncodeOid(string oid)
        {
            var arcs = oid.Split('.').Select(int.Parse).ToArray();
            var bytes = new List<byte> { (byte)(arcs[0] * 40 + arcs[1]) };
            foreach (var arc in arcs.Skip(2))
                bytes.AddRange(arc >= 0x80 ? [(byte)(0x80 | (arc >> 7)), (byte)(arc & 0x7F)] : [(byte)arc]);
            return [.. bytes];
        }

        public void Dispose()
        {
            // Set before the socket closes, so the Receive that then fails ends the thread instead
            // of looping.
            _disposed = true;
            _udp.Dispose();
        }
    }

    [Fact]
    public void EnrichReadsSuppliesAndLeavesSilentPrintersAsTheyWere()
    {
        // For each supply index, 6 is the name, 8 the capacity and 9 the level, as the expected
        // summary shows. 90 of 200 gives 45%, 80 of 1000 gives 8%, and negative values appear as
        // 'vorhanden'.
        const string supplies = "1.3.6.1.2.1.43.11.1.1.";
        using var printer = new SnmpPrinterStandIn(new()
        {
            ["1.3.6.1.2.1.1.1.0"] = "Laserdrucker 3000",
            [supplies + "6.1.1"] = "Black Toner", [supplies + "8.1.1"] = 200, [supplies + "9.1.1"] = 90,
            [supplies + "6.1.2"] = "Cyan Toner", [supplies + "8.1.2"] = 1000, [supplies + "9.1.2"] = 80,
            [supplies + "6.1.3"] = "Waste Toner", [supplies + "8.1.3"] = -2, [supplies + "9.1.3"] = -3
        });
        // A socket that takes the requests and never answers, as a switched-off agent would.
        using var silent = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 161));
        // The address is taken from the port name: both the 'IP_' prefix and the '_1' suffix yield
        // it. The USB port yields no address and stays without SNMP.
        var printers = new List<PrivatePrinterDiagnosticItem>
        {
            new() { Name = "Laser", PortName = "IP_127.0.0.1", IsNetworkPrinter = true },
            new() { Name = "USB", PortName = "USB001" },
            new() { Name = "Alt", PortName = "127.0.0.2_1" }
        };

        // The silent printer is enriched in a call of its own, so the stopwatch measures only its
        // wait, which must stay within three seconds.
        PrinterSnmpService.Enrich(printers[..2]);
        var watch = Stopwatch.StartNew();
        PrinterSnmpService.Enrich(printers[2..]);
        Assert.InRange(watch.Elapsed.TotalSeconds, 0, 3);

        var laser = printers[0];
        Assert.Equal(("127.0.0.1", true, "Laserdrucker 3000", true),
            (laser.IpAddress, laser.SnmpAvailable, laser.SnmpDescription, laser.TonerOrInkLow));
        Assert.Equal("Black Toner 45% · Cyan Toner 8% · Waste Toner vorhanden", laser.SuppliesSummary);
        Assert.Equal(("", false), (printers[1].IpAddress, printers[1].SnmpAvailable));
        // A printer that never answers keeps its address but stays unavailable, with an empty
        // summary.
        Assert.Equal(("127.0.0.2", false, ""), (printers[2].IpAddress, printers[2].SnmpAvailable, printers[2].SuppliesSummary));
    }
}
