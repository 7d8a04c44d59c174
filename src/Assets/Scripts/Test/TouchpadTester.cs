/*
 * Colours this object's renderer red while a chosen input is held and green otherwise, as a quick
 * check of whether the right mouse button or Escape reaches the game. InputType selects which
 * input Update polls each frame. DoVerboseLogging keeps a running Escape history: each call
 * appends the pressed, held and released states as three 0/1 digits, fills one StringBuilder per
 * 150 samples, and then logs every builder collected so far.
 */
using System.Text;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Test
{
    using Input = UnityEngine.Input;

    public class TouchpadTester : MonoBehaviour
    {

        public enum InputTypeEnum
        {
            Mouse1,
            Escape,
        }

        public InputTypeEnum InputType;

        // Update is called once per frame
        void Update()
        {
            switch (InputType)
            {
                case InputTypeEnum.Mouse1:
                    // Mouse button 1 is the right button; GetMouseButton is true on every frame
                    // that it stays down.
                    GetComponent<Renderer>().material.color = Input.GetMouseButton(1) ? Color.red : Color.green;
                    break;

                case InputTypeEnum.Escape:
                    GetComponent<Renderer>().material.color = Input.GetKey(KeyCode.Escape) ? Color.red : Color.green;
                    break;
            }
        }

        protected int count = 0;
        protected List<StringBuilder> history = new List<StringBuilder>();

        private void DoVerboseLogging()
        {
            bool pressed = Input.GetKeyDown(KeyCode.Escape);
            bool held = Input.GetKey(KeyCode.Escape);
            bool released = Input.GetKeyUp(KeyCode.Escape);

            // An empty history or a builder with 150 samples starts a new builder, so count always
            // counts the samples in the newest builder.
            if (count == 150 || history.Count == 0)
            {
                count = 0;
                history.Add(new StringBuilder());
            }

            // The three digits are written in the order pressed, held, released, followed by a
            // separator.
            history[history.Count - 1].Append(pressed ? "1" : "0");
            history[history.Count - 1].Append(held ? "1" : "0");
            history[history.Count - 1].Append(released ? "1" : "0");
            history[history.Count - 1].Append(", ");
            count++;

            for (int i = 0; i < history.Count; i++)
            {
                UnityEngine.Debug.Log(string.Format("Entry {0} of {1}: {2}", i + 1, history.Count, history[i]));
            }
        }
    }
}
