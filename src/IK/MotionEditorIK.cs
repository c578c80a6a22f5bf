/*
 * Lets an editor move, rotate and scale bones of this object's skeleton through the Solver update.
 * Init maps each BoneType to the Transform found under this object and must run before any Set
 * call. While editing is on, each Set call queues a target value. Each SolverUpdate first turns
 * the queued targets into per-bone differences from the current local transform, then adds those
 * differences to the bones. PauseEditor keeps the stored differences for ResumeEditor, while
 * EndEditor discards them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DrateRio.Helper;
using DrateRio.GarbeRex;

namespace DrateRio.IK
{
    /// <summary>
    /// 动作编辑器操作骨骼的IK解决者
    /// </summary>
    public class MotionEditorIK : Solver
    {
        /// <summary>
        /// Gates the Set methods and ControlModel, but not ComputeDifferenceValue.
        /// </summary>
        bool editing = false;

        /// <summary>
        /// Serves both as a queued target and as a stored per-bone difference; a zero Position or
        /// Scale, or an identity Rotation, means that component is unset.
        /// </summary>
        private class BoneValue
        {
            public BoneType boneType;

            public Vector3 Position;
            public Quaternion Rotation;
            public Vector3 Scale ;

            public BoneValue() 
            {
                this.Position = Vector3.zero;
                this.Rotation = Quaternion.identity;
                // Scale starts at zero rather than one so that zero can mark "no scale given".
                this.Scale = Vector3.zero;
            }
        }

        /// <summary>
        /// Only bones that BoneHelper found are present, so any key taken from it or checked
        /// against it resolves to a Transform.
        /// </summary>
        private Dictionary<BoneType, Transform> BoneTransformDic = new Dictionary<BoneType, Transform>();
        List<BoneValue> tempValues = new List<BoneValue>();
        /// <summary>
        /// Holds at most one entry per bone, and the entry persists until EndEditor; a later
        /// request for a bone overwrites only the components that request sets.
        /// </summary>
        List<BoneValue> DifferenceValues = new List<BoneValue>();

        public bool Init()
        {
            // Dictionary.Add throws on a duplicate key, so calling Init a second time without
            // clearing the map fails.
            foreach (BoneType type in System.Enum.GetValues(typeof(BoneType)))
            {
                Transform bone = BoneHelper.GetBoneTransformByType(gameObject, type);
                if (bone != null)
                {
                    BoneTransformDic.Add(type, bone);
                }
            }

            return true;
        }

        protected override void SolverUpdate()
        {
            // Differences are computed from the current transforms before ControlModel changes
            // them in the same update.
            ComputeDifferenceValue();
            ControlModel();
        }

        void ComputeDifferenceValue() 
        {
            for (int i = 0; i < tempValues.Count; ++i) 
            {
                if (BoneTransformDic.ContainsKey(tempValues[i].boneType)) 
                {
                    BoneValue value = DifferenceValues.Find(entry => entry.boneType == tempValues[i].boneType);
                    if (value == null) 
                    {
                        value = new BoneValue();
                        value.boneType = tempValues[i].boneType;
                        DifferenceValues.Add(value);
                    }
                    // Example: the bone's localPosition is (1,0,0) and the target is (3,0,0), so
                    // the stored difference is (2,0,0). A target of exactly zero is skipped, and
                    // so is a Scale of zero.
                    if (tempValues[i].Position != Vector3.zero)
                        value.Position = tempValues[i].Position - BoneTransformDic[tempValues[i].boneType].localPosition;
                    if (tempValues[i].Rotation != Quaternion.identity)
                        value.Rotation = BoneTransformDic[tempValues[i].boneType].localRotation.RotateValue(tempValues[i].Rotation);
                    if (tempValues[i].Scale != Vector3.zero)
                        value.Scale = tempValues[i].Scale - BoneTransformDic[tempValues[i].boneType].localScale;
                }
            }

            // Requests are consumed once, so each target is converted against the transform only
            // on the update after it was set.
            tempValues.Clear();
        }

        void ControlModel() 
        {
            // When paused, differences stay stored but are not applied.
            if (!editing)
                return;

            for (int i = 0; i < DifferenceValues.Count; ++i)
            {
                // Every stored difference is added to its bone on each call while editing, not
                // just once, until EndEditor clears the list.
                Transform bone = BoneTransformDic[DifferenceValues[i].boneType];

                if (DifferenceValues[i].Position != Vector3.zero)
                    bone.localPosition += DifferenceValues[i].Position;

                if (DifferenceValues[i].Rotation != Quaternion.identity)
                    bone.localRotation = bone.localRotation * DifferenceValues[i].Rotation;

                if (DifferenceValues[i].Scale != Vector3.zero)
                    bone.localScale += DifferenceValues[i].Scale;

            }
        }

        /// <summary>
        /// 开启编辑
        /// </summary>
        public bool StartEditor() 
        {
            editing = true;
            return true;
        }

        /// <summary>
        /// 结束编辑
        /// </summary>
        public bool EndEditor() 
        {
            editing = false;
            // Clearing here, unlike PauseEditor, drops every stored difference, so ResumeEditor
            // after EndEditor applies nothing until new values are set.
            DifferenceValues.Clear();
            tempValues.Clear();
            return true;
        }

        /// <summary>
        /// 继续编辑
        /// </summary>
        public bool ResumeEditor()
        {
            editing = true;
            return true;
        }

        /// <summary>
        /// 暂停编辑
        /// </summary>
        public bool PauseEditor()
        {
            editing = false;
            return true;
        }


        /// <summary>
        /// 设置骨骼位置
        /// </summary>
        public bool SetBonePosition(BoneType boneType,Vector3 position)
        {
            if (!editing)
                return false;

            if (!BoneTransformDic.ContainsKey(boneType))
            {
                Debug.LogError("找不到对应骨骼");
                return false;
            }

            BoneValue value = new BoneValue();
            value.boneType = boneType;
            value.Position = position;

            // Several calls for one bone before an update all queue; the last one processed wins
            // for each component.
            tempValues.Add(value);

            return true;
        }

        /// <summary>
        /// 设置骨骼朝向
        /// </summary>
        public bool SetBoneRotation(BoneType boneType,Quaternion rotation)
        {
            if (!editing)
                return false;

            // Unlike the position and scale setters, a missing bone fails without logging.
            if (!BoneTransformDic.ContainsKey(boneType))
                return false;

            BoneValue value = new BoneValue();
            value.boneType = boneType;
            value.Rotation = rotation;

            tempValues.Add(value);

            return true;
        }


        /// <summary>
        /// 设置骨骼缩放
        /// </summary>
        public bool SetBoneScale(BoneType boneType, Vector3 scale)
        {
            if (!editing)
                return false;

            if (!BoneTransformDic.ContainsKey(boneType))
            {
                Debug.LogError("找不到对应骨骼");
                return false;
            }

            BoneValue value = new BoneValue();
            value.boneType = boneType;
            value.Scale = scale;

            tempValues.Add(value);

            return true;
        }

        /// <summary>
        /// 获取骨骼的位置
        /// </summary>
        public Vector3 GetBonePosition(BoneType type) 
        { 
            if(BoneTransformDic.ContainsKey(type))
            {
                return BoneTransformDic[type].localPosition;
            }

            Debug.LogError("找不到对应骨骼");
            // The fallback is this object's world position rather than a local bone value; the
            // rotation getter likewise returns world rotation.
            return this.transform.position;
        }

        /// <summary>
        /// 获取骨骼的朝向
        /// </summary>
        public Quaternion GetBoneRotation(BoneType type)
        {
            if (BoneTransformDic.ContainsKey(type))
            {
                return BoneTransformDic[type].localRotation;
            }

            Debug.LogError("找不到对应骨骼");
            return this.transform.rotation;
        }


        /// <summary>
        /// 获取骨骼的缩放
        /// </summary>
        public Vector3 GetBoneScale(BoneType type)
        {
            if (BoneTransformDic.ContainsKey(type))
            {
                return BoneTransformDic[type].localScale;
            }

            Debug.LogError("找不到对应骨骼");
            return this.transform.localScale;
        }

    }
}
