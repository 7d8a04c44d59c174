/*
 * Folds a GameObject's local scale into its mesh vertices and BoxCollider size and center, then
 * resets the scale to one so the object keeps its look at unit scale. Awake runs this once on the
 * owning object, and the context-menu entry runs it on demand. When children are included, each
 * child is baked recursively after the parent, using the scale the parent passed down to it.
 */
using UnityEngine;

public class BakeScale : MonoBehaviour
{
    /// <summary>
    /// When true, every descendant is baked too, each with its own resulting local scale.
    /// </summary>
    public bool IncludeChildren;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(BakeScale));

    private void Awake()
    {
        Bake(gameObject, IncludeChildren);
    }

    public static void Bake(GameObject go, bool includeChildren)
    {
        MeshFilter mf = go.GetComponent<MeshFilter>();
        if (mf != null)
        {
            // Reading mf.mesh gives this object its own mesh instance, so the shared mesh asset is
            // left unchanged.
            Mesh m = mf.mesh;
            if (m != null)
            {
                Vector3[] v = m.vertices;
                Vector3[] vNew = new Vector3[v.Length];
                Vector3 s = go.transform.localScale;
                for (int i = 0; i < vNew.Length; ++i)
                {
                    Vector3 vOld = v[i];
                    // Each axis is multiplied separately: vertex (1, 2, 3) under scale (2, 2, 2)
                    // becomes (2, 4, 6).
                    vNew[i] = new Vector3(vOld.x * s.x, vOld.y * s.y, vOld.z * s.z);
                }
                m.vertices = vNew;
                InstanceDestroyer.AddObjectToDestroy(go, m);
            }
        }

        BoxCollider[] bcs = go.GetComponents<BoxCollider>();
        foreach (BoxCollider bc in bcs)
        {
            Vector3 s = go.transform.localScale;
            // A non-uniform scale is only logged; the size and center below are still multiplied
            // axis by axis.
            if (!Mathf.Approximately(s.x, s.y) || !Mathf.Approximately(s.y, s.z))
            {
                logger.ErrorFormat("Trying to apply a non-uniform scale of ({1}, {2}, {3}) on {0}, but it has a BoxCollider. " +
                        "This BoxCollider will not be scaled correctly!",
                    go.name, s.x, s.y, s.z);
            }
            bc.size = new Vector3(bc.size.x * s.x, bc.size.y * s.y, bc.size.z * s.z);
            bc.center = new Vector3(bc.center.x * s.x, bc.center.y * s.y, bc.center.z * s.z);
        }
        if(go.GetComponent<MeshCollider>() != null)
        {
            logger.ErrorFormat("Trying to bake scale on {0}, but it has a MeshCollider. " +
                    "This MeshCollider will not be scaled!",
                go.name);
        }
        if (go.GetComponent<CapsuleCollider>() != null)
        {
            logger.ErrorFormat("Trying to bake scale on {0}, but it has a CapsuleCollider. " +
                    "This CapsuleCollider will not be scaled!",
                go.name);
        }
        if (go.GetComponent<SphereCollider>() != null)
        {
            logger.ErrorFormat("Trying to bake scale on {0}, but it has a SphereCollider. " +
                    "This SphereCollider will not be scaled!",
                go.name);
        }

        // Children are collected first because changing their parent shifts the indices that
        // GetChild uses.
        Transform[] children = new Transform[go.transform.childCount];
        for (int i = 0; i < children.Length; ++i)
        {
            children[i] = go.transform.GetChild(i);
        }
        for (int i = 0; i < children.Length; ++i)
        {
            // Assigning parent keeps world transforms. A child with local scale 1 under a parent
            // of scale 2 ends with local scale 2, and it keeps its world size once it is
            // reattached to the unit-scaled parent.
            children[i].parent = null;
        }
        go.transform.localScale = Vector3.one;
        for (int i = 0; i < children.Length; ++i)
        {
            children[i].parent = go.transform;
        }

        if (includeChildren)
        {
            for (int i = 0; i < go.transform.childCount; ++i)
            {
                Bake(go.transform.GetChild(i).gameObject, true);
            }
        }
    }

    [ContextMenu("Perform Bake")]
    public void TestBake()
    {
        Bake(gameObject, IncludeChildren);
    }
}
