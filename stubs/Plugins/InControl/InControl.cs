// Stand-in for the InControl input library, not the library: no pad is ever attached, so the
// active device is InputDevice.Null and every control reads released and zero; the keyboard
// (UnityEngine.Input) drives the game.
namespace InControl
{
    public static class InputManager
    {
        public static InputDevice ActiveDevice { get { return InputDevice.Null; } }
    }

    /// <summary>A button or an axis: never pressed, value zero.</summary>
    public class InputControl
    {
        public float Value { get { return 0f; } }
        public bool IsPressed { get { return false; } }
        public bool WasPressed { get { return false; } }
        public bool WasReleased { get { return false; } }

        public static implicit operator bool(InputControl control) { return control != null && control.IsPressed; }
        public static implicit operator float(InputControl control) { return control == null ? 0f : control.Value; }
    }

    public class TwoAxisInputControl : InputControl
    {
        public InputControl Up { get; } = new InputControl();
        public InputControl Down { get; } = new InputControl();
        public InputControl Left { get; } = new InputControl();
        public InputControl Right { get; } = new InputControl();
    }

    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice();

        public bool IsAttached { get { return false; } }
        public bool MenuWasPressed { get { return false; } }
        public InputControl AnyButton { get; } = new InputControl();
        public InputControl Action1 { get; } = new InputControl();
        public InputControl Action2 { get; } = new InputControl();
        public InputControl Action3 { get; } = new InputControl();
        public InputControl Action4 { get; } = new InputControl();
        public InputControl LeftStickX { get; } = new InputControl();
        public InputControl LeftStickY { get; } = new InputControl();
        public TwoAxisInputControl DPad { get; } = new TwoAxisInputControl();
        public InputControl DPadUp { get { return DPad.Up; } }
        public InputControl DPadDown { get { return DPad.Down; } }
        public InputControl DPadLeft { get { return DPad.Left; } }
        public InputControl DPadRight { get { return DPad.Right; } }
        public InputControl LeftTrigger { get; } = new InputControl();
        public InputControl RightTrigger { get; } = new InputControl();
        public InputControl RightBumper { get; } = new InputControl();
    }
}
