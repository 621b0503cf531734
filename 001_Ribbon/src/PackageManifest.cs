using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

/// <summary>
/// The ribbon's layout package, a zip file: version.txt holds its version, ribbon.csv its layout
/// lines, icons/ its images and documents/ its documents. The files are kept as bytes; the image
/// dictionaries are built only when asked for.
/// </summary>
internal sealed class PackageManifest {
    private System.Version version;
    private List<RibbonItemSpec> entries = new List<RibbonItemSpec>();
    private Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
    private Dictionary<string, byte[]> extraFiles = new Dictionary<string, byte[]>();

    public static PackageManifest Load(string path) {
        PackageManifest manifest = new PackageManifest();

        using (ZipArchive archive = ZipFile.OpenRead(path)) {
            foreach (ZipArchiveEntry entry in archive.Entries) {
                string name = entry.FullName.Replace('\\', '/').ToLower();
                MemoryStream data = new MemoryStream();

                using (Stream stream = entry.Open()) {
                    stream.CopyTo(data);
                }

                if (name == "version.txt") {
                    manifest.version = new System.Version(ReadLines(data)[0].Trim());
                } else if (name == "ribbon.csv") {
                    foreach (string line in ReadLines(data)) {
                        if (line.Trim().Length > 0) {
                            manifest.entries.Add(RibbonItemSpec.Parse(line.Trim()));
                        }
                    }
                } else if (name.StartsWith("icons/") && entry.Name.Length > 0) {
                    manifest.images[entry.Name.ToLower()] = data.ToArray();
                } else if (name.StartsWith("documents/") && entry.Name.Length > 0) {
                    manifest.extraFiles[entry.Name.ToLower()] = data.ToArray();
                }
            }
        }

        return manifest;
    }

    private static string[] ReadLines(MemoryStream data) {
        data.Position = 0;
        return new StreamReader(data).ReadToEnd().Split('\n');
    }

    public System.Version GetVersion() {
        return version;
    }

    public RibbonItemSpec[] GetEntries() {
        return entries.ToArray();
    }

    public Dictionary<string, byte[]> GetExtraFiles() {
        return extraFiles;
    }

    /// <summary>
    /// Each image under the keys RibbonBuilder.GetIcon asks for: "name_16.ico", "name_32.ico" and
    /// the bare name for the tooltip.
    /// </summary>
    public Dictionary<string, System.Windows.Media.ImageSource> GetImageSources() {
        Dictionary<string, System.Windows.Media.ImageSource> result = new Dictionary<string, System.Windows.Media.ImageSource>();

        foreach (KeyValuePair<string, byte[]> image in images) {
            result[image.Key + "_16.ico"] = ImageLoader.LoadImageSourceFromBytes(image.Key, image.Value, 16);
            result[image.Key + "_32.ico"] = ImageLoader.LoadImageSourceFromBytes(image.Key, image.Value, 32);
            result[image.Key] = ImageLoader.LoadImageSourceFromBytes(image.Key, image.Value, 0);
        }

        return result;
    }

    public Dictionary<string, System.Drawing.Image> GetDrawingImages() {
        Dictionary<string, System.Drawing.Image> result = new Dictionary<string, System.Drawing.Image>();

        foreach (KeyValuePair<string, byte[]> image in images) {
            result[image.Key + "_16.ico"] = ImageLoader.LoadImageFromBytes(image.Key, image.Value, 16);
            result[image.Key + "_32.ico"] = ImageLoader.LoadImageFromBytes(image.Key, image.Value, 32);
            result[image.Key] = ImageLoader.LoadImageFromBytes(image.Key, image.Value, 0);
        }

        return result;
    }
}
