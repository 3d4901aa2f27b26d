/*
 * Loads the plug-in assembly from beside the test assembly, creates component shells by type name
 * and checks their outputs, messages and preview. Solve is the shared path: it adds a component to
 * a new document, puts each name/value pair into that input's PersistentData and calls
 * NewSolution. NewSolution also runs any scheduled callbacks and then solves again, so one Solve
 * call covers a component that adds objects to the document on its first run.
 */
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
  static readonly Assembly Gha = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(Tests).Assembly.Location), "CNC.Components.gha"));

  /// <summary>
  /// The test expects these ids to give the Tool, SchraegenAssistent and NestTrack shells, in that
  /// order.
  /// </summary>
  static readonly string[] Ids = { "bbeb7796", "dd484462", "fc569a02" };

  static object Make(string name) => Activator.CreateInstance(Gha.GetType("RhinoCodePlatform.Rhino3D.Projects.Plugin.GH." + name));

  static GH_Component Component(string id) => (GH_Component)Make("ProjectComponent_" + id);

  /// <summary>
  /// Names and values alternate. An object[] value becomes several items, and any other value
  /// becomes one item. Single throws if no input, or more than one, has the nickname.
  /// </summary>
  static GH_Component Solve(string id, params object[] namesAndValues)
  {
    var component = Component(id);
    var document = new GH_Document();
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
    // PriorityLoad is expected to register no category icon.
    Assert.Empty(Instances.ComponentServer.CategoryIcons);
    var components = Ids.Select(Component).ToList();
    Assert.Equal(new[] { "CNC Tool CNC 4 Schnittdaten", "CNC SchraegenAssistent CNC 3 Fertigung", "CNC NestTrack CNC 3 Fertigung" },
      components.Select(c => $"{c.Name} {c.Category} {c.SubCategory}"));
    // Each shell must build without runtime messages, which means its script compiled. It must
    // also have a 24 px icon and more than one input.
    Assert.All(components, c => Assert.True(c.Icon_24x24.Width == 24 && c.Messages.Count == 0 && c.Params.Input.Count > 1));
  }

  [Fact]
  public void ToolGetsListsAndDescribesTheTool()
  {
    // Typ and Schneidstoff start empty, so the first pass only schedules the value lists. The
    // second pass feeds the first list items, Schaftfraeser and HM.
    var tool = Solve("bbeb7796", "Durchmesser", 8.0, "Schneiden", 2);
    var document = tool.OnPingDocument();
    var lists = document.Objects.OfType<GH_ValueList>().ToList();
    Assert.Equal(new[] { "Typ", "Schneidstoff" }, lists.Select(l => l.NickName));
    // Input 3 is Schneidstoff, the fourth RunScript parameter.
    Assert.Same(lists[1], tool.Params.Input[3].Sources.Single());
    Assert.Equal("Schaftfraeser D8 Z2 HM", Output(tool, "Werkzeug").Single());
    lists[1].SelectItem(2);
    document.NewSolution();
    Assert.Equal("Schaftfraeser D8 Z2 DIA", Output(tool, "Werkzeug").Single());

    // A diameter of 0 fails the check, so Werkzeug stays unset and its output is empty. Typ is set
    // now, so no third list is added.
    tool.Params.Input[0].PersistentData[0] = 0.0;
    document.NewSolution();
    Assert.Empty(Output(tool, "Werkzeug"));
    Assert.StartsWith("Error", tool.Messages.Single());
    Assert.Equal(2, document.Objects.OfType<GH_ValueList>().Count());
  }

  [Fact]
  public void ShellsForwardMenuAndRemoval()
  {
    // Each shell must take a menu without throwing.
    foreach (var id in Ids) Component(id).AppendMenuItems(new ContextMenuStrip());
    var tool = Solve("bbeb7796", "Durchmesser", 8.0, "Schneiden", 2);
    // Removing the component is expected to clear its outputs.
    tool.OnPingDocument().RemoveObject(tool);
    Assert.Empty(Output(tool, "Werkzeug"));
  }

  [Fact]
  public void NestTrackFollowsPartsToTheirSheets()
  {
    Brep Part(double x) => Brep.CreateFromBox(new BoundingBox(x, 100, 0, x + 200, 300, 19));
    Curve Sheet(double x) => new Rectangle3d(Plane.WorldXY, new Interval(x, x + 1000), new Interval(0, 500)).ToNurbsCurve();
    // Part centres are at x 1300 and 200. Sheets span x 0..1000 and 1100..2100, so geo[0] goes to
    // P2 and geo[1] to P1. Number 03 has no part.
    var geo = new object[] { Part(1200), Part(100) };
    var nest = Solve("fc569a02", "Nummer", new object[] { "01", "02", "03" }, "Modell", new object[] { Part(0), Part(3000), Part(6000) },
      "Geo", geo, "ID", new object[] { 0, 1 }, "Platten", new object[] { Sheet(0), Sheet(1100) });
    Assert.Equal(new[] { "01 \u00b7 P2", "02 \u00b7 P1" }, Output(nest, "Label").Select(d => ((TextDot)d).Text));
    // The first two values are the part centres. The last two are the centres of Modell[0] and
    // Modell[1], at 100 and 3100.
    Assert.Equal(new[] { 1300.0, 200, 100, 3100 }, Output(nest, "Label").Concat(Output(nest, "ModellLabel")).Select(d => ((TextDot)d).Point.X));
    var teile = nest.Params.Output[0].VolatileData;
    // Branches appear in the order first filled, so {1} comes before {0}.
    Assert.Equal(new[] { "{1}", "{0}" }, teile.Paths.Select(p => p.ToString()));
    Assert.Same(geo[1], teile.Branch(1).Single());
    Assert.Equal(new[] { "01 -> P2", "02 -> P1", "03 -> -" }, Output(nest, "Tabelle"));
    Assert.Equal("Warning: 1 Teile nicht genestet", nest.Messages.Single());
    // Gravur gets no data and defaults to false, so Gravurtext is never set.
    Assert.Empty(Output(nest, "Gravurtext"));

    Assert.True(nest.ClippingBox.Contains(new BoundingBox(100, 100, 0, 1400, 300, 19)));
    var preview = new GH_PreviewArgs();
    nest.DrawViewportWires(preview);
    nest.DrawViewportMeshes(preview);
    Assert.Equal(geo, preview.Display.Shaded);
    // The wires are the 2 parts and the 4 text dots. Only the Breps are shaded.
    Assert.Equal(6, preview.Display.Wires.Count);

    // ID 1 is outside the single Nummer, so the script stops before setting any output.
    nest = Solve("fc569a02", "Nummer", "01", "Geo", geo, "ID", new object[] { 0, 1 });
    Assert.StartsWith("Error", nest.Messages.Single());
    Assert.All(nest.Params.Output, p => Assert.Empty(p.VolatileData.AllData()));
  }

  // A board 100 x 50 x 20; the top ends at x = topX and y = topY, so sides there are 45 degree bevels.
  static Brep Board(double topX, double topY)
  {
    var mesh = new Mesh();
    // Vertices 0-3 are the bottom corners and 4-7 the top corners. With topX 80, the x = 100 side
    // rises 20 over a run of 20, so it slopes at 45 degrees.
    var c = new[] { 0, 0, 0, 100, 0, 0, 100, 50, 0, 0, 50, 0, 0, 0, 20, topX, 0, 20, topX, topY, 20, 0, topY, 20 };
    // Each group of four indices is one quad: bottom, top, front, right, back, left.
    var f = new[] { 0, 3, 2, 1, 4, 5, 6, 7, 0, 1, 5, 4, 1, 2, 6, 5, 2, 3, 7, 6, 3, 0, 4, 7 };
    for (int i = 0; i < 8; i++)
    {
      mesh.Vertices.Add(c[3 * i], c[3 * i + 1], c[3 * i + 2]);
      if (i < 6) mesh.Faces.AddFace(f[4 * i], f[4 * i + 1], f[4 * i + 2], f[4 * i + 3]);
    }
    return Brep.CreateFromMesh(mesh, false);
  }

  /// <summary>
  /// The two boxes match when the distances between their minimum corners and between their maximum
  /// corners sum to almost nothing.
  /// </summary>
  static void Near(BoundingBox expected, BoundingBox actual) =>
    Assert.True(expected.Min.DistanceTo(actual.Min) + expected.Max.DistanceTo(actual.Max) < 1e-9, actual.ToString());

  [Fact]
  public void SchraegenAssistentGrowsBevels()
  {
    var component = Solve("dd484462", "Teile", Board(80, 50), "Radius", 5.0);
    // The bevel spans x 80..100. Growing it by 5 in the top plane gives x 75..105 and y -5..55.
    Near(new BoundingBox(75, -5, 20, 105, 55, 20), ((Curve)Output(component, "Umriss").Single()).GetBoundingBox(true));
    // The top edge stays put. The bottom edge moves 5 down the 45 degree slope, which adds
    // 5/sqrt(2) in x and takes 5/sqrt(2) from z.
    Near(new BoundingBox(80, -5, -5 / Math.Sqrt(2), 100 + 5 / Math.Sqrt(2), 55, 20), ((Brep)Output(component, "Flaeche").Single()).GetBoundingBox(true));

    component = Solve("dd484462", "Teile", Board(80, 30), "Radius", 5.0);
    Assert.Equal(2, Output(component, "Flaeche").Length);
    // Each bevel is clipped below the other, so every vertex lies on or under the planes x + z =
    // 100 and y + z = 50.
    Assert.All(Output(component, "Flaeche").SelectMany(b => ((Brep)b).Vertices), v => Assert.True(v.Location.X + v.Location.Z < 100.001 && v.Location.Y + v.Location.Z < 50.001));

    component = Solve("dd484462", "Teile", Board(80, 50), "Radius", 0.0);
    Assert.StartsWith("Error", component.Messages.Single());
  }
}
