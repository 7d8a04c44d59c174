/*
 * The empty Start override stops the base Room Start from running here.
 */
using UnityEngine;

public class UnlockRoom : Room
{
    protected override void Start()
    {
    }
}
