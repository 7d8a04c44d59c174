/*
 * Draws a green wave into a fresh texture every frame and lets the player shift its phase with
 * analog input. Releasing the control passes the parent component when the phase lies within
 * ErrorMargin of correctOffset, and strikes otherwise. The wave is a phase-shifted sine added to a
 * base sine that Start builds once, sized by Samples.
 */
using UnityEngine;

public class Oscilloscope : InteractiveObject {

	public int MaxX;
	public int MaxY;
	public int Samples;
	public Material LineMaterial;
	public OscilloscopeComponent ParentComponent;
    public float ErrorMargin = 0.1f;


	private float offset;
	private float correctOffset = 0.4f;
	private RenderTexture rTexture;
	private Texture2D waveTexture;
	private float[] basePattern;
	
	// Use this for initialization
	void Start () {

		offset = 0.4f;

		CreateBasePattern();
	}

	// Update is called once per frame
	void Update () {
		DrawWave();
	}

	private void DrawWave() {
		Texture2D tex = new Texture2D(MaxX, MaxY, TextureFormat.ARGB32, false);

		float[] pattern = GetScaledPattern();

		for(int i = 0; i < MaxX; i++) {
			for(int j = 0; j < MaxY; j++) {
				tex.SetPixel(i, j, Color.black);
			}
		}

		for(int i = 0; i < pattern.Length; i++) {
			// The sample index is used directly as the x pixel, one column per sample, and y is
			// the truncated ScaleY value.
			tex.SetPixel(i, (int) pattern[i], Color.green);
		}

		tex.Apply();
		GetComponent<Renderer>().material.mainTexture = tex;
		// The previous frame's texture is destroyed, so only one generated texture stays alive.
		if(waveTexture != null)
			Destroy(waveTexture);
		waveTexture = tex;
	}

	private Mesh GetMeshForPattern(float[] pattern) {

		Mesh mesh = new Mesh();
		Vector3[] vertices = new Vector3[] { 
			new Vector3(1, 1, 0), 
			new Vector3(1, -1, 0), 
			new Vector3(-1, 1, 0), 
			new Vector3(-1, -1, 0) };
		
		Vector2[] uv = new Vector2[] {
			new Vector2(1, 1), new Vector2(1,0), new Vector2(0, 1), new Vector2(0,0)
		};
		
		int[] triangles = new int[] { 0, 1, 2,   2, 1, 3 };

		mesh.vertices = vertices;
		mesh.uv = uv;

		mesh.triangles = triangles;
		mesh.RecalculateNormals();

		return mesh;
	}


	private float[] GetScaledPattern() {
		float[] pattern = new float[Samples];

		for(int i = 0; i < Samples; i++) {
			pattern[i] = ScaleY(Mathf.Sin((i / (float) Samples) * 5 * Mathf.PI + offset) + basePattern[i]);
		}

		return pattern;
	}

	public void CreateBasePattern() {
		basePattern = new float[Samples];
		
		for(int i = 0; i < Samples; i++) {
			float y = Mathf.Sin((i/(float)Samples) * 5.5f * Mathf.PI);
			basePattern[i] = y;
		}
	}

	private float ScaleX(float x) {
		return MaxX / Samples * x;
	}

	private float ScaleY(float y) {
		// MaxY / Samples and MaxY/2 are integer divisions, so their remainders are dropped before
		// the float math.
		return  MaxY / Samples / 2f * y * 50 - MaxY/2;
	}
	
	public override void HandleAnalog (float horizontal, float vertical)
	{
		
		
		// Each call moves the phase by horizontal/20 radians. Going past either end of 0..2π jumps
		// to the other end.
		offset += horizontal / 20;

		if(offset > 2 * Mathf.PI )
			offset = 0;  
		if(offset < 0)
			offset = 2 * Mathf.PI;

	}

	public override void Interact() {

	}

	public override void InteractEnded() {

		// With the default margin of 0.1, a pass needs offset strictly between 0.3 and 0.5.
		if(Mathf.Abs(correctOffset - offset) < ErrorMargin) {
			ParentComponent.OnPass(ParentComponent);
		} else {
			ParentComponent.OnStrike(ParentComponent);
		}

	}

}
