/*
 * Holds the size ranges and height bounds that PlatformManager reads for each segment prefab.
 */
using UnityEngine;

public class Segment : MonoBehaviour
{
    public Vector3 MinSize;
    public Vector3 MaxSize;

    public float MinY;
    public float MaxY;
}
