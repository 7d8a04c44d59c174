/*
 * Keeps a renderer's render queue at the shared material's starting queue plus a fixed Offset and
 * a TemporaryOffset that MenuScreen sets for stack depth. LateUpdate writes the sum to the
 * renderer's own material instance and destroys any earlier instance it had kept, and OnDestroy
 * releases the last one.
 */
using UnityEngine;

public class RenderQueueOffeset : MonoBehaviour
{
	public int Offset;

	protected int baseRenderQueue;

	protected int lastSetRenderQueue = -1;
	
	public int TemporaryOffset { get; set; }

	protected Material materialToDestroy;

	protected void Awake()
    {
		// Read once from the shared material at Awake; later changes to the shared queue are not
		// picked up.
		baseRenderQueue = GetComponent<Renderer>().sharedMaterial.renderQueue;

		TemporaryOffset = 0;
    }

	protected void LateUpdate()
    {
		int nextRenderQueue = (baseRenderQueue + Offset + TemporaryOffset);
		if (lastSetRenderQueue != nextRenderQueue)
        {
			// Renderer.material returns a per-renderer copy, so other objects sharing the material
			// are not affected.
			GetComponent<Renderer>().material.renderQueue = nextRenderQueue;

			if (materialToDestroy != null)
			{
				if (GetComponent<Renderer>().material != materialToDestroy)
				{
					Destroy(materialToDestroy);
				}
			}

			materialToDestroy = GetComponent<Renderer>().material;
		}
	}

	protected void OnDestroy()
    {
		if (materialToDestroy != null)
		{
			Destroy(materialToDestroy);
		}
	}
}
