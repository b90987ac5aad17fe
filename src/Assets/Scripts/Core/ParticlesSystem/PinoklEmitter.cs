using UnityEngine;

namespace Assets.Scripts.Core.ParticlesSystem
{
    /// <summary>
    /// Sprite-flash emitter of the vehicles (sirens, wheel smoke). Its flashes are art that plays
    /// by itself while the object is active; the game only looks it up.
    /// </summary>
    public class PinoklEmitter : MonoBehaviour
    {
    }
}
