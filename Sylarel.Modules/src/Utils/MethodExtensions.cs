/*
 * Turns a world extent into a closed rectangular polyline, and a polyline into a topology Geometry
 * by building a Sylarel object and parsing its text form.
 */
using Sylarel.Interop;
using Sylarel.Interop.NMath;
using Sylarel.Topology.Geometries;

namespace Sylarel.Modules.src.Utils
{
    public static class MethodExtensions
    {
        public static PPLineType ToPolyLine(this WorldType world)
        {
            PPLineType poly = SylarelApplication.Current.NewPoly();

            // Points run Cll, (Cll.X, Cur.Y), Cur, (Cur.X, Cll.Y), then Cll again, e.g. Cll (0,0),
            // Cur (2,3) gives (0,0),(0,3),(2,3),(2,0),(0,0).
            poly.Add(new GCoor(world.Cll.X, world.Cll.Y));
            poly.Add(new GCoor(world.Cll.X, world.Cur.Y));
            poly.Add(new GCoor(world.Cur.X, world.Cur.Y));
            poly.Add(new GCoor(world.Cur.X, world.Cll.Y));
            poly.Add(new GCoor(world.Cll.X, world.Cll.Y));

            poly.PolyChangeToClosed();

            return poly;
        }

        internal static Geometry ToGeometry(this PPLineType poly)
        {
            var pline = SylarelApplication.Current.Sylarel.MakePline("", 1, 0, 0, 0, 0, poly);
            // The returned Geometry is parsed back from the ToText(true) output.
            return Geometry.FromText(Geometry.FromSylarelObject(pline, poly).ToText(true));

        }
    }
}
