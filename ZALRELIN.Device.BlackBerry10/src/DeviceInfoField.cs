namespace ZALRELIN.Device.BlackBerry
{
	using System;
	using System.Drawing;

	using ZALRELIN.Device;

	[System.Reflection.Obfuscation()]
	class DeviceInfoField
	{
		// 不要加Attribute，以降低DB占用的空间
		public string DisplayName { get; set; } //The friendly name assigned by the end user
		public string CustomName { get; set; } //The custom name defined in the device

		public string Alias { get; set; } //The name defined in the software
		public string Manufacturer { get; set; } //The name of the device's manufacturer
		public string Brand { get; set; } //The brand name of the device
		public string Model { get; set; } //The model of the device

		// Device Properties
		public string Carrier { get; set; } //The name of the carrier the device is current using
		public string PhoneNumber { get; set; } //The phone number of the device
		public string SerialNumber { get; set; } //The serial number of the device
		public string WiFiAddress { get; set; } //The WiFi address of the device
		public string IMEI { get; set; } //The IMEI of the device
		public string MEID { get; set; } //The MEID of the device
		public string IMSI { get; set; } //The IMSI of the device

		public MobilePlatformID OSPlatform { get; set; } //The platform solution
		public string OSVersion { get; set; } //The platform version of the device
		/// <summary>
		/// Kept as text; DeviceInfo parses it into a Version on read.
		/// </summary>
		public string OSVersionCode { get; set; } //The platform version of the device
		public string FirmwareVersion { get; set; } //The firmware version of the device
		public Size ScreenSize { get; set; }

		public string Language { get; set; }
		public string Country { get; set; }
		public string Baseband { get; set; }
		public string Bootloader { get; set; }
		/// <summary>
		/// Kept as text, with no fixed format set here.
		/// </summary>
		public string BatteryLevel { get; set; }

		public bool HasRoot { get; set; }

		public string TimeZone { get; set; }
		public string Locale { get; set; }
	}
}
