/*
 * Triangulates a 2D polygon given as Vector3 points by ear clipping; z is ignored. The constructor
 * copies the points. Triangulate, run as a coroutine, uses the signed Area to order the vertex
 * indices counter-clockwise. It then asks Snip whether three consecutive remaining vertices form
 * an ear, records that triangle, and drops its middle vertex, repeating until two vertices remain.
 * Results are appended to the caller's list, so the caller must let the coroutine finish before
 * reading it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Triangulator {
    private List<Vector3> m_points = new List<Vector3>();

    public Triangulator(Vector3[] points) {
        m_points = new List <Vector3>(points);
    }

    /// <summary>
    /// When isFirstPart is true it runs without pausing. Otherwise it waits 0.01 s every 50
    /// triangles to spread the work over frames. A 4-point square yields 2 triangles, which is 6
    /// indices.
    /// </summary>
    public IEnumerator Triangulate(List<int> indicesList, bool isFirstPart = false) {
        #region COLLECTING ALL INDEXES

        List<int> indices = new List<int>();

        int n = m_points.Count;
        if (n < 3) {
            foreach (int i in indices)
                indicesList.Add(i);
        }

        // V maps each position in the shrinking polygon to an original point index.
        int[] V = new int[n];

        //we want a counter-clockwise polygon in V 
        if (0.0f < Area()) {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        int nv = n;

        // remove nv-2 Vertices, creating 1 triangle every time
        int count = 2 * nv; // error detection 

        int loopCounter = 0;
        int m = 0;

        // The loop has no step expression. Each pass takes the previous v as u and wraps u, v and
        // w around nv.
        for (int v = nv - 1; nv > 2;) {
            // no ear found in a full pass: the polygon is not a valid simple polygon
            if ((count--) <= 0) {
                foreach (int i in indices)
                    indicesList.Add(i);
                yield break;
            }

            // three consecutive vertices of the current polygon, nv
            int u = v;
            if (nv <= u)
                u = 0;  // previous
            v = u + 1;
            if (nv <= v)
                v = 0;  // new v-element
            int w = v + 1;
            if (nv <= w)
                w = 0;  // next

            if (this.Snip(u, v, w, nv, V)) {
                int a, b, c, s, t;

                // triangle indices
                a = V[u];
                b = V[v];
                c = V[w];

                indices.Add(a);
                indices.Add(b);
                indices.Add(c);

                m++;

                //remove the v-th element in V[] array
                for (s = v, t = v + 1; t < nv; s++, t++) {
                    V[s] = V[t];
                }
                nv--;

                count = 2 * nv; // resetting the error counter

                if (!isFirstPart && ((loopCounter % 50) == 0)) {
                    yield return new WaitForSeconds(0.01f);
                }

                loopCounter++;


            }
        }

        // Reversing flips the winding of every triangle relative to the counter-clockwise order
        // used while clipping.
        indices.Reverse();
        foreach (int i in indices)
            indicesList.Add(i);
        Debug.Log("TRIANGULATION ENDED");

        #endregion
    }

    /// <summary>
    /// This is the shoelace formula, which is positive for counter-clockwise points. For
    /// (0,0),(1,0),(1,1),(0,1) the terms sum to 2, giving an area of 1.
    /// </summary>
    private float Area () {
        int n = m_points.Count;
        float A = 0.0f;
        for (int p = n - 1, q = 0; q < n; p = q++) {
            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }


    /// <summary>
    /// Rejects the corner when the cross product of AB and AC is below Mathf.Epsilon, meaning it is
    /// reflex or collinear. It also rejects when any other remaining vertex lies inside or on the
    /// triangle.
    /// </summary>
    private bool Snip(int u, int v, int w, int n, int[] V) {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;
        for (p = 0; p < n; p++) {
            if ((p == u) || (p == v) || (p == w))
                continue;
            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }
        return true;
    }

    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P) {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // P counts as inside when it is on the left of, or on, all three edges. Because the tests
        // use >=, points on the boundary are inside.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
}
