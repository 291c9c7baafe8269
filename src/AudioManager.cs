using UnityEngine;

/// <summary>
/// 声音管理. Background music plays through one AudioSource and sound effects through a small
/// ring of AudioSources, all created in Awake. Clips come from Resources/Audios. Music follows
/// GameManager.MusicOn and effects follow GameManager.SoundOn.
/// </summary>
public class AudioManager : MonoBehaviour {

    public static AudioManager Main;

    private const string AudioPath = "Audios/";
    private const string MenuMusic = "Menu";        //主界面音乐
    private const string ButtonSound = "Button";    //按钮音效
    private const float MusicVolume = 0.6f;
    private const int SoundCount = 8;               //同时播放的音效数

    private AudioSource musicSource;
    private Sound[] sounds;
    private int nextSound;

    void Awake() {
        Main = this;
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        musicSource.volume = MusicVolume;

        sounds = new Sound[SoundCount];
        for (int i = 0; i < SoundCount; i++) {
            GameObject go = new GameObject("Sound" + i);
            go.transform.parent = transform;
            sounds[i] = new Sound(go.AddComponent<AudioSource>());
        }
    }

    /// <summary>
    /// 播放主界面音乐. Also called after the music switch changes: with MusicOn off the music
    /// stops, with it on the menu music plays (kept going if it already plays).
    /// </summary>
    public void PlayBackgroundMusic() {
        PlayBGM(MenuMusic, true, false, MusicVolume, 0);
    }

    /// <summary>
    /// 播放背景音乐 Audios/name in place of the current music. Nothing plays while MusicOn is off.
    /// </summary>
    /// <param name="name">clip name under Audios/</param>
    /// <param name="loop">repeat the music</param>
    /// <param name="restart">start from the beginning even when this music already plays</param>
    /// <param name="volume">music volume, 0 to 1</param>
    /// <param name="delay">seconds before the music starts; every caller passes 0, so it starts at once</param>
    public void PlayBGM(string name, bool loop, bool restart, float volume, float delay) {
        AudioClip clip = Resources.Load<AudioClip>(AudioPath + name);
        bool same = clip != null && musicSource.clip != null && musicSource.clip.name == clip.name;

        if (!GameManager.Instance.MusicOn || clip == null) {
            musicSource.Stop();
            return;
        }
        musicSource.loop = loop;
        musicSource.volume = volume;
        if (same && musicSource.isPlaying && !restart) {
            return;
        }

        musicSource.Stop();
        musicSource.clip = clip;
        musicSource.Play();
    }

    /// <summary>
    /// 按钮音效
    /// </summary>
    public void PlayButtonSound() {
        PlayNewSound(AudioPath + ButtonSound, 1f);
    }

    /// <summary>
    /// 播放一次音效 (path under Resources, e.g. "Audios/openBox"). Nothing plays while SoundOn is off.
    /// </summary>
    public void PlayNewSound(string path, float volume) {
        if (!GameManager.Instance.SoundOn) {
            return;
        }
        Sound sound = NextSound();
        sound.Load(Resources.Load<AudioClip>(path), volume, false);
        sound.Play();
    }

    /// <summary>
    /// 在某个位置播放音效 and return its handle. While SoundOn is off the sound is set up but not played.
    /// </summary>
    public Sound NewSound(string path, Vector3 position, bool loop) {
        Sound sound = NextSound();
        sound.Source.transform.position = position;
        sound.Load(Resources.Load<AudioClip>(path), 1f, loop);
        if (GameManager.Instance.SoundOn) {
            sound.Play();
        }
        return sound;
    }

    /// <summary>
    /// The next free sound of the ring; when all are busy, the one used longest ago.
    /// </summary>
    Sound NextSound() {
        for (int i = 0; i < SoundCount; i++) {
            Sound s = sounds[(nextSound + i) % SoundCount];
            if (!s.IsPlaying) {
                nextSound = (nextSound + i + 1) % SoundCount;
                return s;
            }
        }
        Sound oldest = sounds[nextSound];
        nextSound = (nextSound + 1) % SoundCount;
        return oldest;
    }
}
