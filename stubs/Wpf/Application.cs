// Stand-in for the part of WPF that the help tool's services call: System.Windows.Application's
// resource lookup. WPF does not run on this machine; a relative resource URI is read from the
// file of the same relative path under the application's base directory instead.
using System.Windows.Resources;

namespace System.Windows;

public static class Application
{
    /// <summary>The resource as a stream, or null when no file stands under that path.</summary>
    public static StreamResourceInfo? GetResourceStream(Uri uriResource)
    {
        var path = Path.Combine(AppContext.BaseDirectory, uriResource.OriginalString.TrimStart('/'));
        return File.Exists(path) ? new StreamResourceInfo(File.OpenRead(path)) : null;
    }
}
