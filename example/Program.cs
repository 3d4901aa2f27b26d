// The start: does Grasshopper's part. Loads CNC.Components.gha and lists its components; given a
// nickname and NAME=VALUE inputs (a comma list or a .3dm file), solves that one and prints it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Rhino.FileIO;
using Rhino.Geometry;

static class Program
{
  static void Main(string[] args)
  {
    var types = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CNC.Components.gha")).GetTypes();
    // Creates one instance of each concrete subclass of T by its parameterless constructor.
    T[] Create<T>() => types.Where(t => !t.IsAbstract && t.IsSubclassOf(typeof(T))).Select(t => (T)Activator.CreateInstance(t)).ToArray();
    // The assembly info and priority classes are taken as the first one found.
    var info = Create<GH_AssemblyInfo>()[0];
    Console.WriteLine($"{info.AssemblyName} {info.AssemblyVersion}: {info.AssemblyDescription}");
    Create<GH_AssemblyPriority>()[0].PriorityLoad();
    foreach (var component in Create<GH_Component>())
    {
      Console.WriteLine($"\n{component.Category} > {component.SubCategory} > {component.Name}");
      Console.WriteLine($"  {string.Join(", ", component.Params.Input.Select(p => p.NickName))} -> {string.Join(", ", component.Params.Output.Select(p => p.NickName))}");
      // Only the component whose nickname equals the first argument is solved. The others are only
      // listed.
      if (args.Length > 0 && args[0] == component.NickName)
      {
        var document = new GH_Document();
        document.AddObject(component, false);
        // Each argument is split at its first '=' only, so a value may itself contain '='. A value
        // ending in .3dm is read as file geometry, and any other is split at commas into strings,
        // so "Radius=5" gives "5". Single throws for an unknown nickname.
        foreach (var pair in args.Skip(1).Select(a => a.Split(new[] { '=' }, 2)))
          component.Params.Input.Single(p => p.NickName == pair[0]).PersistentData.AddRange(pair[1].EndsWith(".3dm")
            ? File3dm.Read(pair[1]).Objects.Select(o => (object)o.Geometry) : pair[1].Split(','));
        document.NewSolution();
        // Prints every item of every branch with its path.
        foreach (var output in component.Params.Output)
          for (int b = 0; b < output.VolatileData.BranchCount; b++)
            foreach (var item in output.VolatileData.Branch(b))
              Console.WriteLine($"  {output.NickName} {output.VolatileData.Paths[b]}: {Text(item)}");
      }
      // Messages include any raised while the component was built, such as a script that failed to
      // load.
      component.Messages.ForEach(m => Console.WriteLine("  " + m));
    }
  }

  static string Text(object item) =>
    item is TextDot dot ? $"{dot.Text} bei {dot.Point}" :
    item is GeometryBase geometry ? $"{geometry.GetType().Name} {geometry.GetBoundingBox(true)}" : item.ToString();
}
