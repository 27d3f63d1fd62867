// Stand-in for the Spine runtime (namespaces Spine and Spine.Unity): skeleton data holding animations by name with
// their durations (set by whoever builds the scene), and an animation state whose tracks advance with simulated time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    /// <summary>
    /// Animations are only looked up by name and timed: SetAnimation puts a fresh entry on a track,
    /// and Update adds the delta to each entry's time.
    /// </summary>
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; set; }
        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();
        public Animation FindAnimation(string name) { return Animations.Find(a => a.Name == name); }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float Time { get; set; }
    }

    public class AnimationState
    {
        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public AnimationState(SkeletonData data) { this.data = data; }

        Animation Find(string name)
        {
            var a = data?.FindAnimation(name);
            if (a == null) throw new ArgumentException("Animation not found: " + name, nameof(name));
            return a;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry { Animation = Find(animationName), Loop = loop };
        }

        public void Update(float delta)
        {
            // Entries only count up time and never end, loop, mix or fire events, unlike Spine's
            // AnimationState.
            foreach (var e in tracks) if (e != null) e.Time += delta;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [NonSerialized] SkeletonData data;
        public SkeletonData GetSkeletonData(bool quiet) { return data ?? (data = new SkeletonData()); }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] Spine.AnimationState state;

        public SkeletonData SkeletonData { get { return skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null; } }
        public Spine.AnimationState AnimationState { get { return state ?? (state = new Spine.AnimationState(SkeletonData)); } }

        void Update() { AnimationState.Update(Time.deltaTime); }
    }
}
