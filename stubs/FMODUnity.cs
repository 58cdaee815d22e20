// Stand-in for FMOD's Unity plug-in (FMODUnity). There is no audio device: playing an event writes
// its name to standard output.
using System;
using UnityEngine;

namespace FMODUnity
{
    public class StudioEventEmitter : Behaviour
    {
        public string soundName;

        public void Play() => Console.WriteLine("sound: " + soundName);
    }
}
