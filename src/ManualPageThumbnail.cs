/*
 * Shows a grid thumbnail for one manual page; it grows with a tween while selected and shrinks
 * back when deselected. Its position must be set through SetLocalPosition so that Reset and
 * deselection can restore it. SetGridViewParent must run before selection or interaction, since
 * both report to that grid view.
 */
using UnityEngine;

public class ManualPageThumbnail : MonoBehaviour
{
	public string DisplayText;
	public int Index;
	public int RowIndex;
	public float ScaleWhenSelected = 0.3f;
	public float SelectionScaleTimeIn = 0.35f;
	public float SelectionScaleTimeOut = 0.15f;
	protected InteractiveManualGridView gridViewParent;
	protected float currentScale;
	protected float originalScale;
	protected Vector3 originalLocalPosition;

	private void Awake()
	{
		originalScale = transform.localScale.x;
		currentScale = originalScale;
	}

	public void Reset()
	{
		transform.localPosition = originalLocalPosition;
	}

	public void SetLocalPosition(Vector3 pos)
	{
		transform.localPosition = pos;
		originalLocalPosition = pos;
	}

	public void SetGridViewParent(InteractiveManualGridView gridView)
	{
		gridViewParent = gridView;
	}

	public void SetMaterial(Material mat)
	{
		GetComponent<Renderer>().sharedMaterial = mat;
	}

	public bool OnInteract()
	{
		return gridViewParent.SwitchToLargeManualPageView();
	}

	public void OnSelect()
	{
		gridViewParent.SetCurrentSelection(Index);
		gridViewParent.SetCurrentRow(RowIndex);
		// Cancelling the running tween and starting from currentScale lets an interrupted select
		// or deselect continue from the current size without a jump.
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, UpdateScale, currentScale, ScaleWhenSelected, SelectionScaleTimeIn).setEase(LeanTweenType.easeInCubic);
		// Moves the thumbnail 0.01 toward negative local z while it is selected. OnDeselect and
		// Reset put it back.
		transform.localPosition = originalLocalPosition - new Vector3(0, 0, 0.01f);
	}

	public void OnDeselect(Selectable selectable)
	{
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, UpdateScale, currentScale, originalScale, SelectionScaleTimeOut);
		transform.localPosition = originalLocalPosition;
	}

	protected void UpdateScale(float val)
	{
		currentScale = val;
		transform.localScale = new Vector3(val, val, val);
	}
}
