using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

  [DebuggerNonUserCode]
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  internal sealed class ImageResources {
    private static ResourceManager resourceManager;
    private static CultureInfo resourceCulture;

    internal ImageResources() {
    }

    /// <summary>
    /// Gets the cached ResourceManager instance used by this class.
    /// </summary>
    internal static ResourceManager GetResourceManager()
    {
      if (resourceManager == null)
      {
        resourceManager = new ResourceManager(StringDecoder.Decode(-930665534), typeof (ImageResources).Assembly);
      }
      return resourceManager;
    }

    /// <summary>
    /// Gets the culture used for resource lookups by this strongly typed resource class.
    /// </summary>
    internal static CultureInfo GetCulture()
    {
      return resourceCulture;
    }

    /// <summary>
    /// Overrides the current thread's CurrentUICulture property for all
    /// resource lookups using this strongly typed resource class.
    /// </summary>
    internal static void SetCulture(CultureInfo culture) {
      resourceCulture = culture;
    }

    internal static System.Drawing.Bitmap GetBitmap() {
      return (System.Drawing.Bitmap)ImageResources.GetResourceManager().GetObject(StringDecoder.Decode(-930665949), resourceCulture);
    }
  }
