/*
 * In play and edit mode, replaces the shared mesh's bounds with an origin-centred box that is ten
 * times lossyScale wide and 4800 tall; scale (2,1,3) gives (20,4800,30).
 */
using UnityEngine;

// adjust the bounds of terrain objects (to try and help with rendering issues)
[ExecuteInEditMode]
public class MeshBounds : MonoBehaviour
{
    void Start()
    {
        var mf = GetComponent<MeshFilter>();
        if (mf == null)
            return;

        Mesh mesh = mf.sharedMesh;
        if (mesh == null)
            return;

        Vector3 size = transform.lossyScale * 10;
        size.y = 4800;
        mesh.bounds = new Bounds(Vector3.zero, size);
        Debug.Log (name + " new bounds " + size);                
    }
}
