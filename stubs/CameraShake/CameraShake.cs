// Stand-in for the camera shake package: the camera does not move; each shake is counted and printed.
using UnityEngine;

namespace Thinksquirrel.Utilities
{
    public static class CameraShake
    {
        public static int Shakes { get; private set; }

        public static void ShakeAll()
        {
            Shakes++;
            Debug.Log("Camera shake");
        }
    }
}
