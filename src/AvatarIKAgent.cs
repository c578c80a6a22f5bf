/*
 * Declares an avatar IK agent contract with a boolean Init, plus a serializable three-value Axis
 * enum.
 */
using UnityEngine;

namespace DrateRio
{
    public interface AvatarIKAgent
    {
        bool Init();
    }

    [System.Serializable]
    public enum Axis
    {
        X,
        Y,
        Z
    }
}
