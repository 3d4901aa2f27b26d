/*
 * Grasshopper component that hands all of its work to the script object held in the inherited
 * m_script field. The constructor passes the resource found under s_scriptDataId, the icon and the
 * display names to the base class. It registers no parameters itself. Grasshopper calls
 * BeforeSolveInstance, SolveInstance and AfterSolveInstance in that order, and each one forwards
 * to the matching script call. Removing the component from a document releases the script.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace RhinoCodePlatform.Rhino3D.Projects.Plugin.GH
{
  /// <summary>
  /// Represents a component in a GH plugin project.
  /// </summary>
  public sealed class ProjectComponent_fc569a02 : ProjectComponent_Base
  {
    /// <summary>
    /// Same value as ComponentGuid; used as the key for the script resource passed to the base
    /// constructor.
    /// </summary>
    private static readonly string s_scriptDataId = "fc569a02-f976-51a0-807d-1be5ae725e5a";
    private static readonly string s_scriptIconData = "iVBORw0KGgoAAAANSUhEUgAAABgAAAAYCAYAAADgdz34AAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOwgAADsIBFShKgAAAARBJREFUSEtjYBix4EKaTD0ufD5d2gFdPcngQprMf1z4fKp0A4pie3t7ARsbG3tSMMigywXa/2/3hMDxjWZ3sAWb45Tng8yEW2Btbe1gZWX1nxQMMghk4Oebx+H41Z45YPHWAO3/IDMxLLC2ti4AsYnB2HwACyJ8FoA1EsIgPdh8QLQF59JkonBhZAtwYapYcD5dNgHdYBA+kSJ328XWgnILwJZkyRucT5P5ADP8fJrMAmSzKLYAbEm+vMD5VJkLIB+hm4XTAkIY2QJ0QIwFGFkfhFFMwQOIseD/+VSZtciYkKuRAVEWEAp3fGCEWIANo5iCBxCyIB+9WCYVg8zAaQE1MYoFoMoBJEBNjFLhDGkAAAKMJ1pyywavAAAAAElFTkSuQmCC";

    /// <inheritdoc/>
    public override bool Obsolete => false;

    /// <inheritdoc/>
    public override Guid ComponentGuid => new Guid("fc569a02-f976-51a0-807d-1be5ae725e5a");

    /// <inheritdoc/>
    public override GH_Exposure Exposure => GH_Exposure.primary;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectComponent_fc569a02"/> class.
    /// </summary>
    public ProjectComponent_fc569a02()
      : base(
        scriptData: GetResource(s_scriptDataId),
        scriptIcon: s_scriptIconData,
        name: "CNC NestTrack",
        nickname: "NestTrack",
        description: "Teile durch OpenNest verfolgen: jedes Teil behaelt seine Nummer aus PartPrep und bekommt die Platte dazu (z.B. 07 · P2). Gibt die genesteten Teile je Platte, Beschriftungen auf der Platte und am 3D-Modell, optional Gravurtext und eine Tabelle Teil -> Platte aus.",
        category: "CNC",
        subCategory: "3 Fertigung"
      )
    { }

    /// <inheritdoc/>
    protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
    {
      // Base items are added first, so the script's own items come after them in the menu.
      base.AppendAdditionalComponentMenuItems(menu);
      m_script?.AppendAdditionalMenuItems(menu, this);
    }

    /// <inheritdoc/>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    { }

    /// <inheritdoc/>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    { }

    /// <inheritdoc/>
    protected override void BeforeSolveInstance()
    {
      // When m_script is null, this call and every other forwarded call is skipped and the
      // component produces nothing.
      m_script?.BeforeSolve(this);
    }

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // DA is passed on unchanged, so the script reads the inputs and sets the outputs.
      m_script?.Solve(this, DA);
    }

    /// <inheritdoc/>
    protected override void AfterSolveInstance()
    {
      m_script?.AfterSolve(this);
    }

    /// <inheritdoc/>
    public override void RemovedFromDocument(GH_Document document)
    {
      // DisposeScript does nothing when m_script is null or not a Script. The script is released
      // before the base class removes the component.
      ProjectComponentPlugin.DisposeScript(this, m_script);
      base.RemovedFromDocument(document);
    }

    /// <inheritdoc/>
    public override BoundingBox ClippingBox => m_script?.GetClipBox(this) ?? BoundingBox.Empty;

    /// <inheritdoc/>
    public override void DrawViewportWires(IGH_PreviewArgs args)
    {
      // With no script, the viewport preview draws nothing.
      m_script?.DrawWires(this, args);
    }

    /// <inheritdoc/>
    public override void DrawViewportMeshes(IGH_PreviewArgs args)
    {
      // Meshes are drawn separately from wires, and the script handles both passes.
      m_script?.DrawMeshes(this, args);
    }
  }
}
