/*
 * Runs a tornado that appears on its own after a random delay, crosses the scene and spawns
 * sharknado enemies. Init hides the normal sprite and schedules Use after 1800 to 1999. Use shows
 * the Active sprite, starts the tornado ambient sound, schedules spawning and starts the movement.
 * MoveTo and MoveFro chain two 10-second linear tweens. Disabe, at the end, hides the tornado,
 * stops the sound and deletes the timers, which also ends the spawning.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Weapons;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjTornadoAi : UObjectBase
    {
        private GameObject particlesEmitter;
        private Vector3 defaultPosition;
        private GameObject sharknadoSpawnerGO;
        private SpawnerObject sharknadoSpawner;

        public UObjTornadoAi()
        {
        }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            sharknadoSpawnerGO = GOManager.GetChildByName(Clip, "SharknadoSpawner");
            sharknadoSpawner = sharknadoSpawnerGO.GetComponent<SpawnerObject>();

            Normal.SetActive(false);
            // Random.Range with int arguments excludes the upper bound, so the delay is at most
            // 1999.
            AddTimer(UnityEngine.Random.Range(1800, 2000), Use, true);
        }

        public override void Use()
        {
            Normal.SetActive(false);
            Active.SetActive(true);

            AudioController.Instance.PlayAudio(AudioController.Instance.A_TORNADO, AudioController.ChannelTypeE.Ambients, true);

            StartSharknado();

            MoveTo();
        }

        private void OnDestroy()
        {
            Destruct();
        }

        private void MoveTo()
        {
            // The tween is relative: the tornado goes 500 right, then MoveFro takes it 1000 left,
            // so it ends 500 left of where it started.
            HOTween.To(transform, 10f, new TweenParms().Prop("localPosition",
                new Vector3(500, 0, 0), true).Ease(EaseType.Linear).OnComplete(MoveFro));
        }

        private void MoveFro()
        {
            HOTween.To(transform, 10f, new TweenParms().Prop("localPosition",
                new Vector3(-1000, 0, 0), true).Ease(EaseType.Linear).OnComplete(Disabe));
        }

        private void Disabe()
        {
            Active.SetActive(false);
            AudioController.Instance.StopAudio(AudioController.Instance.A_TORNADO);
            DeleteTimers();
        }

        private void StartSharknado()
        {
            AddTimer(70, SpawnSharknado);
        }

        /// <summary>
        /// Each spawn moves the spawner by a random offset from -50 to 49 on both axes before
        /// spawning. Y is put back afterwards but X is not, so the X offsets add up from one spawn
        /// to the next: starting at x=0, offsets of 30 and then -10 leave the spawner at 20.
        /// </summary>
        private void SpawnSharknado()
        {
            float x = Random.Range(-50, 50);
            float y = Random.Range(-50, 50);
            float pX = sharknadoSpawnerGO.transform.localPosition.x;
            float pY = sharknadoSpawnerGO.transform.localPosition.y;

            // No spawn happens, and the spawner does not move, while the spawner's world x is
            // below 60.
            if (sharknadoSpawnerGO.transform.position.x < 60)
            {
                return;
            }

            GOManager.SetX(sharknadoSpawnerGO, pX + x);
            GOManager.SetY(sharknadoSpawnerGO, pY + y);
            sharknadoSpawner.ActivateSpawnCycle(string.Empty);
            GOManager.SetY(sharknadoSpawnerGO, pY);
        }
    }
}
