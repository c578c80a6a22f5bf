/*
 * Runs Program.Play and checks the bones after its frames. The static component list keeps every
 * earlier Play's objects, so each later frame also updates them.
 */
using UnityEngine;
using DrateRio.GarbeRex;
using DrateRio.Helper;
using DrateRio.IK;
using Xunit;

public class Tests
{
    static Transform Bone(Component agent, BoneType type) => BoneHelper.GetBoneTransformByType(agent.gameObject, type);

    [Fact]
    public void MotionEditorAppliesTheEdits()
    {
        MotionEditorIK editor = Program.Play().editor;
        editor.StartEditor();
        editor.SetBonePosition(BoneType.Head, Vector3.one);
        editor.EndEditor();
        editor.StartEditor();
        PlayerLoop.Frame(0.1f);
        // Expects the edits made in Play, not the Vector3.one position from the later session.
        Assert.True(editor.GetBonePosition(BoneType.Head) == Vector3.up * 0.3f && editor.GetBoneScale(BoneType.Head) == Vector3.one * 2);
        Assert.True(editor.GetBoneRotation(BoneType.Neck) * Vector3.forward == Vector3.down);
    }

    [Fact]
    public void LookFollowTurnsTheHeadToTheMovedBall()
    {
        (MotionEditorIK editor, _, GameObject ball) = Program.Play();
        Transform head = Bone(editor, BoneType.Head);
        Assert.True(Vector3.Angle(head.forward, ball.transform.position - head.position) < 1);
    }

    [Fact]
    public void GroundStandsOnlyTheFootOverTheStepInLayersOnIt()
    {
        MotionEditorIK editor = Program.Play().editor;
        Assert.Equal(0.1f, Bone(editor, BoneType.LeftFoot).position.y, 3);
        // The left step is on layer 9, outside Layers, so that foot stays at 0.1; the right foot
        // stands on the step top at 0.2 plus the ankle height of 0.1.
        Assert.Equal(0.3f, Bone(editor, BoneType.RightFoot).position.y, 3);
    }

    [Fact]
    public void GrabHoldsTheBallInTheHandUntilStop()
    {
        (MotionEditorIK editor, GrabIK grab, GameObject ball) = Program.Play();
        Transform hand = Bone(editor, BoneType.RightHand);
        // Grab time 0.1 equals the frame's deltaTime, so the ball is attached within Play's single
        // grab frame.
        Assert.True(ball.transform.parent == hand && (hand.position - new Vector3(0.4f, 1.1f, 0.3f)).magnitude < 0.001f);
        grab.Stop();
        Assert.Null(ball.transform.parent);
    }
}
