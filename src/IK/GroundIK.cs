/*
 * Stands the feet on colliders in Layers. Each frame, for the left leg and then the right, a ray
 * is cast down from hip height above the foot. On a hit, the leg chain is solved so that the foot
 * sits at the hit point plus the ankle height measured at Init.
 */
using System;
using UnityEngine;
using DrateRio.GarbeRex;
using DrateRio.Helper;

namespace DrateRio.IK
{
    public class GroundIK : Solver, AvatarIKAgent, GroundIKAgent
    {
        Transform[] legs;
        float[] ankleHeights;
        bool grounding;

        public LayerMask Layers { get; set; }

        public bool Init()
        {
            Transform[] bones = BoneHelper.GetBoneTransformsByType(gameObject, BoneType.LeftUpperLeg, BoneType.LeftLowerLeg, BoneType.LeftFoot,
                BoneType.RightUpperLeg, BoneType.RightLowerLeg, BoneType.RightFoot);
            if (Array.IndexOf(bones, null) >= 0)
                return false;
            (legs, ankleHeights) = (bones, new[] { bones[2].position.y - transform.position.y, bones[5].position.y - transform.position.y });
            return true;
        }

        public bool Start() => grounding = legs != null;

        public bool Stop()
        {
            grounding = false;
            return legs != null;
        }

        protected override void SolverUpdate()
        {
            for (int i = 0; grounding && i < legs.Length; i += 3)
            {
                Vector3 hip = legs[i].position, foot = legs[i + 2].position;
                // The ray length is twice the hip's height over the root, for example 1.8 for a
                // hip at 0.9.
                if (Physics.Raycast(new(foot.x, hip.y, foot.z), Vector3.down, out RaycastHit hit, (hip.y - transform.position.y) * 2, Layers))
                    BoneHelper.SolveChain(legs[i..(i + 3)], hit.point + Vector3.up * ankleHeights[i / 3], transform.forward);
            }
        }
    }
}
