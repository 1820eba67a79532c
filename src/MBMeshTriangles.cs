/*
 * Builds a one-triangle mesh in Start inside a unit square centered on the origin. It adds a
 * MeshFilter, clears its mesh, and sets three vertices, fixed UVs and one triangle. For each
 * direction the vertices are the square's other three corners, so the corner named by direction is
 * left out.
 */
using UnityEngine;

public class MBMeshTriangles : MonoBehaviour {

    public enum ETriDirection
    {
        RIGHT_TOP,
        RIGHT_BOTTOM,
        LEFT_TOP,
        LEFT_BOTTOM
    }

    public ETriDirection direction;

    void Start ()
    {
        gameObject.AddComponent<MeshFilter>();
        Mesh msh = GetComponent<MeshFilter>().mesh;
        msh.Clear();

        switch(direction)
        {
            case ETriDirection.RIGHT_TOP:
                // RIGHT_TOP leaves out (0.5, 0.5), so the right angle sits at bottom-left and the
                // long edge runs from bottom-right to top-left.
                msh.vertices = new Vector3[] { new Vector3(0.5f, -0.5f, 0.0f), new Vector3(-0.5f, -0.5f, 0.0f), new Vector3(-0.5f, 0.5f, 0.0f) };
                break;
            case ETriDirection.RIGHT_BOTTOM:
                msh.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0.0f), new Vector3(-0.5f, 0.5f, 0.0f), new Vector3(0.5f, 0.5f, 0.0f) };
                break;
            case ETriDirection.LEFT_TOP:
                msh.vertices = new Vector3[] { new Vector3(0.5f, 0.5f, 0.0f), new Vector3(0.5f, -0.5f, 0.0f), new Vector3(-0.5f, -0.5f, 0.0f) };
                break;
            case ETriDirection.LEFT_BOTTOM:
                msh.vertices = new Vector3[] { new Vector3(-0.5f, 0.5f, 0.0f), new Vector3(0.5f, 0.5f, 0.0f), new Vector3(0.5f, -0.5f, 0.0f) };
                break;
        }
        // Every direction uses these UVs, so the texture is mapped by vertex order and not by
        // where the vertices are.
        msh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1) };
        msh.triangles = new int[] { 0, 1, 2 };

        
    }

    void Update ()
    {

    }
    
}
