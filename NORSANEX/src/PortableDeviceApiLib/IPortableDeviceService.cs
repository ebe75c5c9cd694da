using System;
using System.Runtime.InteropServices;

using PortableDeviceApiLib;


namespace PortableDeviceApiLib {
	/// <summary>
	/// [TypeIdentifier] makes these local equivalents of PortableDeviceApiLib types, so the Guid
	/// must match exactly. For COM calls, declaration order fixes the vtable slots; do not reorder
	/// or insert members. A _VtblGapN_M placeholder stands for M native slots not declared here.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[Guid("10ECE955-CF41-4728-BFA0-41EEDF1BBF19")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumPortableDeviceObjectIDs {
		void Next([In] uint cObjects, [MarshalAs(UnmanagedType.LPWStr)] out string pObjIDs, [In][Out] ref uint pcFetched);
	}


	[ComImport]
	[TypeIdentifier]
	[Guid("6848F6F2-3155-4F86-B6F5-263EEEAB3143")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPortableDeviceValues {
		void _VtblGap1_3();
		void GetValue([In] ref _tagpropertykey key, out PortableDeviceApiLib.tag_inner_PROPVARIANT pValue);
		void SetStringValue([In] ref _tagpropertykey key, [In][MarshalAs(UnmanagedType.LPWStr)] string Value);
		void GetStringValue([In] ref _tagpropertykey key, [MarshalAs(UnmanagedType.LPWStr)] out string pValue);
		void _VtblGap2_19();
		void GetGuidValue([In] ref _tagpropertykey key, out Guid pValue);
	}


	/// <summary>
	/// Pack = 4 sequential layout must match native: a 16-byte Guid then a 4-byte pid, 20 bytes in
	/// all.
	/// </summary>
	[TypeIdentifier("1f001332-1a57-4934-be31-affc99f4ee0a", "PortableDeviceApiLib._tagpropertykey")]
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct _tagpropertykey {
		public Guid fmtid;
		public uint pid;
	}


	/// <summary>
	/// Header is 2 + 1 + 1 + 4 = 8 bytes before the value. Pack = 8 must match native alignment.
	/// </summary>
	[TypeIdentifier("1f001332-1a57-4934-be31-affc99f4ee0a", "PortableDeviceApiLib.tag_inner_PROPVARIANT")]
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct tag_inner_PROPVARIANT {
		public ushort vt;
		public byte wReserved1;
		public byte wReserved2;
		public uint wReserved3;
		public __MIDL___MIDL_itf_PortableDeviceApi_0001_0000_0001 __MIDL____MIDL_itf_PortableDeviceApi_0001_00000001;
	}

}
