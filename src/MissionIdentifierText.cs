/*
 * Shows a mission title in a single-line text object. It switches to the double-line object when
 * the text wraps. Setting the same text again does nothing.
 */
using UnityEngine;

public class MissionIdentifierText : MonoBehaviour
{
    public TMPro.TextMeshPro SingleLine;
    public TMPro.TextMeshPro DoubleLine;

    protected string text;
    public string Text
    {
        get
        {
            return text;
        }

        set
        {
            if(value != text)
            {
                text = value;
                SingleLine.text = text;
                // Forces a layout now so textInfo.lineCount reflects the new text within the same
                // frame.
                SingleLine.ForceMeshUpdate();

                if(SingleLine.textInfo.lineCount > 1)
                {
                    DoubleLine.text = text;
                    DoubleLine.gameObject.SetActive(true);
                    SingleLine.gameObject.SetActive(false);
                }
                else
                {
                    DoubleLine.gameObject.SetActive(false);
                    SingleLine.gameObject.SetActive(true);
                }
            }
        }
    }
}
