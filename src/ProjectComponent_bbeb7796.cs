using System;
using System.Drawing.Printing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using RhinoCodePlatform.GH;

namespace RhinoCodePlatform.Rhino3D.Projects.Plugin.GH
{
  /// <summary>
  /// CNC Tool component
  /// </summary>
  public sealed class ProjectComponent_bbeb7796 : ProjectComponent_Base
  {
    /// <summary>
    /// Marked as current, so the canvas does not flag placed instances as outdated.
    /// </summary>
    public override bool Obsolete => false;

    /// <summary>
    /// Same value as ComponentGuid; it keys the embedded script resource, so changing one without
    /// the other detaches the component from its script.
    /// </summary>
    private static readonly String s_scriptDataId = "bbeb7796-f901-52be-b60c-de52c2740d20";
    /// <summary>
    /// Base64 PNG used as the component icon; it is passed unchanged to the base constructor.
    /// </summary>
    private static readonly String s_scriptIconData =
      "iVBORw0KGgoAAAANSUhEUgAAABgAAAAYCAYAAADgdz34AAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOwgAADsIBFShKgAAAAR9JREFUSEtjYBhoYGNjE2BlZfUfG7a2tnZAV08ysLS0bLCystpuYWERhYxBYiA5dPUkA5AhlpaWa9EtAImNWgAGw8MCmqaiMr/V96r8N//HhkFy6OpJBuiGomN09SSDe5ff/H9278P/1RPP/2+K2kF9C0CGrpl4/v+zex//g8DZvY/+L247RT0LkF3bnbrn/9FN9/6/e/kVjLfMuUK5BSDXI7sYhpe0nQb7DF09yQDkSpiLj2y6C/YFVeMA2cWg8AcB5EhHV08yQA8a5EgHpTB09SQDuiVTkEWwZDq7+hj1LKgJ2OpT5b/5I8gwUATvXX4TbFmV/6Z3IDl09WSBqoDNZlX+m7+AXR2w+SuYHbDZDF0dxaDKb9NWEEYXH1AAALnsbXIR1i77AAAAAElFTkSuQmCC";

    /// <summary>
    /// Saved documents refer to this component by this Guid, so it must stay fixed for files to
    /// reopen.
    /// </summary>
    public override Guid ComponentGuid { get; } = new Guid("bbeb7796-f901-52be-b60c-de52c2740d20");
    public override GH_Exposure Exposure { get; } = GH_Exposure.primary;

    /// <summary>
    /// Constructor
    /// </summary>
    public ProjectComponent_bbeb7796() :
      base(GetResource(s_scriptDataId), s_scriptIconData, "CNC Tool", "Tool", "Werkzeug fuer die Schnittdaten beschreiben: Durchmesser, Schneidenanzahl, Typ und Schneidstoff. Typ und Schneidstoff bekommen beim ersten Start eine Auswahlliste.", "CNC", "4 Schnittdaten")
    {
    }

    /// <summary>
    /// append additional component menu item
    /// </summary>
    /// <param name="menu"></param>
    protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
    {
      base.AppendAdditionalComponentMenuItems(menu);
      // The script may be absent; every override then does nothing rather than throw, so the
      // component still loads and draws.
      if (m_script == null) return;
      m_script.AppendAdditionalMenuItems(menu, this);
    }

    /// <summary>
    /// register additional component input params
    /// </summary>
    /// <param name="params"></param>
    protected override void RegisterInputParams(GH_InputParamManager @params)
    {
    }

    /// <summary>
    /// register additional component output params
    /// </summary>
    /// <param name="params"></param>
    protected override void RegisterOutputParams(GH_OutputParamManager @params)
    {
    }

    /// <summary>
    /// Called before solution is computed
    /// </summary>
    protected override void BeforeSolveInstance()
    {
      if (m_script == null) return;
      m_script.BeforeSolve(this);
    }

    /// <summary>
    /// Called to compute solution
    /// </summary>
    /// <param name="DA"></param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      if (m_script == null) return;
      m_script.Solve(this, DA);
    }

    /// <summary>
    /// Called after solution was computed
    /// </summary>
    protected override void AfterSolveInstance()
    {
      if (m_script == null) return;
      m_script.AfterSolve(this);
    }

    /// <summary>
    /// Called when user removes component from document
    /// </summary>
    /// <param name="document"></param>
    public override void RemovedFromDocument(GH_Document document)
    {
      // Dispose the script before the base removal so it is released while the component still
      // belongs to the document.
      ProjectComponentPlugin.DisposeScript(this, m_script);
      base.RemovedFromDocument(document);
    }

    /// <summary>
    /// Gets clipping box for viewport wires and meshes
    /// </summary>
    public override BoundingBox ClippingBox
    {
      get
      {
        // Without a script there is nothing to preview, and an empty box keeps the viewport from
        // zooming to a stale or undefined region.
        if (m_script == null) return BoundingBox.Empty;
        return m_script.GetClipBox(this);
      }
    }
    
    /// <summary>
    /// Draws viewport wires
    /// </summary>
    /// <param name="args"></param>
    public override void DrawViewportWires(IGH_PreviewArgs args)
    {
      if (m_script == null) return;
      m_script.DrawWires(this, args);
    }

    /// <summary>
    /// Draws meshes only in shaded viewports
    /// </summary>
    /// <param name="args"></param>
    public override void DrawViewportMeshes(IGH_PreviewArgs args)
    {
      if (m_script == null) return;
      m_script.DrawMeshes(this, args);
    }
  }
}
