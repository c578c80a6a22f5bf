/*
 * Looks up bones by their BoneType names and bends transform chains toward a target, one joint at
 * a time from the end back to the root.
 */
using System;
using UnityEngine;
using DrateRio.GarbeRex;

namespace DrateRio.Helper
{
    public static class BoneHelper
    {
        public static Transform GetBoneTransformByType(GameObject model, BoneType type) => Find(model.transform, type.ToString());

        public static Transform[] GetBoneTransformsByType(GameObject model, params BoneType[] types) => Array.ConvertAll(types, type => GetBoneTransformByType(model, type));

        static Transform Find(Transform parent, string name)
        {
            Transform found = null;
            // Searches children in index order, each subtree before the next sibling; the first
            // match wins, the starting transform itself is never compared, and no match gives
            // null.
            for (int i = 0; i < parent.childCount && found == null; ++i)
            {
                Transform child = parent.GetChild(i);
                found = child.name == name ? child : Find(child, name);
            }
            return found;
        }

        public static Quaternion RotateValue(this Quaternion from, Quaternion to) => Quaternion.Inverse(from) * to;

        // 逐节转向target直到末端到达，链伸直时先向bend弯
        public static void SolveChain(Transform[] chain, Vector3 target, Vector3 bend)
        {
            Transform end = chain[^1];
            for (int n = 0; n < 100 && (end.position - target).magnitude > 1e-4f; ++n)
            {
                for (int i = chain.Length - 2; i >= 0; --i)
                {
                    Vector3 toEnd = end.position - chain[i].position, toTarget = target - chain[i].position;
                    // If end and target lie on one line, the joint is instead turned a little
                    // toward toEnd - bend * 0.01, so a straight chain starts folding in the plane
                    // of toEnd and bend.
                    bool straight = Vector3.Cross(toEnd, toTarget).magnitude < 1e-6f;
                    chain[i].rotation = Quaternion.FromToRotation(toEnd, straight ? toEnd - bend * 0.01f : toTarget) * chain[i].rotation;
                }
            }
        }
    }
}
