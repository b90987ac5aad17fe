using AlienFX;
using UnityEngine;

namespace Assets.Scripts.Controllers.Engine
{
    /// <summary>
    /// Shows the game's moments on the RGB lighting device: police, a win, a kill, a dance. Without
    /// a device (Init found none) nothing is sent.
    /// </summary>
    public class AlienFXLightsController
    {
        private static readonly AlienFXLightsController _instance = new AlienFXLightsController();
        public static AlienFXLightsController Instance { get { return _instance; } }

        private bool _isInit;

        public void Init()
        {
            _isInit = LightFX.Initialize();
        }

        public void PlayPoliceLight()
        {
            Play(new Color32(0, 0, 255, 255), LightFXEffect.Pulse);
        }

        public void PlayWinLight()
        {
            Play(new Color32(255, 200, 0, 255), LightFXEffect.Color);
        }

        public void PlayKillLight()
        {
            Play(new Color32(255, 0, 0, 255), LightFXEffect.Pulse);
        }

        public void PlayDanceLight()
        {
            Play(new Color32(255, 0, 255, 255), LightFXEffect.Morph);
        }

        private void Play(Color32 color, LightFXEffect effect)
        {
            if (_isInit)
                LightFX.Light(color, effect);
        }
    }
}
