using System;
using UnityEngine;

/// <summary>
/// The cover shown while a scene loads. It survives scene loads; other displays (the second
/// screen) follow it through the events.
/// </summary>
public class LoadingOverlay : MonoBehaviour
{
	public static LoadingOverlay Instance { get; protected set; }

	public LoadingOverlayImage OverlayImage;

	public event Action OnLoadingOverlayEnabled;
	public event Action OnLoadingOverlayDisabled;

	public bool IsVisible { get; protected set; }

	protected void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Showing it again while visible does nothing.
	/// </summary>
	public void Enable()
	{
		if (!IsVisible)
		{
			IsVisible = true;
			if (OverlayImage != null)
			{
				OverlayImage.FadeIn();
			}
			if (OnLoadingOverlayEnabled != null)
			{
				OnLoadingOverlayEnabled();
			}
		}
	}

	public void Disable()
	{
		if (IsVisible)
		{
			IsVisible = false;
			if (OverlayImage != null)
			{
				OverlayImage.FadeOut();
			}
			if (OnLoadingOverlayDisabled != null)
			{
				OnLoadingOverlayDisabled();
			}
		}
	}
}
