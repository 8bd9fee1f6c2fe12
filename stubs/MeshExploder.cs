// Plain stand-in for the MeshExploder effect asset, which breaks a target's mesh into flying pieces.
// A renderer's effect is not rebuilt: Explode hides the object's renderer and says so once.
using UnityEngine;

public class MeshExploder : MonoBehaviour
{
    bool exploded;

    public void Explode()
    {
        if (exploded)
            return;
        exploded = true;
        if (renderer != null)
            renderer.enabled = false;
        Debug.Log("MeshExploder: " + name + " explodes (effect not rebuilt, renderer hidden)");
    }
}
