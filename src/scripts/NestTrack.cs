/*
 * Sorts parts onto sheets. Each part geometry goes to the first sheet outline whose XY box holds
 * the centre of the part's box. Parts are grouped in tree branches by sheet index, labelled
 * "number · Pn" at the part and at its model, and tabled per number. ID links each part to its
 * entry in Nummer, and an unplaced number shows "-".
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

public class Script_Instance : GH_ScriptInstance
{
  private void RunScript(List<string> Nummer, List<GeometryBase> Modell, List<GeometryBase> Geo, List<int> ID, List<Curve> Platten, bool Gravur, ref object Teile, ref object Label, ref object ModellLabel, ref object Gravurtext, ref object Tabelle)
  {
    // Every ID must index Nummer, because platte and the labels are looked up through it.
    if (Geo.Count != ID.Count || ID.Any(i => i < 0 || i >= Nummer.Count))
    {
      Component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Geo und ID passen nicht zusammen oder eine ID fehlt in Nummer");
      return;
    }
    var teile = new DataTree<GeometryBase>();
    var label = new List<TextDot>();
    var modellLabel = new List<TextDot>();
    // Indexed like Nummer. An entry stays null while no part with that ID has been placed.
    var platte = new string[Nummer.Count];
    for (int i = 0; i < Geo.Count; i++)
    {
      // Die Platte ist die erste, deren Box die Mitte des Teils (in XY) enthaelt.
      var mitte = Geo[i].GetBoundingBox(true).Center;
      // The sheet box is flat, so the test point takes the box's own Z and only XY decides.
      int p = Platten.FindIndex(c => { var box = c.GetBoundingBox(true); return box.Contains(new Point3d(mitte.X, mitte.Y, box.Min.Z)); });
      if (p < 0) continue;
      teile.Add(Geo[i], new GH_Path(p));
      // Sheet index 0 is named P1.
      platte[ID[i]] = "P" + (p + 1);
      var text = Nummer[ID[i]] + " \u00b7 " + platte[ID[i]];
      label.Add(new TextDot(text, mitte));
      // A model label is added only when Modell has an entry at that ID.
      if (ID[i] < Modell.Count) modellLabel.Add(new TextDot(text, Modell[ID[i]].GetBoundingBox(true).Center));
    }
    int fehlt = platte.Count(p => p == null);
    if (fehlt > 0) Component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, fehlt + " Teile nicht genestet");
    Teile = teile;
    Label = label;
    ModellLabel = modellLabel;
    if (Gravur) Gravurtext = label.Select(d => d.Text).ToList();
    Tabelle = Nummer.Select((n, i) => n + " -> " + (platte[i] ?? "-")).ToList();
  }
}
