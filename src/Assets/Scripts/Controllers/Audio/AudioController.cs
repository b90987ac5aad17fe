using System.Collections.Generic;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using UnityEngine;

namespace Assets.Scripts.Controllers.Audio
{
    /// <summary>
    /// Plays the game's sounds. A sound id (S_ effects, M_ music, A_ ambients) is a set of clip
    /// paths under Resources; playing it plays one of them. Each playing clip has its own
    /// AudioSource on an object under "AudioController", a scene object made on first use and
    /// made again after a scene change has destroyed it.
    /// Volume of a source: the option of its kind (GameOptionsController, 0..100: music for the
    /// Music and Menu channels, voiceover for the clips under Voices/, sound for the rest) times
    /// the level of its channel (0..1, SetAudioVolumeAll) times its fade.
    /// </summary>
    public class AudioController
    {
        public enum ChannelTypeE
        {
            Effects,
            Music,
            Menu,
            Ambients,
            Weapons
        }

        private class Sound
        {
            public string[] Clips;
            public ChannelTypeE Channel;
            public AudioSource Source;
            public bool IsVoice;
            public bool IsInstant;
            public float InstantVolume;
            public GameObject Follow;
            public int FadeLeft = -1;
        }

        private const string RootName = "AudioController";
        private const string VoicesPath = "Voices/";
        private const int FadeFrames = 30;

        private static readonly AudioController _instance = new AudioController();

        public static AudioController Instance
        {
            get { return _instance; }
        }

        // Music
        public string[] M_MAIN_MENU = { "Music/main_menu" };
        public string[] M_PSYCHO = { "Music/psycho" };

        // Ambients
        public string[] A_TORNADO = { "Ambients/tornado" };

        // Sounds
        public string[] S_AMBULANCE = { "Sounds/ambulance" };
        public string[] S_BAR_BROKEN = { "Sounds/bar_broken" };
        public string[] S_BATON_HIT = { "Sounds/baton_hit" };
        public string[] S_BEAR_TRAP = { "Sounds/bear_trap" };
        public string[] S_BOMB_BEEP = { "Sounds/bomb_beep" };
        public string[] S_BOX_COVER = { "Sounds/box_cover" };
        public string[] S_BROKEN_GLASS = { "Sounds/broken_glass" };
        public string[] S_BULL_SCREAM = { "Sounds/bull_scream" };
        public string[] S_BULL_STEP = { "Sounds/bull_step" };
        public string[] S_BURNING_MAN = { "Voices/burning_man" };
        public string[] S_BURNING_WOMAN = { "Voices/burning_woman" };
        public string[] S_CABINET_BODY = { "Sounds/cabinet_body" };
        public string[] S_CHAINSAW_KILL = { "Sounds/chainsaw_kill" };
        public string[] S_ELECTRICITY = { "Sounds/electricity" };
        public string[] S_EXPLOSION = { "Sounds/explosion" };
        public string[] S_EXPLOSION_GAS = { "Sounds/explosion_gas" };
        public string[] S_EXTINGUISHER = { "Sounds/extinguisher" };
        public string[] S_FIRE = { "Sounds/fire" };
        public string[] S_GAS = { "Sounds/gas" };
        public string[] S_GUI_CLICK = { "Sounds/gui_click" };
        public string[] S_KNIFE1 = { "Sounds/knife1" };
        public string[] S_KNIFE_KILL = { "Sounds/knife_kill" };
        public string[] S_KNIFE_ROPE = { "Sounds/knife_rope" };
        public string[] S_LETTERFALL = { "Sounds/letterfall" };
        public string[] S_LOGS_FALL = { "Sounds/logs_fall" };
        public string[] S_MAN_FALL = { "Voices/man_fall" };
        public string[] S_MAN_SCREAM_11 = { "Voices/man_scream_11" };
        public string[] S_MAN_SCREAM_15 = { "Voices/man_scream_15" };
        public string[] S_MAN_SCREAM_2 = { "Voices/man_scream_2" };
        public string[] S_MOTORCYCLE = { "Sounds/motorcycle" };
        public string[] S_MOTOR_BOAT = { "Sounds/motor_boat" };
        public string[] S_MOWER = { "Sounds/mower" };
        public string[] S_NPCHIT = { "Sounds/npchit" };
        public string[] S_PANDA = { "Sounds/panda" };
        public string[] S_PHONE = { "Sounds/phone" };
        public string[] S_POISONED_BEER = { "Sounds/poisoned_beer" };
        public string[] S_POLICERADIO = { "Voices/policeradio" };
        public string[] S_PUT_BODY = { "Sounds/put_body" };
        public string[] S_ROOF_FAN = { "Sounds/roof_fan" };
        public string[] S_RUSTLE_FABRIC = { "Sounds/rustle_fabric" };
        public string[] S_SHARK_ATTACK = { "Sounds/shark_attack" };
        public string[] S_SIREN = { "Sounds/siren" };
        public string[] S_SWORD_HIT = { "Sounds/sword_hit" };
        public string[] S_TAKE_BODY = { "Sounds/take_body" };
        public string[] S_TANK_FIRE = { "Sounds/tank_fire" };
        public string[] S_TENTACLE = { "Sounds/tentacle" };
        public string[] S_TOILET_FALL = { "Sounds/toilet_fall" };
        public string[] S_USE_SAW = { "Sounds/use_saw" };
        public string[] S_WALK_WATER = { "Sounds/walk_water" };
        public string[] S_WOMAN_FALL = { "Voices/woman_fall" };
        public string[] S_WOMAN_SCREAM_1 = { "Voices/woman_scream_1" };
        public string[] S_WOMAN_SCREAM_3 = { "Voices/woman_scream_3" };
        public string[] S_WOMAN_SCREAM_5 = { "Voices/woman_scream_5" };

        private readonly Dictionary<ChannelTypeE, float> _levels = new Dictionary<ChannelTypeE, float>
        {
            { ChannelTypeE.Effects, 1f },
            { ChannelTypeE.Music, 0.5f },
            { ChannelTypeE.Menu, 0.5f },
            { ChannelTypeE.Ambients, 1f },
            { ChannelTypeE.Weapons, 1f }
        };

        private readonly List<Sound> _sounds = new List<Sound>();
        private readonly Dictionary<int, string[]> _levelMusic = new Dictionary<int, string[]>();
        private readonly Dictionary<LevelManager.Levels, string[]> _levelAmbients = new Dictionary<LevelManager.Levels, string[]>();
        private readonly System.Random _random = new System.Random(0);
        private GameObject _root;

        private AudioController()
        {
        }

        /// <summary>
        /// Level (0..1) of the Effects channel.
        /// </summary>
        public float SoundVolume
        {
            get { return _levels[ChannelTypeE.Effects]; }
        }

        /// <summary>
        /// Plays one clip of the set on the channel. A looped set that already loops on the
        /// channel is not started twice; restart stops the set's playing clips first.
        /// </summary>
        public void PlayAudio(string[] clips, ChannelTypeE channel, bool loop = false, bool restart = false)
        {
            if (clips == null || clips.Length == 0)
            {
                return;
            }
            RemoveEnded();
            if (restart)
            {
                StopAudio(clips);
            }
            else if (loop && _sounds.Exists(e => e.Channel == channel && e.Source.loop && e.FadeLeft < 0 && SameSet(e.Clips, clips)))
            {
                return;
            }
            Sound sound = CreateSound(clips, channel);
            if (sound == null)
            {
                return;
            }
            sound.Source.loop = loop;
            ApplyVolume(sound);
            sound.Source.Play();
        }

        /// <summary>
        /// Plays one clip of the set once at position, at the volume given (not changed by the
        /// options or channels afterwards).
        /// </summary>
        public void PlayInstantAudio(string[] clips, Vector3 position, float volume)
        {
            if (clips == null || clips.Length == 0)
            {
                return;
            }
            RemoveEnded();
            Sound sound = CreateSound(clips, ChannelTypeE.Effects);
            if (sound == null)
            {
                return;
            }
            sound.IsInstant = true;
            sound.InstantVolume = volume;
            sound.Source.transform.position = position;
            ApplyVolume(sound);
            sound.Source.Play();
        }

        /// <summary>
        /// Places the clip of the set started last in the world: at position (following the
        /// object while it exists, if one is given), heard fully within minDist and fading to
        /// nothing at maxDist.
        /// </summary>
        public void SetSoundProps(string[] clips, Vector3 position, float maxDist, float minDist, GameObject follow = null)
        {
            if (clips == null)
            {
                return;
            }
            RemoveEnded();
            Sound sound = _sounds.FindLast(e => SameSet(e.Clips, clips));
            if (sound == null)
            {
                return;
            }
            sound.Source.transform.position = position;
            sound.Source.minDistance = minDist;
            sound.Source.maxDistance = maxDist;
            sound.Source.rolloffMode = AudioRolloffMode.Linear;
            sound.Source.panLevel = 1f;
            sound.Follow = follow;
        }

        /// <summary>
        /// Stops every playing clip of the set, on every channel.
        /// </summary>
        public void StopAudio(string[] clips)
        {
            if (clips == null)
            {
                return;
            }
            foreach (Sound sound in _sounds.FindAll(e => SameSet(e.Clips, clips)))
            {
                Remove(sound);
            }
        }

        /// <summary>
        /// Lowers the volume of every playing clip of the set to nothing over half a second, then
        /// stops them.
        /// </summary>
        public void FadeOutChannel(string[] clips)
        {
            if (clips == null)
            {
                return;
            }
            RemoveEnded();
            foreach (Sound sound in _sounds)
            {
                if (sound.FadeLeft < 0 && SameSet(sound.Clips, clips))
                {
                    sound.FadeLeft = FadeFrames;
                }
            }
        }

        /// <summary>
        /// Sets the level (0..1) of a channel, for what plays on it and what will.
        /// </summary>
        public void SetAudioVolumeAll(ChannelTypeE channel, float volume)
        {
            _levels[channel] = volume;
            RemoveEnded();
            foreach (Sound sound in _sounds)
            {
                if (sound.Channel == channel)
                {
                    ApplyVolume(sound);
                }
            }
        }

        /// <summary>
        /// Applies the volume options again (after they changed).
        /// </summary>
        public void ChangeAudioVolume()
        {
            RemoveEnded();
            foreach (Sound sound in _sounds)
            {
                ApplyVolume(sound);
            }
        }

        /// <summary>
        /// Stops everything that plays; the channel levels stay.
        /// </summary>
        public void ResetController()
        {
            foreach (Sound sound in _sounds.ToArray())
            {
                Remove(sound);
            }
        }

        /// <summary>
        /// The music of a level (by its number in the story).
        /// </summary>
        public string[] GetMusicAcordingLevel(int levelNum)
        {
            string[] clips;
            if (!_levelMusic.TryGetValue(levelNum, out clips))
            {
                clips = new[] { "Music/level_" + levelNum };
                _levelMusic[levelNum] = clips;
            }
            return clips;
        }

        /// <summary>
        /// The ambient sound of the level that is loaded.
        /// </summary>
        public string[] GetAmbientAcordingLevel()
        {
            string[] clips;
            if (!_levelAmbients.TryGetValue(LevelManager.Level, out clips))
            {
                clips = new[] { "Ambients/" + LevelManager.Level };
                _levelAmbients[LevelManager.Level] = clips;
            }
            return clips;
        }

        /// <summary>
        /// Once a frame (from the root object): followed objects, fades, ended clips.
        /// </summary>
        private void UpdateSounds()
        {
            RemoveEnded();
            foreach (Sound sound in _sounds.ToArray())
            {
                if (sound.Follow != null)
                {
                    sound.Source.transform.position = sound.Follow.transform.position;
                }
                if (sound.FadeLeft < 0)
                {
                    continue;
                }
                sound.FadeLeft--;
                if (sound.FadeLeft <= 0)
                {
                    Remove(sound);
                }
                else
                {
                    ApplyVolume(sound);
                }
            }
        }

        private Sound CreateSound(string[] clips, ChannelTypeE channel)
        {
            string path = clips[_random.Next(clips.Length)];
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            AudioClip clip = Resources.Load<AudioClip>(path);
            if (clip == null)
            {
                return null;
            }
            if (_root == null)
            {
                _root = new GameObject(RootName);
                _root.AddComponent<RootScript>();
            }
            GameObject holder = new GameObject(path);
            holder.transform.parent = _root.transform;
            AudioSource source = holder.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = clip;
            source.panLevel = 0f;

            Sound sound = new Sound
            {
                Clips = clips,
                Channel = channel,
                Source = source,
                IsVoice = path.StartsWith(VoicesPath)
            };
            _sounds.Add(sound);
            return sound;
        }

        private void ApplyVolume(Sound sound)
        {
            if (sound.IsInstant)
            {
                sound.Source.volume = sound.InstantVolume;
                return;
            }
            float option;
            if (sound.Channel == ChannelTypeE.Music || sound.Channel == ChannelTypeE.Menu)
            {
                option = GameOptionsController.Instance.GetMusicVolume();
            }
            else if (sound.IsVoice)
            {
                option = GameOptionsController.Instance.GetVoiceoverVolume();
            }
            else
            {
                option = GameOptionsController.Instance.GetSoundVolume();
            }
            float volume = Mathf.Clamp01(option / 100f) * _levels[sound.Channel];
            if (sound.FadeLeft >= 0)
            {
                volume *= (float)sound.FadeLeft / FadeFrames;
            }
            sound.Source.volume = volume;
        }

        /// <summary>
        /// Drops the clips that have ended and those whose objects a scene change destroyed.
        /// </summary>
        private void RemoveEnded()
        {
            foreach (Sound sound in _sounds.ToArray())
            {
                if (sound.Source == null || !sound.Source.isPlaying)
                {
                    Remove(sound);
                }
            }
        }

        private void Remove(Sound sound)
        {
            _sounds.Remove(sound);
            if (sound.Source == null)
            {
                return;
            }
            sound.Source.Stop();
            Object.Destroy(sound.Source.gameObject);
        }

        private static bool SameSet(string[] a, string[] b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a == null || b == null || a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        private class RootScript : MonoBehaviour
        {
            void Update()
            {
                Instance.UpdateSounds();
            }
        }
    }
}
