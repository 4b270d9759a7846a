using System;
using System.Runtime.InteropServices;

namespace AlreLix.Windows.Forms.ActiveDirectory
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal struct DSOP_FILTER_FLAGS
	{
		public DSOP_UPLEVEL_FILTER_FLAGS Uplevel;
		
		public uint flDownlevel;	
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal struct DSOP_INIT_INFO
	{
		/// <summary>
		/// Set to the struct's marshalled size before Initialize is called.
		/// </summary>
		public uint cbSize;
		
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzTargetComputer;

		public uint cDsScopeInfos;
		
		/// <summary>
		/// Points to cDsScopeInfos unmanaged DSOP_SCOPE_INIT_INFO entries.
		/// </summary>
		public IntPtr aDsScopeInfos;
		
		public uint flOptions;
		
		public uint cAttributesToFetch;

		public IntPtr apwzAttributeNames;
	}


	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto), Serializable()]
	internal struct DSOP_SCOPE_INIT_INFO
	{
		
		public uint cbSize;
		public uint flType;
		public uint flScope;

		[MarshalAs(UnmanagedType.Struct)]
		public DSOP_FILTER_FLAGS FilterFlags;
		
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzDcName;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzADsPath;

		/// <summary>
		/// The picker fills this in for each scope during Initialize.
		/// </summary>
		public uint hr;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal struct DSOP_UPLEVEL_FILTER_FLAGS
	{
		public uint flBothModes;

		public uint flMixedModeOnly;

		public uint flNativeModeOnly;	
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal struct DS_SELECTION
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzName;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzADsPath;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzClass;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzUPN;

		public IntPtr pvarFetchedAttributes;

		public uint flScopeType;	
	}
	
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	 internal struct DS_SELECTION_LIST
	{
		public uint cItems;

		public uint cFetchedAttributes;

		/// <summary>
		/// Holds cItems entries. Each pvarFetchedAttributes points to cFetchedAttributes values.
		/// </summary>
		public DS_SELECTION[] aDsSelection;
	}
	
	internal enum DVASPECT 
	{		
		DVASPECT_CONTENT = 1,
		DVASPECT_THUMBNAIL = 2,
		DVASPECT_ICON = 4,
		DVASPECT_DOCPRINT = 8,
	}

	internal struct FORMATETC
	{
		public int cfFormat;
		public IntPtr ptd;
		public UInt32 dwAspect;
		public int lindex;
		public UInt32 tymed;
	}
	
	
	/// <summary>
	/// Methods must keep the COM vtable order. Reordering them calls the wrong slot.
	/// </summary>
	[ComImport, Guid("0000010e-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IDataObject
	{
		[PreserveSig]
		int GetData(ref FORMATETC pFormatEtc, ref STGMEDIUM b);

		/// <summary>
		/// Without PreserveSig, a failing HRESULT here throws instead of being returned.
		/// </summary>
		void GetDataHere(ref FORMATETC pFormatEtc, ref STGMEDIUM b);

		[PreserveSig]
		int QueryGetData(IntPtr a);

		[PreserveSig]
		int GetCanonicalFormatEtc(IntPtr a, IntPtr b);

		[PreserveSig]
		int SetData(IntPtr a, IntPtr b, int c);

		[PreserveSig]
		int EnumFormatEtc(UInt32 a, IntPtr b);

		[PreserveSig]
		int DAdvise(IntPtr a, UInt32 b, IntPtr c, ref UInt32 d);

		[PreserveSig]
		int DUnadvise(UInt32 a);

		[PreserveSig]
		int EnumDAdvise(IntPtr a);
	}
	
	[ComImport, Guid("0C87E64E-3B7A-11D2-B9E0-00C04FD8DBF7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IDsObjectPicker
	{
		[PreserveSig()]
		int Initialize(ref DSOP_INIT_INFO pInitInfo);

		/// <summary>
		/// Returns S_FALSE and no data object when the user cancels.
		/// </summary>
		[PreserveSig]
		int InvokeDialog(IntPtr HWND, out IDataObject lpDataObject);
	}

	[Flags]
	public enum ObjectTypes
	{
		
		None = 0x0000,

		Users = 0x0001,

		Groups = 0x0002,

		Computers = 0x0004,

		Contacts = 0x0008,

		BuiltInGroups = 0x0010,

		WellKnownPrincipals = 0x0020,

		All = Users | Computers | Contacts | Groups | WellKnownPrincipals | BuiltInGroups
	}

	[Flags]
	public enum Locations
	{
		None = 0x00,

		LocalComputer = 0x01,

		JoinedDomain = 0x02,

		EnterpriseDomain = 0x04,

		GlobalCatalog = 0x08,

		ExternalDomain = 0x10,

		Workgroup = 0x20,

		UserEntered = 0x40,

		All = LocalComputer | JoinedDomain | EnterpriseDomain | GlobalCatalog | ExternalDomain | Workgroup | UserEntered
	}

	internal struct STGMEDIUM
	{
		public UInt32 tymed;
		public IntPtr hGlobal;
		/// <summary>
		/// After GetData, the medium must be released with ReleaseStgMedium.
		/// </summary>
		public object pUnkForRelease;
	}
	
	internal enum TYMED 
	{
		TYMED_HGLOBAL = 1,
		TYMED_FILE = 2,
		TYMED_ISTREAM = 4,
		TYMED_ISTORAGE = 8,
		TYMED_GDI = 16,
		TYMED_MFPICT = 32,
		TYMED_ENHMF = 64,
		TYMED_NULL = 0
	}

}
