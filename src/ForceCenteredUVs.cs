using UnityEngine;

// This script ensures that the given mesh will have uvs in the center of the mesh's texture. This is 
// necessary if we're using a floating split texture, and the mesh doesn't use an atlas.
public class ForceCenteredUVs : MonoBehaviour 
{
	private void Awake()
	{
        MeshFilter filter = GetComponent<MeshFilter>();

        if (filter != null)
        {
            // filter.mesh gives this renderer its own mesh copy, which is registered so it is
            // destroyed with the object.
            Mesh mesh = filter.mesh;

            if (mesh != null)
            {
                Vector2[] uvs = mesh.uv;

                for (int i = 0; i < uvs.Length; i++)
                {
                    // Every vertex samples the texture centre, so the mesh shows one flat colour.
                    uvs[i] = new Vector2(0.5f, 0.5f);
                }

                mesh.uv = uvs;

                InstanceDestroyer.AddObjectToDestroy(this.gameObject, mesh);
            }
        }
	}
}
