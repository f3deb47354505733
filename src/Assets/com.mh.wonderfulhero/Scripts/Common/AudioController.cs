using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TOS;

// The two players of the game: sfx (one-shot sounds) and bgm (one looping track), each an AudioSource
// on an object that lives across scenes. The clip for an id is Resources "SFX/<id>" or "BGM/<id>" (as TOS.Common.GetPath.BackgroundMusic).
public class AudioController : MonoBehaviour
{
    private const float fadeTime = 1f;

    private static AudioController _sfx;
    private static AudioController _bgm;

    private AudioSource source;
    private string folder;
    private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    private int fadeId;

    // The volume the user set; FadeIn goes back up to it.
    public float defaultVolume;

    public static AudioController sfx
    {
        get
        {
            if (_sfx == null) _sfx = Create("SFX", Game.Config.sfxVolume);
            return _sfx;
        }
    }

    public static AudioController bgm
    {
        get
        {
            if (_bgm == null) _bgm = Create("BGM", Game.Config.bgmVolume);
            return _bgm;
        }
    }

    public float volume
    {
        get { return source.volume; }
        set { source.volume = value; }
    }

    private static AudioController Create(string kind, float startVolume)
    {
        GameObject go = new GameObject("AudioController_" + kind);
        DontDestroyOnLoad(go);
        AudioController controller = go.AddComponent<AudioController>();
        controller.source = go.AddComponent<AudioSource>();
        controller.folder = kind + "/";
        controller.defaultVolume = startVolume;
        controller.volume = startVolume;
        return controller;
    }

    private AudioClip Clip(string id)
    {
        AudioClip clip;
        if (!clips.TryGetValue(id, out clip)) clips[id] = clip = Resources.Load<AudioClip>(folder + id);
        return clip;
    }

    public void Play(SfxId id)
    {
        Play(Clip(id.ToString()));
    }

    public void Play(AudioClip clip)
    {
        source.pitch = 1f;
        source.PlayOneShot(clip);
    }

    public void PlayPitch(SfxId id, float pitch)
    {
        source.pitch = pitch;
        source.PlayOneShot(Clip(id.ToString()));
    }

    public void PlayAfter(AudioClip clip, float delay)
    {
        StartCoroutine(PlayLater(clip, delay));
    }

    private IEnumerator PlayLater(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        Play(clip);
    }

    // Music: starts the track looping (a track already playing goes on); NONE stops the music.
    public void Play(BgmId id)
    {
        if (id == BgmId.NONE)
        {
            source.Stop();
            source.clip = null;
            return;
        }
        AudioClip clip = Clip(id.ToString());
        if (source.clip == clip && source.isPlaying) return;
        source.clip = clip;
        source.loop = true;
        source.Play();
    }

    public void FadeIn(Action onComplete = null)
    {
        StartCoroutine(Fade(defaultVolume, onComplete));
    }

    public void FadeOut(Action onComplete = null)
    {
        StartCoroutine(Fade(0f, onComplete));
    }

    // Moves the volume to target over fadeTime; a newer fade takes over from an older one.
    private IEnumerator Fade(float target, Action onComplete)
    {
        int id = ++fadeId;
        float from = volume;
        for (float t = 0f; t < fadeTime; t += Time.deltaTime)
        {
            volume = Mathf.Lerp(from, target, t / fadeTime);
            yield return null;
            if (id != fadeId) yield break;
        }
        volume = target;
        if (onComplete != null) onComplete();
    }
}
