using System;
using System.Drawing;
using System.IO;

using Grasshopper.Kernel;

namespace RhinoCodePlatform.Rhino3D.Projects.Plugin.GH
{
  /// <summary>
  /// Base of the component shells: makes the component's script and icon.
  /// </summary>
  public abstract class ProjectComponent_Base : GH_Component
  {
    protected readonly dynamic m_script;
    private readonly Bitmap m_icon;

    protected ProjectComponent_Base(string scriptData, string scriptIcon, string name, string nickname, string description, string category, string subCategory)
      : base(name, nickname, description, category, subCategory)
    {
      if (!ProjectComponentPlugin.TryCreateScript(this, scriptData, out m_script))
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Skript konnte nicht geladen werden");
      // Bitmap keeps reading its stream, so the stream stays open.
      m_icon = new Bitmap(new MemoryStream(Convert.FromBase64String(scriptIcon)));
    }

    protected override Bitmap Icon => m_icon;

    /// <summary>
    /// Gets the embedded script of this name, or null.
    /// </summary>
    protected static string GetResource(string name)
    {
      using (var stream = typeof(ProjectComponent_Base).Assembly.GetManifestResourceStream(name))
        return stream == null ? null : new StreamReader(stream).ReadToEnd();
    }
  }
}
