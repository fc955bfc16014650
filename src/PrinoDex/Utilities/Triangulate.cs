/*
 * Splits a simple polygon, given as an outline of points whose x and y are used and z ignored,
 * into triangles by ear clipping. It returns a flat index list with three indices per triangle.
 * Edge stores the outline in a static field that Area and Snip read, so the outline must stay
 * unchanged during the call. Snip uses OverlapsPoint to reject any ear that contains another
 * remaining vertex.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PrinoDex.Utilities {
    public class Triangulate {
        /// <summary>
        /// Outline under triangulation, set at the start of every Edge call and shared with Area
        /// and Snip.
        /// </summary>
        private static Vector3[] shape;

        public Triangulate() {
        }

        public static int[] Edge(Vector3[] _shape) {
            Triangulate.shape = _shape;

            List<int> list = new List<int>();
            int count = shape.Length;
            // Fewer than three points form no triangle, so the result is empty.
            if (count < 3) {
                return list.ToArray();
            }
            int[] ia = new int[count];

            // Orders the working index list counterclockwise: a positive signed area keeps input
            // order and a negative one reverses it, so Snip's convexity test works for either
            // winding.
            if (Area() > 0) {
                for (int v = 0; v < count; v++)
                    ia[v] = v;
            } else {
                for (int v = 0; v < count; v++)
                    ia[v] = (count - 1) - v;
            }

            // remaining counts the vertices still in the outline, and attempts allows twice that
            // many tries; if no ear is found within them (for example on a self-crossing outline),
            // the triangles found so far are returned.
            int remaining = count;
            int attempts = 2 * remaining;
            int triangleCount = 0;

            int v2 = remaining - 1;
            while (remaining > 2) {
                if ((attempts--) <= 0) {
                    return list.ToArray();
                }

                int v;
                // v, v2 and w are three consecutive remaining vertices, wrapping to the start, and
                // each pass moves one step along.
                if (remaining <= v2) v = 0;
                else v = v2;
                v2 = v + 1;
                if (remaining <= v2) v2 = 0;
                int w = v2 + 1;
                if (remaining <= w) w = 0;

                if (Snip(v, v2, w, remaining, ia)) {
                    int a = ia[v];
                    int b = ia[v2];
                    int c = ia[w];
                    list.Add(a);
                    list.Add(b);
                    list.Add(c);
                    triangleCount++;
                    int s, t;
                    // Removes the clipped middle vertex by shifting the rest down, and the attempt
                    // budget is then reset for the smaller outline.
                    for (s = v2, t = v2 + 1; t < remaining; s++, t++)
                        ia[s] = ia[t];

                    remaining--;
                    attempts = 2 * remaining;
                }
            }

            // Reversing flips every triangle from counterclockwise to clockwise; for the square
            // (0,0),(1,0),(1,1),(0,1) the clips give 3,0,1 then 1,2,3, returned as 3,2,1,1,0,3.
            list.Reverse();
            return list.ToArray();
        }

        /// <summary>
        /// Signed area by the shoelace formula over x and y, positive when the points run
        /// counterclockwise.
        /// </summary>
        private static float Area() {
            int count = shape.Length;
            float A = 0.0f;
            for (int p = count - 1, q = 0; q < count; p = q++) {
                Vector3 pval = shape[p];
                Vector3 qval = shape[q];
                A += pval.x * qval.y - qval.x * pval.y;
            }
            return (A * 0.5f);
        }

        private static bool OverlapsPoint(Vector3 _t1, Vector3 _t2, Vector3 _t3, Vector3 _p1) {
            float edge23x = _t3.x - _t2.x;
            float edge23y = _t3.y - _t2.y;
            float edge31x = _t1.x - _t3.x;
            float edge31y = _t1.y - _t3.y;
            float edge12x = _t2.x - _t1.x;
            float edge12y = _t2.y - _t1.y;

            float dist13x = _p1.x - _t1.x;
            float dist13y = _p1.y - _t1.y;
            float dist23x = _p1.x - _t2.x;
            float dist23y = _p1.y - _t2.y;
            float dist33x = _p1.x - _t3.x;
            float dist33y = _p1.y - _t3.y;

            float a = edge23x * dist23y - edge23y * dist23x;
            float b = edge12x * dist13y - edge12y * dist13x;
            float c = edge31x * dist33y - edge31y * dist33x;
            // Each value is the cross product of an edge with the point, so all three being
            // non-negative means the point lies inside or on the border of a counterclockwise
            // triangle.
            return ((a >= 0.0) && (c >= 0.0) && (b >= 0.0));
        }

        private static bool Snip(int u, int v, int w, int n, int[] V) {
            Vector3 V3u = shape[V[u]];
            Vector3 V3v = shape[V[v]];
            Vector3 V3w = shape[V[w]];
            // Rejects reflex and near-collinear corners, whose cross product is not above
            // Mathf.Epsilon.
            if (Mathf.Epsilon > (((V3v.x - V3u.x) * (V3w.y - V3u.y)) - ((V3v.y - V3u.y) * (V3w.x - V3u.x)))) {
                return false;
            }
            // An ear is also rejected when any other remaining vertex lies inside it or on its
            // border.
            for (int p = 0; p < n; p++) {
                if ((p == u) || (p == v) || (p == w)) {
                    continue;
                }
                Vector3 V3p = shape[V[p]];
                if (OverlapsPoint(V3u, V3v, V3w, V3p)) {
                    return false;
                }
            }
            return true;
        }
    }
}
