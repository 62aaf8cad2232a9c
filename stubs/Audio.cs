// Stand-in for the game engine: audio sources, which print a line instead of sounding. Not the engine itself.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        // Host: how long a Play lasts, in scaled seconds.
        public float clipLength = 1;
        float endTime = float.NegativeInfinity;

        public bool isPlaying => Time.time < endTime;

        public void Play()
        {
            Console.WriteLine("sound: " + gameObject.name);
            endTime = Time.time + clipLength;
        }

        public void Stop() => endTime = float.NegativeInfinity;
    }
}
