// Stand-in for the studio's cross-promotion package: nothing is shown; starting it is printed and kept.
using UnityEngine;

namespace SelriniaPromotions
{
    public static class SelriniaPromo
    {
        public static bool Started { get; internal set; }

        public static void StartSelriniaPromo()
        {
            Started = true;
            Debug.Log("Cross-promotion started");
        }
    }
}
