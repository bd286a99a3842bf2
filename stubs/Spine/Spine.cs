// Stands in for the Spine runtime (Spine: AnimationState, TrackEntry, Skeleton, Skin) and its Unity UI components
// (Spine.Unity: SkeletonGraphic, BoneFollowerGraphic). Nothing is drawn: SetAnimation records the
// animation, and a non-looping one completes on the next frame and fires its Complete handlers.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public Animation(string name) { Name = name; }
        public override string ToString() => Name;
    }

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }

        /// <summary>Fires when a non-looping animation has played to its end.</summary>
        public event AnimationState.TrackEntryDelegate Complete;

        internal int m_SetFrame;
        internal bool m_Completed;

        internal void OnComplete() => Complete?.Invoke(this);

        public override string ToString() => Animation?.Name ?? "<none>";
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        /// <summary>The states that have a track still to finish.</summary>
        internal static readonly HashSet<AnimationState> s_Playing = new HashSet<AnimationState>();

        private readonly Dictionary<int, TrackEntry> m_Tracks = new Dictionary<int, TrackEntry>();
        internal Spine.Unity.SkeletonGraphic m_Owner;

        /// <summary>Also fires for every track entry of this state that completes.</summary>
        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop, m_SetFrame = Time.frameCount };
            m_Tracks[trackIndex] = entry;
            s_Playing.Add(this);
            return entry;
        }

        /// <summary>The player loop's Spine step: non-looping entries set before this frame complete.</summary>
        internal static void Tick()
        {
            var states = new List<AnimationState>(s_Playing);
            foreach (AnimationState state in states)
            {
                if (!(state.m_Owner is null) && state.m_Owner.m_Destroyed)
                {
                    s_Playing.Remove(state);
                    continue;
                }
                if (state.m_Owner != null && (!state.m_Owner.isActiveAndEnabled || state.m_Owner.timeScale == 0f))
                {
                    continue;
                }
                bool pending = false;
                foreach (int track in new List<int>(state.m_Tracks.Keys))
                {
                    pending |= state.Advance(track);
                }
                if (!pending)
                {
                    s_Playing.Remove(state);
                }
            }
        }

        /// <summary>Moves one track on; true while something on it is still to finish.</summary>
        private bool Advance(int track)
        {
            TrackEntry entry = m_Tracks[track];
            if (entry.m_SetFrame >= Time.frameCount)
            {
                return true;
            }
            if (!entry.Loop && !entry.m_Completed)
            {
                entry.m_Completed = true;
                try
                {
                    entry.OnComplete();
                    Complete?.Invoke(entry);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return !ReferenceEquals(m_Tracks[track], entry) || (!entry.Loop && !entry.m_Completed);
        }
    }

    public class Skin
    {
        public string Name { get; }
        public string name => Name;
        public Skin(string name) { Name = name; }
        public override string ToString() => Name;
    }

    public class Skeleton
    {
        /// <summary>Null while the default skin is in use, as in Spine.</summary>
        public Skin Skin { get; set; }

        public void SetSkin(string skinName) => Skin = new Skin(skinName);
        public void SetSlotsToSetupPose() { }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        private AnimationState m_AnimationState;
        private readonly Skeleton m_Skeleton = new Skeleton();

        public float timeScale { get; set; } = 1f;
        public bool IsValid => true;
        public Skeleton Skeleton => m_Skeleton;
        public AnimationState AnimationState => m_AnimationState ?? (m_AnimationState = new AnimationState { m_Owner = this });
    }

    public class BoneFollowerGraphic : MonoBehaviour
    {
        public SkeletonGraphic skeletonGraphic;
        public string boneName;

        public bool SetBone(string name)
        {
            boneName = name;
            return true;
        }
    }
}
