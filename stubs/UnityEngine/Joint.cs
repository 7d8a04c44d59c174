// Stand-in for UnityEngine.Joint and UnityEngine.FixedJoint: hold the connected body and break limits
// src sets; with no simulation a joint never breaks.
namespace UnityEngine
{
    public class Joint : Component
    {
        [field: SerializeField]
        public Rigidbody connectedBody { get; set; }
        [field: SerializeField]
        public Vector3 connectedAnchor { get; set; }
        [field: SerializeField]
        public float breakForce { get; set; } = float.PositiveInfinity;
        [field: SerializeField]
        public float breakTorque { get; set; } = float.PositiveInfinity;
    }

    public class FixedJoint : Joint
    {
    }
}
