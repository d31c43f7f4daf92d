/*
 * Exposes the parts of a path string, held in the parent object's Native value, as script
 * properties: static MaxLength and InvalidChars, the readable and writable Directory, Name,
 * Extension and FileName, and a read-only Normalized form. Each getter casts the parent's Native
 * to string and passes it to System.IO.Path. Each setter rebuilds the whole string from the parts
 * it keeps plus the new part and writes it back to Native, so all parts stay derived from one
 * stored value. GetDirectoryInternal supplies the directory prefix, with its trailing separator,
 * for the Name, Extension and FileName setters.
 */
namespace TordeLor.Engine;

public class FilenameObject : StringObject
{
    [PropertyMetadata(typeof(NumericObject), PropertyFlags.CanRead | PropertyFlags.Static)]
    public const string PropertyMaxLength = "MaxLength";

    [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.Static)]
    public const string PropertyInvalidChars = "InvalidChars";

    [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
    public const string PropertyDirectory = "Directory";

    [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
    public const string PropertyName = "Name";

    [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
    public const string PropertyExtension = "Extension";

    [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
    public const string PropertyFileName = "FileName";

    [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead)]
    public const string PropertyNormalized = "Normalized";

    /// <summary>
    /// Always 256, returned as a decimal; GetNormalized applies the same 256-character limit to the
    /// full path.
    /// </summary>
    private static object GetMaxLength(BaseObject objStaticProp)
    {
        return (decimal)256;
    }

    private static object GetInvalidChars(BaseObject objStaticProp)
    {
        return new string(System.IO.Path.GetInvalidFileNameChars());
    }

    private static object GetDirectory(BaseObject objProp)
    {
        string value = (string)objProp.Parent.Native;

        return System.IO.Path.GetDirectoryName(value);
    }

    /// <summary>
    /// A non-empty new directory gets a trailing backslash so the kept file name joins onto it; an
    /// empty directory leaves just the file name. Example: Native "C:\a\b.txt" with new value
    /// "D:\x" becomes "D:\x\b.txt".
    /// </summary>
    private static void SetDirectory(BaseObject objParent, BaseObject newValue)
    {
        string path = newValue.ToString();

        if (!string.IsNullOrEmpty(path))
        {
            if (!path.EndsWith("\\"))
            {
                path += "\\";
            }
        }

        string currentValue = (string)objParent.Native;
        string fileName = System.IO.Path.GetFileName(currentValue);

        if (!string.IsNullOrEmpty(fileName))
        {
            path += fileName;
        }

        objParent.Native = path;
    }

    private static object GetName(BaseObject objProp)
    {
        string value = (string)objProp.Parent.Native;

        return System.IO.Path.GetFileNameWithoutExtension(value);
    }

    /// <summary>
    /// Keeps the directory and extension and replaces only the part between them. Example:
    /// "C:\a\b.txt" with name "c" gives "C:\a\c.txt"; an empty name gives "C:\a\.txt".
    /// </summary>
    private static void SetName(BaseObject objParent, BaseObject newValue)
    {
        string value = (string)objParent.Native;
        string path = GetDirectoryInternal(value);
        string name = newValue.ToString();

        if (!string.IsNullOrEmpty(name))
        {
            path += name;
        }

        string extension = System.IO.Path.GetExtension(value);

        if (!string.IsNullOrEmpty(extension))
        {
            path += extension;
        }

        objParent.Native = path;
    }

    private static object GetExtension(BaseObject objProp)
    {
        string value = (string)objProp.Parent.Native;

        return System.IO.Path.GetExtension(value);
    }

    private static void SetExtension(BaseObject objParent, BaseObject newValue)
    {
        string value = (string)objParent.Native;
        string path = GetDirectoryInternal(value);
        string name = System.IO.Path.GetFileNameWithoutExtension(value);

        if (!string.IsNullOrEmpty(name))
        {
            path += name;
        }

        // The new extension is appended as given, so it must carry its own leading dot: "txt" on
        // "C:\a\b.log" yields "C:\a\btxt".
        string extension = newValue.ToString();
        
        if (!string.IsNullOrEmpty(extension))
        {
            path += extension;
        }

        objParent.Native = path;
    }

    private static object GetFileName(BaseObject objProp)
    {
        string value = (string)objProp.Parent.Native;

        return System.IO.Path.GetFileName(value);
    }

    private static void SetFileName(BaseObject objParent, BaseObject newValue)
    {
        string value = (string)objParent.Native;
        // Replaces name and extension together and keeps only the directory prefix.
        string path = GetDirectoryInternal(value);
        string fileName = newValue.ToString();

        if (!string.IsNullOrEmpty(fileName))
        {
            path += fileName;
        }

        objParent.Native = path;
    }

    /// <summary>
    /// Builds a path whose base name has runs of '_' or '.' collapsed and is cut short enough to
    /// keep the whole path within 256 characters; the directory and extension are kept unchanged.
    /// </summary>
    private static object GetNormalized(BaseObject objProp)
    {
        string value = (string)objProp.Parent.Native;
        char deadChar = '?';
        System.Text.StringBuilder builder = new();

        // Leading and trailing whitespace and trailing dots are removed from the base name before
        // the scan.
        string name = System.IO.Path.GetFileNameWithoutExtension(value).Trim().TrimEnd(['.']);

        for (int i = 0; i < name.Length; i++)
        {
            char ch = name[i];

            // A character is skipped only when it is '_' or '.' and equals the last appended
            // character, so "a__b..c" becomes "a_b.c", while other repeats such as "ll" stay.
            if (ch != deadChar || "_.".IndexOf(ch) < 0)
            {
                builder.Append(ch);
                deadChar = ch;
            }
        }

        // A name that is empty after trimming becomes "_", so the result always has a base name.
        if (builder.Length == 0)
        {
            builder.Append('_');
        }

        // lengthDiff is how far the original full path exceeds 256, and the normalized name is
        // shortened by that many characters. Example: a 260-character path gives 4, so
        // "report_final" is cut to "report_f". If the name cannot absorb the excess, the error is
        // thrown wrapped in ErrorObject.Exception, which FunctionBlock.Run rethrows rather than
        // routing it to the Error output.
        int lengthDiff = System.Math.Max(value.Length - 256, 0);

        if (lengthDiff >= builder.Length)
        {
            throw new ErrorObject.Exception(new System.IO.PathTooLongException());
        }

        // The prefix runs up to and including the last DirectorySeparatorChar and is empty when
        // there is none; the original extension is appended unchanged.
        return value.Substring(0, value.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1) + builder.ToString(0, builder.Length - lengthDiff) + System.IO.Path.GetExtension(value);
    }

    /// <summary>
    /// Returns an empty string for null or empty input, or when GetDirectoryName yields nothing.
    /// Otherwise it returns the directory with exactly one trailing separator, ready for a name to
    /// be appended.
    /// </summary>
    private static string GetDirectoryInternal(string name)
    {
        string directory = string.Empty;

        if (!string.IsNullOrEmpty(name))
        {
            directory = System.IO.Path.GetDirectoryName(name);
        }

        if (!string.IsNullOrEmpty(directory))
        {
            if (!directory.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                directory += System.IO.Path.DirectorySeparatorChar;
            }
        }

        return directory;
    }
}
