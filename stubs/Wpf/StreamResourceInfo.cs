// Stand-in for WPF's System.Windows.Resources.StreamResourceInfo: the opened resource stream.
namespace System.Windows.Resources;

public sealed class StreamResourceInfo(Stream stream)
{
    public Stream Stream { get; } = stream;
}
