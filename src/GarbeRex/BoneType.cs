/*
 * BoneHelper searches for each member's name as a transform name, so a model must name its bones
 * exactly like these members.
 */
namespace DrateRio.GarbeRex
{
    /// <summary>
    /// 人形骨骼类型，与骨骼节点同名
    /// </summary>
    public enum BoneType
    {
        Hips,
        Spine,
        Chest,
        Neck,
        Head,
        LeftEye,
        RightEye,
        LeftUpperArm,
        LeftLowerArm,
        LeftHand,
        RightUpperArm,
        RightLowerArm,
        RightHand,
        LeftUpperLeg,
        LeftLowerLeg,
        LeftFoot,
        RightUpperLeg,
        RightLowerLeg,
        RightFoot
    }
}
