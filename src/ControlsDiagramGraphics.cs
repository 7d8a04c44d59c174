/*
 * References to the six fadeable parts that ControlsDiagram shows or hides per tutorial state.
 */
using UnityEngine;

public class ControlsDiagramGraphics : MonoBehaviour
{
	public ChildTransparency BaseGraphic;

	public ChildTransparency Select;

	public ChildTransparency ChangeSelection;

	public ChildTransparency Deselect;

	public ChildTransparency Rotate;

	public ChildTransparency Inspect;
}
