/*
 * Loads the clip at an AudioData path from Resources on construction and unloads it from memory on
 * Dispose.
 */
using System;
using UnityEngine;

namespace LansaLix.Audio
{
    public class AudioRuntimeObject : IDisposable
    {
        public AudioRuntimeObject(AudioData audioDefinition)
        {
            AudioClip = Resources.Load(audioDefinition.AudioClipFilepath, typeof(AudioClip)) as AudioClip;
        }

        public AudioClip AudioClip { get; private set;}

        public void Dispose()
        {
            if(AudioClip == null)
                return;
            
            Resources.UnloadAsset(AudioClip);
            // Clearing it makes a second Dispose return early instead of unloading again.
            AudioClip = null;
        }
    }
}
