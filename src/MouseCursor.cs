/*
 * Shows the pointer either as the operating system cursor or as an in-world rendered object,
 * depending on UseHardwareCursor. MouseControls calls SetCursor each frame to pick the normal
 * pointer or a directional arrow. LateUpdate moves the object to where the camera ray through the
 * mouse hits layer 13.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class MouseCursor : MonoBehaviour {
    public enum CursorModeEnum
    {
        Arrow,
        Cursor,
    }

    public Material ArrowMaterial;
    public Material CursorMaterial;
    public Texture2D[] ArrowTextures;
    public Vector2[] ArrowTextureHotspots;
    public Texture2D CursorTexture;
    /// <summary>
    /// Records the current mode so that, in software mode, SetCursor swaps materials only when the
    /// mode changes.
    /// </summary>
    private CursorModeEnum currentMode;

    public bool UseHardwareCursor = true;

    // Use this for initialization
    void Awake ()
    {
        currentMode = CursorModeEnum.Cursor;
        EnableCursor();
    }
    
    /// <summary>
    /// In hardware mode this hides the OS cursor; otherwise it makes the rendered object clear.
    /// </summary>
    public void DisableCursor()
    {
        if (UseHardwareCursor)
        {
            UnityEngine.Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            UnityEngine.Cursor.visible = false;
        }
        else
        {
            GetComponent<Renderer>().sharedMaterial.color = Color.clear;
        }
    }

    /// <summary>
    /// Hardware mode shows the OS cursor and hides the rendered object; software mode does the
    /// reverse.
    /// </summary>
    public void EnableCursor()
    {
        if (UseHardwareCursor)
        {
            SetCursor(CursorModeEnum.Cursor, 0);
            UnityEngine.Cursor.visible = true;
            GetComponent<Renderer>().sharedMaterial.color = Color.clear;
        }
        else
        {
            UnityEngine.Cursor.visible = false;
            GetComponent<Renderer>().sharedMaterial.color = Color.white;
        }
    }
    
    private void LateUpdate()
    {
        Ray ray;
        if (AbstractPlatformUtil.Instance.PlayerController != null)
        {
            ray = AbstractPlatformUtil.Instance.PlayerController.GetMainCamera()
            .ScreenPointToRay(Input.mousePosition);
        }
        else
        {
            return;
        }

        Debug.DrawRay(ray.origin, ray.direction, Color.red, 0.3f);
        RaycastHit hitInfo;
        // Only layer 13 within 100 units is hit. With no hit, the object stays where it was.
        int mask = 1 << 13;
        bool hit = Physics.Raycast(ray, out hitInfo, 100, mask);

        if (hit)
        {
            transform.position = hitInfo.point;
        }
    }

    public void SetCursor(CursorModeEnum mode, float angle)
    {
        if (UseHardwareCursor)
        {
            switch (mode)
            {
                case CursorModeEnum.Cursor:
                {
                    UnityEngine.Cursor.SetCursor(CursorTexture, new Vector2(3f, 1f), CursorMode.Auto);
                    break;
                }
                case CursorModeEnum.Arrow:
                {
                    // Shift by 202.5 degrees and split into 45-degree sectors. An angle of 90
                    // becomes 292, which is sector 6; an angle of -180 becomes 22, which is sector
                    // 0.
                    angle += 180f + 22.5f;
                    int index = ((int)angle % 360) / 45;
                    index = Mathf.Clamp(index, 0, ArrowTextures.Length);
                    UnityEngine.Cursor.SetCursor(ArrowTextures[index], ArrowTextureHotspots[index], CursorMode.Auto);
                    break;
                }
            }
        }
        else
        {
            // Software mode rotates the object by the angle on every call, but changes the
            // material only when the mode changes.
            transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
            if (currentMode == mode)
            {
                return;
            }
            currentMode = mode;
            switch (mode)
            {
                case CursorModeEnum.Cursor:
                {
                    GetComponent<Renderer>().sharedMaterial = CursorMaterial;
                    break;
                }
                case CursorModeEnum.Arrow:
                {
                    GetComponent<Renderer>().sharedMaterial = ArrowMaterial;
                    break;
                }
            }
        }
    }
}
