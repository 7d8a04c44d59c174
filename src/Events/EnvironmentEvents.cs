/*
 * Static notifications for the lights switching on or off and for the alarm clock changing; each
 * callback gets a single bool.
 */
namespace Events
{
    public class EnvironmentEvents
    {
        public delegate void LightsOnEvent(bool initialState);
        public static LightsOffEvent OnLightsOn;

        public delegate void LightsOffEvent(bool initialState);
        public static LightsOffEvent OnLightsOff;

        public delegate void AlarmClockChangeEvent(bool on);
        public static AlarmClockChangeEvent OnAlarmClockChange;
    }
}
