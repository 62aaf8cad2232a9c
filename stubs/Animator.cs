// Stand-in for the game engine: the animator's parameters and the clips' events. Not the engine itself.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // A clip starts when its int parameter changes to its value (parameter 0: when the animator
        // is enabled) and sends its events as messages to this object at their times.
        class Clip
        {
            public int parameter, value;
            public bool onEnable;
            public (float time, string message)[] events;
        }

        class Playing
        {
            public Clip clip;
            public float time;
            public int next;
        }

        readonly List<Clip> clips = new List<Clip>();
        // Runtime state, not the asset: a copy made by Instantiate starts afresh.
        [System.NonSerialized] readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        [System.NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        [System.NonSerialized] readonly List<Playing> playing = new List<Playing>();

        // Stable across runs: FNV-1a of the name.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        // Host: the animation asset's clip. intParameter null means the clip plays on enable.
        public void AddClip(string intParameter, int value, params (float time, string message)[] events) =>
            clips.Add(new Clip
            {
                parameter = intParameter == null ? 0 : StringToHash(intParameter),
                onEnable = intParameter == null,
                value = value,
                events = events.OrderBy(e => e.time).ToArray()
            });

        public int GetInteger(int id) => ints.TryGetValue(id, out int v) ? v : 0;
        public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : 0;
        public void SetFloat(int id, float value) => floats[id] = value;

        public void SetInteger(int id, int value)
        {
            if (GetInteger(id) == value) return;
            ints[id] = value;
            playing.RemoveAll(p => !p.clip.onEnable && p.clip.parameter == id);
            foreach (var clip in clips)
                if (!clip.onEnable && clip.parameter == id && clip.value == value) playing.Add(new Playing { clip = clip });
        }

        void OnEnable()
        {
            foreach (var clip in clips)
                if (clip.onEnable) playing.Add(new Playing { clip = clip });
        }

        void OnDisable() => playing.Clear();

        void Update()
        {
            foreach (var p in playing.ToArray())
            {
                p.time += Time.deltaTime;
                while (playing.Contains(p) && p.next < p.clip.events.Length && p.clip.events[p.next].time <= p.time)
                    gameObject.SendMessage(p.clip.events[p.next++].message, null, SendMessageOptions.DontRequireReceiver);
                if (p.next == p.clip.events.Length) playing.Remove(p);
            }
        }
    }
}
