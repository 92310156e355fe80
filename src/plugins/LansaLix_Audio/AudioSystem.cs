/*
 * Plays named cues through a pool of AudioSource components parented under one "Audio" GameObject
 * that survives scene loads. LoadAudioGroups registers one runtime group per cue name. Play takes
 * a pooled source, gives it a random clip from the cue's group and sets its volume from the
 * VolumeGroup setting, then adds the source and its VolumeGroup to a playing list. Update has to
 * run regularly to return finished sources to the pool. SetVolume, IsPlaying and
 * StopAllPlayingAudio all work over that same playing list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace LansaLix.Audio
{
    public class AudioSystem
    {
        private Dictionary<string, AudioRuntimeGroup> _audioGroups = new Dictionary<string, AudioRuntimeGroup>();

        private readonly ObjectPool<AudioSource> _audioSourcePool;

        /// <summary>
        /// Each playing source is kept with its VolumeGroup, so SetVolume can find the sources of
        /// one group.
        /// </summary>
        private List<Pair<AudioSource, VolumeGroup>> _playingAudioSources = new List<Pair<AudioSource, VolumeGroup>>();
        private readonly Transform _audioGameObjectRootTransform;
        /// <summary>
        /// One slot per VolumeGroup name, indexed by the enum value cast to int; the constructor
        /// sets every slot to 1.
        /// </summary>
        private readonly float[] _currentVolumeSettings = new float[Enum.GetNames(typeof(VolumeGroup)).Length];

        /// <summary>
        /// Holds the Time.time of each cue's last accepted play, which Play checks against the
        /// cooldown.
        /// </summary>
        private readonly Dictionary<string, float> _lastCuePlayTime = new Dictionary<string, float>();

        // This is how soon an audio-cue has to be played after the last play for us to block playing it again.
        //  e.g. "ItemLand" has this small delay to prevent it playing twice from floating runes
        private const float PLAY_COOLDOWN_TIME_SECS = 0.033f;

        public AudioSystem()
        {
            var audioGameObject = new GameObject("Audio");
            _audioGameObjectRootTransform = audioGameObject.transform;

            
            // Keeps the root, and with it every pooled child source, alive across scene loads.
            GameObject.DontDestroyOnLoad(audioGameObject);           
            
            // The factory parents each new source under the root and turns playOnAwake off, so a
            // source only sounds when Play starts it.
            _audioSourcePool = new ObjectPool<AudioSource>(
                () => {
                var sourceGameObject = new GameObject("AudioSource");
               
                sourceGameObject.transform.parent = _audioGameObjectRootTransform;
                
                var audioSource = sourceGameObject.AddComponent<AudioSource>();
                audioSource.playOnAwake = false;

                return audioSource;
            }, 15, 0, 15);
            
            
            for(var i = 0; i < _currentVolumeSettings.Length; ++i)
            {
                _currentVolumeSettings[i] = 1f;
            }
        }

        public void LoadAudioGroups(List<AudioGroup> audioGroups)
        {
            foreach(var audioGroup in audioGroups)
            {
                // Dictionary.Add throws ArgumentException for a cue name that is already loaded,
                // so each CueName can be loaded only once.
                _audioGroups.Add(audioGroup.CueName, new AudioRuntimeGroup(audioGroup));
            }
        }

        public AudioSource Play(string cueName, bool loop = false, float pitchOverride = 0f, bool forcePlay = false)
        {
            if (!_audioGroups.ContainsKey(cueName))
                return null;
            
            // Example: a cue last played at 10.00 s is refused at 10.03 s (delta 0.03 ≤ 0.033) and
            // accepted at 10.04 s. Time.time does not change within a frame, so a second call in
            // the same frame is refused. forcePlay skips this check.
            if (!forcePlay && _lastCuePlayTime.ContainsKey(cueName))
            {
                var lastPlayTime = _lastCuePlayTime[cueName];
                var delta = Time.time - lastPlayTime;

                if (delta <= PLAY_COOLDOWN_TIME_SECS)
                    return null;
            }
            
            var volumeSettingsForCue = _currentVolumeSettings[(int)_audioGroups[cueName].AudioGroup.VolumeGroup];

            // The time is stored before the pool is asked for a source, so a play that gets no
            // source still starts the cooldown.
            _lastCuePlayTime[cueName] = Time.time;

            var audioSource = _audioSourcePool.Retrieve();

            if(audioSource == null)
                return null;

            audioSource.clip = _audioGroups[cueName].GetRandomClip();
            audioSource.loop = loop;
            // Example: a setting of 0.5 and a group roll of 0.8 give a volume of 0.4. On the pitch
            // line, any pitchOverride within 0.01 of zero, including the default 0, falls back to
            // the group's random pitch.
            audioSource.volume = volumeSettingsForCue * _audioGroups[cueName].Volume;

            // Determine if this pitch was emphasized
            audioSource.pitch = Math.Abs(pitchOverride) < 0.01f ? _audioGroups[cueName].Pitch : pitchOverride;
            
            audioSource.Play();

            _playingAudioSources.Add(new Pair<AudioSource, VolumeGroup>(audioSource, _audioGroups[cueName].AudioGroup.VolumeGroup));

            return audioSource;
        }

        public void SetVolume(VolumeGroup group, float volumeZeroToOne)
        {
            var newVolumeSetting = Mathf.Clamp01(volumeZeroToOne);

            _currentVolumeSettings[(int)group] = newVolumeSetting;
            
            // Sources already playing get the bare setting, without the group roll used in Play. A
            // source started at 1 × 0.8 becomes 0.5 after SetVolume(group, 0.5).
            var volumeGroupSources = _playingAudioSources.Where(pair => pair.Second == group);

            foreach(var playingSource in volumeGroupSources)
            {
                playingSource.First.volume = newVolumeSetting;
            }

            if(group == VolumeGroup.Music && AudioMusicComponent.Instance != null)
            {
                // A Music setting below 0.01 mutes the music component as well.
                AudioMusicComponent.Instance.Mute = Math.Abs(newVolumeSetting) < 0.01f;
            }
        }

        public void Update()
        {
            // The index only advances when a source is kept. After RemoveAt, the next entry moves
            // into slot i and is checked on the next pass.
            for (var i = 0; i < _playingAudioSources.Count;)
            {
                if (_playingAudioSources[i].First.isPlaying)
                {
                    ++i;
                    continue;
                }

                var audioSource = _playingAudioSources[i].First;
                // The clip is cleared so that a source back in the pool no longer matches any cue
                // in IsPlaying.
                audioSource.clip = null;
                
                _audioSourcePool.Release(audioSource);
                _playingAudioSources.RemoveAt(i);
            }
        }
        
        /// <summary>
        /// If you need to know if a cue is playing, you can check that here
        /// </summary>
        /// <param name="cueName"> CueName </param>
        /// <returns> true if cue is playing </returns>
        public bool IsPlaying(string cueName)
        {
            if (!_audioGroups.ContainsKey(cueName))
                return false;
            
            // This matches by clip reference alone. A stopped source that Update has not yet
            // released still counts, and so does another cue that uses the same clip.
            foreach (var playingAudioSource in _playingAudioSources)
            {
                for (var n=0; n<_audioGroups[cueName].NumClipsInGroup; n++)
                {
                    if (playingAudioSource.First.clip == _audioGroups[cueName].GetClipWithIndex(n))
                        return true;
                }
            }
            return false;
        }

        public void StopAllPlayingAudio()
        {
            // The sources are only stopped here; they stay in the playing list until the next
            // Update sees they are not playing and returns them to the pool.
            foreach(var audioSource in _playingAudioSources)
            {
                audioSource.First.Stop();
            }   
        }
    }
}
