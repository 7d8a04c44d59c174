using System;
using System.Collections.Generic;

/// <summary>
/// The wire module of the controls tutorial: its wires stay as laid out, and a cut only reports
/// the wire's index. Nothing strikes or passes.
/// </summary>
public class TutorialWireSetComponent : BombComponent, IWireParent
{
	public List<SnippableWire> wires;

	public event Action<int> OnWireSnipped;

	protected override void Start()
	{
		base.Start();
		for (int i = 0; i < wires.Count; i++)
		{
			wires[i].WireIndex = i;
			wires[i].ParentComponent = this;
		}
	}

	public void WireSnipped(int wireIndex)
	{
		if (OnWireSnipped != null)
		{
			OnWireSnipped(wireIndex);
		}
	}
}
