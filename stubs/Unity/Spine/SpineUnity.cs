// Stand-in for spine-unity (Esoteric Software): skeleton components holding an animation state; no drawing.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public bool loop;
        [SerializeField] string m_animationName;
        [NonSerialized] AnimationState m_state;
        [NonSerialized] Skeleton m_skeleton;

        public AnimationState state => m_state;

        public AnimationState AnimationState => m_state;

        public Skeleton skeleton => m_skeleton;

        public string AnimationName
        {
            get => m_state == null ? m_animationName : m_state.GetCurrent(0)?.Animation.Name;
            // An empty name leaves track 0 playing in this stub, unlike spine-unity, which clears
            // the track when AnimationName is set to null or empty.
            set
            {
                if (m_state != null && !string.IsNullOrEmpty(value) && value != AnimationName)
                {
                    m_state.SetAnimation(0, value, loop);
                }
                m_animationName = value;
            }
        }

        void Awake()
        {
            Initialize(false);
        }

        public void Initialize(bool overwrite)
        {
            if (m_state != null && !overwrite)
            {
                return;
            }
            m_skeleton = new Skeleton();
            m_state = Spine.AnimationState.Create(this, m_animationName, loop);
        }
    }

    public class SkeletonGraphic : Graphic
    {
        [NonSerialized] AnimationState m_state;

        public AnimationState AnimationState => m_state;

        void Awake()
        {
            m_state = Spine.AnimationState.Create(this, null, false);
        }
    }

    public class WaitForSpineAnimationComplete : CustomYieldInstruction
    {
        bool m_done;

        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            trackEntry.Complete += e => m_done = true;
        }

        public override bool keepWaiting => !m_done;
    }

    public class MeshGenerator
    {
    }
}
