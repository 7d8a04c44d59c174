/*
 * Builds a scrollable grid of page thumbnails for an interactive manual and wires them into
 * selection navigation. Awake creates one thumbnail per entry in PageNames under a generated
 * container, hooks each thumbnail's Selectable events to that thumbnail, and lays the grid out.
 * Layout places the thumbnails in rows and fills the parent Selectable's Children array so
 * navigation follows the grid; it runs again whenever the platform reports a resolution change.
 * SetCurrentRow scrolls the container so the selected row stays inside a two-row window.
 * SetParentManual must be called before SwitchToLargeManualPageView or SelectThumbnail, which both
 * use the parent manual.
 */
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.Platform;
using TMPro;

public class InteractiveManualGridView : MonoBehaviour
{
    public UnityEngine.Material[] ThumbnailMaterialsPC;

    public UnityEngine.Material[] ThumbnailMaterialsPS4;

    /// <summary>
    /// Always returns the PC array. It is indexed by page index, so it needs at least
    /// PageNames.Count entries.
    /// </summary>
    public UnityEngine.Material[] ThumbnailMaterials
    {
        get
        {
            return this.ThumbnailMaterialsPC;
        }
    }

    public ManualPageThumbnail ThumbnailPrefab;

    /// <summary>
    /// Changed only by SetCurrentSelection, which sets it to 0 when the selection is out of range.
    /// </summary>
    public int CurrentPageIndex { get; protected set; }

    public TextMeshPro PageNameLabel;

    public UnityEngine.GameObject ThumbnailsParent;

    /// <summary>
    /// Display names in page order; their count sets how many thumbnails exist and the range
    /// SelectThumbnail clamps to.
    /// </summary>
    public System.Collections.Generic.List< string > PageNames;

    protected InteractiveManual parentManual;

    /// <summary>
    /// Index of the row shown at the top of the visible window.
    /// </summary>
    protected int currentTopRow = 0;

    protected UnityEngine.GameObject thumbnailsContainer;

    /// <summary>
    /// Held in creation order, so with the single section Awake builds, list position equals page
    /// index; Layout and SelectThumbnail rely on that.
    /// </summary>
    protected System.Collections.Generic.List< ManualPageThumbnail > thumbnails;

    protected System.Collections.Generic.List< Section > sections;

    /// <summary>
    /// Distance in local units between neighbouring thumbnail centres; VERT_SPACING also sets how
    /// far the container moves for each scrolled row.
    /// </summary>
    protected float HORZ_SPACING = .225f;
    protected float VERT_SPACING = .264f;

    protected int ROWS_VISIBLE_AT_ONE_TIME = 2;
    protected int PAGES_PER_ROW_WIDE_ASPECT_RATIO = 6;
    protected int PAGES_PER_ROW_NARROW_ASPECT_RATIO = 5;

    /// <summary>
    /// Kept so OnDestroy unsubscribes from the same instance Awake subscribed to.
    /// </summary>
    protected Assets.Scripts.Platform.AbstractPlatformUtil abstractPlatformUtil;

    protected struct Section
    {
        public string Name;

        public System.Collections.Generic.List< int > PageIndices;
    }

    private void Awake()
    {
        // Thumbnails go under this container rather than directly under ThumbnailsParent, so
        // scrolling only has to tween this one object's local Y.
        this.thumbnailsContainer = new UnityEngine.GameObject( "Thumbnails Container" );
        this.thumbnailsContainer.transform.parent = ThumbnailsParent.transform;
        this.thumbnailsContainer.transform.localPosition = UnityEngine.Vector3.zero;

        // One section that holds every page index in order.
        this.sections = this.CreateOneSection();

        this.thumbnails = new System.Collections.Generic.List< ManualPageThumbnail >();

        Selectable selectable = this.GetComponent< Selectable >();
        foreach( var section in this.sections )
        {
            for( int i = 0; i < section.PageIndices.Count; i++ )
            {
                int pageIndex = section.PageIndices[ i ];
                var thumbnail = this.CreateThumbnail( this.PageNames[ pageIndex ], pageIndex, this.ThumbnailMaterials[ pageIndex ] );
                this.thumbnails.Add( thumbnail );

                Selectable thumbSelectable = thumbnail.GetComponent< Selectable >();
                // The parent link connects the grid's Selectable to each thumbnail's Selectable
                // for selection navigation.
                thumbSelectable.Parent = selectable;
                thumbSelectable.OnInteract += thumbnail.OnInteract;
                thumbSelectable.OnSelect += thumbnail.OnSelect;
                thumbSelectable.OnDeselect += thumbnail.OnDeselect;
            }
        }

        // Relays every resolution change to Layout, so the row width follows the aspect ratio.
        AbstractPlatformUtil.Instance.OnResolutionChange += OnResolutionChange;
        this.abstractPlatformUtil = Assets.Scripts.Platform.AbstractPlatformUtil.Instance;

        // Must follow thumbnail creation, because Layout indexes the thumbnails list.
        this.Layout( this.UseWideLayout( Screen.width, Screen.height ) );
    }

    public void Reset()
    {
        // Scrolls back to the top row, then reinitialises the grid Selectable and every thumbnail.
        this.SetCurrentRow( 0 );

        Selectable selectable = this.GetComponent< Selectable >();
        selectable.Init();

        foreach( var thumb in this.thumbnails )
        {
            thumb.Reset();
        }
    }

    protected void OnDestroy()
    {
        if( this.abstractPlatformUtil != null )
        {
            this.abstractPlatformUtil.OnResolutionChange -= OnResolutionChange;
        }
    }

    protected void OnResolutionChange( int newScreenWidth, int newScreenHeight, bool fullScreen )
    {
        Layout( this.UseWideLayout( newScreenWidth, newScreenHeight ) );
    }

    protected bool UseWideLayout( int screenWidth, int screenHeight )
    {
        // A height of zero or less counts as wide, which avoids dividing by zero. For example,
        // 1920x1080 gives 1.78 and is wide (six per row), while 1280x1024 gives 1.25 and is narrow
        // (five per row).
        return screenHeight <= 0 || ( float )screenWidth / ( float )screenHeight > 1.5f;
    }

    protected void Layout( bool useWideLayout )
    {
        int pagesPerRow = useWideLayout ? this.PAGES_PER_ROW_WIDE_ASPECT_RATIO : this.PAGES_PER_ROW_NARROW_ASPECT_RATIO;

        int rows = 0;
        foreach( var section in sections )
        {
            // Each section's row count rounds up; for example, 23 pages at six per row gives 4
            // rows and a 24-slot Children array whose last slot stays null.
            rows += UnityEngine.Mathf.CeilToInt( ( float )section.PageIndices.Count / ( float )pagesPerRow );
        }

        Selectable selectable = this.GetComponent< Selectable >();
        selectable.Children = new Selectable[ rows * pagesPerRow ];
        // Tells the Selectable how to step up and down through the flat Children array.
        selectable.ChildRowLength = pagesPerRow;

        // Centres the row on x = 0: six per row gives (-3 + 0.5) * 0.225 = -0.5625, so the columns
        // run from -0.5625 to +0.5625.
        float startX = ( ( -( pagesPerRow / 2.0f ) ) + .5f ) * this.HORZ_SPACING;
        UnityEngine.Vector3 nextLocalPosition = new UnityEngine.Vector3( startX, .225f, 0.0f );

        int pagePerRowIndex = 0;
        int rowIndex = 0;
        int pageIndex = 0;
        foreach( var section in this.sections )
        {
            for( int i = 0; i < section.PageIndices.Count; i++ )
            {
                ManualPageThumbnail thumbnail = this.thumbnails[ pageIndex ];
                thumbnail.SetLocalPosition( nextLocalPosition );
                thumbnail.RowIndex = rowIndex;

                Selectable thumbSelectable = thumbnail.GetComponent< Selectable >();
                // Row-major slot; at six per row, row 1 column 2 is index 8.
                selectable.Children[ rowIndex * pagesPerRow + pagePerRowIndex ] = thumbSelectable;

                nextLocalPosition = nextLocalPosition + new UnityEngine.Vector3( this.HORZ_SPACING, 0.0f, 0.0f );

                pagePerRowIndex += 1;
                bool endRow = pagePerRowIndex % pagesPerRow == 0;
                if( endRow )
                {
                    nextLocalPosition = new UnityEngine.Vector3( startX, nextLocalPosition.y - this.VERT_SPACING, 0.0f );
                    pagePerRowIndex = 0;
                    rowIndex += 1;
                }

                pageIndex += 1;
            }
            // Starts the next section on a new row after this section's last page.
            nextLocalPosition = new UnityEngine.Vector3( startX, nextLocalPosition.y - this.VERT_SPACING, 0.0f );
            pagePerRowIndex = 0;
            rowIndex += 1;
        }

        // Runs after Children is filled so the Selectable sees the new grid.
        selectable.Init();
    }

    /// <summary>
    /// Fixed grouping of page indices 0 to 22 into four named sections.
    /// </summary>
    protected System.Collections.Generic.List< Section > CreateDividedSections()
    {
        System.Collections.Generic.List< Section > dividedSections = new System.Collections.Generic.List< Section >();

        dividedSections.Add( new Section {
            Name = "Introduction",
            PageIndices = new System.Collections.Generic.List< int >() { 0, 1, 2 }
        } );

        dividedSections.Add( new Section {
            Name = "Modules",
            PageIndices = new System.Collections.Generic.List< int >() { 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 }
        } );

        dividedSections.Add( new Section {
            Name = "Needy Modules",
            PageIndices = new System.Collections.Generic.List< int >() { 16, 17, 18, 19 }
        } );

        dividedSections.Add( new Section {
            Name = "Appendix",
            PageIndices = new System.Collections.Generic.List< int >() { 20, 21, 22 }
        } );

        return dividedSections;
    }

    protected System.Collections.Generic.List< Section > CreateOneSection()
    {
        Section oneSection = new Section()
        {
            Name = "Manual",
            PageIndices = new System.Collections.Generic.List< int >()
        };
        // Adds indices 0 to PageNames.Count - 1; an empty PageNames gives a section with no pages
        // and therefore no rows.
        for( int i = 0; i < this.PageNames.Count; i++ )
        {
            oneSection.PageIndices.Add( i );
        }

        System.Collections.Generic.List< Section > sections = new System.Collections.Generic.List< Section >();
        sections.Add( oneSection );

        return sections;
    }

    public void SetParentManual( InteractiveManual manual )
    {
        this.parentManual = manual;
    }

    public ManualPageThumbnail CreateThumbnail( string pageName, int pageIndex, UnityEngine.Material material)
    {
        // Spawned at the origin; Layout sets its real position afterwards.
        var thumbnail = UnityEngine.Object.Instantiate( this.ThumbnailPrefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity ) as ManualPageThumbnail;
        thumbnail.transform.parent = this.thumbnailsContainer.transform;
        thumbnail.DisplayText = pageName;
        thumbnail.name = "Thumbnail (" + pageName + ")";
        thumbnail.Index = pageIndex;

        thumbnail.SetMaterial( material );

        thumbnail.SetGridViewParent( this );

        return thumbnail;
    }

    public bool SwitchToLargeManualPageView()
    {
        this.parentManual.ChangeView( InteractiveManual.ViewEnum.LargePages );

        // Always returns false after asking the parent manual to switch to the large-page view.
        return false;
    }

    public void SelectThumbnail( int pageIndex )
    {
        // Out-of-range indices select the nearest end, so -1 selects page 0; indexing thumbnails
        // this way assumes list position equals page index.
        pageIndex = UnityEngine.Mathf.Clamp( pageIndex, 0, this.PageNames.Count - 1 );
        this.parentManual.SelectableManager.Select( this.thumbnails[ pageIndex ].GetComponent< Selectable >(), false );
    }

    public void SetCurrentSelection( int pageIndex )
    {
        // An out-of-range index clears the label and resets CurrentPageIndex to 0.
        if( pageIndex >= 0 && pageIndex < this.PageNames.Count )
        {
            this.PageNameLabel.text = this.PageNames[ pageIndex ];
            CurrentPageIndex = pageIndex;
        }
        else
        {
            this.PageNameLabel.text = string.Empty;
            CurrentPageIndex = 0;
        }
    }

    public void SetCurrentRow( int desiredRow )
    {
        bool doTween = false;
        // Scrolls only when the row leaves the visible window: with top row 0, rows 0 and 1 need
        // no move, while desired row 3 sets the top to 3 - 1 = 2.
        if( desiredRow < this.currentTopRow )
        {
            this.currentTopRow = desiredRow;
            doTween = true;
        }
        else if( this.currentTopRow + this.ROWS_VISIBLE_AT_ONE_TIME - 1 < desiredRow )
        {
            this.currentTopRow = desiredRow - ( this.ROWS_VISIBLE_AT_ONE_TIME - 1 );
            doTween = true;
        }

        if( doTween )
        {
            // Rows descend by VERT_SPACING, so raising the container by top * 0.264 brings the top
            // row to the first row's height; top row 2 gives 0.528.
            float newY = this.currentTopRow * this.VERT_SPACING;
            // Cancelling first stops an earlier, unfinished tween from competing with the new
            // 0.12-second move.
            LeanTween.cancel( this.thumbnailsContainer );
            LeanTween.moveLocalY( this.thumbnailsContainer, newY, .12f );
        }
    }
}
