/*
 * On Start, sets this object's layer to Layer and, when ModifyChildren is set, recursively applies
 * it to every descendant.
 */
using UnityEngine;

public class LayerChanger : MonoBehaviour
{
	public int Layer;
	public bool ModifyChildren;

	private void Start()
	{
		ChangeLayer(gameObject);
	}

	protected void ChangeLayer(GameObject go)
	{
		go.layer = Layer;

		if (ModifyChildren)
		{
			for (int i = 0; i < go.transform.childCount; ++i)
			{
				GameObject child = go.transform.GetChild(i).gameObject;
				ChangeLayer(child);
			}
		}
	}
}
