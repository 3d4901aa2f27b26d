/*
 * Describes a milling tool as "Typ D<diameter> Z<flutes> Schneidstoff", for example "Schaftfraeser
 * D8 Z2 HM". On the first run it also gives the unconnected Typ and Schneidstoff inputs a value
 * list each.
 */
using System.Globalization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

public class Script_Instance : GH_ScriptInstance
{
  private void RunScript(double Durchmesser, int Schneiden, string Typ, string Schneidstoff, ref object Werkzeug)
  {
    // Beim ersten Start bekommen Typ und Schneidstoff je eine Auswahlliste.
    if (Typ == null) Auswahlliste(2, "Schaftfraeser", "Kugelfraeser", "Fasenfraeser", "Bohrer");
    if (Schneidstoff == null) Auswahlliste(3, "HM", "HSS", "DIA");
    if (Durchmesser <= 0 || Schneiden < 1)
    {
      Component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Durchmesser muss groesser 0 sein und Schneiden mindestens 1");
      return;
    }
    // On the first run the lists are not yet feeding, so Werkzeug stays empty until the solution
    // runs again.
    if (Typ != null && Schneidstoff != null)
      Werkzeug = string.Format(CultureInfo.InvariantCulture, "{0} D{1} Z{2} {3}", Typ, Durchmesser, Schneiden, Schneidstoff);
  }

  private void Auswahlliste(int index, params string[] werte)
  {
    var input = Component.Params.Input[index];
    // A connected input gets no list, so a second solution does not add another.
    if (input.SourceCount > 0) return;
    // Objects are added to the document in a scheduled callback instead of during the running
    // solution.
    Component.OnPingDocument().ScheduleSolution(5, doc =>
    {
      var liste = new GH_ValueList { NickName = input.NickName };
      liste.ListItems.Clear();
      // Each expression is quoted so the list gives the value as text.
      foreach (var wert in werte) liste.ListItems.Add(new GH_ValueListItem(wert, "\"" + wert + "\""));
      liste.SelectItem(0);
      doc.AddObject(liste, false);
      input.AddSource(liste);
    });
  }
}
