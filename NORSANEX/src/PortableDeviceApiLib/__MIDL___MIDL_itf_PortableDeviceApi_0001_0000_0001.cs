using System;
using System.Runtime.InteropServices;

namespace PortableDeviceApiLib {
	/// <summary>
	/// The value part of tag_inner_PROPVARIANT: a union, so every field starts at offset 0.
	/// </summary>
	[TypeIdentifier("1f001332-1a57-4934-be31-affc99f4ee0a", "PortableDeviceApiLib.__MIDL___MIDL_itf_PortableDeviceApi_0001_0000_0001")]
	[StructLayout(LayoutKind.Explicit, Pack = 8)]
	public struct __MIDL___MIDL_itf_PortableDeviceApi_0001_0000_0001 {
		[FieldOffset(0)] public uint ulVal;
		[FieldOffset(0)] public ulong uhVal;
		[FieldOffset(0)] public IntPtr pwszVal;
	}
}
