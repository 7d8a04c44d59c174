/// <summary>
/// A module with wires: a wire tells it when it has been cut.
/// </summary>
public interface IWireParent
{
	void WireSnipped(int wireIndex);
}
