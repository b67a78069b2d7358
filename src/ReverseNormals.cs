/*
 * Turns a mesh inside out at start by negating every normal and reversing the winding of every
 * triangle in each submesh, so faces render from the inside. The flipped mesh is then given to the
 * MeshCollider so collisions match.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
    void Start ()
    {
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (filter != null)
        {
            // MeshFilter.mesh gives this object its own mesh instance, so the shared asset is left
            // unchanged.
            Mesh mesh = filter.mesh;

            // Normals
            Vector3[] normals = mesh.normals;
            for (int i=0,len = normals.Length;i<len;i++)
                normals[i] = -normals[i];
            mesh.normals = normals;
            
            // Triangle
            for(int m=0;m<mesh.subMeshCount;m++)
            {   
                int[] triangles = mesh.GetTriangles(m);
                for(int i=0,len = triangles.Length;i<len;i+=3)
                {
                    // Swapping the first two indices reverses the winding, which flips which side
                    // of the triangle faces the camera.
                    int temp = triangles[i + 0];
                    triangles[i + 0] = triangles[i + 1];
                    triangles[i + 1] = temp;
                    
                }
                mesh.SetTriangles(triangles, m);    
            }
        }
		GetComponent<MeshCollider> ().sharedMesh = filter.mesh;
    }
}
