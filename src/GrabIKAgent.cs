/*
 * Declares a grab IK contract whose Start and HandFit report failure through errorText, with time
 * defaulting to 1.
 */
using UnityEngine;

namespace DrateRio
{
    public interface GrabIKAgent
    {
        bool Start(Transform grabPosition, GameObject target, out string errorText, float time = 1f);
        bool HandFit(GameObject target, out string errorText, float time = 1f);
        bool Stop();
    }
}
