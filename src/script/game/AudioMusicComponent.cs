/*
 * Plays music from AudioSources on the singleton's child objects, picking each one by its clip
 * name. Play starts the first track directly at volume 0.5. Later tracks go through
 * TransitionToTrack, which fades the current source to 0 over 0.2 s, stops it, then fades the new
 * one up to 0.5. A "special" source can run silently alongside, and SpecialActive swaps which of
 * the two is heard. Mute and DuckMusic change only the current main source's volume.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

// A simple audio component that stores some audio sources for music, and allows us to play each track.
public class AudioMusicComponent : MonoSingleton<AudioMusicComponent>
{
	private bool _mute;
    private AudioSource[] _audioSources;
    private AudioSource _playingSource;
    private AudioSource _playingSourceSpecial;

    public bool Mute
    {
        get { return _mute; }
        // This sets the volume directly; a fade still running in TransitionToTrack can overwrite
        // it on its next step.
        set { _mute = value; if(_playingSource != null) _playingSource.volume = (_mute ? 0f : 0.5f);}
    }

    public bool Playing
    {
        get { return _playingSource != null; }
    }

    public override void Awake()
    {
        // The check runs before base.Awake registers this instance, so only the first instance
        // survives and any later copy destroys its whole GameObject.
        if(MonoSingleton<AudioMusicComponent>.Instance != null)
        {
            //Destroy duplicates.
            DestroyImmediate(this.gameObject);
            return;
        }

        base.Awake();
        DontDestroyOnLoad(this);
        _audioSources = GetComponentsInChildren<AudioSource>();
    }

    public void Play(string clipName)
    {
        // While muted, Play ignores the request, so unmuting later does not start the track that
        // was asked for.
        if (_mute) return;
        
        // The first child source with a matching clip name is used; an unknown name leaves the
        // music unchanged.
        var source = _audioSources.FirstOrDefault(x => x.clip.name == clipName);

		if (source == null) return;
        // Asking for the track that is already playing does nothing, so the track does not
        // restart.
        if ((_playingSource == source) && _playingSource.isPlaying) return;

        if (_playingSource == null)
        {
            source.volume = 0.5f;
            source.Play();
            _playingSource = source;
            return;
        }
        
        StartCoroutine(TransitionToTrack(source));
        
    }

    public void PlaySpecial(string clipName)
    {
        var source = _audioSources.FirstOrDefault(x => x.clip.name == clipName);
        if (source == null) return;

        _playingSourceSpecial = source;
        _playingSourceSpecial.volume = 0f;
        _playingSourceSpecial.Play();
    }

    public bool SpecialActive
    {
        get { return (_playingSourceSpecial != null) && (_playingSourceSpecial.volume > 0f); }
        set
        {
            if (_playingSource == null || _playingSourceSpecial == null) return;
            // The main track goes silent while special is active. When special is turned off, the
            // main track stays at 0 if muted.
            _playingSource.volume = (value || _mute ? 0f : 0.5f);
            _playingSourceSpecial.volume = (value ? 0.5f : 0f);
        }
    }

    public void Stop()
    {
        if (_playingSourceSpecial != null)
            _playingSourceSpecial.Stop();
        // The special source stops at once, while the main track fades out and is then cleared.
        StartCoroutine(TransitionToTrack(null));
    }

    public void DuckMusic(float time, float volume)
    {
        StartCoroutine(Duck(time, volume));
    }

    private IEnumerator Duck(float time, float volume)
    {
        var originalVolume = 0.5f;
        // The source is captured so the volume is restored on the track that was ducked, even if
        // the current track changes during the wait.
        var duckedSource = _playingSource;

        if(_playingSource != null)
        {
            originalVolume = _playingSource.volume;
            _playingSource.volume = volume;
        }
        else
        {
            yield break;
        }

        yield return new WaitForSeconds(time);
        duckedSource.volume = originalVolume;

    }

    void StopImmediately()
    {
        if (_playingSource != null)
        {
            _playingSource.Stop();
            _playingSource = null;
        }
    }

    IEnumerator FadeVolume(AudioSource source, float targetVolume, float time)
    {
        if (source == null)
            yield break;
        var endTime = Time.time + time;
        var volumeStart = source.volume;
        while (Time.time < endTime)
        {
            // Example: with time 0.2 and 0.05 s elapsed, the remaining 0.15 s gives 0.75, so
            // tweenValue is 0.25, a quarter of the way to the target. The assignment after the
            // loop lands exactly on the target.
            var tweenValue = 1 - (endTime - Time.time) / time;
            source.volume = Mathf.Lerp(volumeStart, targetVolume, tweenValue);
            // Yielding a plain value waits one frame.
            yield return false;
        }
        source.volume = targetVolume;
    }

    IEnumerator TransitionToTrack(AudioSource targetTrack)
    {
        if (_playingSource != null)
        {
            // Waiting on the nested coroutine makes the fade-out finish before the old source is
            // stopped.
            yield return StartCoroutine(FadeVolume(_playingSource, 0f, 0.2f));
            StopImmediately();
        }
        if (targetTrack != null)
        {
            _playingSource = targetTrack;
            _playingSource.volume = 0f;
            _playingSource.Play();
            yield return StartCoroutine(FadeVolume(_playingSource, 0.5f, 0.2f));
        }
    }
}
