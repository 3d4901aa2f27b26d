/*
 * Finds the plane faces of each part that slope, meaning their normal is neither horizontal nor
 * vertical. From each it builds two outputs. Umriss is the face outline laid at the part's top
 * height and grown by Radius on all sides. Flaeche is a trimmed plane in the face's own plane,
 * grown by Radius except along edges lying at the top height, and cut below every adjoining slope.
 * Erweitert grows a closed polyline in a plane's 2D coordinates, and Unterhalb clips it against a
 * plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

public class Script_Instance : GH_ScriptInstance
{
  private void RunScript(List<Brep> Teile, double Radius, ref object Umriss, ref object Flaeche)
  {
    if (Radius <= 0)
    {
      Component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Radius muss groesser 0 sein");
      return;
    }
    var umriss = new List<Curve>();
    var flaeche = new List<Brep>();
    foreach (var teil in Teile)
    {
      double oben = teil.GetBoundingBox(true).Max.Z;
      // Schraege: Normale weder senkrecht noch waagrecht; nur ebene werden bearbeitet.
      var schraegen = new Dictionary<int, Plane>();
      foreach (var face in teil.Faces)
      {
        // The normal is flipped for a reversed face, so n points out of the solid.
        var n = face.NormalAt(face.Domain(0).Mid, face.Domain(1).Mid) * (face.OrientationIsReversed ? -1 : 1);
        // n is a unit normal, so Z near 0 means a vertical face and Z near ±1 a horizontal one.
        if (Math.Abs(n.Z) <= 0.001 || Math.Abs(n.Z) >= 0.999) continue;
        if (face.TryGetPlane(out var ebene)) schraegen[face.FaceIndex] = new Plane(ebene.Origin, n);
        else Component.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Freiform-Schraege ausgelassen");
      }
      foreach (var s in schraegen)
      {
        var face = teil.Faces[s.Key];
        // The outline is a closed polyline whose last point repeats the first, as Erweitert
        // expects.
        face.OuterLoop.To3dCurve().TryGetPolyline(out var loop);
        umriss.Add(new PolylineCurve(Erweitert(loop, new Plane(new Point3d(0, 0, oben), Vector3d.ZAxis), kante => Radius)));
        // An edge with both ends at the top height, within 0.001, gets a distance of 0 and stays
        // on the part's top.
        var rand = Erweitert(loop, s.Value, kante => kante.From.Z > oben - 0.001 && kante.To.Z > oben - 0.001 ? 0 : Radius);
        // Von jeder angrenzenden Schraege bleibt nur der Teil unter ihrer Ebene.
        foreach (int nachbar in face.AdjacentFaces().Where(schraegen.ContainsKey))
          rand = Unterhalb(rand, schraegen[nachbar]);
        flaeche.Add(Brep.CreateTrimmedPlane(s.Value, new PolylineCurve(rand)));
      }
    }
    Umriss = umriss;
    Flaeche = flaeche;
  }

  // Jede Kante um ihren Abstand nach aussen verschoben, in der Ebene; Nachbarn treffen sich, wo sich die Linien schneiden.
  private static Polyline Erweitert(Polyline loop, Plane ebene, Func<Line, double> abstand)
  {
    // Flattens each point to (u, v) in the plane, so the offsets below work in 2D.
    var p = loop.Select(q => { ebene.ClosestParameter(q, out double u, out double v); return new Point3d(u, v, 0); }).ToList();
    int n = p.Count - 1;
    // Shoelace sum, twice the signed area: positive for a counterclockwise loop. For a
    // counterclockwise loop the right-hand normal (d.Y, -d.X) points outward, and the sign flips
    // it for a clockwise loop.
    double umlauf = Enumerable.Range(0, n).Sum(i => p[i].X * p[i + 1].Y - p[i + 1].X * p[i].Y);
    var linien = Enumerable.Range(0, n).Select(i =>
    {
      var d = p[i + 1] - p[i];
      // Dividing by d.Length makes the shift exactly the edge's distance.
      var aussen = new Vector3d(d.Y, -d.X, 0) * (Math.Sign(umlauf) * abstand(loop.SegmentAt(i)) / d.Length);
      return new Line(p[i] + aussen, p[i + 1] + aussen);
    }).ToList();
    var ergebnis = new Polyline();
    // Running i up to n makes the last corner repeat the first, so the result closes. Each corner
    // is where the previous shifted line meets the current one. A square corner with both edges
    // shifted 5 moves by (5, 5).
    for (int i = 0; i <= n; i++)
    {
      var vorher = linien[(i + n - 1) % n];
      Intersection.LineLine(vorher, linien[i % n], out double t, out _);
      // Maps the 2D corner back to 3D through the plane.
      ergebnis.Add(ebene.PointAt(vorher.PointAt(t).X, vorher.PointAt(t).Y));
    }
    return ergebnis;
  }

  private static Polyline Unterhalb(Polyline rand, Plane ebene)
  {
    // Proportional to the signed distance from the plane, with its sign set by the normal's Z. The
    // result is negative on the lower side whichever way the normal points.
    Func<Point3d, double> hoehe = q => (q - ebene.Origin) * ebene.Normal * ebene.Normal.Z;
    var ergebnis = new Polyline();
    for (int i = 0; i < rand.Count - 1; i++)
    {
      double a = hoehe(rand[i]), b = hoehe(rand[i + 1]);
      if (a <= 0) ergebnis.Add(rand[i]);
      // An edge whose ends lie on opposite sides gets the crossing point by linear interpolation:
      // a = 2 and b = -2 give its midpoint.
      if (a * b < 0) ergebnis.Add(rand[i] + (rand[i + 1] - rand[i]) * (a / (a - b)));
    }
    // Repeats the first kept point so the polyline closes.
    ergebnis.Add(ergebnis[0]);
    return ergebnis;
  }
}
