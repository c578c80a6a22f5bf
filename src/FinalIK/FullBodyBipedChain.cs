/*
 * Declares a serializable enum naming four limb chains: both arms and both legs.
 */
using System;

namespace DrateRio.FinalIK
{
    [Serializable]
    public enum FullBodyBipedChain
    {
        LeftArm,
        RightArm,
        LeftLeg,
        RightLeg
    }
}
