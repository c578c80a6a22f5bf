/*
 * Builds a minimal humanoid out of named transforms, runs the IK components on it for two stub
 * frames and prints where the bones end up. The first frame runs inside a motion-editor session;
 * before the second, look-at follows a ball, grounding is turned on over two steps, and the grab
 * of the moved ball starts. Components update in the order they were added, so look-at, grounding
 * and grab solve in that sequence.
 */
using System;
using UnityEngine;
using DrateRio.GarbeRex;
using DrateRio.Helper;
using DrateRio.IK;

// Plays the engine's part: builds the objects, adds the components and runs frames.
public static class Program
{
    // 站在原点、面朝z轴、手臂下垂的模型
    public static GameObject Avatar()
    {
        GameObject avatar = new("Avatar");
        // Hips sit at y 1, Spine 1.2, Neck 1.4 and Head 1.6; the arm runs 1.4, 1.1, 0.8 and each
        // leg 0.9, 0.5, 0.1, so the feet start 0.1 above the root.
        Chain(avatar, 0, 1f, 0.2f, "Hips", "Spine", "Neck", "Head");
        Chain(avatar, 0.2f, 1.4f, -0.3f, "RightUpperArm", "RightLowerArm", "RightHand");
        Chain(avatar, -0.1f, 0.9f, -0.4f, "LeftUpperLeg", "LeftLowerLeg", "LeftFoot");
        Chain(avatar, 0.1f, 0.9f, -0.4f, "RightUpperLeg", "RightLowerLeg", "RightFoot");
        return avatar;
    }

    static void Chain(GameObject avatar, float x, float y, float step, params string[] names)
    {
        Transform parent = avatar.transform;
        foreach (string name in names)
        {
            Transform bone = new GameObject(name).transform;
            bone.position = new(x, y, 0);
            bone.parent = parent;
            (parent, y) = (bone, y + step);
        }
    }

    public static (MotionEditorIK editor, GrabIK grab, GameObject ball) Play()
    {
        GameObject avatar = Avatar(), ball = new("Ball");
        MotionEditorIK editor = avatar.AddComponent<MotionEditorIK>();
        LookAtIK look = avatar.AddComponent<LookAtIK>();
        GroundIK ground = avatar.AddComponent<GroundIK>();
        GrabIK grab = avatar.AddComponent<GrabIK>();
        editor.Init();
        editor.StartEditor();
        editor.SetBonePosition(BoneType.Head, Vector3.up * 0.3f);
        editor.SetBoneRotation(BoneType.Neck, Quaternion.FromToRotation(Vector3.forward, Vector3.down));
        editor.SetBoneScale(BoneType.Head, Vector3.one * 2);
        // Look-at has no aim, grounding is off and grab has no target yet, so their updates change
        // nothing on this frame.
        PlayerLoop.Frame(0.1f);
        editor.EndEditor();
        // The layer-8 box lies under the right foot at x 0.1 and the layer-9 one under the left
        // foot; each spans y 0 to 0.2, and only layer 8 is in ground.Layers.
        for (int layer = 8; layer < 10; ++layer)
        {
            GameObject step = new("Step") { layer = layer };
            step.transform.position = new(layer == 8 ? 0.1f : -0.1f, 0.1f, 0);
            step.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
        }
        ground.Layers = 1 << 8;
        look.Init();
        look.LookFollow(ball);
        ground.Init();
        ground.Start();
        grab.Init();
        grab.Start(ball.transform, ball, out _, 0.1f);
        ball.transform.position = new(0.4f, 1.1f, 0.3f);
        PlayerLoop.Frame(0.1f);
        Transform Bone(BoneType type) => BoneHelper.GetBoneTransformByType(avatar, type);
        Console.WriteLine($"edit: Head {editor.GetBonePosition(BoneType.Head)} x{editor.GetBoneScale(BoneType.Head)}, Neck forward {editor.GetBoneRotation(BoneType.Neck) * Vector3.forward}\n" +
            $"look-at: Head faces {Bone(BoneType.Head).forward}, ball at {ball.transform.position - Bone(BoneType.Head).position}\n" +
            $"grounding: feet {Bone(BoneType.LeftFoot).position} {Bone(BoneType.RightFoot).position}\n" +
            $"grab: hand {Bone(BoneType.RightHand).position} holds ball: {ball.transform.parent == Bone(BoneType.RightHand)}");
        return (editor, grab, ball);
    }

    public static void Main() => Play();
}
