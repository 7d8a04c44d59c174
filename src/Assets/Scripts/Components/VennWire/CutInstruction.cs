/*
 * Cut, leave, or cut only under one of three named conditions.
 */
namespace Assets.Scripts.Components.VennWire
{
    public enum CutInstruction
    {
        Cut,
        DoNotCut,
        CutIfSerialEven,
        CutIfParallelPortPresent,
        CutIfTwoOrMoreBatteriesPresent
    }
}
