/*
 * Works as a single sound service, created on first use, that plays music and effects through the
 * two hidden AudioSources from BGMPlayer and EffectPlayer. It loads clips from Resources under
 * music/ and caches them by name. The music and effect switches are ints saved in PlayerPrefs and
 * default to on. Init also subscribes to the PLAY_BGM and PLAY_EFFECT messages on MSGCenter, whose
 * payload must be a MicData. Each music clip played that way is pushed onto a stack, so PlayPreBGM
 * can go back one track; CloseBGM clears that history.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Payload for PLAY_BGM and PLAY_EFFECT: path is a clip name under Resources/music, and loop
/// defaults to true.
/// </summary>
public struct MicData
{
    public string path;
    public bool loop;
    public MicData(string filename, bool loop = true)
    {
        path = filename;
        this.loop = loop;
    }
}


public class SoundManager
{
    private static SoundManager _instance = null;

    private AudioSource bgm;
    private AudioSource eff;
    /// <summary>
    /// Caches clips by name; a name whose load returned null is stored as null and never loaded
    /// again.
    /// </summary>
    private  Dictionary<string, AudioClip> audioClips = new  Dictionary<string, AudioClip>();
    /// <summary>
    /// Holds the music history, with the current track on top.
    /// </summary>
    private  Stack<AudioClip> bgmStack = new  Stack<AudioClip>();

    // music 1 play 0 pause
    private int music;
    // effect 1 play 0 pause
    private int effect;

    public static SoundManager GetInstance()
    {
        if (_instance == null)
        {
            // Init runs once, on first access, and creates the BGMPlayer and EffectPlayer objects
            // if they do not exist yet.
            _instance = new SoundManager();
            _instance.Init();
        }
        return _instance;
    }

    /// <summary>
    /// 播放的音乐都缓存起来，节约读取的开销
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public AudioClip GetAudioClip(string name)
    {
        if (audioClips.ContainsKey(name))
        {
            return audioClips[name];
        }

        // Loads Resources/music/name, so ui_card loads music/ui_card; a missing asset gives null,
        // which the cast passes through.
        AudioClip clip = (AudioClip)Resources.Load("music/" + name);
        audioClips.Add(name, clip);
        return clip;
    }

    public void Init()
    {
        bgm = BGMPlayer.GetAudioSource();
        eff = EffectPlayer.GetAudioSource();

        // A saved value is used when present, otherwise 1. Playback checks compare with 1 exactly,
        // while isBGMOpen and isEffectOpen treat any nonzero value as on.
        if (PlayerPrefs.HasKey("music"))
        {
            music = PlayerPrefs.GetInt("music", 1);
        }
        else
            music = 1;
        if (PlayerPrefs.HasKey("effect"))
        {
            effect = PlayerPrefs.GetInt("effect", 1);
        }
        else
            effect = 1;

        // Both handlers unbox data as MicData, so any other payload, including null, makes them
        // throw.
        MSGCenter.GetInstance().Register("PLAY_BGM", PlayBgmMsg);
        MSGCenter.GetInstance().Register("PLAY_EFFECT", PlayEffectMsg);
    }

    #region BGM OR Effect Play, Pause ...
    /// <summary>
    /// 暂停所有播放源
    /// </summary>
    public void PauseAll()
    {
        // AudioListener.pause stops every AudioSource in the game, not only these two.
        AudioListener.pause = true;
    }     /// <summary>
    /// 恢复所有播放源
    /// </summary>     
    public void ResumAll()
    {
        AudioListener.pause = false;
    }     /// <summary>
    /// 暂停指定的播放源
    /// </summary>     
    public void PauseOneSource(AudioSource s)
    {
        s.Pause();
    }     /// <summary>
    /// 恢复指定的播放源
    /// </summary>     
    public void ResumOneSource(AudioSource s)
    {
        s.UnPause();
    }     /// <summary>
    /// 暂停背景音乐
    /// </summary>     
    public void PauseBGM()
    {
        bgm.Pause();
    }     /// <summary>
    /// 恢复背景音乐
    /// </summary>     
    public void ResumeBGM()
    {
        bgm.UnPause();
    }

    /// <summary>
    /// When given a clip, plays it as a one-shot at volumScale; with no clip it replays whatever
    /// clip eff holds. It does nothing while effects are off.
    /// </summary>
    private void PlayEffect(AudioClip clip = null,float volumScale = 1, bool loop = false)
    {
        if (effect == 1)
        {
            if (clip)
            {
                this.eff.PlayOneShot(clip, volumScale);
            }
            else
                this.eff.Play();

            this.eff.loop = loop;
        }
    }

    public void PlayEffect(string path, float volumScale = 1, bool loop = false)
    {
        // Null or empty paths are ignored. The clip is also assigned to eff, so a later eff.Play
        // replays it.
        if (effect == 1 && !string.IsNullOrEmpty(path))
        {
            AudioClip clip = this.GetAudioClip(path);

            eff.clip = clip;

            this.eff.PlayOneShot(clip, volumScale);

            this.eff.loop = loop;
        }
    }

    /// <summary>
    /// Plays on a source the caller supplies, but still obeys the global effect switch and uses the
    /// shared clip cache.
    /// </summary>
    public void PlayEffect(AudioSource s, string path, float volumScale = 1, bool loop = false)
    {
        if (effect == 1 && !string.IsNullOrEmpty(path))
        {
            AudioClip clip = this.GetAudioClip(path);

            s.PlayOneShot(clip, volumScale);

            s.loop = loop;
        }
    }
 
    public void PlayBGM(bool loop = true)
    {
        // If bgm is already playing, Play is not called and loop is left as it was.
        if (music == 1 && !this.bgm.isPlaying)
        {
            //直接播放
            this.bgm.Play();
            //标记是否循环
            this.bgm.loop = loop;
        }
    }
    public void PlayPreBGM()
    {
        // Needs at least two entries: it pops the current clip and plays the one beneath. With
        // history A then B, A plays and stays on top. loop is not changed here.
        if (music == 1 && this.bgmStack.Count > 1)
        {
            bgmStack.Pop();
            AudioClip clip = this.bgmStack.Peek();
            this.bgm.clip = clip;
            this.bgm.Play();
        }
    }

    public void SetVolume(float volume)
    {
        // Clamps to the range 0 to 1, so 1.5 becomes 1 and -0.2 becomes 0, then sets the global
        // listener volume, which scales every source.
        volume = volume > 1 ? 1 : volume;
        volume = volume < 0 ? 0 : volume;

        AudioListener.volume = volume;
    }


    public void SetEffectVolume(float volume)
    {
        volume = volume > 1 ? 1 : volume;
        volume = volume < 0 ? 0 : volume;
        this.eff.volume = volume;
    }

    public void SetBGMVolume(float volume)
    {
        volume = volume > 1 ? 1 : volume;
        volume = volume < 0 ? 0 : volume;
        this.bgm.volume = volume;
    }

    /// <summary>
    /// Resumes whatever clip bgm holds and pushes that clip onto the history on every call.
    /// </summary>
    public void OpenBGM()
    {
        this.bgm.Play();
        this.music = 1;
        PlayerPrefs.SetInt("music", 1);

        bgmStack.Push(bgm.clip);
    }

    /// <summary>
    /// Stopping also clears the history, so PlayPreBGM has nothing to return to until two tracks
    /// have been pushed again.
    /// </summary>
    public void CloseBGM()
    {
        this.bgm.Stop();
        this.music = 0;
        PlayerPrefs.SetInt("music", 0);
        bgmStack.Clear();
    }

    public bool isBGMOpen()
    {
        return Convert.ToBoolean(music);
    }

    /// <summary>
    /// Only the flag changes; an effect that is already playing goes on until StopEffect.
    /// </summary>
    public void OpenEffect()
    {
        this.effect = 1;
        PlayerPrefs.SetInt("effect", 1);
    }

    public void CloseEffect()
    {
        this.effect = 0;
        PlayerPrefs.SetInt("effect", 0);
    }

    public void StopEffect()
    {
        this.eff.Stop();
    }

    public bool isEffectOpen()
    {
        return Convert.ToBoolean (effect);
    }

    #endregion

    #region 播放音效
    private void PlayBgmMsg(object data)
    {
        MicData mic = (MicData)data;

        // Ignores empty paths and the name BGMPlayer reports as current. The clip is assigned and
        // pushed even when music is off and PlayBGM does not start it.
        if (mic.path != BGMPlayer.GetInstance().BgmName && !string.IsNullOrEmpty(mic.path))
        {
            AudioClip clip = GetAudioClip(mic.path);
            this.bgm.clip = clip;
            this.PlayBGM(mic.loop);
            bgmStack.Push(clip);
        }
    }
    private void PlayEffectMsg(object data)
    {
        MicData mic = (MicData)data;
        // The loop flag reaches the private PlayEffect, which sets it on eff after the one-shot
        // starts.
        if(!string.IsNullOrEmpty(mic.path))
        {
            AudioClip clip = GetAudioClip(mic.path);
            eff.clip = clip;
            PlayEffect(clip, 1, mic.loop);
        }
    }
    #endregion
}
