using UnityEngine;

/// <summary>
/// Proxy class for KMSelectable: a Selectable laid out as the mod's KMSelectable is.
/// </summary>
public class ModSelectable : Selectable
{
	/// <summary>
	/// Each child is the ModSelectable beside the KMSelectable child, and a press is passed on to
	/// the mod's OnInteract; without one it is handled as on a Selectable without a handler.
	/// </summary>
	public void CopySettingsFromProxy()
	{
		KMSelectable proxy = GetComponent<KMSelectable>();
		Children = new Selectable[proxy.Children.Length];
		for (int i = 0; i < proxy.Children.Length; i++)
		{
			if (proxy.Children[i] != null)
			{
				Children[i] = proxy.Children[i].GetComponent<ModSelectable>();
			}
		}
		ChildRowLength = proxy.ChildRowLength;
		Init();
		if (proxy.Highlight != null)
		{
			Highlight = proxy.Highlight.GetComponent<ModHighlightable>();
		}
		OnInteract += delegate
		{
			return proxy.OnInteract == null || proxy.OnInteract();
		};
	}
}
