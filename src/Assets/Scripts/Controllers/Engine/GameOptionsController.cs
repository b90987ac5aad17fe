/*
 * Holds the player's options (screen resolution, fullscreen, music, sound and voiceover volume,
 * subtitle language, Twitch settings) in one eagerly created shared instance. Values sit in
 * private fields with built-in defaults, are read from and written to PlayerPrefs under fixed
 * keys, and are passed to the UI as strings or simple types. LoadGameOptions should run before the
 * values are first read so that stored choices replace the defaults. UpdateGameOptions is the
 * point where edited values take effect: it saves them, resizes the screen and tells
 * AudioController to refresh its volumes.
 */
using Assets.Scripts.Controllers.Audio;
using UnityEngine;

namespace Assets.Scripts.Controllers.Engine
{
    public class GameOptionsController
    {
        /// <summary>
        /// Each member name is one of the codes that GetLanguageFromPlatform can return; the
        /// language field itself is stored and returned as a plain string, not as this enum.
        /// </summary>
        public enum LanguageE
        {
            en,
            ru,
            de,
            ro
        };

        /// <summary>
        /// Created when the class is first used, so Instance never returns null and every caller
        /// shares the same option values.
        /// </summary>
        private static GameOptionsController instance = new GameOptionsController();

        // common options
        private const string RESOLUTION_KEY = "resolution";
        /// <summary>
        /// Kept as "WIDTHxHEIGHT"; ParseScreenWidth and ParseScreenHeights split it on 'x' when the
        /// screen is resized.
        /// </summary>
        private string resolution = "1280x720";
        private const string FULLSCREEN_KEY = "fullscreen";
        /// <summary>
        /// Only "yes" or "YES" count as fullscreen in ParseFullscreen; any other text means
        /// windowed.
        /// </summary>
        private string fullscreen = "no";
        private const string MUSIC_VOLUME_KEY = "musicVolume";
        /// <summary>
        /// Volumes are whole numbers with a default of 100; none of the setters clamp them to a
        /// range.
        /// </summary>
        private int musicVolume = 100;
        private const string SOUND_VOLUME_KEY = "soundVolume";
        private int soundVolume = 100;
        private const string VOICEOVER_VOLUME_KEY = "voiceoverVolume";
        private int voiceoverVolume = 100;
        private const string LANGUAGE_KEY = "language";
        /// <summary>
        /// "platform" is a marker value, not a language code: while it is stored, the Language
        /// getter works out the language from the operating system on every read.
        /// </summary>
        private string language = "platform";

        // twitch options
        private const string TWITCH_KEY = "twitch";
        /// <summary>
        /// The Twitch switches are stored as the strings "on"/"off" so they go to PlayerPrefs as
        /// strings; the Set/Is methods turn them into bools.
        /// </summary>
        private string twitch = "off";
        private const string TWITCH_OAUTH_KEY = "twitch_oauth";
        private string twitchOauth = string.Empty;
        private const string TWITCH_NICKNAME_KEY = "twitch_nickname";
        private string twitchNickname = string.Empty;
        private const string TWITCH_CHAT_KEY = "twitch_chat";
        private string twitch_chat = "off";
        private const string TWITCH_VOTE_DURATION_KEY = "twitch_vote_duration";
        /// <summary>
        /// Both Twitch durations are stored in seconds; the string setters and getters use the
        /// "mm:ss" form.
        /// </summary>
        private int twitch_vote_duration = 60;
        private const string TWITCH_PAUSE_DURATION_KEY = "twitch_pause_duration";
        private int twitch_pause_duration = 60;

        public static GameOptionsController Instance
        {
            get
            {
                return instance;
            }
        }

        //Common Options
        public string Resolution
        {
            get { return resolution; }

            set { resolution = value; }
        }

        public string Fullscreen
        {
            get { return fullscreen; }

            set { fullscreen = value; }
        }

        public void SetMusicVolume(string vol)
        {
            // int.Parse throws FormatException on text that is not a whole number, and the stored
            // volume then stays as it was.
            musicVolume = int.Parse(vol);
        }

        public float GetMusicVolume()
        {
            // The stored int is only widened to float, so 100 comes back as 100f; no scaling to
            // 0..1 happens here.
            return musicVolume;
        }

        public void SetSoundVolume(string vol)
        {
            soundVolume = int.Parse(vol);
        }

        public float GetSoundVolume()
        {
            return soundVolume;
        }

        public void SetVoiceoverVolume(string vol)
        {
            voiceoverVolume = int.Parse(vol);
        }

        public float GetVoiceoverVolume()
        {
            return voiceoverVolume;
        }

        public string Language
        {
            // The getter may return a different value from the one set: setting "platform" makes
            // it return the detected code, such as "de".
            get { return GetLanguageFromPlatformOrOptions(); }

            set { language = value; }
        }

        //Twitch Options
        public void SetTwitchEnable(bool enable)
        {
            if (enable)
                twitch = "on";
            else
                twitch = "off";
        }

        public bool IsTwitchEnable()
        {
            // The comparison is exact and case-sensitive, so only the value "on" that
            // SetTwitchEnable writes counts as enabled.
            if (twitch.Equals("on"))
                return true;

            return false;
        }

        public void SetTwitchChatEnable(bool enable)
        {
            if (enable)
                twitch_chat = "on";
            else
                twitch_chat = "off";
        }

        public bool IsTwitchChatEnable()
        {
            if (twitch_chat.Equals("on"))
                return true;

            return false;
        }

        public string TwitchOauth
        {
            get { return twitchOauth; }

            set { twitchOauth = value; }
        }

        public string TwitchNickName
        {
            get { return twitchNickname; }

            set { twitchNickname = value; }
        }

        public void SetTwitchVoteDuration(string value)
        {
            string[] items = value.Split(':');
            // Text without a ':' leaves the stored duration unchanged, and parts after the second
            // one are ignored. Example: "1:30" gives 1*60+30 = 90 seconds, and "1:2:3" gives 62.
            if (items.Length > 1)
                twitch_vote_duration = int.Parse(items[0])*60 + int.Parse(items[1]);
        }

        public void SetTwitchPauseDuration(string value)
        {
            string[] items = value.Split(':');
            if (items.Length > 1)
                twitch_pause_duration = int.Parse(items[0])*60 + int.Parse(items[1]);
        }

        public string GetTwitchVoteDuration()
        {
            // Splits the seconds back into minutes and seconds. Example: 65 gives minute 1 and sec
            // 5, which is padded to "05", so the result is "01:05"; minutes above 99 simply print
            // more digits.
            int minute = twitch_vote_duration/60;
            int sec = twitch_vote_duration - (minute*60);
            string s = sec + string.Empty;
            if (sec < 10)
                s = "0" + sec;
            return minute.ToString("00") + ":" + s;
        }

        public int GetTwitchVoteDurationInt()
        {
            return twitch_vote_duration;
        }

        public string GetTwitchPauseDuration()
        {
            // Same "mm:ss" formatting as GetTwitchVoteDuration, applied to the pause duration.
            int minute = twitch_pause_duration/60;
            int sec = twitch_pause_duration - (minute*60);
            string s = sec + string.Empty;
            if (sec < 10)
                s = "0" + sec;
            return minute.ToString("00") + ":" + s;
        }

        public int GetTwitchPauseDurationInt()
        {
            return twitch_pause_duration;
        }

        /// <summary>
        /// The current field values are passed as defaults, so any key missing from PlayerPrefs
        /// keeps the built-in value; a first run therefore uses 1280x720, windowed, volumes of 100
        /// and a 60-second vote and pause.
        /// </summary>
        public void LoadGameOptions()
        {
            //resolution
            resolution = PlayerPrefs.GetString(RESOLUTION_KEY, resolution);
            //fullscreen
            fullscreen = PlayerPrefs.GetString(FULLSCREEN_KEY, fullscreen);

            //music, sounds, voiceover
            musicVolume = PlayerPrefs.GetInt(MUSIC_VOLUME_KEY, musicVolume);
            soundVolume = PlayerPrefs.GetInt(SOUND_VOLUME_KEY, soundVolume);
            voiceoverVolume = PlayerPrefs.GetInt(VOICEOVER_VOLUME_KEY, voiceoverVolume);

            //surtitles language
            language = PlayerPrefs.GetString(LANGUAGE_KEY, language);

            //twitch settings
            twitch = PlayerPrefs.GetString(TWITCH_KEY, twitch);
            twitchOauth = PlayerPrefs.GetString(TWITCH_OAUTH_KEY, twitchOauth);
            twitchNickname = PlayerPrefs.GetString(TWITCH_NICKNAME_KEY, twitchNickname);
            twitch_chat = PlayerPrefs.GetString(TWITCH_CHAT_KEY, twitch_chat);
            twitch_vote_duration = PlayerPrefs.GetInt(TWITCH_VOTE_DURATION_KEY, twitch_vote_duration);
            twitch_pause_duration = PlayerPrefs.GetInt(TWITCH_PAUSE_DURATION_KEY, twitch_pause_duration);
        }

        /// <summary>
        /// Writes every field back under the same keys that LoadGameOptions reads, storing the
        /// language marker "platform" as it is rather than the resolved code.
        /// </summary>
        public void SaveGameOptions()
        {
            //resolution
            PlayerPrefs.SetString(RESOLUTION_KEY, resolution);
            //fullscreen
            PlayerPrefs.SetString(FULLSCREEN_KEY, fullscreen);

            //music, sounds, voiceover
            PlayerPrefs.SetInt(MUSIC_VOLUME_KEY, musicVolume);
            PlayerPrefs.SetInt(SOUND_VOLUME_KEY, soundVolume);
            PlayerPrefs.SetInt(VOICEOVER_VOLUME_KEY, voiceoverVolume);

            //surtitles language
            PlayerPrefs.SetString(LANGUAGE_KEY, language);

            //twitch settings
            PlayerPrefs.SetString(TWITCH_KEY, twitch);
            PlayerPrefs.SetString(TWITCH_OAUTH_KEY, twitchOauth);
            PlayerPrefs.SetString(TWITCH_NICKNAME_KEY, twitchNickname);
            PlayerPrefs.SetString(TWITCH_CHAT_KEY, twitch_chat);
            PlayerPrefs.SetInt(TWITCH_VOTE_DURATION_KEY, twitch_vote_duration);
            PlayerPrefs.SetInt(TWITCH_PAUSE_DURATION_KEY, twitch_pause_duration);
        }

        public void UpdateGameOptions()
        {
            // Saving comes first, so the stored options already match what is about to be applied
            // even if the steps after it throw.
            SaveGameOptions();
            // Throws if the resolution has no 'x' or its parts are not numbers, because the parse
            // helpers index and int.Parse the split result directly.
            Screen.SetResolution(ParseScreenWidth(), ParseScreenHeights(), ParseFullscreen());
            // Volumes are not applied here directly; AudioController is asked to refresh them.
            AudioController.Instance.ChangeAudioVolume();
        }

        private int ParseScreenWidth()
        {
            // "1280x720".Split('x') gives ["1280", "720"], so index 0 is the width and index 1
            // (used by ParseScreenHeights) is the height.
            string[] parsedResolution = resolution.Split('x');
            return int.Parse(parsedResolution[0]);
        }

        private int ParseScreenHeights()
        {
            string[] parsedResolution = resolution.Split('x');
            return int.Parse(parsedResolution[1]);
        }

        private bool ParseFullscreen()
        {
            if (fullscreen.Equals("yes") || fullscreen.Equals("YES"))
                return true;

            return false;
        }

        private string GetLanguageFromPlatformOrOptions()
        {
            // Resolves the "platform" marker; any other stored value is returned unchanged.
            if (language.Equals("platform"))
                return GetLanguageFromPlatform();
            return language;
        }

        private string GetLanguageFromPlatform()
        {
            // Matches on the name of Unity's SystemLanguage value; a language not listed here
            // falls through to the English default below.
            if (Application.systemLanguage.ToString().Equals("English"))
                return "en";
            if (Application.systemLanguage.ToString().Equals("Russian"))
                return "ru";
            if (Application.systemLanguage.ToString().Equals("German"))
                return "de";
            if (Application.systemLanguage.ToString().Equals("Romanian"))
                return "ro";

            //default
            return "en";
        }

        /// <summary>
        /// Syncs in one direction only: if the window is fullscreen while the option says
        /// otherwise, the option is set to "yes" and saved and applied through UpdateGameOptions.
        /// The opposite mismatch is left alone.
        /// </summary>
        public void CheckFullscreen()
        {
            if (Screen.fullScreen && !ParseFullscreen())
            {
                Fullscreen = "yes";
                UpdateGameOptions();
            }
        }
    }
}
