/*
 * Builds a flat fan-shaped (circular sector) mesh lying in the XZ plane with its tip at the local
 * origin. CreateMesh fills the public vertex, uv, normal and triangle arrays, and UpdateMesh
 * copies those arrays into the MeshFilter's mesh. Start builds once and Update re-uploads every
 * frame, so changes to angle, size or slices show only after CreateMesh runs again.
 */
using UnityEngine;

public class FanShapedPlane : MonoBehaviour
{
    public Vector3[] vertices;
    public int[] triangles;
    public Vector3[] normals;
    public float angle = 60.0f;
    public float size = 5.0f;
    public int slices = 10;
    public Vector2[] uv = { Vector2.zero, new Vector2(0, 1), new Vector2(1,1), new Vector2(1,0)};

    void Start()
    {
        CreateMesh();
    }

    void Update()
    {
        UpdateMesh();
    }
    public void CreateMesh()
    {
        Vector3[] vertices = new Vector3[slices + 2];

        // Angle of one slice in radians. For example, angle 60 and slices 10 give 60π/1800 = π/30,
        // which is 6 degrees per slice.
        float theta = (angle * Mathf.PI) / (180 * slices);
        Vector2[] uv = new Vector2[slices + 2];
        Vector3[] normals = new Vector3[slices + 2];
        
        vertices[0] = Vector3.zero;
        uv[0] = Vector2.zero;
        normals[0] = Vector3.up;
        // Index 0 is the centre, and slices + 1 rim points follow at indices 1 to slices + 1,
        // which fills all slices + 2 entries.
        for (int i = 0; i <= slices; ++i)
        {
            // The offset i - slices/2 centres the fan on +Z at π/2. With angle 60 and slices 10, i
            // = 0 gives 60°, i = 5 gives 90° and i = 10 gives 120°.
            float theta_2 = (theta * (i - slices / 2.0f)) + Mathf.PI / 2.0f;
            vertices[i + 1] = new Vector3(Mathf.Cos(theta_2), 0, Mathf.Sin(theta_2)) * size;
            uv[i + 1] = new Vector2(Mathf.Sin(theta_2), Mathf.Cos(theta_2));

            normals[i + 1] = Vector3.up;
        }

        int[] triangles = new int[slices * 3];
        for (int i = 0; i < slices; ++i)
        {
            triangles[i * 3] = 0;
            // Each triangle is centre, i + 2, i + 1. Swapping the last two indices reverses the
            // winding and so which side is culled.
            triangles[i * 3 + 2] = i + 1;
            triangles[i * 3 + 1] = i + 2;

        }
        this.vertices = vertices;
        this.uv = uv;
        this.triangles = triangles;
        this.normals = normals;
    }
    public void UpdateMesh()
    {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        // Clear runs before the new arrays are assigned so that triangles left from a larger
        // earlier mesh never index past a shorter vertex array.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;

        mesh.normals = normals;
    }
}
