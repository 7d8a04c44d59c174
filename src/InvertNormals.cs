using UnityEngine;
using log4net;

/// <summary>
/// This class is used for our override sphere that covers the camera.
/// We need the system to send our events out the back side instead of the
/// front so we can swap the normals.
/// </summary>
public class InvertNormals : MonoBehaviour
{
	/// <summary>
	/// Flips the mesh inside out: the normals are negated and the first two indices of each
	/// triangle are swapped, which reverses the winding so the faces point inward.
	/// </summary>
	private void Awake()
	{
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf != null)
		{
			// Reading mf.mesh gives this object its own mesh copy, so a shared asset is not
			// changed.
			Mesh mesh = mf.mesh;
			Vector3[] normals = mesh.normals;

			for (int i = 0; i < normals.Length; ++i)
				normals[i] = -normals[i];

			mesh.normals = normals;

			for (int i = 0; i < mesh.subMeshCount; ++i)
			{
				int[] triangles = mesh.GetTriangles(i);

				for (int j = 0; j < triangles.Length; j += 3)
				{
					int temp = triangles[j + 0];
					triangles[j + 0] = triangles[j + 1];
					triangles[j + 1] = temp;
				}

				mesh.SetTriangles(triangles, i);
			}

			// The copied mesh is not freed with the object on its own, so it is registered for
			// destruction.
			InstanceDestroyer.AddObjectToDestroy(gameObject, mesh);
		}
	}
}
