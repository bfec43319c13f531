// Stand-in for the InControl input library: the manager of input devices, one per pad plugged in.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		public static List<InputDevice> Devices = new List<InputDevice>();
		static int updatedFrame = -1;

		public static void Setup()
		{
			Devices.Clear();
			string[] pads = Input.GetJoystickNames();
			for (int i = 0; i < pads.Length; i++) AttachDevice(new UnityInputDevice(new UnityInputDeviceProfile(), i + 1));
		}

		// Refreshes every device once a frame, however many scripts call it.
		public static void Update()
		{
			if (updatedFrame == Time.frameCount) return;
			updatedFrame = Time.frameCount;
			foreach (InputDevice device in Devices) device.Update();
		}

		public static void AttachDevice(InputDevice device)
		{
			Devices.Add(device);
			Logger.LogInfo("Attached device: " + device.Name);
		}
	}
}
