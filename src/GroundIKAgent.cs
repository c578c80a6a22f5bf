/*
 * Declares a ground IK contract with a settable LayerMask and boolean Start and Stop.
 */
using UnityEngine;

namespace DrateRio
{
    public interface GroundIKAgent
    {
        LayerMask Layers { get; set; }

        bool Start();
        bool Stop();
    }
}
