/*
 * Declares a look-at IK contract: per-part weight and clamp properties, an integer clamp
 * smoothing, a combined weight setter, and LookAt, LookFollow and Stop calls that return bools.
 */
using UnityEngine;

namespace DrateRio
{
    public interface LookAtIKAgent
    {
        float BodyWeight { get; set; }
        float HeadWeight { get; set; }
        float EyesWeight { get; set; }

        float ClampWeight { get; set; }
        float ClampWeightHead { get; set; }
        float ClampWeightEyes { get; set; }

        int ClampSmoothing { get; set; }

        /// <summary>
        /// Optional arguments default to zero body weight, full head weight and half eye weight,
        /// with clamps at 0.5 except eyes at 0.3.
        /// </summary>
        void SetLookAtWeight(float weight,
                             float bodyWeight = 0.0f,
                             float headWeight = 1.0f,
                             float eyesWeight = 0.5f,
                             float clampWeight = 0.5f,
                             float clampWeightHead = 0.5f,
                             float clampWeightEyes = 0.3f);

        bool LookAt(GameObject aim);
        bool LookAt(Vector3 aim);
        bool LookFollow(GameObject aim);
        bool Stop();
    }
}
