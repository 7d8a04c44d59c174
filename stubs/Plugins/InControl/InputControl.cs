// Stand-in for InControl's input controls (OneAxisInputControl and the device's InputControl): a
// value with its pressed state this frame and the frame before, usable as a float.
namespace InControl
{
    public class OneAxisInputControl
    {
        private float lastValue;

        public float Value { get; private set; }

        public bool IsPressed
        {
            get { return Value != 0f; }
        }

        public bool WasPressed
        {
            get { return Value != 0f && lastValue == 0f; }
        }

        public bool WasReleased
        {
            get { return Value == 0f && lastValue != 0f; }
        }

        internal void Commit(float value)
        {
            lastValue = Value;
            Value = value;
        }

        public static implicit operator float(OneAxisInputControl control)
        {
            return control.Value;
        }
    }

    public class InputControl : OneAxisInputControl
    {
    }
}
