/*
 * Measures how button state behaves around a stalled frame. Pressing testButton2 starts a run, and
 * the next frame burns time in a busy loop. Every later frame appends the time and a
 * down/held/released digit triple to a log. After more than ten frames in a row with no input, the
 * run ends and the log goes to the console. The static useInControl switch makes both this tester
 * and InputCube read InControl Action buttons instead of Unity's named buttons.
 */
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Test
{
    using Input = UnityEngine.Input;

    public class InputBufferTester : MonoBehaviour
    {
        protected bool isTestActive;
        protected StringBuilder log;
        protected int numFramesNoInput;
        protected bool shouldDoLongFrame = false;
        protected bool resetInputAxesAfterLongFrame = false;

        /// <summary>
        /// Shared by every tester and every InputCube; when true, InControl buttons are read
        /// instead of Unity's named virtual buttons.
        /// </summary>
        public static bool useInControl;

        private void Update()
        {
            if (isTestActive)
            {
                // Fires only on the first active Update after StartTest, because the flag is
                // cleared straight after the stall.
                if (shouldDoLongFrame)
                {
                    DoLongFrame();
                    shouldDoLongFrame = false;

                    if (resetInputAxesAfterLongFrame)
                    {
                        log.AppendLine(Time.realtimeSinceStartup + ": ResetInputAxes()");
                        // Runs only when resetInputAxesAfterLongFrame is set, and clears Unity's
                        // axis and button state after the stall.
                        Input.ResetInputAxes();
                    }
                }

                var curTime = Time.realtimeSinceStartup;
                var down = false;
                var pressed = false;
                var up = false;
                if (useInControl)
                {
                    down = InControl.InputManager.ActiveDevice.Action1.WasPressed;
                    pressed = InControl.InputManager.ActiveDevice.Action1.IsPressed;
                    up = InControl.InputManager.ActiveDevice.Action1.WasReleased;
                }
                else
                {
                    var buttonName = "testButton1";
                    down = Input.GetButtonDown(buttonName);
                    pressed = Input.GetButton(buttonName);
                    up = Input.GetButtonUp(buttonName);
                }

                // Each line reads like '12.5: 010', where the digits are down, held and released
                // for this frame.
                log.Append(curTime + ": ");
                log.Append(down ? "1" : "0");
                log.Append(pressed ? "1" : "0");
                log.Append(up ? "1" : "0");
                log.Append("\n");

                if (!down && !pressed && !up)
                {
                    numFramesNoInput++;

                    // The eleventh frame in a row with all three values false ends the test; any
                    // input resets the count.
                    if (numFramesNoInput > 10)
                    {
                        EndTest();
                    }
                }
                else
                {
                    numFramesNoInput = 0;
                }
            }
            else if (Input.GetButtonDown("testButton2"))
            {
                StartTest();
            }
        }

        [ContextMenu("Start Test")]
        protected void StartTest()
        {
            // Green marks a running test and EndTest sets it grey, so both need a Renderer on this
            // object.
            GetComponent<Renderer>().material.color = Color.green;

            var curTime = Time.realtimeSinceStartup;
            isTestActive = true;
            // Defers the stall to the next Update call.
            shouldDoLongFrame = true;
            numFramesNoInput = 0;
            // Each run gets a fresh log; the log stays null until the first StartTest.
            log = new StringBuilder();
            log.AppendLine(string.Format("Test started: {0} ({1})", curTime, (useInControl ? "InControl" : "Unity" )));
        }

        protected void EndTest()
        {
            var curTime = Time.realtimeSinceStartup;
            isTestActive = false;
            log.AppendLine("Test complete: " + curTime);
            Debug.Log(log);

            GetComponent<Renderer>().material.color = Color.grey;
        }

        protected void DoLongFrame()
        {
            int i, j, k;

            // A billion iterations of throwaway arithmetic that only hold the main thread and make
            // this frame very long.
            for (i = 0; i < 1000000000; i++)
            {
                j = i + 2;
                k = j + 1;
                j = k - 1;
            }

            var curTime = Time.realtimeSinceStartup;
            log.AppendLine("Long frame completed: " + curTime);
        }
    }

    /// <summary>
    /// Colours its renderer with Color while the chosen event holds for its button, and grey
    /// otherwise.
    /// </summary>
    public class InputCube : MonoBehaviour
    {
        public enum InputEventEnum
        {
            Down,
            Pressed,
            Released
        }

        public InputEventEnum InputEvent;

        public Color Color;

        /// <summary>
        /// On the InControl path, 1 to 4 selects Action1 to Action4 and any other value falls back
        /// to Action1. On the Unity path it forms 'testButton' plus this number.
        /// </summary>
        public int ButtonNum;

        private void Update()
        {
            bool down = false;
            bool pressed = false;
            bool up = false;

            if (InputBufferTester.useInControl)
            {
                var button = InControl.InputManager.ActiveDevice.Action1;
                switch (ButtonNum)
                {
                    case 1:
                        button = InControl.InputManager.ActiveDevice.Action1;
                        break;
                    case 2:
                        button = InControl.InputManager.ActiveDevice.Action2;
                        break;
                    case 3:
                        button = InControl.InputManager.ActiveDevice.Action3;
                        break;
                    case 4:
                        button = InControl.InputManager.ActiveDevice.Action4;
                        break;
                }
                down = button.WasPressed;
                pressed = button.IsPressed;
                up = button.WasReleased;
            }
            else
            {
                var buttonName = "testButton" + ButtonNum;
                down = Input.GetButtonDown(buttonName);
                pressed = Input.GetButton(buttonName);
                up = Input.GetButtonUp(buttonName);
            }

            switch (InputEvent)
            {
                // Down and Released are true for one frame only, so those cubes flash, while a
                // Pressed cube stays lit for as long as the button is held.
                case InputEventEnum.Down:
                    GetComponent<Renderer>().material.color = down ? Color : Color.grey;
                    break;

                case InputEventEnum.Pressed:
                    GetComponent<Renderer>().material.color = pressed ? Color : Color.grey;
                    break;

                case InputEventEnum.Released:
                    GetComponent<Renderer>().material.color = up ? Color : Color.grey;
                    break;
            }
        }
    }
}
