using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

using Grasshopper;
using Grasshopper.Kernel;
using RhinoCodePlatform.GH;

namespace RhinoCodePlatform.Rhino3D.Projects.Plugin.GH
{
  /// <summary>
  /// Gets additional information about the gh library.
  /// </summary>
  public sealed class AssemblyInfo : GH_AssemblyInfo
  {
    private static readonly string s_assemblyIconData = "[[ASSEMBLY-ICON]]";
    private static readonly string s_categoryIconData = "[[ASSEMBLY-CATEGORY-ICON]]";

    /// <summary>
    /// Represents the icon of this assembly.
    /// </summary>
    public static readonly Bitmap PluginIcon;

    /// <summary>
    /// Represents the category icon of this assembly.
    /// </summary>
    public static readonly Bitmap PluginCategoryIcon;

    /// <summary>
    /// Initializes the icon of this assembly.
    /// </summary>
    static AssemblyInfo()
    {
      PluginIcon = null;
      PluginCategoryIcon = null;

      if (!s_assemblyIconData.Contains("ASSEMBLY-ICON"))
      {
        using (var memoryStream = new MemoryStream(Convert.FromBase64String(s_assemblyIconData)))
        {
          PluginIcon = new Bitmap(memoryStream);
        }
      }

      if (!s_categoryIconData.Contains("ASSEMBLY-CATEGORY-ICON"))
      {
        using (var memoryStream = new MemoryStream(Convert.FromBase64String(s_categoryIconData)))
        {
          PluginCategoryIcon = new Bitmap(memoryStream);
        }
      }
    }

    /// <summary>
    /// Gets the assembly license.
    /// </summary>
    public override GH_LibraryLicense AssemblyLicense { get; }

    /// <summary>
    /// Gets the unique id of the gh library.
    /// </summary>
    public override Guid Id { get; } = new Guid("7637a061-7a4e-5cf5-8969-30deb489621f");

    /// <summary>
    /// Gets the name of the gh library.
    /// </summary>
    public override string AssemblyName { get; } = "CNC.Components";

    /// <summary>
    /// Gets the version of the gh library.
    /// </summary>
    public override string AssemblyVersion { get; } = "0.3.3.35638";

    /// <summary>
    /// Gets the description of the gh library.
    /// </summary>
    public override string AssemblyDescription { get; } = "CNC-Werkzeuge fuer Moebelteile: Teile vorbereiten und pruefen, Faser, Material trennen und schaetzen, Excel-Teileliste, CAM-Layer, Profilbahnen, Fixierschrauben, Schruppen/Schlichten.";

    /// <summary>
    /// Gets the author name of the gh library.
    /// </summary>
    public override string AuthorName { get; } = "";

    /// <summary>
    /// Gets the author contact of the gh library.
    /// </summary>
    public override string AuthorContact { get; } = "";

    /// <summary>
    /// Gets the icon of the gh library.
    /// </summary>
    public override Bitmap AssemblyIcon { get; } = PluginIcon;
  }

  /// <summary>
  /// Loads before the components: registers the category icon, makes and releases the scripts.
  /// </summary>
  public sealed class ProjectComponentPlugin : GH_AssemblyPriority
  {
    public override GH_LoadingInstruction PriorityLoad()
    {
      if (AssemblyInfo.PluginCategoryIcon != null)
        Instances.ComponentServer.AddCategoryIcon("CNC", AssemblyInfo.PluginCategoryIcon);
      return GH_LoadingInstruction.Proceed;
    }

    public static bool TryCreateScript(GH_Component component, string scriptData, out object script) =>
      Script.TryCreate(component, scriptData, out script);

    public static void DisposeScript(GH_Component component, object script) => (script as Script)?.Dispose(component);
  }
}
