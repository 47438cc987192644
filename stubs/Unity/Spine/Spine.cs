// Stand-in for Spine skeletal animation (Spine, Spine.Unity): a plain renderer with named animations of a placeholder length.
using System.Collections.Generic;
using UnityEngine.UI;

namespace Spine
{
    public class Animation
    {
        public Animation(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public float Duration { get; set; } = 1f;
    }

    public class SkeletonData
    {
        private Dictionary<string, Animation> m_Animations = new Dictionary<string, Animation>();

        public Animation FindAnimation(string animationName)
        {
            // An unknown name creates and keeps a new one-second animation here, where Spine
            // returns null from FindAnimation and SetAnimation throws.
            if (!m_Animations.TryGetValue(animationName, out var animation))
            {
                m_Animations[animationName] = animation = new Animation(animationName);
            }
            return animation;
        }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; } = new SkeletonData();
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
    }

    public class AnimationState
    {
        private SkeletonData m_Data;

        public AnimationState(SkeletonData data)
        {
            m_Data = data;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry { Animation = m_Data.FindAnimation(animationName), Loop = loop };
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : Graphic
    {
        private Skeleton m_Skeleton;
        private AnimationState m_State;

        public Skeleton Skeleton => m_Skeleton ??= new Skeleton();
        public AnimationState AnimationState => m_State ??= new AnimationState(Skeleton.Data);
    }
}
