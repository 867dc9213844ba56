/*
 * Records the platform the app runs on as a single Devices flag, set by Initialize from Unity's
 * Application.platform. Static properties answer platform-family questions by testing that flag.
 * Until Initialize runs, every query sees Editor.
 */
using System;
using UnityEngine;

public class DeviceData
{
	/// <summary>
	/// Each value is its own bit, so several values can be combined into one mask for HasFlag.
	/// </summary>
	[Flags]
	public enum Devices
	{
		Editor = 1 << 0,
		Windows = 1 << 1,
		OSX = 1 << 2,
		iPhone = 1 << 3,
		iPad = 1 << 4,
		AndroidPhone = 1 << 5,
		AndroidTablet = 1 << 6,
		WebPlayer = 1 << 7,
		Flash = 1 << 8
	}

	/// <summary>
	/// Defaults to Editor until Initialize sets the running platform.
	/// </summary>
	private static Devices device = Devices.Editor;

	public static bool Desktop
	{
		get
		{
			return device.HasFlag(Devices.Windows) || device.HasFlag(Devices.OSX);
		}
	}

	public static bool Mobile
	{
		get
		{
			return device.HasFlag(Devices.AndroidPhone) || device.HasFlag(Devices.iPhone);
		}
	}

	public static bool Tablet
	{
		get
		{
			return device.HasFlag(Devices.AndroidTablet) || device.HasFlag(Devices.iPad);
		}
	}

	public static bool Web
	{
		get
		{
			return device.HasFlag(Devices.WebPlayer) || device.HasFlag(Devices.Flash);
		}
	}

	public static bool iOS
	{
		get
		{
			return device.HasFlag(Devices.iPhone) || device.HasFlag(Devices.iPad);
		}
	}

	public static bool Android
	{
		get
		{
			return device.HasFlag(Devices.AndroidTablet) || device.HasFlag(Devices.AndroidPhone);
		}
	}

	public static void Initialize()
	{
		// Platforms not listed leave device unchanged, so an unknown player keeps Editor or the
		// last value set. Every Android device is recorded as AndroidPhone.
		switch( Application.platform )
		{
		case RuntimePlatform.OSXEditor:
			device = Devices.Editor;
			break;
		case RuntimePlatform.WindowsEditor:
			device = Devices.Editor;
			break;
		case RuntimePlatform.WindowsPlayer:
			device = Devices.Windows;
			break;
		case RuntimePlatform.OSXPlayer:
			device = Devices.OSX;
			break;
		case RuntimePlatform.IPhonePlayer:
			device = SystemInfo.deviceModel.StartsWith("iPad") ? Devices.iPad : Devices.iPhone;
			break;
		case RuntimePlatform.Android:
			device = Devices.AndroidPhone;
			break;
		case RuntimePlatform.OSXWebPlayer:
		case RuntimePlatform.WindowsWebPlayer:
			device = Devices.WebPlayer;
			break;
		case RuntimePlatform.FlashPlayer:
			device = Devices.Flash;
			break;
		}
	}

	/// <summary>
	/// Tests whether the current device is one of the bits in the given mask. For example, with
	/// device iPad, HasFlag(iPhone | iPad) gives true and HasFlag(Windows) gives false.
	/// </summary>
	public static bool HasFlag(Devices targetDevices)
	{
		return targetDevices.HasFlag(device);
	}
}
