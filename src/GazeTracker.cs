/*
 * Casts a gaze ray each frame from this transform and reports what it finds to GazeControls.
 * Looking at nothing selectable deselects it, while staying on the same selectable does nothing. A
 * new hit is selected only when it belongs to the input manager's root selectable. While the
 * current selectable has StickyGaze, it keeps the selection if any of four rays offset by
 * RayRadius still hits it. ClearSelection lets GazeControls reset both sides, so the next frame
 * goes through the full selection path again.
 */
using UnityEngine;

public class GazeTracker : MonoBehaviour
{
    private Selectable currentSelectable;
    public GazeControls GazeControls;

    /// <summary>
    /// Offset of the four extra rays used for sticky selectables, in world units along the world x
    /// and y axes.
    /// </summary>
    public float RayRadius;

    // Fires a ray on update, and handles the selection / deselection of selectables.
    private void Update()
    {
        var ray1 = new Ray(transform.position, transform.forward);
        Debug.DrawRay(ray1.origin, ray1.direction);
        // Layer mask with only bit 11 set, so the rays hit only colliders on layer 11, within 100
        // units.
        var mask = 1 << 11;

        RaycastHit hit;
        Selectable selectable = null;
        if (Physics.Raycast(ray1, out hit, 100.0f, mask))
        {
            Component collider = hit.collider;
            if (collider.gameObject.GetComponent<SelectableArea>() != null && collider.gameObject.GetComponent<SelectableArea>().Selectable != null)
                selectable = collider.gameObject.GetComponent<SelectableArea>().Selectable;
        }

        // A miss, or a hit without a SelectableArea or Selectable, deselects every frame it lasts.
        if (selectable == null)
        {
            currentSelectable = null;
            GazeControls.Deselect();
            return;
        }

        if (currentSelectable != null && selectable == currentSelectable)
        {
            return;
        }

        if (currentSelectable != selectable)
        {
            bool stickyRayHit = false;

            // The four offset rays form a plus shape around the centre ray. Any one of them
            // hitting the current sticky selectable keeps it selected despite the centre ray
            // landing elsewhere.
            if (currentSelectable != null && currentSelectable.StickyGaze) {
                //convert sticky selection to + instead of OX
                Ray ray2 = new Ray(new Vector3(transform.position.x, transform.position.y - RayRadius, transform.position.z), transform.forward);
                Ray ray3 = new Ray(new Vector3(transform.position.x - RayRadius, transform.position.y, transform.position.z), transform.forward);
                Ray ray4 = new Ray(new Vector3(transform.position.x + RayRadius, transform.position.y, transform.position.z), transform.forward);
                Ray ray5 = new Ray(new Vector3(transform.position.x, transform.position.y + RayRadius, transform.position.z), transform.forward);

                Ray[] raysArray = { ray2, ray3, ray4, ray5 };
                foreach (Ray tmpRay in raysArray)
                {
                    Debug.DrawRay(tmpRay.origin, tmpRay.direction);
                    if (Physics.Raycast(tmpRay, out hit, 100.0f, mask))
                    {
                        Component collider = hit.collider;
                        if (collider.gameObject.GetComponent<SelectableArea>() != null)
                        {
                            Selectable hitSelectable = collider.gameObject.GetComponent<SelectableArea>().Selectable;
                            if (hitSelectable != null && hitSelectable.StickyGaze && hitSelectable == currentSelectable && currentSelectable != null)
                            {
                                stickyRayHit = true;
                                break;
                            }
                        }
                    }
                }
            }
            if (stickyRayHit)
            {
                return;
            }
            // Search up from the current child to try to find a top-level selectable.
            var tempSelectable = selectable;
            var isRootSelectableParent = false;
            // Walks up the Parent chain, flagging the root if it is met. The walk stops at a null
            // parent or at a selectable that is its own parent.
            do
            {
                if (tempSelectable == KTInputManager.Instance.RootSelectable)
                {
                    isRootSelectableParent = true;
                }
                tempSelectable = tempSelectable.Parent;
            } while (tempSelectable != null && tempSelectable != tempSelectable.Parent);
            if (tempSelectable != null && tempSelectable == KTInputManager.Instance.RootSelectable)
            {
                isRootSelectableParent = true;
            }

            // If a root-level selectable was found, select it.
            if (isRootSelectableParent)
            {
                currentSelectable = selectable;
                GazeControls.Select(currentSelectable);
            }
        }
        return;
    }

    //Let GazeTracker know that GazeControls cleared its selection
    public void ClearSelection()
    {
        GazeControls.Deselect();
        currentSelectable = null;
    }


}
