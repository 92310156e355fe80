/*
 * Turns one AudioGroup into a list of runtime objects, built in the constructor, and hands out
 * their clips by index or at random. Volume and Pitch give a random value within the group's
 * ranges. Dispose disposes every runtime object and empties the list; after that the count is zero
 * and every clip lookup returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LansaLix.Audio
{
    
    public class AudioRuntimeGroup : IDisposable
    {
        private readonly List<AudioRuntimeObject> _audioRuntimeObjects = new List<AudioRuntimeObject>();
        
        public AudioRuntimeGroup(AudioGroup groupData)
        {
            AudioGroup = groupData;
            foreach(var audioDefinition in groupData.AudioDefinitions)
            {
                _audioRuntimeObjects.Add(new AudioRuntimeObject(audioDefinition));
            }
        }

        public AudioGroup AudioGroup { get; private set; }
        /// <summary>
        /// Each read rolls a new value, so two reads of Volume can differ.
        /// </summary>
        public float Volume { get { return UnityEngine.Random.Range(AudioGroup.VolumeRangeMin, AudioGroup.VolumeRangeMax);}}
        public float Pitch { get { return UnityEngine.Random.Range(AudioGroup.PitchRangeMin, AudioGroup.PitchRangeMax);}}

        public int NumClipsInGroup 
        { 
            get
            {
                return _audioRuntimeObjects.Count;
            }
        }

        public AudioClip GetClipWithIndex(int index)
        {
            if(index < 0 || index >= _audioRuntimeObjects.Count)
                return null;
            
            return _audioRuntimeObjects[index].AudioClip;
        }

        public AudioClip GetRandomClip()
        {
            // The int overload of Random.Range excludes its max, so 3 clips give an index of 0 to
            // 2. An empty group gives 0, which GetClipWithIndex rejects with null.
            var randIndex = UnityEngine.Random.Range(0, _audioRuntimeObjects.Count);
            return GetClipWithIndex(randIndex);
        }

        public void Dispose()
        {
            foreach(var audioRuntimeObject in _audioRuntimeObjects)
            {
                audioRuntimeObject.Dispose();
            }
            
            _audioRuntimeObjects.Clear();    
        }
    }
}
