/*
 * A wire that takes one of five colors and is snipped by interaction. The Snipped setter does the
 * snipping: it swaps the visible model, highlights the snipped model and plays a sound. It then
 * notifies ParentComponent with WireIndex, and after that the OnSnippedEvent subscribers.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class WireSequenceWire : InteractiveObject 
{
	public delegate void WireSnippedDel(WireSequenceWire wire);
	public WireSnippedDel OnSnippedEvent;

	public Material blackMaterial;
	public Material blueMaterial;
	public Material redMaterial;
	public Material geenMaterial;
	public Material yellowMaterial;

	public Material blackMaterialHighlight;
	public Material blueMaterialHighlight;
	public Material redMaterialHighlight;
	public Material geenMaterialHighlight;
	public Material yellowMaterialHighlight;

	public GameObject SnippedModel;
	public GameObject UnsnippedModel;

	public IWireParent ParentComponent;
	public int WireIndex;

	protected bool _isHighlighted;

	public bool Interactive = true;
	protected bool snipped;
	public bool Snipped
	{
		get
		{
			return snipped;
		}
		set
		{
			// Assigning the current value does nothing, so the notifications fire only on the
			// change to snipped.
			if(value != snipped)
			{
				snipped = value;
				if(snipped)
				{
					SnippedModel.SetActive(true);
					UnsnippedModel.SetActive(false);

					Highlightable highlight = SnippedModel.GetComponent<Highlightable>();
					highlight.On( Highlightable.HighlightTypeEnum.Interaction );

					MasterAudio.PlaySound3DFollowTransformAndForget("snip", transform);

					if(ParentComponent != null)
					{
						ParentComponent.WireSnipped(WireIndex);
					}
					if(OnSnippedEvent != null)
					{
						OnSnippedEvent(this);
					}
				}
				else
				{
					// Clearing the flag only invokes the Selectable's deselect callback, passing
					// null.
					Selectable selectable = GetComponent<Selectable>();
					if(selectable.OnDeselect!=null)
					{
						selectable.OnDeselect(null);
					}
				}
			}
		}
	}

	protected BombGame.WireColor color;

	public void SetRandomColor()
	{
		int colNum = 5;
		// Random.value can be exactly 1, giving 5, which the check clamps to 4, so the result
		// stays in 0 to 4.
		int color = (int)(Random.value * (colNum));
		if (color == colNum)
			color -= 1;

		SetColor((BombGame.WireColor)color);
	}

	public void SetColor(BombGame.WireColor newColour)
	{
		Material newMat = 	newColour == BombGame.WireColor.black? blackMaterial :
									newColour == BombGame.WireColor.blue? blueMaterial :
									newColour == BombGame.WireColor.red? redMaterial :
									yellowMaterial;
		foreach(MeshRenderer mr in gameObject.GetComponentsInChildren<MeshRenderer>( true ))
		{
			// Meshes tagged Highlight keep their own material. For every other mesh, the material
			// read back from the renderer is registered with InstanceDestroyer along with its
			// object.
			if(mr.gameObject.tag != "Highlight")
			{
				mr.material = newMat;
				InstanceDestroyer.AddObjectToDestroy( mr.gameObject, mr.material );
			}
		}

		color = newColour;
	}


	public BombGame.WireColor GetColor()
	{
		return color;
	}

	[ContextMenu("Snip")]
	public override void Interact()
	{
		// The base interaction always runs, but the wire is snipped only while Interactive is
		// true.
		base.Interact();

		if(Interactive)
		{
			Snipped = true;
		}
	}
}
