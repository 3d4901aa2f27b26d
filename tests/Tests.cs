using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;
using Xunit;

public class Tests
{
  // Loaded as Grasshopper and the example load it.
  static readonly Assembly Gha = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(Tests).Assembly.Location), "CNC.Components.gha"));

  static object Make(string name) => Activator.CreateInstance(Gha.GetType("RhinoCodePlatform.Rhino3D.Projects.Plugin.GH." + name));

  static GH_Component Solve(GH_Document document, string id, params object[] namesAndValues)
  {
    var component = (GH_Component)Make("ProjectComponent_" + id);
    document.AddObject(component, false);
    for (int i = 0; i < namesAndValues.Length; i += 2)
      component.Params.Input.Single(p => p.NickName == (string)namesAndValues[i]).PersistentData.AddRange(namesAndValues[i + 1] as object[] ?? new[] { namesAndValues[i + 1] });
    document.NewSolution();
    return component;
  }

  static object[] Output(GH_Component component, string name) =>
    component.Params.Output.Single(p => p.NickName == name).VolatileData.AllData().ToArray();

  [Fact]
  public void LibraryLoads()
  {
    Assert.Equal("CNC.Components", ((GH_AssemblyInfo)Make("AssemblyInfo")).AssemblyName);
    ((GH_AssemblyPriority)Make("ProjectComponentPlugin")).PriorityLoad();
    Assert.Empty(Instances.ComponentServer.CategoryIcons);
    var components = new[] { "bbeb7796", "dd484462", "fc569a02" }.Select(id => (GH_Component)Make("ProjectComponent_" + id)).ToList();
    Assert.Equal(new[] { "CNC Tool CNC 4 Schnittdaten", "CNC SchraegenAssistent CNC 3 Fertigung", "CNC NestTrack CNC 3 Fertigung" },
      components.Select(c => $"{c.Name} {c.Category} {c.SubCategory}"));
    Assert.All(components, c => Assert.Equal(24, c.Icon_24x24.Width));
    Assert.All(components, c => Assert.Empty(c.Messages));
    Assert.Equal("Durchmesser Schneiden Typ Schneidstoff", string.Join(" ", components[0].Params.Input.Select(p => p.NickName)));
  }

  [Fact]
  public void ToolGetsListsAndDescribesTheTool()
  {
    var document = new GH_Document();
    var tool = Solve(document, "bbeb7796", "Durchmesser", 8.0, "Schneiden", 2);
    var lists = document.Objects.OfType<GH_ValueList>().ToList();
    Assert.Equal(new[] { "Typ", "Schneidstoff" }, lists.Select(l => l.NickName));
    Assert.Same(lists[1], tool.Params.Input[3].Sources.Single());
    Assert.Equal("Schaftfraeser D8 Z2 HM", Output(tool, "Werkzeug").Single());
    lists[1].SelectItem(2);
    document.NewSolution();
    Assert.Equal("Schaftfraeser D8 Z2 DIA", Output(tool, "Werkzeug").Single());

    tool.Params.Input[0].PersistentData[0] = 0.0;
    document.NewSolution();
    Assert.Empty(Output(tool, "Werkzeug"));
    Assert.StartsWith("Error", tool.Messages.Single());
    Assert.Equal(2, document.Objects.OfType<GH_ValueList>().Count());
  }

  [Fact]
  public void ShellsForwardMenuAndRemoval()
  {
    foreach (var id in new[] { "bbeb7796", "dd484462", "fc569a02" })
      ((GH_Component)Make("ProjectComponent_" + id)).AppendMenuItems(new ContextMenuStrip());
    var document = new GH_Document();
    var tool = Solve(document, "bbeb7796", "Durchmesser", 8.0, "Schneiden", 2);
    document.RemoveObject(tool);
    Assert.Empty(Output(tool, "Werkzeug"));
  }

  [Fact]
  public void NestTrackFollowsPartsToTheirSheets()
  {
    Brep Part(double x) => Brep.CreateFromBox(new BoundingBox(x, 100, 0, x + 200, 300, 19));
    var sheets = new object[] { new Rectangle3d(Plane.WorldXY, 1000, 500).ToNurbsCurve(), new Rectangle3d(new Plane(new Point3d(1100, 0, 0), Vector3d.ZAxis), 1000, 500).ToNurbsCurve() };
    var geo = new object[] { Part(1200), Part(100) };
    var nest = Solve(new GH_Document(), "fc569a02", "Nummer", new object[] { "01", "02", "03" }, "Modell", new object[] { Part(0), Part(3000), Part(6000) },
      "Geo", geo, "ID", new object[] { 0, 1 }, "Platten", sheets);
    Assert.Equal(new[] { "01 \u00b7 P2", "02 \u00b7 P1" }, Output(nest, "Label").Select(d => ((TextDot)d).Text));
    Assert.Equal(new Point3d(1300, 200, 9.5), ((TextDot)Output(nest, "Label")[0]).Point);
    Assert.Equal(new[] { 100.0, 3100 }, Output(nest, "ModellLabel").Select(d => ((TextDot)d).Point.X));
    var teile = nest.Params.Output[0].VolatileData;
    Assert.Equal(new[] { "{1}", "{0}" }, teile.Paths.Select(p => p.ToString()));
    Assert.Same(geo[1], teile.Branch(1).Single());
    Assert.Equal(new[] { "01 -> P2", "02 -> P1", "03 -> -" }, Output(nest, "Tabelle"));
    Assert.Equal("Warning: 1 Teile nicht genestet", nest.Messages.Single());
    Assert.Empty(Output(nest, "Gravurtext"));

    Assert.True(nest.ClippingBox.Contains(new BoundingBox(100, 100, 0, 1400, 300, 19)));
    var preview = new GH_PreviewArgs();
    nest.DrawViewportWires(preview);
    nest.DrawViewportMeshes(preview);
    Assert.Equal(geo, preview.Display.Shaded);
    Assert.Equal(4, preview.Display.Wires.OfType<TextDot>().Count());

    nest = Solve(new GH_Document(), "fc569a02", "Nummer", "01", "Geo", geo, "ID", new object[] { 0, 1 });
    Assert.StartsWith("Error", nest.Messages.Single());
    Assert.All(nest.Params.Output, p => Assert.Empty(p.VolatileData.AllData()));
  }
}
