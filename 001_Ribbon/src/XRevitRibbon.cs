/*
 * Builds a Revit ribbon from pipe-separated item lines and writes a companion assembly holding the
 * command classes its buttons point at. RibbonItemSpec.Parse turns each line into a spec, and
 * RibbonBuilder.CreateRibbon walks a manifest's specs in order, keeping the current tab, panel,
 * pulldown and stacked group as running state. Each push button creates a CommandInfo, which takes
 * the next id from a static counter and joins a static list. BuildCommandAssembly emits one
 * subclass per CommandInfo, named with the base type's name plus that id, so the buttons resolve
 * only if the assembly is built from the same CommandInfo objects after the ribbon pass.
 * AppDataPaths supplies the target folder and DLL name, and ImageLoader turns icon files, byte
 * arrays or streams into WPF or GDI+ images.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

internal sealed class Placeholder
{
    public Placeholder()
    { 
    }
}

internal sealed partial class FileSetException : Exception
{
    private FileInfo[] fileInfo;

    /// <summary>
    /// The single-file form wraps the file in a one-element array, so both constructors store the
    /// same shape through SetFileInfo.
    /// </summary>
    public FileSetException(string message, FileInfo info) : base(message)
    {
        SetFileInfo(new FileInfo[] { info });
    }

    public FileSetException(string message, FileInfo[] infos) : base(message)
    {
        SetFileInfo(infos);
    }
}

internal sealed partial class AboutForm : Form
{
    /// <summary>
    /// Stays null unless InitializeComponent assigns it, so Dispose checks for null before using
    /// it.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Panel panel1;
    private Button btnClose;
    private GroupBox groupBoxPN;
    private Button btnUpdate;
    private Button btnOpenWeb;
    private LinkLabel linkLabelDetail;
    private System.Windows.Forms.Label lblResult;
    private GroupBox groupBoxSN;
    private CaretHidingTextBox appUploader;
    private System.Windows.Forms.Label lblVersion;

    /// <summary>
    /// InitializeComponent must run first because it creates lblVersion, and setting its text
    /// before that would throw a NullReferenceException. The window caption and the version label
    /// both show the same product title.
    /// </summary>
    internal AboutForm()
    {
        InitializeComponent();
        this.Text = UpdateState.GetProductTitle();
        lblVersion.Text = UpdateState.GetProductTitle();
    }

    /// <summary>
    /// The container is released only when disposing is true, that is on an explicit Dispose, and
    /// never from a finalizer pass.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}

internal sealed class Marker
{
    public Marker()
    {
    }
}

/// <summary>
/// Holds one generated command's id, display label and the key passed to its base constructor.
/// Every constructor registers the new instance in Instances in creation order, so ids run 0, 1, 2
/// and so on across all instances.
/// </summary>
internal sealed class CommandInfo
{
    public int Id;
    public string Label;
    public string Key;

    /// <summary>
    /// Shared by all instances and not reset here, so ids keep rising across repeated ribbon
    /// builds.
    /// </summary>
    private static int _nextId = 0;
    /// <summary>
    /// Nothing in this class removes entries, so the list grows with every instance created.
    /// </summary>
    public static List<CommandInfo> Instances = new List<CommandInfo>();

    public CommandInfo()
    {
        Id = _nextId++;
        Instances.Add(this);
    }

    /// <summary>
    /// Label is a decoded prefix followed by the spec's id. Key is the namespace, a decoded
    /// separator and the class name; BuildCommandAssembly embeds this string in the generated
    /// type's constructor. Id comes from this class's counter, not from the spec's id.
    /// </summary>
    public CommandInfo(RibbonItemSpec line)
    {
        Id = _nextId++;
        Label = StringDecoder.DecodeString(-1368688230) + line.GetId();
        Key = line.GetNamespaceName() + StringDecoder.DecodeString(-1368688155) + line.GetClassName();
        Instances.Add(this);
    }

    /// <summary>
    /// Returns null for an instance built with the parameterless constructor, because Label is
    /// never set there.
    /// </summary>
    public override string ToString()
    {
        return Label;
    }
}

internal sealed partial class AppDataPaths
{
    /// <summary>
    /// Static, so each new instance overwrites the Revit version seen by all instances.
    /// </summary>
    private static string AppVersion;
    private string cmdDirectory;
    private string cmdAssemblyName;
    private string cmdAssemblyFile;

    /// <summary>
    /// The folder is a fixed subfolder of the roaming application data folder, named after the
    /// ribbon. The DLL name is the ribbon name with a decoded substring removed, then "CmdRibbon",
    /// then the Revit version. For example, "Tools" with version "2024" gives
    /// "ToolsCmdRibbon2024.dll" when the removed text does not occur in the name.
    /// </summary>
    public AppDataPaths(UIControlledApplication app, string ribbonName)
    {
        AppVersion = app.ControlledApplication.VersionNumber;
        SetCmdDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Symeza\" + ribbonName));
        SetCmdAssemblyName(ribbonName.Replace(StringDecoder.DecodeString(-1368688133), string.Empty) + @"CmdRibbon" + AppVersion);
        SetCmdAssemblyFile(Path.Combine(GetCmdDirectory(), GetCmdAssemblyName() + @".dll"));
    }
}

internal sealed class NetworkDiagnostics
{
    public NetworkDiagnostics()  
    {
    }

    /// <summary>
    /// Changes the process-wide ServicePointManager setting, so the change applies to every later
    /// request it governs, including WebFetcher.Fetch.
    /// </summary>
    public static void EnableTls12()
    {
        SecurityProtocolType protocol = ServicePointManager.SecurityProtocol;
        // SystemDefault is left alone so the OS picks the protocols. Otherwise TLS 1.2 and 1.3 are
        // added to the flags already set.
        if (protocol != SecurityProtocolType.SystemDefault)
        {
            try
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12; // SecurityProtocolType.Tls 로도 이상없이 동작하나 MS권고 내용이 TLS1.2 또는 이상을 사용하라고 함
                // If the runtime rejects TLS 1.3, the exception is swallowed and TLS 1.2 stays set.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls13;
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Shows the runtime version, OS version, current security protocol flags and the runtime
    /// version the assembly targets. This makes it possible to check whether EnableTls12 has taken
    /// effect.
    /// </summary>
    internal static void ShowEnvironmentInfo()
    {
        string clr = Environment.Version.ToString();
        string windows = Environment.OSVersion.ToString();
        System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
        string pe = assembly.ImageRuntimeVersion;
        string text = string.Format("CLR Version \r\n{0}\r\nOS Version \r\n{1}\r\nSecurity \r\n{2}\r\nAssembly Runtime \r\n{3}", clr, windows, ServicePointManager.SecurityProtocol, pe);
        MessageBox.Show(text);
    }        
}

internal sealed class ImageLoader
{
    public ImageLoader()
    {
    }

    /// <summary>
    /// Static initializers run once on first use of the type, so the icons folder is the "Icons"
    /// folder beside this assembly's file.
    /// </summary>
    private static string assemblyPath = typeof(ImageLoader).Assembly.Location;
    private static string iconsFolder = Path.Combine(Path.GetDirectoryName(assemblyPath), "Icons");

    /// <summary>
    /// Looks for Icons\fileName first and then for Icons\additionalFolder\fileName. It returns null
    /// when fileName is empty or neither file exists. Non-.ico files load through a file URI. An
    /// .ico file is decoded only when requestedSize is non-zero, so size 0 returns null.
    /// </summary>
    internal static ImageSource LoadImageSource(string fileName, string additionalFolder, int requestedSize)
    {
        if (string.IsNullOrEmpty(fileName)) return null;

        string fullPath = Path.Combine(iconsFolder, fileName);
        if (!File.Exists(fullPath))
        {
            // Path.Combine throws on a null additionalFolder, so callers pass a string even when
            // no subfolder is used.
            fullPath = Path.Combine(iconsFolder, additionalFolder, fileName);
        }
        if (!File.Exists(fullPath))
        {
            return null;
        }

        ImageSource image = null;
        // ToLower makes the extension test case-insensitive, so ".ICO" is treated as an icon.
        string extension = Path.GetExtension(fileName).ToLower();
        if (extension != @".ico")
            image = new BitmapImage(new Uri(fullPath, UriKind.Absolute));
        else
        {
            if (requestedSize != 0)
            {
                image = LoadIconFrame(fullPath, requestedSize);
            }
        }
        return image;
    }

    /// <summary>
    /// Follows the same lookup and .ico rules as LoadImageSource but returns a GDI+ image. A Bitmap
    /// built from a path keeps that file open for as long as the bitmap lives.
    /// </summary>
    internal static Image LoadImage(string fileName, string additionalFolder, int requestedSize)
    {
        if (string.IsNullOrEmpty(fileName)) return null;

        string fullPath = Path.Combine(iconsFolder, fileName);
        if (!File.Exists(fullPath))
        {
            fullPath = Path.Combine(iconsFolder, additionalFolder, fileName);
        }
        if (!File.Exists(fullPath))
        {
            return null;
        }

        Image image = null;
        string extension = Path.GetExtension(fileName).ToLower();
        if (extension != @".ico")
            image = new Bitmap(fullPath);
        else
        {
            if (requestedSize != 0)
            {
                image = LoadIconBitmap(fullPath, requestedSize);
            }
        }
        return image;
    }

    /// <summary>
    /// Prefers a frame whose width equals the request, and otherwise the widest frame narrower than
    /// it.
    /// </summary>
    internal static ImageSource LoadIconFrame(string fileName, int requestedSize)
    {
        // BitmapCacheOption.OnLoad decodes the frames at once, so the stream may be closed before
        // the frame is returned.
        Stream iconStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        IconBitmapDecoder decoder = new IconBitmapDecoder(iconStream,
            BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);

        BitmapFrame result = null;
        // With frames 16, 32 and 48: a request of 32 stops at the exact match, and 24 picks 16. A
        // request of 8 finds nothing and falls back to the first frame.
        foreach (BitmapFrame frame in decoder.Frames)
        {
            if (frame.Width == requestedSize)
            {
                result = frame;
                break;
            }
            else if (frame.Width < requestedSize)
            {
                if (result == null || (frame.Width > result.Width))
                {
                    result = frame;
                }
            }
        }
        // Covers the case where every frame is wider than the request.
        if (result == null) result = decoder.Frames[0];
        iconStream.Close();
        return result;
    }

    /// <summary>
    /// The Icon constructor picks the icon image closest to size by size. ToBitmap returns a
    /// separate Bitmap, so the icon can be disposed once the copy exists.
    /// </summary>
    private static Image LoadIconBitmap(string path, int size) // Get Image from Add-in folder(No resource, package)
    {
        Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read); // Read .ico file
        Icon icon = new Icon(stream, size, size); // Make the icon
        stream.Close(); // Close the stream

        Image bitmap = icon.ToBitmap();
        icon.Dispose();
        return bitmap;
    }

    /// <summary>
    /// Uses the same frame choice as LoadIconFrame but on a stream the caller owns, which it leaves
    /// open. Because of OnLoad caching, the caller may close the stream once this returns.
    /// </summary>
    internal static ImageSource DecodeIconFrame(Stream icon, int size) // Get Image from Garbelio Package resource
    {
        IconBitmapDecoder decoder = new IconBitmapDecoder(icon,
            BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
        BitmapFrame result = null;
        foreach (BitmapFrame frame in decoder.Frames)
        {
            if (frame.Width == size)
            {
                result = frame;
                break;
            }
            else if (frame.Width < size)
            {
                if (result == null || (frame.Width > result.Width))
                {
                    result = frame;
                }
            }
        }
        if (result == null)
        {
            result = decoder.Frames[0];
        }
        return result;
    }

    /// <summary>
    /// Re-encodes the chosen frame as PNG into memory and wraps that in a GDI+ Bitmap. The
    /// MemoryStream stays open because the Bitmap still reads from it.
    /// </summary>
    internal static Image DecodeIconBitmap(Stream icon, int size) // Get Image from Garbelio Package resource
    {
        // The cast always succeeds, because DecodeIconFrame returns a BitmapFrame typed as
        // ImageSource.
        BitmapFrame bitmap = DecodeIconFrame(icon, size) as BitmapFrame; // convert to bitmap type

        BitmapEncoder encoder = new PngBitmapEncoder(); // Add bitmap encoder
        encoder.Frames.Add(bitmap); // add to bitmap encoder frame

        MemoryStream stream = new MemoryStream();
        encoder.Save(stream); // Save to memory stream
        Bitmap image = new Bitmap(stream); // Stream to Bitmap            
        return image;
    }

    /// <summary>
    /// ext may be a full file name or just an extension: Path.GetExtension(".png") and
    /// Path.GetExtension("a.png") both yield ".png". An empty ext returns null, and so does an icon
    /// with size 0.
    /// </summary>
    internal static ImageSource LoadImageSourceFromBytes(string ext, byte[] img, int requestedSize) // Extension, Array Image
    {
        if (string.IsNullOrEmpty(ext)) return null;
        ImageSource image = null;
        // The using block disposes the stream after load. Images and icon frames use OnLoad
        // caching, so they are fully decoded before the stream closes.
        using (var ms = new MemoryStream(img))
        {
            var extension = Path.GetExtension(ext).ToLower();
            if (extension != @".ico")
                image = CreateBitmapImageFromStream(ms);
            else if (requestedSize != 0)
                image = DecodeIconFrame(ms, requestedSize);
            ms.Close();
        }
        return image;
    }

    /// <summary>
    /// The icon branch can use the disposable stream because DecodeIconBitmap copies the frame into
    /// its own stream.
    /// </summary>
    internal static Image LoadImageFromBytes(string ext, byte[] img, int requestedSize) // Extension, Array Image
    {
        if (string.IsNullOrEmpty(ext)) return null;
        Image image = null;
        using (var ms = new MemoryStream(img))
        {
            var extension = Path.GetExtension(ext).ToLower();
            // GDI+ reads a bitmap's stream while the bitmap is used, so it gets one that stays open.
            if (extension != @".ico")
                image = new Bitmap(new MemoryStream(img));
            else if (requestedSize != 0)
                image = DecodeIconBitmap(ms, requestedSize);
            ms.Close();
        }
        return image;
    }
    
    /// <summary>
    /// The caller keeps ownership of the stream. Decoding reads it at once because both paths use
    /// OnLoad caching.
    /// </summary>
    internal static ImageSource LoadImageSourceFromStream(string ext, Stream ms, int requestedSize) // Extension, Stream
    {
        if (string.IsNullOrEmpty(ext)) return null;
        ImageSource image = null;
        var extension = Path.GetExtension(ext).ToLower();
        if (extension != @".ico")
            image = CreateBitmapImageFromStream(ms);
        else if (requestedSize != 0)
            image = DecodeIconFrame(ms, requestedSize);
        return image;
    }

    /// <summary>
    /// EndInit decodes the whole array at once. The unclosed MemoryStream holds only managed
    /// memory.
    /// </summary>
    public static BitmapImage CreateBitmapImageFromBytes(byte[] array)
    {
        BitmapImage img = new BitmapImage();
        img.BeginInit();
        img.CacheOption = BitmapCacheOption.OnLoad;
        img.StreamSource = new MemoryStream(array);
        img.EndInit();
        return img;
    }

    /// <summary>
    /// The stream is read during EndInit, so it must be open and readable at that call.
    /// </summary>
    public static BitmapImage CreateBitmapImageFromStream(Stream stream)
    {
        BitmapImage img = new BitmapImage();
        img.BeginInit();
        img.CacheOption = BitmapCacheOption.OnLoad;
        img.StreamSource = stream;
        img.EndInit();
        return img;
    }

    /// <summary>
    /// Scales each axis by the stored DPI over 96. An image saved at 144 dpi gets 144 / 96 = 1.5,
    /// and one at 96 dpi is left at 1.
    /// </summary>
    public static BitmapSource CreateDpiScaledBitmap(Stream ms)
    {
        BitmapImage image = CreateBitmapImageFromStream(ms);
        return new TransformedBitmap(image, new ScaleTransform(image.DpiX / 96, image.DpiY / 96));
    }
}

/// <summary>
/// Holds one ribbon entry from a pipe-separated line: its kind, labels, the command's namespace and
/// class, and the three image names.
/// </summary>
internal sealed class RibbonItemSpec
{
    /// <summary>
    /// Shared by every spec. Each constructor takes the next value, so ids are unique among specs
    /// built in this process.
    /// </summary>
    private static int _nextId;
    private int _id;
    private string _kind;
    private string _title;
    private string _tooltip;
    private string _namespaceName;
    private string _className;
    private string _smallImageName;
    private string _largeImageName;
    private string _tooltipImageName;
    /// <summary>
    /// When false, CreatePushButton attaches the generated availability class to the button.
    /// </summary>
    private bool _alwaysEnabled;

    public RibbonItemSpec()
    {
        SetId(_nextId++);
        SetAlwaysEnabled(true);
    }

    /// <summary>
    /// Button Data
    /// </summary>
    /// <param name="items">
    /// Item[0] = Kind
    /// Item[1] = Label
    /// Item[2] = Popup Tip, if this value is empty, copy to value of Item[1]
    /// Item[3] = Command Namespace
    /// Item[4] = Command Class
    /// Item[5] = Image Name
    /// Item[6] = Extension / Large Image Name
    /// Item[7] = Tooltip Image Name
    /// </param>
    public RibbonItemSpec(params string[] items)
    {
        // The field count alone chooses the mapping. Counts of 0, 4 or more than 8 throw, and
        // because the id is assigned last, a rejected line takes no id. An empty tooltip falls
        // back to the title with newlines turned into spaces and carriage returns replaced by a
        // decoded string.
        if (items.Length == 0) throw new Exception("Wrgon exported file, wrong line found on csv file.");

        // A single field sets only the kind, which suits structural entries such as tabs and
        // dividers.
        if (items.Length == 1)
        {
            SetKind(items[0]);
        }
        else if (items.Length == 2)
        {
            SetKind(items[0]);
            SetTitle(items[1]);
        }
        else if (items.Length == 3)
        {
            SetKind(items[0]);
            SetTitle(items[1]);
            SetTooltip(string.IsNullOrWhiteSpace(items[2]) ? GetTitle().Replace('\n', ' ').Replace("\r", StringDecoder.DecodeString(-1368688133)) : items[2]);
        }
        else if (items.Length == 5)
        {
            SetKind(items[0]);
            SetTitle(items[1]);
            SetTooltip(string.IsNullOrWhiteSpace(items[2]) ? GetTitle().Replace('\n', ' ').Replace("\r", StringDecoder.DecodeString(-1368688133)) : items[2]);
            SetNamespaceName(items[3]);
            SetClassName(items[4]);
        }
        else if (items.Length == 6)
        {
            SetKind(items[0]);
            SetTitle(items[1]);
            SetTooltip(string.IsNullOrWhiteSpace(items[2]) ? GetTitle().Replace('\n', ' ').Replace("\r", StringDecoder.DecodeString(-1368688133)) : items[2]);
            SetNamespaceName(items[3]);
            SetClassName(items[4]);
            // The base name is lowercased and given three different decoded suffixes, one each for
            // small, large and tooltip images.
            string value = items[5].ToLower();
            SetSmallImageName(value + StringDecoder.DecodeString(-1368688097));
            SetLargeImageName(value + StringDecoder.DecodeString(-1368688020));
            SetTooltipImageName(value + StringDecoder.DecodeString(-1368688007));
        }
        else if (items.Length == 7)
        {
            SetKind(items[0]);
            SetTitle(items[1]);
            SetTooltip(string.IsNullOrWhiteSpace(items[2]) ? GetTitle().Replace('\n', ' ').Replace("\r", StringDecoder.DecodeString(-1368688133)) : items[2]);
            SetNamespaceName(items[3]);
            SetClassName(items[4]);
            string value = items[5].ToLower();
            string extension = items[6];
            // The comparison is exact, so ".ICO" takes the sized-name branch. "Wall" with ".png"
            // gives "wall16.png", "wall32.png" and "wall.png", while "Wall" with ".ico" gives
            // "wall.ico" for all three.
            if (extension != @".ico")
            {
                SetSmallImageName(value + @"16" + extension);
                SetLargeImageName(value + @"32" + extension);
                SetTooltipImageName(value + extension);
            }
            else
            {
                SetSmallImageName(value + extension);
                SetLargeImageName(value + extension);
                SetTooltipImageName(value + extension);
            }
        }
        else if (items.Length == 8)
        {
            SetKind(items[0]);
            SetTitle(items[1]);
            SetTooltip(string.IsNullOrWhiteSpace(items[2]) ? GetTitle().Replace('\n', ' ').Replace("\r", StringDecoder.DecodeString(-1368688133)) : items[2]);
            SetNamespaceName(items[3]);
            SetClassName(items[4]);
            // All three names are taken as written, lowercased only.
            SetSmallImageName(items[5].ToLower());
            SetLargeImageName(items[6].ToLower());
            SetTooltipImageName(items[7].ToLower());
        }
        else
        {
            throw new Exception("Wrgon exported file, wrong line found on csv file.");
        }
        // Assigned only after the field mapping succeeds.
        SetId(_nextId++);
    }

    /// <summary>
    /// CreateRibbon appends this id to internal panel and pulldown names, so entries with the same
    /// title stay distinct.
    /// </summary>
    public int GetId() // NumberID
    {
        return _id;
    }

    public void SetId(int value)
    {
        _id = value;
    }

    public string GetKind()
    {
        return _kind;
    }

    public void SetKind(string value)
    {
        _kind = value;
    }

    public string GetTitle()
    {
        return _title;
    }

    public void SetTitle(string value)
    {
        _title = value;
    }

    public string GetTooltip()
    {
        return _tooltip;
    }

    public void SetTooltip(string value)
    {
        _tooltip = value;
    }

    public string GetNamespaceName()
    {
        return _namespaceName;
    }

    public void SetNamespaceName(string value)
    {
        _namespaceName = value;
    }

    public string GetClassName()
    {
        return _className;
    }

    public void SetClassName(string value)
    {
        _className = value;
    }

    public string GetSmallImageName()
    {
        return _smallImageName;
    }

    public void SetSmallImageName(string value)
    {
        _smallImageName = value;
    }

    public string GetLargeImageName()
    {
        return _largeImageName;
    }

    public void SetLargeImageName(string value)
    {
        _largeImageName = value;
    }

    public string GetTooltipImageName()
    {
        return _tooltipImageName;
    }

    public void SetTooltipImageName(string value)
    {
        _tooltipImageName = value;
    }

    public bool IsAlwaysEnabled()
    {
        return _alwaysEnabled;
    }

    public void SetAlwaysEnabled(bool value)
    {
        _alwaysEnabled = value;
    }

    /// <summary>
    /// Turns one manifest line into a spec. A null line throws at the first Contains. An empty line
    /// splits into one empty field, which gives a spec with an empty kind that CreateRibbon reports
    /// as an error.
    /// </summary>
    public static RibbonItemSpec Parse(string line)
    {
        // If a decoded escape token occurs, it is swapped for a decoded placeholder before
        // splitting, so it cannot be split apart. After the split the placeholder is turned into
        // the same decoded string that ToString uses as its separator.
        bool escaped = line.Contains(StringDecoder.DecodeString(-1368688042));
        if (escaped)
        {
            line = line.Replace(StringDecoder.DecodeString(-1368688042), StringDecoder.DecodeString(-1368688033));
        }
        // Three decoded tokens are all replaced by one decoded replacement. ToString maps that
        // replacement back to the first token, and only in the title and tooltip.
        if (line.Contains(StringDecoder.DecodeString(-1368687701)))
        {
            line = line.Replace(StringDecoder.DecodeString(-1368687701), StringDecoder.DecodeString(-1368687692))
                .Replace(StringDecoder.DecodeString(-1368687684), StringDecoder.DecodeString(-1368687692))
                .Replace(StringDecoder.DecodeString(-1368687739), StringDecoder.DecodeString(-1368687692));
        }
        bool alwaysEnabled = true;
        // A line starting with the decoded marker becomes a spec that is not always enabled.
        // Substring(1) removes exactly one character, so the marker must be a single character.
        if (line.StartsWith(StringDecoder.DecodeString(-1368687730)))
        {
            alwaysEnabled = false;
            line = line.Substring(1);
        }
        string[] items = line.Split('|');
        if (escaped)
        {
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = items[i].Replace(StringDecoder.DecodeString(-1368688033), StringDecoder.DecodeString(-1368688155));
            }
        }
        RibbonItemSpec spec = new RibbonItemSpec(items);
        spec.SetAlwaysEnabled(alwaysEnabled);
        return spec;
    }

    /// <summary>
    /// Writes the eight fields in constructor order, each followed by the decoded separator, and
    /// null fields become empty text. TrimEnd then strips trailing '|' characters, the character
    /// Parse splits on.
    /// </summary>
    public override string ToString()
    {
        string separator = StringDecoder.DecodeString(-1368688155);
        StringBuilder builder = new StringBuilder();
        builder.Append(GetKind() + separator);
        builder.Append((GetTitle() == null ? null : GetTitle().Replace(StringDecoder.DecodeString(-1368687692), StringDecoder.DecodeString(-1368687701))) + separator);
        builder.Append((GetTooltip() == null ? null : GetTooltip().Replace(StringDecoder.DecodeString(-1368687692), StringDecoder.DecodeString(-1368687701))) + separator);
        builder.Append(GetNamespaceName() + separator);
        builder.Append(GetClassName() + separator);
        builder.Append(GetSmallImageName() + separator);
        builder.Append(GetLargeImageName() + separator);
        builder.Append(GetTooltipImageName() + separator);
        return builder.ToString().TrimEnd('|');
    }
}

internal sealed class WebFetcher
{
    public WebFetcher()
    {
    }

    public static string Download(string url, bool ignoreCertificateErrors)
    {
        return Fetch(url, ignoreCertificateErrors);
    }

    /// <summary>
    /// Accepts a certificate only when the platform reports no SSL policy errors.
    /// </summary>
    private static bool AcceptCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Returns the response body as text. The callback is set only on HTTP(S) requests, since other
    /// request types lack that property. A WebException with no response, such as a name lookup
    /// failure, is rethrown with its status in the message and the original as the inner exception.
    /// Any other exception type passes through to the caller.
    /// </summary>
    private static string Fetch(string url, bool ignoreCertificateErrors)
    {
        string result = string.Empty;
        WebRequest request = WebRequest.Create(url);
        if (ignoreCertificateErrors)
        {
            HttpWebRequest httpRequest = request as HttpWebRequest;
            if (httpRequest != null)
            {
                httpRequest.ServerCertificateValidationCallback = AcceptCertificate;
            }
        }
        try
        {
            using (WebResponse response = request.GetResponse())
            {
                using (Stream stream = response.GetResponseStream())
                {
                    // StreamReader detects the encoding from a byte order mark and otherwise reads
                    // UTF-8.
                    result = new StreamReader(stream).ReadToEnd();
                }
            }
        }
        catch (WebException ex)
        {
            if (ex.Response == null)
            {
                result = StringDecoder.DecodeString(-1368692275) + ex.Status.ToString() + StringDecoder.DecodeString(-1368687365);
                throw new Exception(result, ex);
            }
            // With a response attached, a non-200 status yields null; a 404, for example, returns
            // null rather than throwing. A 200 carried by the exception returns its body.
            using (WebResponse errorResponse = ex.Response)
            {
                // The cast assumes an HTTP response and throws InvalidCastException for any other
                // response type.
                HttpWebResponse httpResponse = (HttpWebResponse)errorResponse;
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                {
                    result = null;
                }
                else
                {
                    using (Stream stream = errorResponse.GetResponseStream())
                    {
                        result = new StreamReader(stream).ReadToEnd();
                    }
                }
            }
        }
        return result;
    }
}

internal sealed class RibbonBuilder
{
    public RibbonBuilder()
    {
    }

    /// <summary>
    /// Build Ribbon
    /// </summary>
    internal static void CreateRibbon(UIControlledApplication application, AppDataPaths paths, PackageManifest ribbonResource, string description)
    {
        // Running state for the walk. current is the tab new panels go into, pull is the open
        // pulldown, and multi is the size of the stacked group being collected into buttonSet.
        string current = string.Empty;
        RibbonPanel panel = null;
        List<ButtonData> buttonSet = null;
        int multi = 0;
        PulldownButton pull = null;

        for (int i = 0; i < ribbonResource.GetEntries().Length; i++)
        {
            RibbonItemSpec line = ribbonResource.GetEntries()[i];

            // Items in the list
            if (multi != 0 && buttonSet.Count == multi)
            {
                if (multi == 2)
                    panel.AddStackedItems(buttonSet[0], buttonSet[1]);
                else if (multi == 3)
                    panel.AddStackedItems(buttonSet[0], buttonSet[1], buttonSet[2]);
                buttonSet = null; // Must be initialized                                                                      
                multi = 0; // Set to default
            }

            // Tabs
            if (line.GetKind() == "Tab")
            {
                // Panels created after this entry go into this tab until the next Tab entry.
                current = line.GetTitle();
                application.CreateRibbonTab(current); // Create a tab method
                pull = null; // Set to default
            }

            // Panel
            else if (line.GetKind() == "Panel")
            {
                // The internal name is the title plus the spec id, so "Tools" with id 5 becomes
                // "Tools5". The visible title is then set back to the plain title.
                panel = application.CreateRibbonPanel(current, line.GetTitle() + line.GetId()); // Create a panel method
                panel.Title = line.GetTitle();
                pull = null; // Set to default
            }

            // Pulldown buttons Done!
            else if (line.GetKind() == "Pull")
            {
                // Closes any open pulldown, so later Exec entries go to the panel again.
                pull = null; // Set to default
            }

            // Expander
            else if (line.GetKind() == "Expander")
            {
                // In the Revit API, items added after AddSlideOut appear in the panel's expanded
                // area.
                panel.AddSlideOut();
                pull = null; // Set to default
            }

            // Three Stacked
            else if (line.GetKind() == "3Stacked")  
            {
                buttonSet = new List<ButtonData>();
                multi = 3;
                pull = null; // Set to default
            }

            // Double Stacked
            else if (line.GetKind() == "2Stacked") 
            {
                buttonSet = new List<ButtonData>();
                multi = 2;
                pull = null; // Set to default
            }

            // Separator
            else if (line.GetKind() == "Divider")
            {
                // Inside a pulldown the separator goes into its menu. Outside a stacked group it
                // goes on the panel, and during stacking it is ignored.
                if (pull != null) pull.AddSeparator();
                else if (buttonSet == null) panel.AddSeparator();
            }

            // Pushbutton
            else if (line.GetKind() == "Exec")
            {
                // Tab, Panel, Pull, Expander and the stacked kinds reset pull, but Exec and
                // Divider do not. So consecutive Exec entries after a PullDown all join that
                // pulldown.
                var pushButton = CreatePushButton<Symeza.Garbelio.Revit.Ribbon.Cmd>(paths.GetCmdAssemblyFile(), line, ribbonResource);
                if (pull == null)
                {
                    // An Exec that arrives while a group is pending is added to that group, up to
                    // its size.
                    if (buttonSet == null) 
                        panel.AddItem(pushButton);
                    else if (buttonSet.Count < multi)
                        buttonSet.Add(pushButton);
                }
                else if (pull != null) // added to Pull Down Button
                    pull.AddPushButton(pushButton);
            }

            // Pull Down Button Exec
            else if (line.GetKind() == "PullDown")
            {
                var pullDown = CreatePulldownButton(line, ribbonResource);
                // AddItem returns a RibbonItem, so the cast exposes the pulldown's AddPushButton
                // for the entries that follow.
                pull = panel.AddItem(pullDown) as PulldownButton;
            }

            else
            {
                // An unknown kind is reported and skipped, and the loop goes on with the next
                // entry.
                string errorCommand = @"Wrong identification(Error in CSV) found : " + line.GetKind();
                MessageBox.Show(errorCommand);
            }
        }

        // Flushes a group completed by the last entries, which the check at the loop's top never
        // reaches.
        if (multi != 0 && buttonSet.Count == multi)
        {
            if (multi == 2)
                panel.AddStackedItems(buttonSet[0], buttonSet[1]);
            else if (multi == 3)
                panel.AddStackedItems(buttonSet[0], buttonSet[1], buttonSet[2]);
        }

        // Maps Revit's language to a code and sets the dialog title from the description. It then
        // selects the manifest's extra files for that code, passing "en-US" as well.
        string languageCode = DocumentViewer.MapLocaleCode(application.ControlledApplication.Language.ToString()); // Returns language code
        DocumentViewer.SetDialogTitle(description + @"CmdAvailability");
        DocumentViewer.EmbeddedDocuments = DocumentViewer.SelectLocalizedDocuments(ribbonResource.GetExtraFiles(), languageCode, @"en-US");
    }

    /// <summary>
    /// Create PushButtonData
    /// </summary>
    /// <param name="assemblyName">Command Assembly File</param>
    /// <param name="line">Resource Command Information List</param>
    /// <returns>PushButtonData</returns> 
    internal static PushButtonData CreatePushButton<T1>(string assemblyName, RibbonItemSpec line, PackageManifest resource)
    {
        // Each button creates a new CommandInfo, which registers itself and takes the next command
        // id.
        CommandInfo command = new CommandInfo(line);
        // The class name is the base type's simple name plus the id; with base Cmd and id 7 it is
        // "Cmd7". BuildCommandAssembly defines its types under that bare name with no namespace,
        // so the two match when built from the same CommandInfo.
        var control = new PushButtonData(
            @"Symeza.Autodesk.Revit" + command.Id, // Command Variable Name
            line.GetTitle(), // Command Name
            assemblyName, // Command Assembly File
            typeof(T1).Name + command.Id); // Command Assembly Class

        control.ToolTip = line.GetTooltip() != null ? line.GetTooltip() : line.GetTitle();
        control.Image = GetIcon(line.GetSmallImageName(), resource, 16);
        control.LargeImage = GetIcon(line.GetLargeImageName(), resource, 32);
        // Size 0 makes GetIcon look up the tooltip image name without a size suffix.
        control.ToolTipImage = GetIcon(line.GetTooltipImageName(), resource, 0);

        if (!line.IsAlwaysEnabled())
        {
            // Must equal the full name of the availability type that BuildCommandAssembly defines.
            control.AvailabilityClassName = @"Symeza.Autodesk.Revit.Ribbon.RecentCommandAvailability";
        }
        return control;
    }

    /// <summary>
    /// Create PullDownButtonData
    /// </summary>
    /// <param name="line">Resource Command Information List</param>
    /// <returns>PullDownButtonData</returns>
    internal static PulldownButtonData CreatePulldownButton(RibbonItemSpec line, PackageManifest resource)
    {
        // Pulldowns get no CommandInfo. Their internal name uses the spec id instead.
        var control = new PulldownButtonData(@"Symeza.Autodesk.Revit.Pull" + line.GetId(), line.GetTitle());

        control.ToolTip = line.GetTooltip() != null ? line.GetTooltip() : line.GetTitle();
        control.Image = GetIcon(line.GetSmallImageName(), resource, 16);
        control.LargeImage = GetIcon(line.GetLargeImageName(), resource, 32);
        control.ToolTipImage = GetIcon(line.GetTooltipImageName(), resource, 0);

        return control;
    }

    /// <summary>
    /// The lookup key is the name plus "_16.ico" or "_32.ico" for a positive size, and the bare
    /// name for 0. For example, "wall" at 16 gives "wall_16.ico". A missing key returns null, and
    /// the control then has no image.
    /// </summary>
    static ImageSource GetIcon(string select, PackageManifest dictionary, int size)
    {
        var key = select + (size > 0 ? string.Format(@"_{0}.ico", size) : string.Empty);
        if (dictionary.GetImageSources().ContainsKey(key))
        {
            return dictionary.GetImageSources()[key];
        }
        return null;
    }

    /// <summary>
    /// Uses the same key rule as GetIcon but looks in the GDI+ image dictionary.
    /// </summary>
    static Image GetIconImage(string select, PackageManifest dictionary, int size)
    {
        var key = select + (size > 0 ? string.Format(@"_{0}.ico", size) : string.Empty);
        if (dictionary.GetDrawingImages().ContainsKey(key))
        {
            return dictionary.GetDrawingImages()[key];
        }
        return null;
    }

    /// <summary>
    /// Recreate the assembly file
    /// </summary>
    /// <param name="directory">Directory Path</param>
    /// <param name="memoryName">Assembly Name(Memory Name)</param>
    internal static void ResetAssemblyFile(string directory, string memoryName)
    {
        try
        {
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            // Delete old files
            string[] dllFiles = Directory.GetFiles(directory, @"*.dll");
            foreach (string file in dllFiles)
            {
                try
                {
                    File.Delete(file);
                }
                catch { }
            }

            // Directory
            string filePath = Path.Combine(directory, memoryName + @".dll");
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch
                {
                    return;
                }
            }

            // Assembly
            AssemblyName assemblyName = new AssemblyName();
            assemblyName.Name = memoryName + @".dll";
            assemblyName.Version = new Version(1, 0, 0, 0);
            AssemblyBuilder asmBuilder = AppDomain.CurrentDomain.
                DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.RunAndSave, directory);

            asmBuilder.Save(memoryName + @".dll");
        }
        catch (Exception e)
        {
            MessageBox.Show(StringDecoder.DecodeString(-1368687840) + memoryName + StringDecoder.DecodeString(-1368687869) + e.StackTrace);
        }
    }

    /// <summary>
    /// Dynamic compilation
    /// </summary>
    /// <param name="commands">Commands to generate</param>
    /// <param name="fileDirectory">Directory Path</param>
    /// <param name="memoryName">Assembly Name(Memory Name)</param>
    internal static void BuildCommandAssembly<T>(IEnumerable<CommandInfo> commands, string fileDirectory, string memoryName)
    {
        if (!Directory.Exists(fileDirectory))
            Directory.CreateDirectory(fileDirectory);

        string filePath = Path.Combine(fileDirectory, memoryName + @".dll");
        if (File.Exists(filePath))
        {
            try
            {
                File.Delete(filePath);
            }
            catch
            {
                return;
            }
        }

        // Assembly
        AssemblyName asmName = new AssemblyName();
        asmName.Name = memoryName + @".dll";
        asmName.Version = new Version(1, 0, 0, 0);
        AssemblyBuilder asmBuilder = AppDomain.CurrentDomain.
            DefineDynamicAssembly(asmName, AssemblyBuilderAccess.RunAndSave, fileDirectory);
        ModuleBuilder modBuilder = asmBuilder.DefineDynamicModule(StringDecoder.DecodeString(-1368687722), memoryName + @".dll");

        // Command types
        foreach (CommandInfo command in commands)
        {
            // The type's name is T's simple name plus the id, with no namespace, matching the
            // class name CreatePushButton gives each button.
            TypeBuilder typeBuilder = modBuilder.DefineType(typeof(T).Name + command.Id, TypeAttributes.Public, typeof(T));

            // RegenerationAttribute
            Type typeRegenAttribute = typeof(Autodesk.Revit.Attributes.RegenerationAttribute);
            ConstructorInfo ctrRegenAttribute = typeRegenAttribute.GetConstructor(new Type[] { typeof(Autodesk.Revit.Attributes.RegenerationOption) });
            CustomAttributeBuilder customAttributeBuilder = new CustomAttributeBuilder(ctrRegenAttribute,
                new object[] { Autodesk.Revit.Attributes.RegenerationOption.Manual });
            typeBuilder.SetCustomAttribute(customAttributeBuilder);

            // TransactionAttribute
            Type typeTransAttribute = typeof(Autodesk.Revit.Attributes.TransactionAttribute);
            ConstructorInfo ctrTransAttribute = typeTransAttribute.GetConstructor(new Type[] { typeof(Autodesk.Revit.Attributes.TransactionMode) });
            customAttributeBuilder = new CustomAttributeBuilder(ctrTransAttribute,
                new object[] { Autodesk.Revit.Attributes.TransactionMode.Manual });
            typeBuilder.SetCustomAttribute(customAttributeBuilder);

            // Constructor calling the base class constructor with the command key
            ConstructorInfo ctrBase = typeof(T).GetConstructor(new Type[] { typeof(string) });
            // The emitted parameterless constructor passes this instance and command.Key to T's
            // string constructor, so each generated class differs only in the key it hands to its
            // base.
            ConstructorBuilder ctorBuilder = typeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new Type[0]);
            ILGenerator ilgen = ctorBuilder.GetILGenerator();
            ilgen.Emit(OpCodes.Ldarg_0);
            ilgen.Emit(OpCodes.Ldstr, command.Key);
            ilgen.Emit(OpCodes.Call, ctrBase);
            ilgen.Emit(OpCodes.Nop);
            ilgen.Emit(OpCodes.Nop);
            ilgen.Emit(OpCodes.Nop);
            ilgen.Emit(OpCodes.Ret);

            // Each type is completed before the next is defined, and the module must finish all of
            // them before Save.
            typeBuilder.CreateType();
        }

        // Availability type
        TypeBuilder availabilityBuilder = modBuilder.DefineType(@"Symeza.Autodesk.Revit.Ribbon.RecentCommandAvailability", TypeAttributes.Public, typeof(Symeza.Garbelio.Revit.Ribbon.CmdAvailability));

        Type availRegenAttribute = typeof(Autodesk.Revit.Attributes.RegenerationAttribute);
        ConstructorInfo availRegenCtor = availRegenAttribute.GetConstructor(new Type[] { typeof(Autodesk.Revit.Attributes.RegenerationOption) });
        availabilityBuilder.SetCustomAttribute(new CustomAttributeBuilder(availRegenCtor,
            new object[] { Autodesk.Revit.Attributes.RegenerationOption.Manual }));

        Type availTransAttribute = typeof(Autodesk.Revit.Attributes.TransactionAttribute);
        ConstructorInfo availTransCtor = availTransAttribute.GetConstructor(new Type[] { typeof(Autodesk.Revit.Attributes.TransactionMode) });
        availabilityBuilder.SetCustomAttribute(new CustomAttributeBuilder(availTransCtor,
            new object[] { Autodesk.Revit.Attributes.TransactionMode.Manual }));

        availabilityBuilder.DefineDefaultConstructor(MethodAttributes.Public);
        availabilityBuilder.CreateType();
        // Saving under the module's file name makes that module carry the manifest, so a single
        // DLL is written into fileDirectory.
        asmBuilder.Save(memoryName + @".dll");
    }
}
