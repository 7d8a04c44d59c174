/*
 * Displays the manual's pages at large size, one at a time or as a two-page spread, and handles
 * paging, zoom and vertical panning for them. SetParentManual must run before Start, Reset or any
 * paging call, because page materials, the pan memory array and selection all come from the owning
 * manual. ShowPage, NextPage and PreviousPage choose page indices and pass each page through
 * SetPage, which assigns its material and, in single view, restores that page's remembered pan.
 * Zoom changes a per-style zoom value that ApplyZoom turns into pivot scale, and in single view it
 * then re-clamps the pan. A resolution change can force a spread back to single view.
 */
using InControl;
using System;
using UnityEngine;

public class InteractiveManualLargePageView : MonoBehaviour
{
	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(InteractiveManualLargePageView));

	/// <summary>
	/// True unless the screen height is positive and width/height is at most 1.5. It is recomputed
	/// in Awake and on every resolution change.
	/// </summary>
	public bool IsSideBySideViewSupported { get; protected set; }

	/// <summary>
	/// ShowPage keeps the left index even, and the right index always stays left + 1.
	/// </summary>
	protected int currentPageLeftIndex;
	protected int currentPageRightIndex;
	public Renderer PageLeft;
	public Renderer PageRight;
	public GameObject PageLeftPivot;
	public GameObject PageRightPivot;

	/// <summary>
	/// Kept separate from the spread indices so that switching views can carry the current page
	/// across.
	/// </summary>
	protected int currentPageSingleIndex;
	public Renderer PageSingle;
	public GameObject PageSingleScalePivot;
	/// <summary>
	/// Captured in Awake. Its negation is the top-of-page pan offset and the lower pan limit.
	/// </summary>
	protected Vector3 pageSinglePivotOffset;
	public bool SnapBackSideBySideZoom = true;
	[Tooltip("The scaling factor (speed) at which the zoom will return to default after letting go when attempting to zoom in SideBySide view")]
	public float ZoomSnapScale = 15f;
	public float MaxSideBySideZoom = 1.13f;
	public float DefaultSinglePageZoom = 1.3f;
	protected readonly float MIN_ZOOM = 1.0f;
	public static bool AllowHorizontalPanning = false;
	public Selectable ParentSelectable;
	public Selectable Selectable;
	protected bool justZoomed;
	protected InteractiveManual parentManual;
	protected PageViewStyleEnum currentPageViewStyle = PageViewStyleEnum.Single;
	protected Assets.Scripts.Platform.AbstractPlatformUtil abstractPlatformUtil;
	protected float singlePageZoom;
	protected float sideBySideZoom;
	protected Vector2 panOffset;
	/// <summary>
	/// Holds one offset per page and is sized in SetParentManual. A zero entry means the page opens
	/// at its top.
	/// </summary>
	protected Vector2[] pagePanMemory;

	public enum PageViewStyleEnum
	{
		Single,
		SideBySide
	}

	/// <summary>
	/// If parentManual is not set yet, the support check at the end only sets the flag and skips
	/// the help overlay.
	/// </summary>
	protected void Awake()
	{
		ParentSelectable.Init();
		Selectable.Init();
		Selectable.OnLeft += PreviousPage;
		Selectable.OnRight += NextPage;
		currentPageLeftIndex = 0;
		currentPageRightIndex = 1;
		currentPageSingleIndex = 0;
		singlePageZoom = DefaultSinglePageZoom;
		sideBySideZoom = MIN_ZOOM;
		pageSinglePivotOffset = PageSingleScalePivot.transform.localPosition;
		Assets.Scripts.Platform.AbstractPlatformUtil.Instance.OnResolutionChange += OnResolutionChange;
		abstractPlatformUtil = Assets.Scripts.Platform.AbstractPlatformUtil.Instance;
		UpdateIsSideBySideViewSupported(Screen.width, Screen.height);
	}

	public void Start()
	{
		// SetCurrentPageViewStyle(Single) shows the left index, which overwrites
		// currentPageSingleIndex, so the single index is saved first and shown again afterwards.
		int pageIndex = currentPageSingleIndex;
		SetCurrentPageViewStyle(PageViewStyleEnum.Single);
		ShowPage(pageIndex);
		ApplyZoom();
	}

	public void Reset()
	{
		currentPageLeftIndex = 0;
		currentPageRightIndex = 1;
		currentPageSingleIndex = 0;
		singlePageZoom = DefaultSinglePageZoom;
		sideBySideZoom = MIN_ZOOM;
		SetCurrentPageViewStyle(PageViewStyleEnum.Single);
		PanToTopOfPage();
		// pagePanMemory exists only after SetParentManual has run.
		for (int i = 0; i < pagePanMemory.Length; i++)
		{
			pagePanMemory[i] = Vector2.zero;
		}
		ApplyZoom();
	}

	protected void OnDestroy()
	{
		if (abstractPlatformUtil != null)
		{
			abstractPlatformUtil.OnResolutionChange -= OnResolutionChange;
		}
	}

	protected void Update()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				break;
			case PageViewStyleEnum.SideBySide:
				if (SnapBackSideBySideZoom)
				{
					if (sideBySideZoom != MIN_ZOOM)
					{
						// Zoom sets justZoomed, so the Update after each zoom step skips the
						// snap-back. While zoom input keeps arriving the zoom holds, and it eases
						// back once input stops.
						if (justZoomed)
						{
							justZoomed = false;
						}
						else
						{
							float zoomDistToDefault = Mathf.Abs(sideBySideZoom - MIN_ZOOM);
							if (zoomDistToDefault < 0.0001f)
							{
								sideBySideZoom = MIN_ZOOM;
							}
							else
							{
								// Removes a fixed fraction of the remaining distance each frame.
								// At zoom 1.13, ZoomSnapScale 15 and a 1/60 s frame the fraction
								// is 0.25, so the zoom drops to 1.0975. Min caps the fraction at
								// 1, so a long frame lands on MIN_ZOOM instead of passing it.
								sideBySideZoom -= (sideBySideZoom - MIN_ZOOM) * Mathf.Min(ZoomSnapScale * Time.deltaTime, 1f);
							}
							ApplyZoom();
						}
					}
				}
				break;
		}
	}

	/// <summary>
	/// In a spread, the left page stands for the pair.
	/// </summary>
	public int GetPrimaryPageIndex()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				return currentPageSingleIndex;
			case PageViewStyleEnum.SideBySide:
				return currentPageLeftIndex;
			default:
				logger.Error("Unimplemented case: " + currentPageViewStyle);
				return 0;
		}
	}

	protected void OnResolutionChange(int newScreenWidth, int newScreenHeight, bool fullScreen)
	{
		UpdatePageStyle(newScreenWidth, newScreenHeight);
	}

	/// <summary>
	/// Only forces single view, when a spread is showing and the new size no longer allows one. It
	/// never switches to side-by-side by itself.
	/// </summary>
	protected void UpdatePageStyle(int screenWidth, int screenHeight)
	{
		UpdateIsSideBySideViewSupported(screenWidth, screenHeight);
		if (currentPageViewStyle == PageViewStyleEnum.SideBySide && !IsSideBySideViewSupported)
		{
			SetCurrentPageViewStyle(PageViewStyleEnum.Single);
		}
	}

	public bool UpdateIsSideBySideViewSupported(int screenWidth, int screenHeight)
	{
		// 1920x1080 gives 1.78, so a spread is allowed. 1280x1024 gives 1.25, so it is not. A
		// height of 0 skips the division and counts as supported.
		IsSideBySideViewSupported = !(screenHeight > 0 && ((float)screenWidth / screenHeight) <= 1.5f);
		if (parentManual != null)
		{
			parentManual.HelpOverlay.SetTwoPageViewObjects(IsSideBySideViewSupported);
		}
		return IsSideBySideViewSupported;
	}

	public void SetCurrentPageViewStyle(PageViewStyleEnum style)
	{
		logger.InfoFormat("Switching to {0}", style);
		currentPageViewStyle = style;
		PageLeft.gameObject.SetActive(false);
		PageRight.gameObject.SetActive(false);
		PageSingle.gameObject.SetActive(false);
		switch (style)
		{
			case PageViewStyleEnum.Single:
				PageSingle.gameObject.SetActive(true);
				// Leaving a spread keeps its left page in view.
				ShowPage(currentPageLeftIndex);
				break;
			case PageViewStyleEnum.SideBySide:
				PageLeft.gameObject.SetActive(true);
				PageRight.gameObject.SetActive(true);
				// ShowPage rounds this down to even, so single page 5 becomes the spread of pages
				// 4 and 5.
				ShowPage(currentPageSingleIndex);
				break;
		}
	}

	public void SetParentManual(InteractiveManual manual)
	{
		parentManual = manual;
		pagePanMemory = new Vector2[parentManual.ManualPageMaterials.Count];
	}

	/// <summary>
	/// An index outside the page list hides the renderer. This is how the right half of the last
	/// spread stays blank when the page count is odd.
	/// </summary>
	protected void SetPage(Renderer pageRenderer, int index)
	{
		if (index < 0 || index >= parentManual.ManualPageMaterials.Count)
		{
			pageRenderer.enabled = false;
		}
		else
		{
			pageRenderer.enabled = true;
			pageRenderer.sharedMaterial = parentManual.ManualPageMaterials[index];
		}
		if (currentPageViewStyle == PageViewStyleEnum.Single)
		{
			PanToRememberedOffset();
		}
	}

	public void ShowPage(int index)
	{
		// With 6 pages, index 7 clamps to 5, and in a spread it rounds down to show pages 4 and 5.
		int clampedIndex = Mathf.Clamp(index, 0, parentManual.ManualPageMaterials.Count - 1);
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				currentPageSingleIndex = clampedIndex;
				SetPage(PageSingle, currentPageSingleIndex);
				break;
			case PageViewStyleEnum.SideBySide:
				int roundDownToIndex = clampedIndex - clampedIndex % 2;
				currentPageLeftIndex = roundDownToIndex;
				currentPageRightIndex = currentPageLeftIndex + 1;
				SetPage(PageLeft, currentPageLeftIndex);
				SetPage(PageRight, currentPageRightIndex);
				break;
		}
		parentManual.SelectableManager.Select(ParentSelectable);
	}

	public void NextPage()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				if (currentPageSingleIndex < parentManual.ManualPageMaterials.Count - 1)
				{
					currentPageSingleIndex++;
					SetPage(PageSingle, currentPageSingleIndex);
				}
				break;
			case PageViewStyleEnum.SideBySide:
				// Moves only if the next left page exists. With 5 pages and left page 2 it moves
				// to pages 4 and 5, and SetPage hides page 5.
				if (currentPageLeftIndex + 2 <= parentManual.ManualPageMaterials.Count - 1)
				{
					currentPageLeftIndex += 2;
					currentPageRightIndex += 2;
					SetPage(PageLeft, currentPageLeftIndex);
					SetPage(PageRight, currentPageRightIndex);
				}
				break;
		}
	}

	public void PreviousPage()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				if (currentPageSingleIndex > 0)
				{
					currentPageSingleIndex--;
					SetPage(PageSingle, currentPageSingleIndex);
				}
				break;
			case PageViewStyleEnum.SideBySide:
				// The left index is even, so stepping back by 2 from a positive value never goes
				// below 0.
				if (currentPageLeftIndex > 0)
				{
					currentPageLeftIndex -= 2;
					currentPageRightIndex -= 2;
					SetPage(PageLeft, currentPageLeftIndex);
					SetPage(PageRight, currentPageRightIndex);
				}
				break;
		}
	}

	public bool SwitchToGridView()
	{
		parentManual.ChangeView(InteractiveManual.ViewEnum.GridView);
		return false;
	}

	public void Zoom(float zoomDelta)
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				singlePageZoom = Mathf.Clamp(singlePageZoom + zoomDelta, MIN_ZOOM, CalculateMaxSinglePageZoom());
				ApplyZoom();
				break;
			case PageViewStyleEnum.SideBySide:
				sideBySideZoom = Mathf.Clamp(sideBySideZoom + zoomDelta, MIN_ZOOM, CalculateMaxSideBySideZoom());
				ApplyZoom();
				break;
		}
		// Tells the next Update to skip the side-by-side snap-back.
		justZoomed = true;
	}

	protected float CalculateMaxSinglePageZoom()
	{
		// Prevent zooming past the current window size
		// Need to take into account that the 3D model may not cover the whole area
		const float modelHeightAsProportionOfScreenHeight = 0.77246094f;
		// At 16:9 the maximum is 1.778 / 0.7725 ≈ 2.30, so it grows with the screen's aspect
		// ratio.
		float imageProportion = ((float)Screen.width / (float)Screen.height);
		return imageProportion / modelHeightAsProportionOfScreenHeight;
	}

	protected float CalculateMaxSideBySideZoom()
	{
		return MaxSideBySideZoom;
	}

	/// <summary>
	/// Scales the pivot objects rather than the page renderers. A spread has no pan, so no limit
	/// check follows.
	/// </summary>
	private void ApplyZoom()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				PageSingleScalePivot.transform.localScale = new Vector3(singlePageZoom, singlePageZoom, singlePageZoom);
				// Pan limits depend on the zoom.
				EnforcePanLimits();
				break;
			case PageViewStyleEnum.SideBySide:
				PageLeftPivot.transform.localScale = new Vector3(sideBySideZoom, sideBySideZoom, sideBySideZoom);
				PageRightPivot.transform.localScale = new Vector3(sideBySideZoom, sideBySideZoom, sideBySideZoom);
				break;
		}
	}

	protected void EnforcePanLimits()
	{
		// Apply delta of zero to act as a pan limit check.
		Pan(Vector2.zero);
	}

	public void Pan(Vector2 delta)
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				Vector2 minOffset = new Vector2(
					-pageSinglePivotOffset.x,
					-pageSinglePivotOffset.y
				);
				// At MIN_ZOOM the upper y bound equals the lower one, so no vertical pan is
				// possible. If the pivot's local y were 0, zoom 1.3 would give (0 + 0.15) / 1.3 ≈
				// 0.115.
				Vector2 maxOffset = new Vector2(
					0,
					(-pageSinglePivotOffset.y + ((singlePageZoom - MIN_ZOOM) / 2f)) / singlePageZoom
				);
				panOffset = new Vector2(
					Mathf.Clamp(panOffset.x + delta.x, minOffset.x, maxOffset.x),
					Mathf.Clamp(panOffset.y + delta.y, minOffset.y, maxOffset.y)
				);
				// Don't support horizontal panning because the page always fits horizontally.
				if (!AllowHorizontalPanning)
				{
					panOffset.x = 0;
				}
				ApplyPan();
				break;
			case PageViewStyleEnum.SideBySide:
				break;
		}
	}

	/// <summary>
	/// Moves the page renderer inside the scaled pivot. Each applied offset is stored in the
	/// current single page's slot, which PanToRememberedOffset reads back.
	/// </summary>
	private void ApplyPan()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				PageSingle.transform.localPosition = panOffset;
				pagePanMemory[currentPageSingleIndex] = panOffset;
				break;
		}
	}

	public void PanToTopOfPage()
	{
		panOffset = new Vector2(
			-pageSinglePivotOffset.x,
			-pageSinglePivotOffset.y
		);
		ApplyPan();
	}

	public void PanToRememberedOffset()
	{
		Vector2 rememberedPanOffset = pagePanMemory[currentPageSingleIndex];
		if (rememberedPanOffset == Vector2.zero)
		{
			PanToTopOfPage();
		}
		else
		{
			panOffset = rememberedPanOffset;
			// Re-clamps the offset because the zoom may have changed since it was stored.
			EnforcePanLimits();
		}
	}

	public void ToggleSideBySideView()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				// Enters a spread only when the screen is wide enough, but leaving one is always
				// allowed.
				if (IsSideBySideViewSupported)
				{
					SetCurrentPageViewStyle(PageViewStyleEnum.SideBySide);
				}
				break;
			case PageViewStyleEnum.SideBySide:
				SetCurrentPageViewStyle(PageViewStyleEnum.Single);
				break;
		}
	}
}
