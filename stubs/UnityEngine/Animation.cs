// Stand-in for the engine's legacy Animation: named clips with a length and events. Play runs a
// clip at its speed, a negative speed from its time back to 0; an event fires (a message sent to
// the object) when play crosses its time, one at time 0 at the start of forward play and at the
// end of reverse play.
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    [System.Serializable]
    public class AnimationState
    {
        public string name;
        public float length;
        public float speed = 1f;
        public float time;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        internal bool playing;
    }

    public class Animation : Behaviour
    {
        public List<AnimationState> clips = new List<AnimationState>();

        public AnimationState this[string name] => clips.Find(c => c.name == name);

        /// <summary>Adds a clip as the editor would have saved it.</summary>
        public AnimationState AddClip(string name, float length, params AnimationEvent[] events)
        {
            var state = new AnimationState { name = name, length = length, events = new List<AnimationEvent>(events) };
            clips.Add(state);
            return state;
        }

        public bool Play(string name)
        {
            var state = this[name];
            if (state == null)
            {
                Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            if (state.playing) return true;
            state.playing = true;
            if (state.speed >= 0 && state.time <= 0) Fire(state, e => e.time <= 0);
            return true;
        }

        public void Stop(string name)
        {
            var state = this[name];
            if (state == null) return;
            state.playing = false;
            state.time = 0;
        }

        internal void Tick(float dt)
        {
            foreach (var state in clips.ToArray())
            {
                if (!state.playing) continue;
                float from = state.time, to = from + dt * state.speed;
                if (state.speed >= 0)
                {
                    state.time = to;
                    Fire(state, e => e.time > from && e.time <= to);
                    if (to >= state.length) { state.playing = false; state.time = 0; }
                }
                else
                {
                    state.time = to;
                    if (to <= 0) state.playing = false;
                    Fire(state, e => e.time < from && e.time >= to || to <= 0 && e.time <= 0);
                }
            }
        }

        void Fire(AnimationState state, System.Predicate<AnimationEvent> crossed)
        {
            foreach (var e in state.events.ToArray())
                if (crossed(e)) gameObject.SendMessage(e.functionName);
        }
    }
}
