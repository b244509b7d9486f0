// Stand-in for the Spine runtime (Spine, Spine.Unity): a plain stand-in written for this project, not the
// original library. No skeleton data ships: an animation track only keeps time, and every animation
// lasts 1 s of simulated time (Complete is raised at the end of each cycle, as Spine does).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class TrackEntry
    {
        internal float time;
        internal bool done;

        public int TrackIndex { get; internal set; }
        public string Animation { get; internal set; }
        public bool Loop { get; set; }

        public override string ToString() => Animation ?? "<none>";
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private const float AnimationLength = 1f;
        private static readonly List<AnimationState> s_Running = new List<AnimationState>();
        private static bool s_Hooked;

        private readonly UnityEngine.Object m_Owner;
        private readonly SortedDictionary<int, TrackEntry> m_Tracks = new SortedDictionary<int, TrackEntry>();

        public event TrackEntryDelegate Complete;

        internal AnimationState(UnityEngine.Object owner) => m_Owner = owner;

        /// <summary>
        /// Any animation name is accepted in this stub, unlike Spine, which throws
        /// ArgumentException for a name the skeleton data does not hold.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, Animation = animationName, Loop = loop };
            m_Tracks[trackIndex] = entry;
            if (!s_Hooked)
            {
                s_Hooked = true;
                Player.AddUpdater(UpdateAll);
            }
            if (!s_Running.Contains(this))
            {
                s_Running.Add(this);
            }
            return entry;
        }

        public void ClearTracks() => m_Tracks.Clear();

        private static void UpdateAll()
        {
            foreach (AnimationState state in s_Running.ToArray())
            {
                if (state.m_Owner is object && !state.m_Owner)
                {
                    state.m_Tracks.Clear();
                }
                else if (!(state.m_Owner is Component c) || c.gameObject.activeInHierarchy)
                {
                    state.Update(Time.deltaTime);
                }
            }
            s_Running.RemoveAll(s => s.m_Tracks.Values.All(e => e.done));
        }

        private void Update(float deltaTime)
        {
            foreach (TrackEntry entry in new List<TrackEntry>(m_Tracks.Values))
            {
                if (entry.done)
                {
                    continue;
                }
                entry.time += deltaTime;
                while (!entry.done && entry.time >= AnimationLength)
                {
                    entry.time -= AnimationLength;
                    entry.done = !entry.Loop;
                    // A handler's exception is logged and the loop goes on, unlike Spine, where it
                    // propagates out of the update.
                    try
                    {
                        Complete?.Invoke(entry);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Spine Complete: " + e);
                    }
                }
            }
        }
    }

    public class Skeleton
    {
        public string Skin { get; private set; }

        /// <summary>
        /// Any skin name is stored as given, unlike Spine, which throws for a skin the skeleton
        /// data does not hold.
        /// </summary>
        public void SetSkin(string skinName) => Skin = skinName;
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : Graphic
    {
        private AnimationState m_State;

        public AnimationState AnimationState => m_State ?? (m_State = new AnimationState(this));
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        private Skeleton m_Skeleton;

        public Skeleton skeleton
        {
            get { return m_Skeleton ?? (m_Skeleton = new Skeleton()); }
        }
    }

    public class SkeletonAnimator : SkeletonRenderer { }
}
