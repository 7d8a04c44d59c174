/*
 * Models one chip in a row of traces. SetNumProngs picks a random chip type for the prong count
 * and shows the matching model. FilterSequence then turns the row's incoming bit pattern into the
 * chip's outgoing bits. ICChipType holds a label plus lists of AND and OR masks, and each mask
 * yields one output bit. The chip's result is the OR of both lists, placed back at the chip's own
 * bit span.
 */
using UnityEngine;

public class ICChip : MonoBehaviour {

	private ICChipType[] chip3Types = new ICChipType[] { ICChipType.LS13(), 
														 ICChipType.RS13(), 
														 ICChipType.MN3(), 
														 ICChipType.NM3() };
	private ICChipType[] chip2Types = new ICChipType[] {
														 ICChipType.S4(),
				                                         ICChipType.X4()
		};
	
	public int NumProngs;
	public GameObject IC2;
	public GameObject IC3;

	public TextMesh Label;
	public int Position;

	private ICChipType type;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void SetNumProngs(int num) {
		NumProngs = num;
		

		IC2.SetActive(false);
		IC3.SetActive(false);

		// One prong gets the label-less spacer, two prongs a random two-prong type, and any other
		// count a random three-prong type.
		if(NumProngs == 1) {
			type = ICChipType.Spacer();
		} else if(NumProngs == 2) {
			IC2.SetActive(true);
			type = chip2Types[Random.Range(0, chip2Types.Length)];
		} else {
			IC3.SetActive(true);
			type = chip3Types[Random.Range(0, chip3Types.Length)];	
		}

		Label.text = type.Label;
	}


	public int FilterSequence(int sequence, int sequenceLength) {

		// Trace Position p sits at bit sequenceLength-1-p, so this shift moves the chip's
		// rightmost prong to bit 0. With length 7, Position 2 and 3 prongs, the shift is 2 and
		// traces 2..4 become bits 2..0.
		sequence = sequence >> sequenceLength - Position - NumProngs;

		int andResult = 0;
		Debug.Log(type.Label + " pos: " + Position +  " Sequence: " + sequence);
		// Filter i sets output bit Length-1-i, because each pass shifts left and the extra shift
		// is undone after the loop. A zero AND mask never fires. For S4, input 0b11 gives 0b01 and
		// 0b10 gives 0.
		for(int i = 0; i < type.AndFilters.Length; i++) {

			if(type.AndFilters[i] > 0 && (sequence & type.AndFilters[i]) == type.AndFilters[i]) {
				andResult = andResult | 1;
			}

			andResult = andResult << 1;
		}
		andResult = andResult >> 1;

		int orResult = 0;
		for(int i = 0; i < type.OrFilters.Length; i++) {

			if((sequence & type.OrFilters[i]) > 0) {
				orResult = orResult | 1;
			}
			orResult = orResult << 1;
		}
		orResult = orResult >> 1;

		return (andResult | orResult) << sequenceLength - Position - NumProngs;
	}

}

public class ICChipType {
	public string Label;
	public int[] AndFilters;
	public int[] OrFilters;

	public static ICChipType Spacer() {
		ICChipType type = new ICChipType();
		type.Label = string.Empty;
		type.AndFilters = new int[0];
		type.OrFilters = new int[] {
			1
		}; 
		return type;
	} 

	public static ICChipType LS13() {
		ICChipType type = new ICChipType();
		type.Label = "LS13";
		type.AndFilters = new int[0];
		type.OrFilters = new int[] {
			1, 4, 2
		}; 


		return type;
	}

	public static ICChipType S4() {
		ICChipType type = new ICChipType();
		type.Label = "S4";
		type.AndFilters = new int[] {
			0, 3
		};
		type.OrFilters = new int[0]; 

		return type;
	}

	public static ICChipType RS13() {
		ICChipType type = new ICChipType();
		type.Label = "RS13";
		type.AndFilters = new int[0];
		type.OrFilters = new int[] {
			1, 0, 4
		}; 

		return type;
	}

	public static ICChipType MN3() {
		ICChipType type = new ICChipType();
		type.Label = "MN3";
		type.AndFilters = new int[] {
			0, 6, 0
		};
		type.OrFilters = new int[] {
			0, 0, 1
		}; 

		return type;
	}

	public static ICChipType NM3() {
		ICChipType type = new ICChipType();
		type.Label = "NM3";
		type.AndFilters = new int[0];
		type.OrFilters = new int[] {
			4, 2, 1
		}; 

		return type;
	}

	public static ICChipType X4() {
		ICChipType type = new ICChipType();
		type.Label = "X4";
		type.AndFilters = new int[0];
		type.OrFilters = new int[] {
			0, 1
		}; 
		return type;
	}

}
