using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Welsaro.Core;

/// <summary>
/// Named groups of clips, set on the sound manager's object.
/// </summary>
[Serializable]
public class SoundGroup
{
    public string Name;

    public List<AudioClip> Clips = new List<AudioClip>();
}

/// <summary>
/// Plays the game's sounds by group: effects over each other, and one track sound at a time.
/// An unknown group plays nothing.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundManager : Singleton<SoundManager>
{
    [SerializeField]
    [Tooltip("The sound groups; a group plays one of its clips at random")]
    private List<SoundGroup> groups = new List<SoundGroup>();

    private AudioSource track;

    public override void Init()
    {
        base.Init();
        track = GetComponent<AudioSource>();
    }

    /// <summary>
    /// A random clip of the group, or null when there is no such group or it is empty.
    /// </summary>
    public static AudioClip LoadFromGroup(string group)
    {
        SoundGroup found = Instance.groups.Find(g => g.Name == group);
        if (found == null || found.Clips.Count == 0)
        {
            return null;
        }
        return found.Clips[UnityEngine.Random.Range(0, found.Clips.Count)];
    }

    public static void PlaySFX(AudioClip clip)
    {
        if (clip != null)
        {
            Instance.track.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Plays a clip of the named group; several group names separated by pipes play one of them
    /// at random.
    /// </summary>
    public static void PlaySFX(string groupNames)
    {
        string[] names = groupNames.Split('|');
        PlaySFX(LoadFromGroup(names[UnityEngine.Random.Range(0, names.Length)]));
    }

    /// <summary>
    /// Plays the clip on the track once the track's current sound has ended; the callback runs
    /// when the clip has played.
    /// </summary>
    public static void Play(AudioClip clip, bool loop, Action callback)
    {
        if (clip != null)
        {
            Instance.StartCoroutine(Instance.PlayAfterTrack(clip, loop, callback));
        }
    }

    /// <summary>
    /// Plays the clip on the track at once, cutting off what the track was playing.
    /// </summary>
    public static void PlayImmediately(AudioClip clip, bool loop, Action callback)
    {
        if (clip != null)
        {
            Instance.track.Stop();
            Instance.StartCoroutine(Instance.PlayOnTrack(clip, loop, callback));
        }
    }

    private IEnumerator PlayAfterTrack(AudioClip clip, bool loop, Action callback)
    {
        while (track.isPlaying)
        {
            yield return null;
        }
        yield return PlayOnTrack(clip, loop, callback);
    }

    private IEnumerator PlayOnTrack(AudioClip clip, bool loop, Action callback)
    {
        track.clip = clip;
        track.loop = loop;
        track.Play();
        if (loop)
        {
            yield break;
        }
        yield return new WaitForSeconds(clip.length);
        if (callback != null)
        {
            callback();
        }
    }
}

/// <summary>
/// Options for which audio channels get ducked.
/// </summary>
public enum SoundDuckingSetting
{
    DoNotDuck,
    OnlyDuckSFX,
    OnlyDuckMusic,
    DuckAll
};

public enum SoundPocketType
{
    Additive,
    Subtractive,
};

public enum TriggerSCN { SCN_SHOP, SCN_END}
