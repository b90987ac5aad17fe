// Stand-in for 2D Toolkit's sprite animation (tk2dSpriteAnimator, tk2dSpriteAnimation,
// tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame), not the library. Nothing is drawn; an
// animator plays any clip name: it is playing for the clip's frames (advancing by
// Time.deltaTime x fps in Update), fires AnimationEventTriggered(animator, clip, frame) when it
// reaches a frame that carries an event and AnimationCompleted(animator, clip) after the last
// frame; a looping clip never completes. Playing the clip that is already playing goes on with it.
//
// Clips in an outline: a tk2dSpriteAnimation component (the animator's Library; by default the
// one on the animator's own object) lists them in one string,
//     Face : tk2dSprite, tk2dSpriteAnimator, tk2dSpriteAnimation(clipData="Attack:8:30:3,5; Walk:8:30:loop; Stand")
// one clip per ';': Name[:frames[:fps]][:loop][:events], where events is a ','-list of frame
// indices (0-based), each optionally `=value` for the frame's eventInt (a number) or eventInfo
// (text), e.g. "Blink:10:30:4=1". Defaults: 1 frame, 30 fps, played once, no events. A name that
// is not listed is added to the library as such a default clip when it is asked for. The
// animator's defaultClipId (index in the list, default 0) and playAutomatically (play the default
// clip on Start) can be set too: tk2dSpriteAnimator(playAutomatically=true; defaultClipId=1).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
    public int eventInt;
    public string eventInfo;
    internal bool triggerEvent;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    internal enum WrapMode { Loop, Once }

    public string name;
    internal float fps = 30f;
    internal WrapMode wrapMode = WrapMode.Once;
    internal tk2dSpriteAnimationFrame[] frames = { new tk2dSpriteAnimationFrame() };

    public tk2dSpriteAnimationFrame GetFrame(int frame)
    {
        return frame >= 0 && frame < frames.Length ? frames[frame] : new tk2dSpriteAnimationFrame();
    }

    internal int FrameCount { get { return Math.Max(1, frames.Length); } }

    /// <summary>One clip of the outline form Name[:frames[:fps]][:loop][:events].</summary>
    internal static tk2dSpriteAnimationClip Parse(string spec)
    {
        var parts = spec.Split(':');
        var clip = new tk2dSpriteAnimationClip { name = parts[0].Trim() };
        int count = 1, numbers = 0;
        var events = new List<string>();
        for (int i = 1; i < parts.Length; i++)
        {
            string p = parts[i].Trim();
            float n;
            if (p == "loop") clip.wrapMode = WrapMode.Loop;
            else if (p == "once") clip.wrapMode = WrapMode.Once;
            else if (numbers < 2 && !p.Contains(",") && !p.Contains("=") && float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out n))
            {
                if (numbers++ == 0) count = Math.Max(1, (int)n);
                else clip.fps = n;
            }
            else events.AddRange(p.Split(','));
        }
        clip.frames = new tk2dSpriteAnimationFrame[count];
        for (int i = 0; i < count; i++) clip.frames[i] = new tk2dSpriteAnimationFrame();
        foreach (var e in events)
        {
            var kv = e.Split(new[] { '=' }, 2);
            int index = int.Parse(kv[0].Trim(), CultureInfo.InvariantCulture);
            if (index < 0 || index >= count) throw new FormatException("tk2d clip " + clip.name + ": no frame " + index);
            var frame = clip.frames[index];
            frame.triggerEvent = true;
            if (kv.Length > 1)
            {
                string v = kv[1].Trim().Trim('"');
                if (!int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out frame.eventInt)) frame.eventInfo = v;
            }
        }
        return clip;
    }
}

/// <summary>A library of clips (see the top of this file for the outline form).</summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
    public string clipData;
    [SerializeField] private string _parsed;
    [SerializeField] private tk2dSpriteAnimationClip[] _clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip[] clips
    {
        get
        {
            if (_parsed != clipData)
            {
                _parsed = clipData;
                var list = new List<tk2dSpriteAnimationClip>();
                foreach (var spec in (clipData ?? string.Empty).Split(';'))
                    if (spec.Trim().Length > 0) list.Add(tk2dSpriteAnimationClip.Parse(spec));
                _clips = list.ToArray();
            }
            return _clips;
        }
    }

    /// <summary>The clip's index; a name not yet in the library is added as a default clip.</summary>
    internal int IdOf(string clipName)
    {
        var all = clips;
        for (int i = 0; i < all.Length; i++)
            if (all[i].name == clipName) return i;
        Array.Resize(ref _clips, all.Length + 1);
        _clips[all.Length] = new tk2dSpriteAnimationClip { name = clipName };
        return all.Length;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] private tk2dSpriteAnimation library;
    [SerializeField] private int defaultClipId;
    public bool playAutomatically;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    private tk2dSpriteAnimationClip _clip;
    private bool _playing;
    private float _fps;
    private float _time;       // frames played, not wrapped
    private int _eventFrame;   // the last frame (not wrapped) whose event was handled
    private int _playCount;

    /// <summary>The clips; by default the tk2dSpriteAnimation beside the animator (or an empty one).</summary>
    public tk2dSpriteAnimation Library
    {
        get
        {
            if (library == null) library = GetComponent<tk2dSpriteAnimation>();
            if (library == null) library = new tk2dSpriteAnimation();
            return library;
        }
        set { library = value; }
    }

    public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

    public int DefaultClipId
    {
        get { return defaultClipId; }
        set { defaultClipId = value; }
    }

    private tk2dSpriteAnimationClip DefaultClip
    {
        get
        {
            var all = Library.clips;
            if (all.Length == 0) return GetClipByName("Default");
            return all[defaultClipId >= 0 && defaultClipId < all.Length ? defaultClipId : 0];
        }
    }

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        int id = Library.IdOf(name);
        return Library.clips[id];
    }

    public int GetClipIdByName(string name) { return Library.IdOf(name); }

    public tk2dSpriteAnimationClip CurrentClip { get { return _clip; } }

    public bool Playing { get { return _playing; } }

    public bool IsPlaying(string name) { return _playing && _clip != null && _clip.name == name; }

    public int CurrentFrame
    {
        get
        {
            if (_clip == null) return 0;
            int f = (int)Math.Floor(_time);
            return _clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop ? f % _clip.FrameCount : Math.Min(f, _clip.FrameCount - 1);
        }
    }

    /// <summary>Frames per second of what is playing (until the next clip starts).</summary>
    public float ClipFps
    {
        get { return _fps; }
        set { _fps = value; }
    }

    /// <summary>Plays the current clip, else the default one.</summary>
    public void Play() { Play(_clip ?? DefaultClip); }

    public void Play(string name) { Play(GetClipByName(name)); }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null) return;
        if (_playing && _clip != null && _clip.name == clip.name) return;
        Begin(clip, 0);
    }

    /// <summary>Plays the current (else the default) clip from the given frame.</summary>
    public void PlayFromFrame(int frame) { Begin(_clip ?? DefaultClip, frame); }

    public void Stop() { _playing = false; }

    public void StopAndResetFrame()
    {
        _playing = false;
        _time = 0f;
        _eventFrame = 0;
    }

    /// <summary>Shows a frame of the current (else the default) clip, without its event.</summary>
    public void SetFrame(int frame)
    {
        if (_clip == null)
        {
            _clip = DefaultClip;
            _fps = _clip.fps;
        }
        _time = Math.Max(0, Math.Min(frame, _clip.FrameCount - 1));
        _eventFrame = (int)_time;
    }

    private void Begin(tk2dSpriteAnimationClip clip, int frame)
    {
        _clip = clip;
        _fps = clip.fps;
        _time = Math.Max(0, Math.Min(frame, clip.FrameCount - 1));
        _eventFrame = (int)_time - 1;
        _playing = true;
        _playCount++;
    }

    private void Start()
    {
        if (playAutomatically) Play(DefaultClip);
    }

    private void Update()
    {
        if (!_playing || _clip == null) return;
        var clip = _clip;
        int count = clip.FrameCount, playCount = _playCount;
        bool loop = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop;
        _time += Time.deltaTime * _fps;
        int reached = (int)Math.Floor(_time);
        if (!loop) reached = Math.Min(reached, count - 1);
        while (_eventFrame < reached)
        {
            _eventFrame++;
            int frame = loop ? _eventFrame % count : _eventFrame;
            if (!clip.GetFrame(frame).triggerEvent || AnimationEventTriggered == null) continue;
            AnimationEventTriggered(this, clip, frame);
            if (_playCount != playCount || !_playing) return;
        }
        if (loop || _time < count) return;
        _time = count - 1;
        _playing = false;
        if (AnimationCompleted != null) AnimationCompleted(this, clip);
    }
}
