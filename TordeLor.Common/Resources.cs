using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
internal sealed class Resources
{
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("TordeLor.Common.Resources", typeof(Resources).Assembly));

    internal static string Cannot_move_before_first_byte_in_the_stream => ResourceManager.GetString("Cannot_move_before_first_byte_in_the_stream", resourceCulture);
    internal static string stream => ResourceManager.GetString("stream", resourceCulture);
    internal static string buffer => ResourceManager.GetString("buffer", resourceCulture);
    internal static string offset_is_out_of_bytes_array_range => ResourceManager.GetString("offset_is_out_of_bytes_array_range", resourceCulture);
    internal static string count_is_cannot_be_negative => ResourceManager.GetString("count_is_cannot_be_negative", resourceCulture);
    internal static string count_is_greater_than_bytes_array_length_with_given_offset => ResourceManager.GetString("count_is_greater_than_bytes_array_length_with_given_offset", resourceCulture);
}
