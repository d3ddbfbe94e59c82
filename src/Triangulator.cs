/*
 * Triangulates a simple polygon by ear clipping and returns vertex indices in triples. The
 * constructors copy the points, dropping z from Vector3 input; Triangulate orients the index list
 * by the signed Area, then repeatedly asks Snip whether three consecutive remaining vertices form
 * an ear, with InsideTriangle testing the other remaining vertices against it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Triangulator
{
    private readonly Vector2[] _points;
    public Triangulator(Vector2[] points)
    {
        _points = points.ToArray();
    }
    public Triangulator(Vector3[] points)
    {
        _points = new Vector2[points.Length];
        for (var i = 0; i < points.Length; i++)
        {
            _points[i] = points[i];
        }
    }
    public int[] Triangulate()
    {
        var indices = new List<int>();
        var n = _points.Length;
        if (n < 3)
            return indices.ToArray();

        var V = new int[n];
        // A positive shoelace area means counter-clockwise order, kept as is; otherwise the index
        // list is reversed so Snip always sees counter-clockwise input.
        if (Area() > 0)
        {
            for (var v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (var v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        int nv = n;
        int count = 2 * nv;
        int m = 0;
        for (int v = nv - 1; nv > 2;)
        {
            // After 2·nv tries with no ear found, the triangles gathered so far are returned.
            if ((count--) <= 0)
                return indices.ToArray();

            int u = v;
            if (nv <= u)
                u = 0;
            v = u + 1;
            if (nv <= v)
                v = 0;
            int w = v + 1;
            if (nv <= w)
                w = 0;

            if (Snip(u, v, w, nv, V))
            {
                int a, b, c, s, t;
                a = V[u];
                b = V[v];
                c = V[w];
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                m++;
                // Removes the clipped vertex v by shifting later entries down; a square loses one
                // vertex this way and its last three form the second triangle, giving six indices.
                for (s = v, t = v + 1; t < nv; s++, t++)
                    V[s] = V[t];
                nv--;
                count = 2 * nv;
            }
        }
        // Reversing the flat list also flips each triangle's vertex order.
        indices.Reverse();
        return indices.ToArray();
    }

    private float Area()
    {

        int n = _points.Length;
        float A = 0.0f;
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = _points[p];
            Vector2 qval = _points[q];
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }

    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = _points[V[u]];
        Vector2 B = _points[V[v]];
        Vector2 C = _points[V[w]];
        // Rejects reflex or near-collinear corners, whose cross product falls below Epsilon.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;
        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
                continue;
            Vector2 P = _points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }
        return true;
    }
    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x;
        ay = C.y - B.y;
        bx = A.x - C.x;
        by = A.y - C.y;
        cx = B.x - A.x;
        cy = B.y - A.y;
        apx = P.x - A.x;
        apy = P.y - A.y;
        bpx = P.x - B.x;
        bpy = P.y - B.y;
        cpx = P.x - C.x;
        cpy = P.y - C.y;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // True when P lies left of or on all three edges, so points on an edge count as inside.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
}
