// Stand-in for Rhino's scripting platform: compiles a component's script with CodeDom, makes the
// inputs and outputs from its RunScript and runs it at each solution.
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Microsoft.CSharp;
using Rhino.Geometry;

namespace RhinoCodePlatform.GH
{
  public sealed class Script
  {
    static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
    readonly GH_ScriptInstance m_instance;
    readonly MethodInfo m_run;

    Script(GH_Component owner, Type type)
    {
      m_instance = (GH_ScriptInstance)Activator.CreateInstance(type);
      m_instance.Component = owner;
      m_run = type.GetMethod("RunScript", BindingFlags.Instance | BindingFlags.NonPublic);
      foreach (var p in m_run.GetParameters())
        (p.ParameterType.IsByRef ? owner.Params.Output : owner.Params.Input).Add(new GH_Param { NickName = p.Name });
    }

    public static bool TryCreate(GH_Component owner, string text, out object script)
    {
      script = null;
      if (text == null) return false;
      if (!s_types.TryGetValue(text, out var type))
      {
        var result = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(new[] { "System.dll",
          "System.Core.dll", typeof(GH_Component).Assembly.Location, typeof(Point3d).Assembly.Location }), text);
        var error = result.Errors.Cast<CompilerError>().FirstOrDefault(e => !e.IsWarning);
        if (error != null)
        {
          owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Skript Zeile {error.Line}: {error.ErrorText}");
          return false;
        }
        s_types[text] = type = result.CompiledAssembly.GetTypes().First(t => t.IsSubclassOf(typeof(GH_ScriptInstance)));
      }
      script = new Script(owner, type);
      return true;
    }

    static object Convert(object data, Type type) =>
      type.IsInstanceOfType(data) ? data : System.Convert.ChangeType(data, type, CultureInfo.InvariantCulture);

    // A List input takes the whole list, any other the first item; a ref parameter is an output.
    public void Solve(GH_Component owner, IGH_DataAccess DA)
    {
      var parameters = m_run.GetParameters();
      var args = new object[parameters.Length];
      int input = 0;
      for (int i = 0; i < parameters.Length; i++)
      {
        var type = parameters[i].ParameterType;
        if (type.IsByRef) continue;
        var data = owner.Params.Input[input++].VolatileData.AllData();
        if (type.IsGenericType)
        {
          var list = (IList)Activator.CreateInstance(type);
          data.ForEach(d => list.Add(Convert(d, type.GetGenericArguments()[0])));
          args[i] = list;
        }
        else
          args[i] = data.Count > 0 ? Convert(data[0], type) : type.IsValueType ? Activator.CreateInstance(type) : null;
      }
      m_run.Invoke(m_instance, args);
      int output = 0;
      for (int i = 0; i < parameters.Length; i++)
      {
        if (!parameters[i].ParameterType.IsByRef) continue;
        var tree = new DataTree<object>();
        if (args[i] != null && args[i].GetType().Name == "DataTree`1")
        {
          dynamic value = args[i];
          for (int b = 0; b < value.BranchCount; b++)
            foreach (object item in value.Branch(b)) tree.Add(item, value.Paths[b]);
        }
        else if (args[i] is IEnumerable items && !(args[i] is string))
          foreach (var item in items) tree.Add(item, new GH_Path(0));
        else if (args[i] != null)
          tree.Add(args[i], new GH_Path(0));
        owner.Params.Output[output++].VolatileData = tree;
      }
    }

    IEnumerable<GeometryBase> Geometry(GH_Component owner) =>
      owner.Params.Output.SelectMany(p => p.VolatileData.AllData()).OfType<GeometryBase>();

    public BoundingBox GetClipBox(GH_Component owner)
    {
      var box = BoundingBox.Empty;
      foreach (var geometry in Geometry(owner)) box.Union(geometry.GetBoundingBox(true));
      return box;
    }

    public void DrawWires(GH_Component owner, IGH_PreviewArgs args) => args.Display.Wires.AddRange(Geometry(owner));

    public void DrawMeshes(GH_Component owner, IGH_PreviewArgs args) =>
      args.Display.Shaded.AddRange(Geometry(owner).Where(g => g is Brep || g is Mesh));

    // A published component gets no menu items from the platform and needs nothing around a solution.
    public void AppendAdditionalMenuItems(ToolStripDropDown menu, GH_Component owner) { }
    public void BeforeSolve(GH_Component owner) { }
    public void AfterSolve(GH_Component owner) { }

    // The component keeps no data of a released script.
    public void Dispose(GH_Component owner)
    {
      owner.Params.Output.ForEach(p => p.VolatileData = new DataTree<object>());
    }
  }
}
