/*
 * Plays sound effects and background music set up in the inspector as AudioSet lists. Awake
 * rebuilds a "Sound" and a "Music" child object holding one AudioSource per clip, indexed like the
 * lists, and may then start one random play-on-awake music track. Callers address clips by list
 * index; out-of-range indexes and empty slots are ignored. Only one music track is tracked as
 * current, through curMusicId, so starting another stops the previous one. The destroy calls empty
 * a slot for good, and the volume setters scale each source from its configured volume.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioPlayer : MonoBehaviour
{
    /// <summary>
    /// Inspector settings that init copies onto one AudioSource; volume is also the base that the
    /// volume setters multiply.
    /// </summary>
    [System.Serializable]
    public sealed class AudioSet
    {
        public AudioClip clip;

        public bool loop;
        public bool playOnAwake;

        public float volume = 1.0f;
        public float pitch = 1.0f;

        public AudioRolloffMode mode = AudioRolloffMode.Linear;
    }


    public List<AudioSet> sounds;
    public List<AudioSet> musics;
    public static AudioPlayer instance = null;

    private AudioSource[] soundSrcs;
    private AudioSource[] musicSrcs;
    /// <summary>
    /// Index of the music last started by playMusic, or -1 when there is none; destroyMusic resets
    /// it only if the removed track was playing.
    /// </summary>
    private int curMusicId = -1;

    void Awake()
    {
        // The component is switched off at once, but its public methods still work when called
        // directly.
        enabled = false;
        instance = this;
        if (soundSrcs == null || musicSrcs == null)
        {
            // On a fresh component both arrays are null, so init builds new child objects and
            // fills both arrays, and the lookups below are then skipped.
            init();
        }

        if (sounds != null && soundSrcs == null)
        {
            soundSrcs = new AudioSource[sounds.Count];
            Transform parent = transform.Find("Sound");
            if (parent != null)
            {
                for (int i = sounds.Count - 1; i >= 0; --i)
                {
                    if (sounds[i].clip != null)
                    {
                        // Existing child sources are re-linked by clip name, so each clip name
                        // must be unique within its list.
                        soundSrcs[i] = parent.Find(sounds[i].clip.name).GetComponent<AudioSource>();
                    }
                }
            }
        }

        if (musics != null && musicSrcs == null)
        {
            musicSrcs = new AudioSource[musics.Count];
            Transform parent = transform.Find("Music");
            if (parent != null)
            {
                for (int i = musics.Count - 1; i >= 0; --i)
                {
                    if (musics[i].clip != null)
                    {
                        musicSrcs[i] = parent.Find(musics[i].clip.name).GetComponent<AudioSource>();
                    }
                }
            }
        }
        // Collects every music marked playOnAwake; one of them is picked at random and played when
        // the saved flag read below is 1 or missing.
        List<int> music_list = new List<int>();
        for (int i = musics.Count - 1; i >= 0; --i)
        {
            if (musics[i].playOnAwake)
            {
                music_list.Add(i);
            }
        }

        if (PlayerPrefs.GetInt(Agent.PROJECT_NAME + "is_sound_on",1) == 1 && music_list.Count > 0)
        {
            playMusic(music_list[Random.Range(0, music_list.Count)]);
        }
    }

    private void init()
    {
        Transform root = transform;
        // Any existing "Sound" child is destroyed and replaced so the sources match the current
        // list. Sources are built from the end of the list, but each lands at its own index, and
        // entries without a clip leave a null slot.
        if (root.Find("Sound") != null)
        {
            DestroyObject(root.Find("Sound").gameObject);
        }
        Transform objRoot = new GameObject("Sound").transform;
        objRoot.parent = root;
        GameObject obj = null;
        AudioSource src = null;
        AudioSet set = null;
        soundSrcs = new AudioSource[sounds.Count];
        if (sounds != null)
        {
            for (int i = sounds.Count - 1; i >= 0; --i)
            {
                set = sounds[i];
                if (set.clip != null)
                {
                    obj = new GameObject(set.clip.name);
                    obj.transform.parent = objRoot;
                    src = obj.AddComponent<AudioSource>();
                    src.clip = set.clip;
                    src.volume = set.volume;
                    src.pitch = set.pitch;
                    src.playOnAwake = set.playOnAwake;
                    src.loop = set.loop;
                    src.rolloffMode = set.mode;
                    soundSrcs[i] = src;
                }
            }
        }

        if (root.Find("Music") != null)
        {
            DestroyObject(root.Find("Music").gameObject);
        }
        objRoot = new GameObject("Music").transform;
        objRoot.parent = root;

        musicSrcs = new AudioSource[musics.Count];
        if (musics != null)
        {
            for (int i = musics.Count - 1; i >= 0; --i)
            {
                set = musics[i];
                if (set.clip != null)
                {
                    obj = new GameObject(set.clip.name);
                    obj.transform.parent = objRoot;
                    src = obj.AddComponent<AudioSource>();
                    src.clip = set.clip;
                    src.volume = set.volume;
                    src.pitch = set.pitch;
                    src.playOnAwake = set.playOnAwake;
                    src.loop = set.loop;
                    src.rolloffMode = set.mode;
                    musicSrcs[i] = src;
                }
            }
        }
    }

    public void playSound(int soundId)
    {
        AudioSource src = null;
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            src = soundSrcs[soundId];
            if (src != null)
            {
                // A playing non-looping sound is restarted from the beginning, while a looping one
                // that is already playing is left alone.
                if (src.isPlaying)
                {
                    if (!src.loop)
                    {
                        src.Stop();
                        src.Play();
                    }
                }
                else
                {
                    src.Play();
                }
            }
        }
    }

    public void playMusic(int musicId)
    {
        AudioSource src = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            if (curMusicId >= 0 && curMusicId < musicSrcs.Length)
            {
                src = musicSrcs[curMusicId];
                if (src != null)
                {
                    // Asking again for the current track only resumes it if it has stopped; it is
                    // never restarted.
                    if (curMusicId == musicId)
                    {//同一个背景音乐，查看是否要继续
                        if (!src.isPlaying)
                        {
                            src.Play();
                        }
                        return;
                    }
                    // A different request stops the current track first; curMusicId is updated
                    // even when the new slot is empty.
                    src.Stop();
                }
            }
            src = musicSrcs[musicId];
            if (src != null)
            {
                src.Play();
            }
            curMusicId = musicId;
        }
    }

    public void pauseMusic(int musicId)
    {
        AudioSource src = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            src = musicSrcs[musicId];
            if (src != null)
            {
                // Pausing keeps curMusicId, so a later playMusic with the same index goes through
                // the resume branch.
                src.Pause();
            }
        }
    }

    public void stopSound(int soundId)
    {
        AudioSource src = null;
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            src = soundSrcs[soundId];
            if (src != null)
            {
                src.Stop();
            }
        }
    }

    public void destroyMusic(int musicId)
    {
        AudioSource src = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            src = musicSrcs[musicId];
            if (src != null)
            {
                if (src.isPlaying)
                {
                    src.Stop();
                    curMusicId = -1;
                }
                // Clearing both the source slot and the clip in the settings list leaves the index
                // permanently empty, so later calls with it do nothing.
                musicSrcs[musicId] = null;
                musics[musicId].clip = null;
                DestroyObject(src.gameObject);
            }
        }
    }

    public void destroySound(int soundId)
    {
        AudioSource src = null;
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            src = soundSrcs[soundId];
            if (src != null)
            {
                if (src.isPlaying)
                {
                    src.Stop();
                }
                soundSrcs[soundId] = null;
                sounds[soundId].clip = null;
                DestroyObject(src.gameObject);
            }
        }
    }

    public void setSoundVolume(float volume)
    {
        AudioSource src = null;
        for (int i = soundSrcs.Length - 1; i >= 0; --i)
        {
            src = soundSrcs[i];
            if (src != null)
            {
                // Volume is computed from the configured base each time, not from the current
                // value, so calls do not compound: base 0.8 with factor 0.5 gives 0.4, and factor
                // 1 restores 0.8.
                src.volume = sounds[i].volume * volume;
            }
        }
    }

    public void setMusicVolume(float volume)
    {
        AudioSource src = null;
        for (int i = musicSrcs.Length - 1; i >= 0; --i)
        {
            src = musicSrcs[i];
            if (src != null)
            {
                src.volume = musics[i].volume * volume;
            }
        }
    }
}
