/*
 * Empty marker component; only its presence on a GameObject carries meaning.
 */
using UnityEngine;

public class ExcludeFromRenderQueueOffset : MonoBehaviour { }
