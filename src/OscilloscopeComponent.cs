using UnityEngine;

/// <summary>
/// Display reports pass and strike by calling OnPass and OnStrike on this component.
/// </summary>
public class OscilloscopeComponent : BombComponent {

	public Oscilloscope Display;
	private RenderTexture rTexture;
	// Use this for initialization
	protected override void Start () {
		
		base.Start();
	
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public bool ButtonPushed(int index) {


		return false;
	}

}
