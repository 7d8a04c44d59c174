/*
 * Converts legacy TextMesh components into TextMeshPro on the same GameObjects while the game
 * runs, and survives scene loads so that it can be triggered in any scene. Controller Action4
 * gathers the active scene roots and converts every TextMesh beneath them, including inactive
 * ones. Action3 switches the converted texts between each result's main font and its alternate.
 * ConvertTextMesh picks the first ConversionParams entry whose OriginalFont matches. It copies
 * text, size, anchor, alignment, colour and sorting, and then shifts the transform to compensate
 * for the anchor's vertical offset. sceneRootObjects links conversion to ToggleSDF, so toggling
 * reaches only the roots found by the last scene-wide conversion.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class TextMeshProConverter : MonoBehaviour
{
    public List<GameObject> IgnoredRootObjs;
    /// <summary>
    /// Searched in order against each TextMesh's font; the first match wins, and a font with no
    /// entry is logged as an error and left unconverted.
    /// </summary>
    public TextMeshProConversionParam[] ConversionParams;

    /// <summary>
    /// Filled only by ConvertActiveTextMeshesInScene; calling ConvertTextMeshes directly with other
    /// roots does not update it.
    /// </summary>
    protected List<GameObject> sceneRootObjects = new List<GameObject>();
    /// <summary>
    /// Starts false, so the first ToggleSDF assigns NewFont and later calls alternate with
    /// AlternateFont.
    /// </summary>
    protected bool usingSDF;

    public void Awake()
    {
        // Keeps the converter alive across scene loads so that each newly loaded scene can be
        // converted.
        DontDestroyOnLoad(gameObject);
    }

    public void Update()
    {
        // WasPressed is true only on the frame the button goes down, so holding the button
        // converts once; the null check covers frames with no active device.
        if (InControl.InputManager.ActiveDevice != null && InControl.InputManager.ActiveDevice.Action4.WasPressed)
        {
            ConvertActiveTextMeshesInScene();
        }
        if (InControl.InputManager.ActiveDevice != null && InControl.InputManager.ActiveDevice.Action3.WasPressed)
        {
            ToggleSDF();
        }
    }

    /// <summary>
    /// Returns true in every case, so ConvertActiveTextMeshesInScene always goes on to convert.
    /// </summary>
    public bool ConfiguredCorrectly()
    {
        return true;
    }

    /// <summary>
    /// Returns the new TextMeshPro, or null when the TextMesh has no renderer or no
    /// ConversionParams entry matches its font. duplicateOriginal leaves an untouched copy beside
    /// the source; keepOriginal leaves the TextMesh component on the object, and otherwise it is
    /// destroyed at once.
    /// </summary>
    public TextMeshPro ConvertTextMesh(TextMesh textMesh, bool duplicateOriginal, bool keepOriginal)
    {
        // The renderer is required because its sorting layer and order are copied onto the
        // TextMeshPro.
        if (textMesh.GetComponent<Renderer>() == null)
        {
            Debug.LogWarning(string.Format("Text mesh {0} does not have a renderer... Skipping conversion. Text contents: {1}", textMesh.gameObject.name, textMesh.text), textMesh.gameObject);
            return null;
        }

        TextMeshPro textComponent = null;
        bool fontFound = false;
        for (int i = 0; i < ConversionParams.Length; i++)
        {
            Font origFont = ConversionParams[i].OriginalFont;
            if (origFont == textMesh.font)
            {
                fontFound = true;

                GameObject duplicateObj = null;

                // The copy is made before any change, so it keeps the original TextMesh, position
                // and text. Parent and local transform are copied so that it sits exactly where
                // the source did.
                if (duplicateOriginal)
                {
                    duplicateObj = GameObject.Instantiate(textMesh.gameObject) as GameObject;
                    duplicateObj.transform.parent = textMesh.transform.parent;
                    duplicateObj.transform.localPosition = textMesh.transform.localPosition;
                    duplicateObj.transform.localRotation = textMesh.transform.localRotation;
                    duplicateObj.transform.localScale = textMesh.transform.localScale;
                }

                bool needToUndoHidden = false;
                Transform parent = null;
                bool wasSelfActive = true;
                // activeInHierarchy also needs every ancestor to be active, so activating the
                // object alone is not enough. It is detached to become a root, activated while the
                // components are added, and then reparented with its own active flag restored.
                if (!textMesh.gameObject.activeInHierarchy)
                {
                    needToUndoHidden = true;
                    parent = textMesh.transform.parent;
                    wasSelfActive = textMesh.gameObject.activeSelf;
                    textMesh.transform.parent = null;
                    textMesh.gameObject.SetActive(true);
                }

                // Read before the new components are added and written onto the TextMeshPro
                // further down.
                int sortingLayerId = textMesh.GetComponent<Renderer>().sortingLayerID;
                int sortingOrder = textMesh.GetComponent<Renderer>().sortingOrder;

                textComponent = textMesh.gameObject.AddComponent<TextMeshPro>();
                TextMeshProConversionResult conversionHolder = textMesh.gameObject.AddComponent<TextMeshProConversionResult>();

                if (needToUndoHidden)
                {
                    textMesh.transform.parent = parent;
                    textMesh.gameObject.SetActive(wasSelfActive);
                }

                conversionHolder.NewFont = ConversionParams[i].TMProFont;
                conversionHolder.AlternateFont = ConversionParams[i].TMProAlternativeFont;
                conversionHolder.OriginalDuplicate = duplicateObj;

                // UniformScale turns false when world x differs from y or from z, for example a
                // lossy scale of (1, 2, 1).
                if (!Mathf.Approximately(textMesh.transform.lossyScale.x, textMesh.transform.lossyScale.y) ||
                    !Mathf.Approximately(textMesh.transform.lossyScale.x, textMesh.transform.lossyScale.z))
                {
                    conversionHolder.UniformScale = false;
                }
               
                textComponent.font = ConversionParams[i].TMProFont;
                if (textMesh.text.Contains("\t"))
                {
                    // This is a problem. It's impossible for me to tell if the text contained a \t character because the author
                    // wanted something more than one space, or because the author needed something between 1 and 8 spaces for alignment
                    // purposes.
                    conversionHolder.TextHasTabs = true;
                }
                // Carriage returns are dropped, so "\r\n" line breaks become "\n".
                string text = textMesh.text.Replace("\r", string.Empty);
                if (textMesh.richText)
                {
                    // Textmesh expects to see <#FF00FF> or <color=#FF00FF>
                    // TMPro expects to see <#FF00FF>
                    text = text.Replace("<color=#", "<#");
                }
                textComponent.text = text;

                // offsetZ is moved into the transform instead. It is scaled by localScale.z, so
                // offsetZ 0.5 with a z scale of 2 shifts the object 1 unit along its rotated local
                // z.
                if (textMesh.offsetZ != 0.0f)
                {
                    OffsetTransform(textMesh.transform, 0, 0, textMesh.offsetZ * textMesh.transform.localScale.z);
                }

                // A TextMesh fontSize of 0 means the font's own size. For example, font size 16
                // with characterSize 0.1 gives a TextMeshPro fontSize of 1.6.
                textComponent.fontSize = (textMesh.fontSize != 0 ? textMesh.fontSize : textMesh.font.fontSize) * textMesh.characterSize;
                
                // Line spacing is not copied; any value other than 1 is only recorded on the
                // result.
                if (textMesh.lineSpacing != 1.0f)
                {
                    conversionHolder.LostLineSpacing = textMesh.lineSpacing;
                }

                // Each of the nine TextAnchor values maps to the matching TextMeshPro anchor.
                switch (textMesh.anchor)
                {
                    case TextAnchor.LowerCenter:
                        textComponent.anchor = AnchorPositions.Bottom;
                        break;

                    case TextAnchor.LowerLeft:
                        textComponent.anchor = AnchorPositions.BottomLeft;
                        break;

                    case TextAnchor.LowerRight:
                        textComponent.anchor = AnchorPositions.BottomRight;
                        break;

                    case TextAnchor.MiddleCenter:
                        textComponent.anchor = AnchorPositions.Center;
                        break;

                    case TextAnchor.MiddleLeft:
                        textComponent.anchor = AnchorPositions.Left;
                        break;

                    case TextAnchor.MiddleRight:
                        textComponent.anchor = AnchorPositions.Right;
                        break;

                    case TextAnchor.UpperCenter:
                        textComponent.anchor = AnchorPositions.Top;
                        break;

                    case TextAnchor.UpperLeft:
                        textComponent.anchor = AnchorPositions.TopLeft;
                        break;

                    case TextAnchor.UpperRight:
                        textComponent.anchor = AnchorPositions.TopRight;
                        break;
                }

                // Every TextAnchor value sets the multiplier below, so the 1.0 default is not used
                // for the nine anchors.
                float verticalOffsetMultiplier = 1.0f;
                switch (textMesh.anchor)
                {
                    case TextAnchor.LowerCenter:
                    case TextAnchor.LowerLeft:
                    case TextAnchor.LowerRight:
                        verticalOffsetMultiplier = ConversionParams[i].YOffsetBottomAnchorMultiplier;
                        break;

                    case TextAnchor.MiddleCenter:
                    case TextAnchor.MiddleLeft:
                    case TextAnchor.MiddleRight:
                        verticalOffsetMultiplier = ConversionParams[i].YOffsetMiddleAnchorMultiplier;
                        break;

                    case TextAnchor.UpperCenter:
                    case TextAnchor.UpperLeft:
                    case TextAnchor.UpperRight:
                        verticalOffsetMultiplier = ConversionParams[i].YOffsetTopAnchorMultiplier;
                        break;
                }

                // The shift is localScale.y × fontSize × multiplier, so fontSize must already be
                // set above. For example, YOffsetTopAnchor 0.3 with a reference size of 1, an
                // upper anchor, fontSize 1.6 and y scale 1 moves the object 0.48 along its rotated
                // local up.
                OffsetTransform(textMesh.transform, 0, textMesh.transform.localScale.y * textComponent.fontSize * verticalOffsetMultiplier, 0);

                switch (textMesh.alignment)
                {
                    case TextAlignment.Center:
                        textComponent.alignment = AlignmentTypes.Center;
                        break;

                    case TextAlignment.Left:
                        textComponent.alignment = AlignmentTypes.Left;
                        break;

                    case TextAlignment.Right:
                        textComponent.alignment = AlignmentTypes.Right;
                        break;
                }

                textComponent.richText = textMesh.richText;

                textComponent.color = textMesh.color;
                textComponent.sortingLayerID = sortingLayerId;
                textComponent.sortingOrder = sortingOrder;
                // Kerning is switched on for every converted text, whatever the source did.
                textComponent.enableKerning = true;

                // When the original is kept, it stays on the same GameObject and is referenced
                // from the result. Otherwise only the TextMesh component is destroyed, not the
                // GameObject.
                if (keepOriginal)
                {
                    conversionHolder.Original = textMesh;
                }
                else
                {
                    DestroyImmediate(textMesh);
                }

                // Stops at the first matching entry, so later entries for the same font are
                // ignored.
                break;
            }
        }

        // textComponent stays null here, so the caller receives null for an unmatched font.
        if (!fontFound)
        {
            Debug.LogError(string.Format("Text mesh {0} with font {1} has no suitable font replacement. Text contents: {2}", textMesh.gameObject.name, textMesh.font.name, textMesh.text), textMesh.gameObject); 
        }

        return textComponent;
    }

    /// <summary>
    /// Note: This methods performs a find on a LOT of objects. While this won't slow down runtime execution at all, it
    /// may be prohibitively slow in the editor.
    /// </summary>
    public void ConvertActiveTextMeshesInScene()
    {
        if (!ConfiguredCorrectly())
        {
            return;
        }

        // Remembered so that ToggleSDF later walks the same roots.
        sceneRootObjects = ObjectFinder.GetActiveRootGameObjectsInScene();

        ConvertTextMeshes(sceneRootObjects);
    }

    /// <summary>
    /// Note: This methods performs a find on a LOT of objects. While this won't slow down runtime execution at all, it
    /// may be prohibitively slow in the editor.
    /// </summary>
    public void ConvertTextMeshes(List<GameObject> rootObjects)
    {
        foreach (GameObject obj in rootObjects)
        {
            // Passing true includes inactive children, which is why ConvertTextMesh temporarily
            // activates hidden objects.
            TextMesh[] tms = obj.GetComponentsInChildren<TextMesh>(true);

            foreach (TextMesh textMesh in tms)
            {
                // Bulk conversion never duplicates and always destroys the source TextMesh.
                ConvertTextMesh(textMesh, false, false);
            }
        }
    }

    public void ToggleSDF()
    {
        foreach (GameObject obj in sceneRootObjects)
        {
            // Roots can be destroyed after being remembered; a destroyed Unity object compares
            // equal to null and is skipped.
            if (obj == null)
            {
                continue;
            }
            TextMeshProConversionResult[] tms = obj.GetComponentsInChildren<TextMeshProConversionResult>(true);
            foreach (TextMeshProConversionResult tm in tms)
            {
                // The TextMeshPro sits on the same GameObject as the result, since both were added
                // together during conversion.
                TextMeshPro textComp = tm.GetComponent<TextMeshPro>();

                if (usingSDF)
                {
                    // Results without an alternate font keep their current font on this pass.
                    if (tm.AlternateFont != null)
                    {
                        textComp.font = tm.AlternateFont;
                    }
                }
                else
                {
                    textComp.font = tm.NewFont;
                }
            }
        }

        // The flag flips after the walk, so it records which font the next call will apply.
        usingSDF = !usingSDF;
    }

    /// <summary>
    /// Rearranges parent/child relationships so that the children of the specified transform 
    /// are set to null, then moves/rotates the transform and then re-parents any children that
    /// were detached.
    /// 
    /// This is useful if a parent should move with children, which is usually designated by
    /// a script like FollowChild.cs.
    /// 
    /// Example: { Image, Text } => { Image } and set back to { Image-Moved, Text }
    /// 
    /// </summary>
    protected static void OffsetTransform(Transform transform, float x, float y, float z)
    {
        OffsetTransform(transform, new Vector3(x, y, z));
    }

    /// <summary>
    /// Moves the transform by offset, expressed in its own rotated axes but without its scale. For
    /// example, with a 90° rotation about y, an offset of (0, 0, 1) moves it 1 unit along the
    /// parent's x. Its children stay where they were in the world.
    /// </summary>
    protected static void OffsetTransform(Transform transform, Vector3 offset)
    {
        // Children are collected first, because detaching them while looping over GetChild would
        // shift the indices.
        List<Transform> children = new List<Transform>(transform.childCount);
        for (int i = 0; i < transform.childCount; i++)
        {
            children.Add(transform.GetChild(i));
        }

        for (int i = 0; i < children.Count; i++)
        {
            // Setting parent keeps each child's world position, so the children stay put while the
            // transform moves.
            children[i].parent = null;
        }

        Vector3 pos = transform.localPosition;
        pos += transform.localRotation * offset;
        transform.localPosition = pos;

        for (int i = 0; i < children.Count; i++)
        {
            // Reattaching also keeps world positions, so the children end up with new local
            // offsets relative to the moved transform.
            children[i].parent = transform;
        }
    }
}
