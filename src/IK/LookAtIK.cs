/*
 * Turns the spine, head and eyes toward a point or a followed object, each by part of the full
 * turn. LookAt stores a point and drops any follow; LookFollow also keeps the object, so its
 * position is re-read every frame; Stop clears both. Each bone's turn is scaled by the overall
 * weight, that bone's weight, and a factor that falls as the aim moves away from the avatar's
 * forward.
 */
using System;
using UnityEngine;
using DrateRio.GarbeRex;
using DrateRio.Helper;

namespace DrateRio.IK
{
    public class LookAtIK : Solver, AvatarIKAgent, LookAtIKAgent
    {
        Transform[] bones;
        float weight = 1f;
        Vector3? aim;
        GameObject follow;

        public float BodyWeight { get; set; }
        public float HeadWeight { get; set; } = 1f;
        public float EyesWeight { get; set; } = 0.5f;
        public float ClampWeight { get; set; } = 0.5f;
        public float ClampWeightHead { get; set; } = 0.5f;
        public float ClampWeightEyes { get; set; } = 0.3f;
        public int ClampSmoothing { get; set; } = 2;
        /// <summary>
        /// Only Head must exist; a missing Spine or eye is skipped each frame.
        /// </summary>
        bool Ready => bones?[1] != null;

        public bool Init()
        {
            bones = BoneHelper.GetBoneTransformsByType(gameObject, BoneType.Spine, BoneType.Head, BoneType.LeftEye, BoneType.RightEye);
            return Ready;
        }

        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight,
            float clampWeight, float clampWeightHead, float clampWeightEyes)
        {
            (this.weight, BodyWeight, HeadWeight, EyesWeight) = (weight, bodyWeight, headWeight, eyesWeight);
            (ClampWeight, ClampWeightHead, ClampWeightEyes) = (clampWeight, clampWeightHead, clampWeightEyes);
        }

        public bool LookAt(GameObject aim) => aim != null && LookAt(aim.transform.position);

        public bool LookAt(Vector3 aim)
        {
            if (Ready)
                (this.aim, follow) = (aim, null);
            return Ready;
        }

        public bool LookFollow(GameObject aim) => LookAt(aim) && (follow = aim) != null;

        public bool Stop()
        {
            (aim, follow) = (null, null);
            return Ready;
        }

        protected override void SolverUpdate()
        {
            aim = follow?.transform.position ?? aim;
            float[] weights = { BodyWeight, HeadWeight, EyesWeight, EyesWeight }, clamps = { ClampWeight, ClampWeightHead, ClampWeightEyes, ClampWeightEyes };
            for (int i = 0; aim != null && i < bones.Length; ++i)
            {
                if (bones[i] == null)
                    continue;
                Vector3 dir = aim.Value - bones[i].position;
                // With clamp 0.5 and the aim 90 degrees off forward, f is 0.75, then 0.924 and
                // 0.993 after two smoothing passes; at 0 degrees f stays 1.
                float f = 1f - clamps[i] * Vector3.Angle(transform.forward, dir) / 180f;
                for (int n = 0; n < ClampSmoothing; ++n)
                    f = MathF.Sin(f * MathF.PI / 2);
                // Spine turns before Head, so Head's forward is measured after the spine has moved
                // it.
                bones[i].rotation = Quaternion.Slerp(Quaternion.identity, Quaternion.FromToRotation(bones[i].forward, dir), weight * weights[i] * f) * bones[i].rotation;
            }
        }
    }
}
