namespace Assets.Scripts.Pacing {
    /// <summary>
    /// The moments of a round at which the PaceMaker may pick a pacing action.
    /// </summary>
    public enum PaceEvent {
        OneMinuteLeft,
        Idle_DoingWell
    }
}
