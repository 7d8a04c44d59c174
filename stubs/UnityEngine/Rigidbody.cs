// Stand-in for UnityEngine.Rigidbody: holds the physics settings src sets (no simulation runs);
// position and rotation are the transform's.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        [field: SerializeField]
        public bool isKinematic { get; set; }
        [field: SerializeField]
        public bool useGravity { get; set; } = true;
        [field: SerializeField]
        public Vector3 velocity { get; set; }
        [field: SerializeField]
        public Vector3 angularVelocity { get; set; }
        [field: SerializeField]
        public float maxAngularVelocity { get; set; } = 7f;
        [field: SerializeField]
        public float maxDepenetrationVelocity { get; set; } = 1e10f;

        public Vector3 position
        {
            get { return transform.position; }
            // This moves the transform at once; Unity updates the transform only after the next
            // physics step.
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }
    }
}
