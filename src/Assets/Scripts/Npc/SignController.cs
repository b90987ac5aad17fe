using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Npc
{
    /// <summary>
    /// The sign over an NPC's head (prefab Stuff/NpcSign at Face/SignAncor). It is redrawn when the
    /// NPC's status has changed (NpcStatusData.NeedUpdate) and shows one sign, the first that
    /// applies: the attack button over the player's target, the pick-up button over a body the
    /// player can pick up, then the arrest target's handcuffs, a phone while calling the police,
    /// the witness eye and the suspicion mark (the last two while the player aims).
    /// </summary>
    public class SignController
    {
        public const string HANDCUFFS_SIGN = "HandcuffsSign";
        public const string CALL_COPS_SIGN = "CallCopsSign";
        public const string WITNESS_SIGN = "WitnessSign";
        public const string SUSPICIOUS_SIGN = "SuspiciousSign";

        private const string SIGN_PATH = "Stuff/NpcSign";

        private NpcBase _npc;
        private tk2dSpriteAnimator _sign;
        private string _shownSign;

        public void Init(NpcBase npc)
        {
            _npc = npc;
            GameObject anchor = npc.GetNpcCompsData().SignAncor;
            if (anchor == null)
            {
                return;
            }

            GameObject sign = GOManager.LoadFromResources(SIGN_PATH, anchor);
            if (sign == null)
            {
                Debug.Log("Sign is null: " + SIGN_PATH);
                return;
            }
            _sign = sign.GetComponent<tk2dSpriteAnimator>();
            sign.SetActive(false);
        }

        public void DrawSigns()
        {
            if (_npc == null || _sign == null || !_npc.StatusData.NeedUpdate)
            {
                return;
            }
            _npc.StatusData.NeedUpdate = false;

            string signName = GetSignName(_npc.StatusData);
            if (signName == null)
            {
                _sign.gameObject.SetActive(false);
                _shownSign = null;
                return;
            }

            if (signName != _shownSign || !_sign.gameObject.activeSelf)
            {
                _sign.gameObject.SetActive(true);
                _sign.Play(signName);
                _shownSign = signName;
            }
        }

        private static string GetSignName(NpcStatusData data)
        {
            if (data.IsTarget)
            {
                return InputButtonSignController.Instance.GetAttackButtonSign().ToString();
            }
            if (data.ShowPickSign)
            {
                return InputButtonSignController.Instance.GetPickButtonSign().ToString();
            }
            if (data.IsDead)
            {
                return null;
            }
            if (data.IsHandcuffs)
            {
                return HANDCUFFS_SIGN;
            }
            if (data.IsCallingCops)
            {
                return CALL_COPS_SIGN;
            }
            if (data.IsWitnessSign)
            {
                return WITNESS_SIGN;
            }
            if (data.ShowSuspSign)
            {
                return SUSPICIOUS_SIGN;
            }
            return null;
        }
    }
}
