using System;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using UnityEngine;
using InControl;

namespace Assets.Scripts.Char
{
    public class CharController : MonoBehaviour
    {
        public const string KONAMI_CODE = "ABYXA";
        public const string DOOM_CODE = "IDDQD";
        public static string keyPressSequence = string.Empty;

        private static InputDevice _gamepad;
        public static bool IsGamepad = false;

        private enum CharControlType
        {
            Walk = 1,
            Dance = 2,
            Use = 3,
            Attack = 4,
            UseItem = 5,
            Aiming = 6,
            SuspDetect = 7
        }

        private static int _lastFrameCount;

        public static void Init()
        {
            _gamepad = InputManager.ActiveDevice;
        }

        private static bool CheckGamepad()
        {
            _gamepad = InputManager.ActiveDevice;
            if (_gamepad != null && _gamepad != InputDevice.Null && _gamepad.IsAttached)
            {
                return true;
            }
            return false;
        }

        public static float Hor
        {
            get
            {
                bool gp = CheckGamepad() && _gamepad.LeftStickX != 0.0f;
                float value = gp ? _gamepad.LeftStickX.Value : Input.GetAxis("Horizontal");
                return value;
            }
        }

        public static float Vert
        {
            get
            {
                bool gp = CheckGamepad() && _gamepad.LeftStickY != 0.0f;
                float value = gp ? _gamepad.LeftStickY.Value : Input.GetAxis("Vertical");
                return value;
            }
        }

        public static bool Walk
        {
            get
            {
                return (Hor != 0 || Vert != 0);
            }
        }

        public static bool Dance
        {
            get
            {
                bool gp = CheckGamepad() && _gamepad.Action1.IsPressed;
                bool keys = Input.GetKey(KeyCode.Q);
                return gp || keys;
            }
        }

        public static bool Attack
        {
            get
            {
                bool gp = CheckGamepad() && _gamepad.Action3.WasPressed;
                bool keys = Input.GetKeyDown(KeyCode.E)
                || NpcController.GetPlayer().GetNpcCompsData().AnimatorComp.IsPlaying("Attack")
                || NpcController.GetPlayer().GetNpcCompsData().AnimatorComp.IsPlaying("Attack2")
                || NpcController.GetPlayer().GetNpcCompsData().AnimatorComp.IsPlaying("Attack3")
                || NpcController.GetPlayer().GetNpcCompsData().AnimatorComp.IsPlaying("LowKick");
                return gp || keys;
            }
        }

        public static bool Sprint
        {
            get
            {
                bool gp = CheckGamepad() && _gamepad.RightTrigger.IsPressed;
                bool keys = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                return gp || keys;
            }
        }


        public static bool PickBody
        {
            get
            {
                bool gp = CheckGamepad() && _gamepad.Action2.WasPressed;
                bool keys = Input.GetKey(KeyCode.R);
                return gp || keys;
            }
        }

        public static bool Use
        {
            get
            {
                bool gp = CheckGamepad() && _gamepad.Action4.WasPressed;
                bool keys = Input.GetKeyDown(KeyCode.Space);
                return gp || keys;
            }
        }

        public static bool UseItem
        {
            get
            {
                bool gp = CheckGamepad() && _gamepad.RightBumper.WasPressed;
                bool keys = Input.GetKeyDown(KeyCode.F)
                            || NpcController.GetPlayer().GetNpcCompsData().AnimatorComp.IsPlaying("BatonAttack");
                return gp || keys;
            }
        }

        public static bool SuspDetect
        {
            get
            {
                bool gp = CheckGamepad() && _gamepad.LeftTrigger.IsPressed;
                bool keys = Input.GetMouseButton(1) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl);
                return gp || keys;
            }
        }

        public static bool KilLAll
        {
            get
            {
                bool gp = CheckGamepad() && _gamepad.DPad.Down.WasPressed;
                bool keys = Input.GetKey(KeyCode.K);
                return gp || keys;
            }
        }

        public static bool PrintAlive
        {
            get
            {
                bool gp = CheckGamepad() && _gamepad.DPad.Left.WasPressed;
                bool keys = Input.GetKey(KeyCode.P);
                return gp || keys;
            }
        }

        public static void UpdateCode()
        {
            if (Time.frameCount - _lastFrameCount >= 700)
            {
                _lastFrameCount = Time.frameCount;
                keyPressSequence = string.Empty;
            }

            int cache = keyPressSequence.Length;
            ReadGamePadRawInput();
            if (cache == 0 && keyPressSequence.Length == 1)
            {
                _lastFrameCount = Time.frameCount;
            }
            if (Input.GetKeyUp(KeyCode.I))
            {
                keyPressSequence += "I";
                return;
            }
            else if (Input.GetKeyUp(KeyCode.D))
            {
                keyPressSequence += "D";
                return;
            }
            else if (Input.GetKeyUp(KeyCode.Q))
            {
                keyPressSequence += "Q";
                return;
            }
            if (keyPressSequence.Equals(KONAMI_CODE))
            {
                keyPressSequence = string.Empty;
                GameController.Instance.IsWinGameWithCheat = true;
                NpcController.GetNpcList().ForEach(e => { if (!e.StatusData.IsPlayer)e.Kill(); });
            }

            if (keyPressSequence.Equals(DOOM_CODE))
            {
                keyPressSequence = string.Empty;
                GameController.Instance.IsWinGameWithCheat = true;
                NpcController.GetNpcList().ForEach(e => { if (!e.StatusData.IsPlayer)e.Kill(); });
            }
        }

        public static void ReadGamePadRawInput()
        {
            if (!CheckGamepad())
            {
                return;
            }

            if (_gamepad.DPadUp.WasReleased)
            {
                keyPressSequence += "U";
                return;
            }
            else if (_gamepad.DPadDown.WasReleased)
            {
                keyPressSequence += "D";
                return;
            }
            else if (_gamepad.DPadLeft.WasReleased)
            {
                keyPressSequence += "L";
                return;
            }
            else if (_gamepad.DPadRight.WasReleased)
            {
                keyPressSequence += "R";
                return;
            }
            else if (_gamepad.Action2.WasReleased)//B
            {
                keyPressSequence += "B";
                return;
            }
            else if (_gamepad.Action1.WasReleased)//A
            {
                keyPressSequence += "A";
                return;
            }
            else if (_gamepad.Action3.WasReleased)//X
            {
                keyPressSequence += "X";
                return;
            }
            else if (_gamepad.Action4.WasReleased)//Y
            {
                keyPressSequence += "Y";
                return;
            }
        }
    }
}
