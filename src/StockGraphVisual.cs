/*
 * Builds and reshapes a mesh that draws the market's value history as a thick line. Awake takes
 * the length from the market history, allocates the values and calls GenerateMesh. GenerateMesh
 * makes one quad per pair of neighbouring points, flattens them into vertex, triangle and UV
 * arrays, assigns a new mesh and calls RefreshGraph. RefreshGraph moves each quad's corners to
 * straddle the segment between two scaled values. SetHistory turns raw prices into heights and
 * rebuilds the mesh only when the history length changes; meshQuads carries the corners between
 * generation and refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class StockGraphVisual : Entity
{
    /// <summary>
    /// StockGraph also adds this width to the pen and baseline heights.
    /// </summary>
    public static float LINE_WIDTH = 0.025f;

    StockGraph stockGraph;
    MeshFilter filter;

    int graphLength;
    float graphWidth;
    /// <summary>
    /// Four corners per segment; corner k of quad i is vertex i*4+k in the mesh.
    /// </summary>
    List<Vector3[]> meshQuads;
    float[] values;

    protected override void Awake()
    {
        base.Awake();

        // Setting references
        filter = GetComponent<MeshFilter>();
        stockGraph = transform.parent.GetComponent<StockGraph>();

        // Setting graph length
        if(graphLength == 0) { graphLength = stockGraph.StockMarket.HistoryLength; }

        // Setting values
        if(values == null) { values = new float[graphLength]; }

        // Generating mesh
        GenerateMesh();
    }

    void GenerateMesh()
    {
        // Create quads
        List<Vector3[]> quads = CreateQuads();

        // Retrieving data from quads
        Vector3[] vertices = GetVerticesFromQuads(quads);
        int[] triangles = CreateQuadTriangles(quads);
        Vector2[] UV = CreateQuadUV(quads);

        // New mesh
        Mesh mesh = new Mesh();
        // save quad points as reference
        meshQuads = quads;
        // set mesh data
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = UV;
        // recalculate bounds and normal vectors
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        // apply mesh to object that has this script
        filter.mesh = mesh;

        // Update the graph with the current values
        RefreshGraph();
    }

    List<Vector3[]> CreateQuads()
    {
        List<Vector3[]> quads = new List<Vector3[]>();

        // Width of one graph segment
        graphWidth = 1.08f / (graphLength - 1);

        for (int i = 0; i < graphLength - 1; i++)
        {
            // The initial corner order is top-left, bottom-left, top-right, bottom-right; the
            // triangles and RefreshGraph rely on it.
            quads.Add(
                new Vector3[4] {
                    new Vector3((graphWidth * i), 0f, 0f),
                    new Vector3((graphWidth * i), -LINE_WIDTH, 0f),
                    new Vector3((graphWidth * (i + 1)), 0f, 0f),
                    new Vector3((graphWidth * (i + 1)), -LINE_WIDTH, 0f)
                }
            );
        }

        return quads;
    }

    Vector3[] GetVerticesFromQuads(List<Vector3[]> quads)
    {
        List<Vector3> vertices = new List<Vector3>();

        quads.ForEach(
            q => {
                vertices.AddRange(q);
            }
        );

        return vertices.ToArray();
    }

    int[] CreateQuadTriangles(List<Vector3[]> quads)
    {
        List<int> triangles = new List<int>();

        for (int i = 0; i < quads.Count; i++)
        {
            // The same two triangles are emitted twice with opposite winding, so the strip shows
            // from both sides.
            triangles.AddRange(
                new int[6] {
                    (i * 4) + 3,
                    (i * 4) + 2,
                    (i * 4),

                    (i * 4),
                    (i * 4) + 1,
                    (i * 4) + 3,
                }
            );

            triangles.AddRange(
                new int[6] {
                    (i * 4),
                    (i * 4) + 2,
                    (i * 4) + 3,

                    (i * 4) + 3,
                    (i * 4) + 1,
                    (i * 4),
                }
            );

            // Joint triangles link corners 2 and 3 of this quad with corners 0 and 1 of the next,
            // in both windings, to fill gaps at bends; the last quad has no next quad.
            if (i != quads.Count - 1)
            {
                triangles.AddRange(
                    new int[6] {
                        (i * 4) + 3,
                        (i * 4) + 4,
                        (i * 4) + 5,

                        (i * 4) + 2,
                        (i * 4) + 3,
                        (i * 4) + 4,
                    }
                );

                triangles.AddRange(
                    new int[6] {
                        (i * 4) + 5,
                        (i * 4) + 4,
                        (i * 4) + 3,

                        (i * 4) + 4,
                        (i * 4) + 3,
                        (i * 4) + 2,
                    }
                );
            }
        }

        return triangles.ToArray();
    }

    Vector2[] CreateQuadUV(List<Vector3[]> quads)
    {
        List<Vector2> uvCoords = new List<Vector2>();

        for (int i = 0; i < quads.Count; i++)
        {
            // Corners 0 and 2 map to (0,1) and corners 1 and 3 to (1/16, 15/16), so the whole line
            // samples one small corner of the texture.
            uvCoords.AddRange(
                new Vector2[4] {
                    new Vector2(0f, 1f),
                    new Vector2(3f/48f, 1f - (1f/16f)),
                    new Vector2(0f, 1f),
                    new Vector2(3f/48f, 1f - (1f/16f)),
                }
            );
        }

        return uvCoords.ToArray();
    }

    void RefreshGraph()
    {
        if(meshQuads == null)
        {
            return;
        }

        // Updating mesh
        int valIndex = 0;
        for (int i = 0; i < meshQuads.Count; i++)
        {
            // Quad i spans values[i] to values[i+1], so values needs graphLength entries.
            Vector3 currentPoint = new Vector3(graphWidth * i, values[valIndex], meshQuads[i][0].z);
            Vector3 nextPoint = new Vector3(graphWidth * (i + 1), values[valIndex + 1], meshQuads[i][0].z);
            // Both points lie in the z = 0 plane, so this cross product points along z; crossing
            // it with the segment direction gives a perpendicular in the xy plane.
            Vector3 plane = Vector3.Cross(currentPoint, nextPoint);
            Vector3 lineOrthogonal = Vector3.Cross(plane, nextPoint - currentPoint);
            lineOrthogonal.Normalize();

            // The product is zero when the two points are in line with the origin, for example
            // when the first value is 0, so a diagonal is used instead.
            if (lineOrthogonal == Vector3.zero)
            {
                lineOrthogonal = new Vector3(1f, -1f, 0f);
            }
            
            // Scales the vector so that |x|+|y| = 1: a flat segment keeps (0, ±1), and a 45° one
            // becomes (0.5, 0.5).
            float magnitude = 1f / (Mathf.Abs(lineOrthogonal.x) + Mathf.Abs(lineOrthogonal.y));
            lineOrthogonal = new Vector3(lineOrthogonal.x * magnitude, lineOrthogonal.y * magnitude, lineOrthogonal.z);

            // Corners 0 and 2 sit on one side of the segment and 1 and 3 on the other, matching
            // the initial corner order.
            meshQuads[i][0] = currentPoint + lineOrthogonal * (LINE_WIDTH / -2f);
            meshQuads[i][1] = currentPoint + lineOrthogonal * (LINE_WIDTH / 2f);
            meshQuads[i][2] = nextPoint + lineOrthogonal * (LINE_WIDTH / -2f);
            meshQuads[i][3] = nextPoint + lineOrthogonal * (LINE_WIDTH / 2f);

            valIndex = valIndex + 1;
        }
        
        // Only the positions change; the vertex count stays the same, so the triangles and UVs
        // from GenerateMesh stay valid.
        filter.mesh.vertices = GetVerticesFromQuads(meshQuads);
    }

    public void SetHistory(int[] values)
    {
        // Fetches the references itself so SetHistory works even before Awake has run.
        if (stockGraph == null) { stockGraph = transform.parent.GetComponent<StockGraph>(); filter = GetComponent<MeshFilter>(); }

        float[] valuesF = new float[values.Length];

        // Converting from int to float
        for(int i = 0; i < values.Length; i++) {
            // Missing values (-1) fall back to the current market value
            if(values[i] != -1) {
                float maxHeight = 0.9f;
                // Example: min 10, max 20 and value 12 give 0.9/10*2 = 0.18.
                valuesF[i] = maxHeight / (stockGraph.StockMarket.MaxValue - stockGraph.StockMarket.MinValue) * (values[i] - stockGraph.StockMarket.MinValue);
            } else {
                // Missing entries use the current value, scaled into the 0..0.9 range like the
                // others.
                valuesF[i] = 0.9f / (stockGraph.StockMarket.MaxValue - stockGraph.StockMarket.MinValue) * (stockGraph.StockMarket.CurrentValue - stockGraph.StockMarket.MinValue);
            }
        }

        // Changing history length
        if (this.values == null) { graphLength = valuesF.Length; }
        else if (this.values.Length != valuesF.Length)
        {
            graphLength = valuesF.Length;
            // When the length changes the new values are stored before the mesh is rebuilt, so the
            // refresh inside GenerateMesh uses the new values.
            this.values = valuesF;
            GenerateMesh();
        }

        // For an unchanged length, the values are swapped and the existing vertices are moved
        // without a rebuild.
        this.values = valuesF;

        // Updating history
        RefreshGraph();
    }
}
