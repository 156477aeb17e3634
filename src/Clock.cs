/*
 * Builds a pie-shaped slab into the MeshFilter's shared mesh: a disc of radius 0.5 in the y-z
 * plane, spanning x from -0.5 to 0.5, cut to the part of a turn between start and end. Update
 * rebuilds only when a public field differs from its cached copy. generateMesh fills the arrays
 * and updateMesh copies them into the mesh, while an empty range removes the mesh. It runs in edit
 * mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
public class Clock : MonoBehaviour
{
    /// <summary>
    /// Number of rim points; 10 gives 2 + 2 × 10 = 22 vertices and 12 × 10 + 6 = 126 indices.
    /// </summary>
    public int components = 10;
    public Color color = Color.green;
    [Range(0f, 1f)]
    public float start;
    [Range(0f, 1f)]
    public float end = 1f;

    [HideInInspector]
    public Vector3[] vertices;
    [HideInInspector]
    public Vector3[] normals;
    [HideInInspector]
    public Color[] colors;
    [HideInInspector]
    public int[] faces;

    private MeshFilter meshFilter;
    /// <summary>
    /// Last applied values, compared in Update so the mesh is rebuilt only on change.
    /// </summary>
    private int _components = 10;
    private Color _color = Color.green;
    private float _start;
    private float _end = 1f;

    private readonly static int VERTEX_OUTER = 1;
    private readonly static int VERTEX_INNER = 0;

    private void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();
        
        generateMesh(true);
        updateMesh();
    }

    private void Update()
    {
        bool isComponentCountDirty = _components != components;
        if (isComponentCountDirty || _color != color || _start != start || _end != end)
        {
            _components = components;
            _color = color;
            _start = start;
            _end = end;

            if (start >= end)
            {
                // Dropping the mesh hides the slab; updateMesh makes a new Mesh once the range is
                // non-empty again.
                meshFilter.sharedMesh = null;
                return;
            }
            // The arrays are reallocated when components changed or no longer fit, as after a change
            // made while the range was empty; otherwise they are overwritten in place.
            generateMesh(isComponentCountDirty || vertices.Length != 2 + components * 2);
            updateMesh();
        }
    }

    private void generateMesh(bool updateComponents)
    {
        if (updateComponents)
        {
            vertices = new Vector3[2 + components * 2];
            normals = new Vector3[2 + components * 2];
            colors = new Color[components * 2 + 2];
            faces = new int[components * 4 * 3 + 6];
        }
        // Vertices 0 and 1 are the centres of the two flat faces; the fans and both cut walls meet
        // there.
        vertices[0] = new Vector3(.5f, 0, 0);
        vertices[1] = new Vector3(-.5f, 0, 0);
        normals[0] = new Vector3(-1f, 0, 0);
        normals[1] = new Vector3(1f, 0, 0);

        for (var i = 0; i < components; i++)
        {
            // Clamping piles rim points outside start..end onto the cut edges as zero-area
            // triangles: with 10 components and start 0.25, i = 0..2 give t of 0, 0.11 and 0.22,
            // all clamped to 0.25, so y is 0 and z is 0.5.
            var t = (float)i / (components - 1);
            t = Mathf.Clamp(t, start, end);
            var y = Mathf.Cos(t * 2f * Mathf.PI) * 0.5f;
            var z = Mathf.Sin(t * 2f * Mathf.PI) * 0.5f;
            vertices[vertexIndex(i, VERTEX_INNER)] = new Vector3(.5f, y, z);
            vertices[vertexIndex(i, VERTEX_OUTER)] = new Vector3(-.5f, y, z);

            normals[vertexIndex(i, VERTEX_INNER)] = new Vector3(0f, y, z);
            normals[vertexIndex(i, VERTEX_OUTER)] = new Vector3(0f, y, z);
            if (i == 0)
            {
                faces[faceIndex(i, 0, 0)] = 0;
                faces[faceIndex(i, 0, 1)] = vertexIndex(i, VERTEX_OUTER);
                faces[faceIndex(i, 0, 2)] = vertexIndex(i, VERTEX_INNER);

                faces[faceIndex(i, 1, 0)] = 0;
                faces[faceIndex(i, 1, 1)] = 1;
                faces[faceIndex(i, 1, 2)] = vertexIndex(i, VERTEX_OUTER);
            }
            else
            {
                // Slot 0 fans the x = 0.5 face from vertex 0, slots 1 and 2 make the side quad
                // with the previous pair, and slot 3 fans the x = -0.5 face from vertex 1.
                faces[faceIndex(i, 0, 2)] = 0;
                faces[faceIndex(i, 0, 1)] = vertexIndex(i, VERTEX_INNER);
                faces[faceIndex(i, 0, 0)] = vertexIndex(i - 1, VERTEX_INNER);

                faces[faceIndex(i, 1, 2)] = vertexIndex(i, VERTEX_INNER);
                faces[faceIndex(i, 1, 1)] = vertexIndex(i - 1, VERTEX_OUTER);
                faces[faceIndex(i, 1, 0)] = vertexIndex(i - 1, VERTEX_INNER);

                faces[faceIndex(i, 2, 2)] = vertexIndex(i, VERTEX_INNER);
                faces[faceIndex(i, 2, 1)] = vertexIndex(i, VERTEX_OUTER);
                faces[faceIndex(i, 2, 0)] = vertexIndex(i - 1, VERTEX_OUTER);

                faces[faceIndex(i, 3, 2)] = 1;
                faces[faceIndex(i, 3, 1)] = vertexIndex(i - 1, VERTEX_OUTER);
                faces[faceIndex(i, 3, 0)] = vertexIndex(i, VERTEX_OUTER);
            }
        }

        // The six trailing indices close the end wall in the start wall's order reversed, so the
        // two walls wind oppositely.
        faces[faceIndex(components, 0, 2)] = 0;
        faces[faceIndex(components, 0, 1)] = vertexIndex(components - 1, VERTEX_OUTER);
        faces[faceIndex(components, 0, 0)] = vertexIndex(components - 1, VERTEX_INNER);

        faces[faceIndex(components, 1, 2)] = 0;
        faces[faceIndex(components, 1, 1)] = 1;
        faces[faceIndex(components, 1, 0)] = vertexIndex(components - 1, VERTEX_OUTER);

        for (var i = 0; i < components * 2 + 2; i++)
        {
            colors[i] = color;
        }
    }

    /// <summary>
    /// Twelve indices per component, three per triangle slot; a negative component wraps once, -1
    /// giving the last.
    /// </summary>
    private int faceIndex(int component, int face, int vertex)
    {
        if (component < 0) component += components;
        return component * 4 * 3 + face * 3 + vertex;
    }

    /// <summary>
    /// Past the two centres, inner then outer for each component: component 3 outer is 2 + 6 + 1 =
    /// 9.
    /// </summary>
    private int vertexIndex(int component, int vertex)
    {
        if (component < 0) component += components;
        return 2 + component * 2 + vertex;
    }

    private void updateMesh()
    {
        if (meshFilter.sharedMesh == null) meshFilter.sharedMesh = new Mesh();
        // Clearing first keeps Unity from checking the old triangles against a shorter vertex
        // array; vertices are set before triangles for the same reason.
        meshFilter.sharedMesh.Clear();
        meshFilter.sharedMesh.vertices = vertices;
        meshFilter.sharedMesh.triangles = faces;
        meshFilter.sharedMesh.colors = colors;
        meshFilter.sharedMesh.normals = normals;
    }
}
