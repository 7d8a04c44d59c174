/*
 * Builds three rows of randomly typed chips over seven traces, lights a random start pattern, and
 * runs that pattern through every row to find which wires end up hot. Trace p maps to bit 6-p
 * throughout, matching ICChip.FilterSequence. Snipping a hot wire counts it down, and the module
 * passes once the count reaches zero. Snipping a cold wire is a strike.
 */
using UnityEngine;
using Assets.Scripts.Records;
using System.Collections.Generic;

public class ICPathComponent : BombComponent, IWireParent {

	private const int TRACES_PER_ROW = 7;

	public ICChip ChipPrefab;
	public GameObject TopLeft;
	public float ChipHSpacing;
	public float ChipVSpacing;

	public StatusLight[] HotLights;
	public SnippableWire[] Wires;

	private int startPattern;
	private List<List<ICChip>> chips;
	private int finalHotWires;

	protected override void Start() {
		base.Start();
		AddChips();
		CreatePattern();
		SetupWires();
	}

	// Update is called once per frame
	void Update () {
		
	}

	private void AddChips() {
		chips = new List<List<ICChip>>();
		for(int row = 0; row < 3; row++) {
			List<ICChip> layer =   new List<ICChip>();
			ICChip lastPlacedChip = null;
			// Positions 0..5 get a chip only once they lie past the previous chip's span. The last
			// trace always gets its own one-prong chip.
			for(int position = 0; position < TRACES_PER_ROW - 1; position++) {
				if(lastPlacedChip == null || (lastPlacedChip.Position 
				                              + lastPlacedChip.NumProngs - 1) < position) {
					lastPlacedChip = AddChip(row, position, 
				                    TRACES_PER_ROW - position - 1);
					layer.Add(lastPlacedChip);
				}
			}
			layer.Add(AddChip(row, TRACES_PER_ROW - 1, 1));
			chips.Add(layer);	
		}

	}

	private ICChip AddChip(int row, int position, int availableTraces) {
		Vector3 pos = TopLeft.transform.position;
		Vector3 startPosition = new Vector3(pos.x + ChipHSpacing * position, 
		                  TopLeft.transform.position.y, 
		                  TopLeft.transform.position.z - ChipVSpacing * row);
		ICChip chip = Instantiate(ChipPrefab, startPosition, Quaternion.identity) as ICChip;
		chip.transform.parent = transform;
		// Random.Range excludes its upper bound, so a chip gets 1..min(3, availableTraces) prongs.
		// At position 4 there are 2 traces left, so the chip gets 1 or 2 prongs and cannot reach
		// trace 6.
		int numProngs = (availableTraces <= 1) ? 1 : Random.Range(1, Mathf.Min(4, availableTraces + 1));
		chip.SetNumProngs(numProngs) ;
		chip.Position = position;
		return chip;
	}

	
	//Create Start Pattern.
	private void CreatePattern() {
		int traceStatus = Random.Range(0,128);

		//Always start with a signal on the bottom line. 
		//Makes it so there's always at least one valid solve
		traceStatus = traceStatus | 1;


		startPattern = traceStatus;
		// Bits are used lowest first while the lights are walked backward, so the last light shows
		// bit 0. Lights are only set to pass, never cleared.
		for(int i = HotLights.Length -1; i >= 0; i--) {
			if((traceStatus & 1) > 0) {
				HotLights[i].SetPass();
			}
			traceStatus = traceStatus >> 1;
		}
	} 

	private int ProcessLayer(List<ICChip> chips, int lastSequence) {
		int traceStatus = 0;

		foreach(ICChip chip in chips) {
			traceStatus = traceStatus | chip.FilterSequence(lastSequence, TRACES_PER_ROW);
		}

		return traceStatus;

	}

	private int CheckLayers() {
		int traceStatus = startPattern;

		foreach(List<ICChip> layer in chips) {
			traceStatus = ProcessLayer(layer, traceStatus);
		}

		return traceStatus;
	}

	private void SetupWires() {
		finalHotWires = 0;

		// CheckLayers recomputes from startPattern on every call, so its result depends only on
		// the chip types fixed in Start.
		int traceStatus = CheckLayers();

		for(int i = Wires.Length - 1; i >= 0; i--) {
			Wires[i].SetColor(BombGame.WireColor.red);
			Wires[i].WireIndex = i;
			Wires[i].ParentComponent = this;
			if((traceStatus & 1) == 1) {
				finalHotWires += 1;
			}
			traceStatus = traceStatus >> 1;
		}
		
	}

	public void WireSnipped(int index) {
		int traceStatus = CheckLayers();
		// Wire i maps to bit Wires.Length-1-i, as in SetupWires. With 7 wires, index 6 needs no
		// shift.
		traceStatus = traceStatus >> Wires.Length - index - 1;
		if((traceStatus & 1) == 1) {
			finalHotWires -= 1;
		} else {
			HandleStrike(InteractionTypeEnum.CutWire);
		}
		if(finalHotWires == 0) {
			HandlePass();
		}
	}
	
}
