/*
 * Reaches the right arm to a grab point over a given time, then parents the grabbed object to the
 * hand; HandFit separately eases the hand's world rotation toward another object's. Init must
 * succeed before Start or HandFit accept a target. SolverUpdate advances both blends every frame,
 * and Stop gives the object back the parent it had at Start.
 */
using System;
using UnityEngine;
using DrateRio.GarbeRex;
using DrateRio.Helper;

namespace DrateRio.IK
{
    public class GrabIK : Solver, AvatarIKAgent, GrabIKAgent
    {
        Transform[] arm;
        Transform grabPosition, formerParent;
        GameObject grabTarget, fitTarget;
        float grabTime, grabWeight, fitTime, fitWeight;

        public bool Init()
        {
            arm = BoneHelper.GetBoneTransformsByType(gameObject, BoneType.RightUpperArm, BoneType.RightLowerArm, BoneType.RightHand);
            // Any missing bone leaves arm null, which Check then reports as not initialised.
            arm = Array.IndexOf(arm, null) < 0 ? arm : null;
            return arm != null;
        }

        Transform hand => arm?[2];

        public bool Start(Transform grabPosition, GameObject target, out string errorText, float time)
        {
            errorText = Check(target) ?? (grabPosition == null ? "抓取位置为空" : null);
            if (errorText == null)
                (this.grabPosition, grabTarget, formerParent, grabTime, grabWeight) = (grabPosition, target, target.transform.parent, time, 0);
            return errorText == null;
        }

        public bool HandFit(GameObject target, out string errorText, float time)
        {
            errorText = Check(target);
            if (errorText == null)
                (fitTarget, fitTime, fitWeight) = (target, time, 0);
            return errorText == null;
        }

        public bool Stop()
        {
            if (grabTarget != null && grabTarget.transform.parent == hand)
                grabTarget.transform.parent = formerParent;
            (grabTarget, fitTarget) = (null, null);
            return hand != null;
        }

        protected override void SolverUpdate()
        {
            if (grabTarget != null && grabTarget.transform.parent != hand)
            {
                grabWeight = Rise(grabWeight, grabTime);
                // The target is the current hand position moved by grabWeight toward the grab
                // point, so once the weight reaches 1 the hand is solved onto the point itself and
                // the object is attached.
                BoneHelper.SolveChain(arm, hand.position + (grabPosition.position - hand.position) * grabWeight, Vector3.down);
                if (grabWeight >= 1f)
                    grabTarget.transform.parent = hand;
            }
            if (fitTarget != null)
                hand.rotation = Quaternion.Slerp(hand.rotation, fitTarget.transform.rotation, fitWeight = Rise(fitWeight, fitTime));
        }

        string Check(GameObject target) => hand == null ? "未初始化" : target == null ? "抓取目标为空" : null;

        /// <summary>
        /// For example, time 0.5 with deltaTime 0.1 gives 0.2, 0.4 and so on up to 1; a time of 0
        /// or less gives 1 at once.
        /// </summary>
        static float Rise(float weight, float time) => time <= 0 ? 1f : Math.Min(weight + Time.deltaTime / time, 1f);
    }
}
