namespace InControl
{
    // Provides a capabilities profile for the OculusRemote for apis that default to scanning for Joysticks.
    [AutoDiscover]
    public class OculusRemoteProfile : UnityInputDeviceProfile
    {
        public OculusRemoteProfile()
        {
			this.Name = "OculusRemoteProfile";
            this.Meta = "Profile that matches the Oculus Remote, but disallows its use.";
            this.JoystickNames = new[]
            {
                "Oculus Remote"
            };
            // Sensitivity 1 with dead zones from 0 to 1 leaves values unchanged. No button or
            // analog mappings are set, so a matched remote produces no controls.
            this.Sensitivity = 1.0f;
            this.LowerDeadZone = 0.0f;
            this.UpperDeadZone = 1.0f;
        }
    }
}
