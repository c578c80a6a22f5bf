/*
 * Declares a serializable enum of nine effector names covering body, shoulders, thighs, hands and
 * feet.
 */
using System;

namespace DrateRio.FinalIK
{
    [Serializable]
    public enum FullBodyBipedEffector
    {
        Body,
        LeftShoulder,
        RightShoulder,
        LeftThigh,
        RightThigh,
        LeftHand,
        RightHand,
        LeftFoot,
        RightFoot
    }
}
