/*
 * Saves the next rendered camera frame as a PNG. RequestScreenshot adds a one-shot worker whose
 * OnRenderImage reads the source image, flips it vertically and encodes it. The worker then passes
 * the frame on unchanged, writes the file and removes itself. OnRenderImage runs only on a
 * GameObject with a Camera.
 */
using UnityEngine;

public class ScreenshotSaver : MonoBehaviour
{
	public void RequestScreenshot(string path)
	{
		ScreenshotSaverWorker saver = gameObject.AddComponent<ScreenshotSaverWorker>();
		saver.FilePath = path;
	}
}

public class ScreenshotSaverWorker : MonoBehaviour
{
	public string FilePath;

	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		// ReadPixels reads from the active render texture, so src is made active and the previous
		// one restored afterward.
		RenderTexture rt = RenderTexture.active;
		RenderTexture.active = src;

		Texture2D capture = new Texture2D(src.width, src.height, TextureFormat.RGB24, false);
		capture.ReadPixels(new Rect(0, 0, src.width, src.height), 0, 0);

		Texture2D flipped = FlipTexture(capture);

		byte[] bytes = flipped.EncodeToPNG();
		Destroy(capture);
		Destroy(flipped);
		RenderTexture.active = rt;

		// Without this copy the camera's output would not reach dest for this frame.
		Graphics.Blit(src, dest);

		try
		{
			System.IO.File.WriteAllBytes(FilePath, bytes);
		}
		finally
		{
			// The worker is removed even if writing fails, so each request captures one frame.
			Destroy(this);
		}
	}

	private Texture2D FlipTexture(Texture2D original)
	{
		Texture2D flipped = new Texture2D(original.width, original.height);

		int width = original.width;
		int height = original.height;

		for (int row = 0; row < height; ++row)
		{
			for (int col = 0; col < width; ++col)
			{
				// Row 0 goes to row height - 1; at height 1080, row 0 lands at 1079.
				flipped.SetPixel(col, height - row - 1, original.GetPixel(col, row));
			}
		}

		// This next line is required to make the change stick
		flipped.Apply();

		return flipped;
	}
}
