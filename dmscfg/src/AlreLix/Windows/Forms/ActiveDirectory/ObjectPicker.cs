/*
 * Wraps the native directory object picker as a Windows Forms common dialog. RunDialog turns the
 * allowed and default location and object-type properties into scope records in one unmanaged
 * block, initializes the picker with them and shows it; on OK it reads the picked names out of the
 * returned data object into SelectedNames. The structs, enums and interfaces below mirror native
 * layouts and vtables so they can be marshalled. Unmanaged scope memory and the picker are
 * released in a finally block on success, cancel and exception alike.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AlreLix.Windows.Forms.ActiveDirectory
{
	/// <summary>
	/// The Windows directory object picker as a common dialog. After ShowDialog returns OK,
	/// SelectedNames holds the names of the picked objects.
	/// </summary>
	public class ObjectPicker : CommonDialog
	{
		public ObjectPicker()
		{
			// Calling Reset here means a new picker starts with all types and locations allowed
			// and default, single selection, and an empty rather than null SelectedNames.
			Reset();
		}

		/// <summary>
		/// Feeds the uplevel and downlevel filters of every scope.
		/// </summary>
		public ObjectTypes AllowedObjectTypes { get; set; }

		/// <summary>
		/// Only selects which of the offered types are preselected; bits outside AllowedObjectTypes
		/// are not removed.
		/// </summary>
		public ObjectTypes DefaultObjectTypes { get; set; }

		public Locations AllowedLocations { get; set; }

		public Locations DefaultLocations { get; set; }

		public bool MultiSelect { get; set; }

		/// <summary>
		/// Replaced only when the dialog returns OK; a cancel leaves the previous selection in
		/// place.
		/// </summary>
		public string[] SelectedNames { get; private set; }

		public override void Reset()
		{
			AllowedObjectTypes = DefaultObjectTypes = ObjectTypes.All;
			AllowedLocations = DefaultLocations = Locations.All;
			MultiSelect = false;
			SelectedNames = new string[0];
		}

		protected override bool RunDialog(IntPtr hwndOwner)
		{
			IDsObjectPicker picker = (IDsObjectPicker)new DSObjectPicker();
			DSOP_SCOPE_INIT_INFO[] scopes = GetScopes();
			// All scopes go into one contiguous block, entry i at offset i * scopeSize; two scopes
			// take 2 * scopeSize bytes.
			int scopeSize = Marshal.SizeOf(typeof(DSOP_SCOPE_INIT_INFO));
			IntPtr scopeInfos = Marshal.AllocHGlobal(scopeSize * scopes.Length);
			try
			{
				// fDeleteOld is false because the block is fresh from AllocHGlobal and holds no
				// earlier structure to free.
				for (int i = 0; i < scopes.Length; i++)
					Marshal.StructureToPtr(scopes[i], scopeInfos + i * scopeSize, false);

				DSOP_INIT_INFO initInfo = new DSOP_INIT_INFO();
				initInfo.cbSize = (uint)Marshal.SizeOf(typeof(DSOP_INIT_INFO));
				initInfo.cDsScopeInfos = (uint)scopes.Length;
				initInfo.aDsScopeInfos = scopeInfos;
				// Zero means single selection.
				initInfo.flOptions = MultiSelect ? DSOP_INIT_INFO_FLAGS.DSOP_FLAG_MULTISELECT : 0;
				// A failing Initialize throws here, and the finally block still frees the scopes
				// and the picker.
				Marshal.ThrowExceptionForHR(picker.Initialize(ref initInfo));

				IDataObject dataObject;
				int hr = picker.InvokeDialog(hwndOwner, out dataObject);
				// S_FALSE is the cancel result; returning false makes ShowDialog report Cancel
				// without touching SelectedNames.
				if (hr == HRESULT.S_FALSE)
					return false;
				Marshal.ThrowExceptionForHR(hr);
				SelectedNames = ReadSelection(dataObject);
				Marshal.ReleaseComObject(dataObject);
				return true;
			}
			finally
			{
				// DestroyStructure frees any native strings StructureToPtr allocated for each
				// entry before the block itself is freed.
				for (int i = 0; i < scopes.Length; i++)
					Marshal.DestroyStructure(scopeInfos + i * scopeSize, typeof(DSOP_SCOPE_INIT_INFO));
				Marshal.FreeHGlobal(scopeInfos);
				Marshal.ReleaseComObject(picker);
			}
		}

		/// <summary>
		/// The starting scope holds the default locations; a second scope the other allowed ones.
		/// </summary>
		DSOP_SCOPE_INIT_INFO[] GetScopes()
		{
			// With AllowedLocations All (0x7F) and DefaultLocations LocalComputer|JoinedDomain
			// (0x03), otherLocations is 0x7C and a second scope is added; if the defaults cover
			// all allowed locations only the starting scope is built.
			List<DSOP_SCOPE_INIT_INFO> scopes = new List<DSOP_SCOPE_INIT_INFO>();
			uint defaultFilter = GetDefaultFilter(DefaultObjectTypes);
			scopes.Add(GetScope(DefaultLocations, DSOP_SCOPE_INIT_INFO_FLAGS.DSOP_SCOPE_FLAG_STARTING_SCOPE | defaultFilter));
			Locations otherLocations = AllowedLocations & ~DefaultLocations;
			if (otherLocations != Locations.None)
				scopes.Add(GetScope(otherLocations, defaultFilter));
			return scopes.ToArray();
		}

		DSOP_SCOPE_INIT_INFO GetScope(Locations locations, uint scopeFlags)
		{
			DSOP_SCOPE_INIT_INFO scope = new DSOP_SCOPE_INIT_INFO();
			scope.cbSize = (uint)Marshal.SizeOf(typeof(DSOP_SCOPE_INIT_INFO));
			scope.flType = GetScopeTypes(locations);
			scope.flScope = scopeFlags;
			// The same allowed-type filters go into every scope; only flBothModes is set, so the
			// mixed-mode and native-mode-only fields stay zero.
			scope.FilterFlags.Uplevel.flBothModes = GetUplevelFilter(AllowedObjectTypes);
			scope.FilterFlags.flDownlevel = GetDownlevelFilter(AllowedObjectTypes);
			return scope;
		}

		/// <summary>
		/// Joined, external and user-entered locations each set both an uplevel and a downlevel
		/// scope bit; Locations.None gives 0.
		/// </summary>
		static uint GetScopeTypes(Locations locations)
		{
			uint flags = 0;
			if ((locations & Locations.LocalComputer) != 0)
				flags |= DSOP_SCOPE_TYPE_FLAGS.DSOP_SCOPE_TYPE_TARGET_COMPUTER;
			if ((locations & Locations.JoinedDomain) != 0)
				flags |= DSOP_SCOPE_TYPE_FLAGS.DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN | DSOP_SCOPE_TYPE_FLAGS.DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN;
			if ((locations & Locations.EnterpriseDomain) != 0)
				flags |= DSOP_SCOPE_TYPE_FLAGS.DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN;
			if ((locations & Locations.GlobalCatalog) != 0)
				flags |= DSOP_SCOPE_TYPE_FLAGS.DSOP_SCOPE_TYPE_GLOBAL_CATALOG;
			if ((locations & Locations.ExternalDomain) != 0)
				flags |= DSOP_SCOPE_TYPE_FLAGS.DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN | DSOP_SCOPE_TYPE_FLAGS.DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN;
			if ((locations & Locations.Workgroup) != 0)
				flags |= DSOP_SCOPE_TYPE_FLAGS.DSOP_SCOPE_TYPE_WORKGROUP;
			if ((locations & Locations.UserEntered) != 0)
				flags |= DSOP_SCOPE_TYPE_FLAGS.DSOP_SCOPE_TYPE_USER_ENTERED_UPLEVEL_SCOPE | DSOP_SCOPE_TYPE_FLAGS.DSOP_SCOPE_TYPE_USER_ENTERED_DOWNLEVEL_SCOPE;
			return flags;
		}

		static uint GetUplevelFilter(ObjectTypes types)
		{
			uint flags = 0;
			if ((types & ObjectTypes.Users) != 0)
				flags |= DSOP_FILTER_FLAGS_FLAGS.DSOP_FILTER_USERS;
			if ((types & ObjectTypes.Groups) != 0)
				flags |= DSOP_FILTER_FLAGS_FLAGS.DSOP_FILTER_UNIVERSAL_GROUPS_SE | DSOP_FILTER_FLAGS_FLAGS.DSOP_FILTER_GLOBAL_GROUPS_SE | DSOP_FILTER_FLAGS_FLAGS.DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE;
			if ((types & ObjectTypes.Computers) != 0)
				flags |= DSOP_FILTER_FLAGS_FLAGS.DSOP_FILTER_COMPUTERS;
			if ((types & ObjectTypes.Contacts) != 0)
				flags |= DSOP_FILTER_FLAGS_FLAGS.DSOP_FILTER_CONTACTS;
			if ((types & ObjectTypes.BuiltInGroups) != 0)
				flags |= DSOP_FILTER_FLAGS_FLAGS.DSOP_FILTER_BUILTIN_GROUPS;
			if ((types & ObjectTypes.WellKnownPrincipals) != 0)
				flags |= DSOP_FILTER_FLAGS_FLAGS.DSOP_FILTER_WELL_KNOWN_PRINCIPALS;
			return flags;
		}

		/// <summary>
		/// Contacts, built-in groups and well-known principals have no downlevel mapping here, so
		/// those types are offered only in uplevel scopes.
		/// </summary>
		static uint GetDownlevelFilter(ObjectTypes types)
		{
			uint flags = 0;
			if ((types & ObjectTypes.Users) != 0)
				flags |= DSOP_DOWNLEVEL_FILTER_FLAGS.DSOP_DOWNLEVEL_FILTER_USERS;
			if ((types & ObjectTypes.Groups) != 0)
				flags |= DSOP_DOWNLEVEL_FILTER_FLAGS.DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS | DSOP_DOWNLEVEL_FILTER_FLAGS.DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS;
			if ((types & ObjectTypes.Computers) != 0)
				flags |= DSOP_DOWNLEVEL_FILTER_FLAGS.DSOP_DOWNLEVEL_FILTER_COMPUTERS;
			return flags;
		}

		/// <summary>
		/// Only Users, Groups, Computers and Contacts have default-filter bits; BuiltInGroups and
		/// WellKnownPrincipals are ignored.
		/// </summary>
		static uint GetDefaultFilter(ObjectTypes types)
		{
			uint flags = 0;
			if ((types & ObjectTypes.Users) != 0)
				flags |= DSOP_SCOPE_INIT_INFO_FLAGS.DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS;
			if ((types & ObjectTypes.Groups) != 0)
				flags |= DSOP_SCOPE_INIT_INFO_FLAGS.DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS;
			if ((types & ObjectTypes.Computers) != 0)
				flags |= DSOP_SCOPE_INIT_INFO_FLAGS.DSOP_SCOPE_FLAG_DEFAULT_FILTER_COMPUTERS;
			if ((types & ObjectTypes.Contacts) != 0)
				flags |= DSOP_SCOPE_INIT_INFO_FLAGS.DSOP_SCOPE_FLAG_DEFAULT_FILTER_CONTACTS;
			return flags;
		}

		/// <summary>
		/// Reads the names out of the DS_SELECTION_LIST that the data object holds in an HGLOBAL.
		/// </summary>
		static string[] ReadSelection(IDataObject dataObject)
		{
			FORMATETC format = new FORMATETC();
			// DataFormats.GetFormat registers the named format if it is new and returns its
			// numeric id.
			format.cfFormat = DataFormats.GetFormat(CLIPBOARD_FORMAT.CFSTR_DSOP_DS_SELECTION_LIST).Id;
			format.ptd = IntPtr.Zero;
			format.dwAspect = (uint)DVASPECT.DVASPECT_CONTENT;
			// lindex -1 asks for all of the data, and a zero ptd for device-independent content.
			format.lindex = -1;
			format.tymed = (uint)TYMED.TYMED_HGLOBAL;
			STGMEDIUM medium = new STGMEDIUM();
			// On success the medium holds an HGLOBAL that the caller must free, which the outer
			// finally does with ReleaseStgMedium.
			Marshal.ThrowExceptionForHR(dataObject.GetData(ref format, ref medium));
			try
			{
				IntPtr list = PInvoke.GlobalLock(medium.hGlobal);
				try
				{
					// The first four bytes of the locked block are cItems.
					int count = Marshal.ReadInt32(list);
					// The entries follow cItems and cFetchedAttributes.
					IntPtr entries = list + 2 * sizeof(uint);
					// Entries are stepped by DS_SELECTION's marshalled size; the third entry
					// starts at entries + 2 * entrySize.
					int entrySize = Marshal.SizeOf(typeof(DS_SELECTION));
					string[] names = new string[count];
					for (int i = 0; i < count; i++)
						names[i] = ((DS_SELECTION)Marshal.PtrToStructure(entries + i * entrySize, typeof(DS_SELECTION))).pwzName;
					return names;
				}
				finally
				{
					// Unlocked before the outer finally releases the medium.
					PInvoke.GlobalUnlock(medium.hGlobal);
				}
			}
			finally
			{
				PInvoke.ReleaseStgMedium(ref medium);
			}
		}
	}

	/// <summary>
	/// Uplevel flags (three uints) followed by the downlevel uint, matching the native field order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal struct DSOP_FILTER_FLAGS
	{
		public DSOP_UPLEVEL_FILTER_FLAGS Uplevel;
		
		public uint flDownlevel;	
	}
	
	/// <summary>
	/// Passed by reference to Initialize, so the field order must match the native struct;
	/// RunDialog leaves the target computer and attribute fields at their defaults.
	/// </summary>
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


	/// <summary>
	/// Marshalled entry by entry into RunDialog's unmanaged block; pwzDcName and pwzADsPath stay
	/// null.
	/// </summary>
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
	
	/// <summary>
	/// Its field order and size fix the stride ReadSelection uses; only pwzName is read.
	/// </summary>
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
	
	/// <summary>
	/// ReadSelection never marshals this struct whole; it reads cItems and steps past the two uint
	/// header fields to reach the entries.
	/// </summary>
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
	
	/// <summary>
	/// Values are bit flags; only DVASPECT_CONTENT is requested.
	/// </summary>
	internal enum DVASPECT 
	{		
		DVASPECT_CONTENT = 1,
		DVASPECT_THUMBNAIL = 2,
		DVASPECT_ICON = 4,
		DVASPECT_DOCPRINT = 8,
	}

	/// <summary>
	/// Field order mirrors the native struct passed by reference to GetData.
	/// </summary>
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
	
	/// <summary>
	/// PreserveSig keeps the HRESULTs so RunDialog can tell S_FALSE (cancel) apart from success.
	/// </summary>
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

	/// <summary>
	/// The picker's COM class, which implements IDsObjectPicker.
	/// </summary>
	[ComImport, Guid("17D6CCD8-3B7B-11D2-B9E0-00C04FD8DBF7")]
	internal class DSObjectPicker
	{
	}

	/// <summary>
	/// Members combine as bit flags; All is 0x3F.
	/// </summary>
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

	/// <summary>
	/// Members combine as bit flags; All is 0x7F.
	/// </summary>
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

	/// <summary>
	/// GetData fills this; tymed names the medium kind, and only hGlobal is read here.
	/// </summary>
	internal struct STGMEDIUM
	{
		public UInt32 tymed;
		public IntPtr hGlobal;
		/// <summary>
		/// After GetData, the medium must be released with ReleaseStgMedium.
		/// </summary>
		public object pUnkForRelease;
	}
	
	/// <summary>
	/// Only TYMED_HGLOBAL is requested.
	/// </summary>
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
