// Stand-in for the InControl input library: devices, their controls and the profiles that read them.
using UnityEngine;

namespace InControl
{
	public class InputControl
	{
		public float Value;
		public bool WasPressed, WasReleased;

		public bool IsPressed { get { return Value != 0; } }

		// Pressed and released hold against the previous update only.
		internal void Update(float value)
		{
			bool before = IsPressed;
			Value = value;
			WasPressed = IsPressed && !before;
			WasReleased = !IsPressed && before;
		}

		public static implicit operator bool(InputControl control) { return control.IsPressed; }
		public static implicit operator float(InputControl control) { return control.Value; }
	}

	public class InputDevice
	{
		public string Name = "";
		public InputControl LeftStickX = new InputControl(), LeftStickY = new InputControl();
		public InputControl Action1 = new InputControl(), Action2 = new InputControl(), Action3 = new InputControl(), Action4 = new InputControl();
		public InputControl LeftBumper = new InputControl(), RightBumper = new InputControl();
		public InputControl LeftTrigger = new InputControl(), RightTrigger = new InputControl();

		public Vector2 Direction { get { return new Vector2(LeftStickX, LeftStickY); } }

		internal virtual void Update() { }
	}

	public class UnityInputDevice : InputDevice
	{
		UnityInputDeviceProfile profile;
		int joystick;

		public UnityInputDevice(UnityInputDeviceProfile profile, int joystick)
		{
			this.profile = profile;
			this.joystick = joystick;
			Name = profile.Name(joystick);
		}

		internal override void Update()
		{
			LeftStickX.Update(profile.Axis("L_XAxis_", joystick));
			LeftStickY.Update(profile.Axis("L_YAxis_", joystick));
			Action1.Update(profile.Axis("A_", joystick));
			Action2.Update(profile.Axis("B_", joystick));
			Action3.Update(profile.Axis("X_", joystick));
			Action4.Update(profile.Axis("Y_", joystick));
			LeftBumper.Update(profile.Axis("LB_", joystick));
			RightBumper.Update(profile.Axis("RB_", joystick));
			LeftTrigger.Update(profile.Axis("TriggersL_", joystick));
			RightTrigger.Update(profile.Axis("TriggersR_", joystick));
		}
	}

	// A pad: each control reads that pad's input, named control and pad number ("A_1", "L_YAxis_2").
	public class UnityInputDeviceProfile
	{
		internal virtual string Name(int joystick) { return "Pad " + joystick; }
		internal virtual float Axis(string control, int joystick) { return Input.GetAxis(control + joystick); }
	}

	// The keyboard: W A S D move, space A, F B, left shift X, T Y, left and right ctrl the
	// bumpers, Q and E the triggers.
	public class FPSProfile : UnityInputDeviceProfile
	{
		internal override string Name(int joystick) { return "Keyboard"; }
		internal override float Axis(string control, int joystick)
		{
			switch (control) {
			case "L_XAxis_": return Key("d") - Key("a");
			case "L_YAxis_": return Key("w") - Key("s");
			case "A_": return Key("space");
			case "B_": return Key("f");
			case "X_": return Key("left shift");
			case "Y_": return Key("t");
			case "LB_": return Key("left ctrl");
			case "RB_": return Key("right ctrl");
			case "TriggersL_": return Key("q");
			default: return Key("e");
			}
		}

		static float Key(string name) { return Input.GetKey(name) ? 1 : 0; }
	}
}
