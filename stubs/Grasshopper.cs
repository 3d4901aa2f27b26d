// Stand-in for Grasshopper, the host: only what the plug-in, scripts, example and tests call.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel.Data;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper
{
  public static class Instances
  {
    public static Kernel.GH_ComponentServer ComponentServer { get; } = new Kernel.GH_ComponentServer();
  }

  public class DataTree<T>
  {
    readonly List<List<T>> m_branches = new List<List<T>>();
    public List<GH_Path> Paths { get; } = new List<GH_Path>();
    public int BranchCount => Paths.Count;
    public List<T> Branch(int index) => m_branches[index];
    public List<T> AllData() => m_branches.SelectMany(b => b).ToList();

    public void Add(T data, GH_Path path)
    {
      int index = Paths.FindIndex(p => p.ToString() == path.ToString());
      if (index < 0)
      {
        Paths.Add(path);
        m_branches.Add(new List<T>());
        index = Paths.Count - 1;
      }
      m_branches[index].Add(data);
    }
  }
}

namespace Grasshopper.Kernel.Data
{
  public class GH_Path
  {
    readonly int[] m_indices;
    public GH_Path(params int[] indices) { m_indices = indices; }
    public override string ToString() => "{" + string.Join(";", m_indices) + "}";
  }
}

namespace Grasshopper.Kernel
{
  public enum GH_Exposure { primary }
  public enum GH_LibraryLicense { unset }
  public enum GH_LoadingInstruction { Proceed }
  public enum GH_RuntimeMessageLevel { Remark, Warning, Error }
  public delegate void GH_ScheduleDelegate(GH_Document document);

  public abstract class GH_AssemblyInfo
  {
    public virtual GH_LibraryLicense AssemblyLicense { get; }
    public virtual Guid Id { get; }
    public virtual string AssemblyName { get; }
    public virtual string AssemblyVersion { get; }
    public virtual string AssemblyDescription { get; }
    public virtual string AuthorName { get; }
    public virtual string AuthorContact { get; }
    public virtual Bitmap AssemblyIcon { get; }
  }

  public abstract class GH_AssemblyPriority
  {
    public abstract GH_LoadingInstruction PriorityLoad();
  }

  public class GH_ComponentServer
  {
    public Dictionary<string, Bitmap> CategoryIcons { get; } = new Dictionary<string, Bitmap>();
    public void AddCategoryIcon(string category, Bitmap icon) => CategoryIcons.Add(category, icon);
  }

  public interface IGH_DataAccess { }

  public interface IGH_PreviewArgs
  {
    DisplayPipeline Display { get; }
  }

  public class GH_PreviewArgs : IGH_PreviewArgs
  {
    public DisplayPipeline Display { get; } = new DisplayPipeline();
  }

  public abstract class GH_ScriptInstance
  {
    public GH_Component Component { get; internal set; }
  }

  public abstract class GH_DocumentObject
  {
    internal GH_Document m_document;
    public string Name { get; set; }
    public string NickName { get; set; }
    public GH_Document OnPingDocument() => m_document;
    public virtual void RemovedFromDocument(GH_Document document) { }
  }

  // A parameter: its sources, the data set by hand and the data of the current solution.
  public class GH_Param : GH_DocumentObject
  {
    public List<GH_Param> Sources { get; } = new List<GH_Param>();
    public int SourceCount => Sources.Count;
    public List<object> PersistentData { get; } = new List<object>();
    public DataTree<object> VolatileData { get; set; } = new DataTree<object>();
    public void AddSource(GH_Param source) => Sources.Add(source);

    internal virtual IEnumerable<object> Data => SourceCount > 0 ? Sources.SelectMany(s => s.VolatileData.AllData()) : PersistentData;

    internal void CollectData()
    {
      VolatileData = new DataTree<object>();
      // Every item lands in branch {0} in this stub, whereas Grasshopper keeps the branch paths of
      // each source.
      foreach (var data in Data) VolatileData.Add(data, new GH_Path(0));
    }
  }

  public class GH_ComponentParamServer
  {
    public List<GH_Param> Input { get; } = new List<GH_Param>();
    public List<GH_Param> Output { get; } = new List<GH_Param>();
  }

  public abstract class GH_Component : GH_DocumentObject
  {
    protected GH_Component(string name, string nickname, string description, string category, string subCategory)
    {
      Name = name;
      NickName = nickname;
      Category = category;
      SubCategory = subCategory;
      RegisterInputParams(new GH_InputParamManager());
      RegisterOutputParams(new GH_OutputParamManager());
    }

    public string Category { get; }
    public string SubCategory { get; }
    public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();
    public List<string> Messages { get; } = new List<string>();
    public Bitmap Icon_24x24 => Icon;
    protected virtual Bitmap Icon => null;
    public abstract bool Obsolete { get; }
    public abstract Guid ComponentGuid { get; }
    public abstract GH_Exposure Exposure { get; }
    public abstract BoundingBox ClippingBox { get; }

    public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => Messages.Add(level + ": " + text);
    public void AppendMenuItems(ToolStripDropDown menu) => AppendAdditionalComponentMenuItems(menu);
    protected virtual void AppendAdditionalComponentMenuItems(ToolStripDropDown menu) { }
    protected abstract void RegisterInputParams(GH_InputParamManager pManager);
    protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
    protected internal abstract void BeforeSolveInstance();
    protected internal abstract void SolveInstance(IGH_DataAccess DA);
    protected internal abstract void AfterSolveInstance();
    public abstract void DrawViewportWires(IGH_PreviewArgs args);
    public abstract void DrawViewportMeshes(IGH_PreviewArgs args);

    public class GH_InputParamManager { }
    public class GH_OutputParamManager { }
  }

  public class GH_Document
  {
    List<GH_ScheduleDelegate> m_scheduled = new List<GH_ScheduleDelegate>();
    public List<GH_DocumentObject> Objects { get; } = new List<GH_DocumentObject>();

    public void AddObject(GH_DocumentObject obj, bool update)
    {
      obj.m_document = this;
      Objects.Add(obj);
    }

    public void RemoveObject(GH_DocumentObject obj)
    {
      Objects.Remove(obj);
      obj.RemovedFromDocument(this);
    }

    /// <summary>
    /// The delay is ignored in this stub, and the callback runs at the end of the current
    /// NewSolution. Grasshopper waits the given milliseconds after the solution ends.
    /// </summary>
    public void ScheduleSolution(int delay, GH_ScheduleDelegate callback) => m_scheduled.Add(callback);

    // Solves the free parameters, then each component, then the scheduled callbacks and once more.
    public void NewSolution()
    {
      foreach (var param in Objects.OfType<GH_Param>()) param.CollectData();
      foreach (var component in Objects.OfType<GH_Component>())
      {
        component.Messages.Clear();
        component.Params.Input.ForEach(p => p.CollectData());
        component.BeforeSolveInstance();
        // This stub calls SolveInstance once, with null data access. Grasshopper calls it once per
        // iteration with an IGH_DataAccess.
        component.SolveInstance(null);
        component.AfterSolveInstance();
      }
      var scheduled = m_scheduled;
      m_scheduled = new List<GH_ScheduleDelegate>();
      if (scheduled.Count == 0) return;
      scheduled.ForEach(callback => callback(this));
      NewSolution();
    }
  }
}

namespace Grasshopper.Kernel.Special
{
  public class GH_ValueListItem
  {
    /// <summary>
    /// The name is dropped in this stub, unlike Grasshopper, which keeps it as the item's Name.
    /// </summary>
    public GH_ValueListItem(string name, string expression) { Expression = expression; }
    public string Expression { get; }
  }

  // Its data is the selected item's expression, quotes taken off.
  public class GH_ValueList : GH_Param
  {
    int m_selected;
    public List<GH_ValueListItem> ListItems { get; } = new List<GH_ValueListItem>();
    public void SelectItem(int index) => m_selected = index;
    internal override IEnumerable<object> Data => new[] { ListItems[m_selected].Expression.Trim('"') };
  }
}

namespace Rhino.Display
{
  // Stand-in for Rhino's viewport: records what it is given to draw.
  public class DisplayPipeline
  {
    public List<GeometryBase> Wires { get; } = new List<GeometryBase>();
    public List<GeometryBase> Shaded { get; } = new List<GeometryBase>();
  }
}
