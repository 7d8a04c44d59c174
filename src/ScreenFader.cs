/*
 * Hands each post-render of its camera to ScreenFaderUtil for fade drawing.
 */
using UnityEngine;
using log4net;

public class ScreenFader : MonoBehaviour 
{
	void OnPostRender()
	{
        ScreenFaderUtil.OnCustomPostRender();
	}
}
