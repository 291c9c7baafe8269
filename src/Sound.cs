using UnityEngine;

/// <summary>
/// 音效句柄: one sound effect of AudioManager, on an AudioSource of its own.
/// </summary>
public class Sound {

    private readonly AudioSource source;

    public Sound(AudioSource source) {
        this.source = source;
    }

    /// <summary>
    /// The AudioSource that plays this sound (its transform is where the sound is).
    /// </summary>
    public AudioSource Source {
        get { return source; }
    }

    public bool IsPlaying {
        get { return source.isPlaying; }
    }

    /// <summary>
    /// 换上新的音效: stops what played before and sets the clip, volume and loop.
    /// </summary>
    public void Load(AudioClip clip, float volume, bool loop) {
        source.Stop();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
    }

    public void Play() {
        source.Play();
    }
}
