/*
 * Wraps a script as a Grasshopper component. Each lifecycle hook is forwarded to m_script, which
 * the base class holds: menu building, the before, solve and after phases, viewport preview and
 * the clipping box. Each forward is skipped when m_script is null, so a component without a script
 * solves and draws nothing and reports an empty box. Grasshopper calls the solve hooks in order:
 * BeforeSolve once, Solve once per data match, then AfterSolve. On removal from the document, the
 * script is handed to the plugin for disposal before the base cleanup runs.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;
namespace RhinoCodePlatform.Rhino3D.Projects.Plugin.GH
{
  public sealed class ProjectComponent_dd484462 : ProjectComponent_Base
  {

    public override bool Obsolete => false;

    // auto-generated ID value for Grasshopper Scripting Component
    private static readonly string s_scriptDataId = "dd484462-4921-5a48-9d9d-45093a58ea70";

    // auto-generated icon data for Grasshopper Scripting Component
    private static readonly string s_scriptIconData = "iVBORw0KGgoAAAANSUhEUgAAABgAAAAYCAYAAADgdz34AAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOwgAADsIBFShKgAAAASRJREFUSEtjYBgFo4BqwMrKysDGxsYeHz6QJH/4TIrslvP58gLo+vECkOFWVlb/Qdja2hqFhmFXO8v/XUHa/3ckKP0PdjL5Fuxq7mllZZVhaWl5GmrGUisrq25LS0sxmBgcWFtbO0AN7bWxsUnDhY8kyz+6kCbzH4TPpspeItonMAugBhnjwsnuxg4nUuRuk2wJsRaQbQkpFpBlCakWkGwJORZgs+R0qux2dLPBgFwLYJYcS5F/CrLgfJrMr/Pp8gro5lNkAQgHOlkUlHrrg4Lpy4VUmfvns+QNqGoBSB9If7G3YcT5NJkPF9Jk3qP4hFoWgMwBuf58mvQBmlkANxQZwCywsrLqQS4aiMUgfXgtQC7sKMSokYsMQJIgF5CL8Ro+pAEAnkluoZPgrKwAAAAASUVORK5CYII=";

    /// <summary>
    /// このクラスの新しいインスタンスを初期化します。
    /// </summary>
    public ProjectComponent_dd484462()
      : base(GetResource(s_scriptDataId), s_scriptIconData, "CNC SchraegenAssistent", "SchraegenAssistent", "Schraegen/Gehrungen/Freiform-Schraegen genesteter Teile fuer die 3D-Bearbeitung - Umriss auf die Materialoberkante projiziert und um den Fraeserradius erweitert; Flaeche um den Radius verlaengert (oben nicht); sich schneidende Schraegen eines Koerpers beschneiden sich gegenseitig (oberer Teil weg).", "CNC", "3 Fertigung") { }

    /// <summary>
    /// Uses the same value as s_scriptDataId, which the constructor passes to GetResource.
    /// </summary>
    public override Guid ComponentGuid { get; } = new Guid("dd484462-4921-5a48-9d9d-45093a58ea70");
    public override GH_Exposure Exposure { get; } = GH_Exposure.primary;

    protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
    {
      // Base items are added first, so the script's entries follow them, and they stay even when
      // there is no script.
      base.AppendAdditionalComponentMenuItems(menu);
      if (m_script == null) { return; }

      m_script.AppendAdditionalMenuItems(menu, this);
    }

    /// <summary>
    /// No inputs are registered here.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager) { }

    /// <summary>
    /// No outputs are registered here.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }
    protected override void BeforeSolveInstance()
    {
      if (m_script == null) { return; }

      m_script.BeforeSolve(this);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      if (m_script == null) { return; }

      m_script.Solve(this, DA);
    }

    protected override void AfterSolveInstance()
    {
      if (m_script == null) { return; }

      m_script.AfterSolve(this);
    }

    public override void RemovedFromDocument(GH_Document document)
    {
      // Unlike the other hooks, this runs without a null check on m_script, and it comes ahead of
      // base.RemovedFromDocument.
      ProjectComponentPlugin.DisposeScript(this, m_script);
      base.RemovedFromDocument(document);
    }

    public override BoundingBox ClippingBox
    {
      get
      {
        // With no script, an empty box is returned, so this component adds nothing to the viewport
        // bounds.
        if (m_script == null) { return BoundingBox.Empty; }

        return m_script.GetClipBox(this);
      }
    }

    public override void DrawViewportWires(IGH_PreviewArgs args)
    {
      if (m_script == null) { return; }

      m_script.DrawWires(this, args);
    }

    public override void DrawViewportMeshes(IGH_PreviewArgs args)
    {
      if (m_script == null) { return; }

      m_script.DrawMeshes(this, args);
    }
  }
}
