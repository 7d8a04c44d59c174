/*
 * Declares an empty class with no members or behaviour.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class LargeTextureFinder
{
}
