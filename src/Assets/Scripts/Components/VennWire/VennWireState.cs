namespace Assets.Scripts.Components.VennWire
{
    /// <summary>
    /// What a complicated wire shows; a value type, so equal states are equal keys.
    /// </summary>
    public struct VennWireState
    {
        public bool Red;
        public bool Blue;
        public bool Star;
        public bool LED;

        public VennWireState(bool red, bool blue, bool star, bool led)
        {
            Red = red;
            Blue = blue;
            Star = star;
            LED = led;
        }
    }
}
