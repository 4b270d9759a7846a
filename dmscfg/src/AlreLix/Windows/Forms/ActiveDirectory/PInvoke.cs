using System;
using System.Runtime.InteropServices;

namespace AlreLix.Windows.Forms.ActiveDirectory
{
/// <summary>
/// Win32 calls for reading a selection out of a data object's STGMEDIUM.
/// </summary>
internal class PInvoke
{
    /// <summary>
    /// Returns a pointer into the HGLOBAL block. Each successful lock needs a matching
    /// GlobalUnlock.
    /// </summary>
    [DllImport("Kernel32.dll")]
    public static extern IntPtr GlobalLock( IntPtr hMem );

    /// <summary>
    /// Also returns false when the lock count drops to zero, so false alone does not mean failure.
    /// </summary>
    [DllImport("Kernel32.dll")]
    public static extern bool GlobalUnlock( IntPtr hMem );

    /// <summary>
    /// Frees the medium. Unlock first, and do not use any pointer from GlobalLock afterwards.
    /// </summary>
    [DllImport("ole32.dll")]
    internal static extern void ReleaseStgMedium( [In] ref STGMEDIUM pmedium );
}

/// <summary>
/// Bit flags, combined with OR. For example, TARGET_COMPUTER | UPLEVEL_JOINED_DOMAIN gives 0x3.
/// </summary>
internal class DSOP_SCOPE_TYPE_FLAGS
{
    public const UInt32 DSOP_SCOPE_TYPE_TARGET_COMPUTER =		0x00000001;
    public const UInt32 DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN =		0x00000002;
    public const UInt32 DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN =	0x00000004;
    public const UInt32 DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN =		0x00000008;
    public const UInt32 DSOP_SCOPE_TYPE_GLOBAL_CATALOG =			0x00000010;
    public const UInt32 DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN =		0x00000020;
    public const UInt32 DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN =	0x00000040;
    public const UInt32 DSOP_SCOPE_TYPE_WORKGROUP =			0x00000080;
    public const UInt32 DSOP_SCOPE_TYPE_USER_ENTERED_UPLEVEL_SCOPE =	0x00000100;
    public const UInt32 DSOP_SCOPE_TYPE_USER_ENTERED_DOWNLEVEL_SCOPE =	0x00000200;
}

/// <summary>
/// Bit flags for the picker as a whole. MULTISELECT lets the user pick more than one object.
/// </summary>
internal class DSOP_INIT_INFO_FLAGS
{
    public const UInt32 DSOP_FLAG_MULTISELECT =				0x00000001;
    public const UInt32 DSOP_FLAG_SKIP_TARGET_COMPUTER_DC_CHECK =	0x00000002;
}

/// <summary>
/// Per-scope bit flags. STARTING_SCOPE marks the scope the picker opens in.
/// </summary>
internal class DSOP_SCOPE_INIT_INFO_FLAGS
{
    public const UInt32 DSOP_SCOPE_FLAG_STARTING_SCOPE =			0x00000001;
    public const UInt32 DSOP_SCOPE_FLAG_WANT_PROVIDER_WINNT =		0x00000002;
    public const UInt32 DSOP_SCOPE_FLAG_WANT_PROVIDER_LDAP =			0x00000004;
    public const UInt32 DSOP_SCOPE_FLAG_WANT_PROVIDER_GC =			0x00000008;
    public const UInt32 DSOP_SCOPE_FLAG_WANT_SID_PATH =			0x00000010;
    public const UInt32 DSOP_SCOPE_FLAG_WANT_DOWNLEVEL_BUILTIN_PATH =	0x00000020;
    public const UInt32 DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS =	0x00000040;
    public const UInt32 DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS =	0x00000080;
    public const UInt32 DSOP_SCOPE_FLAG_DEFAULT_FILTER_COMPUTERS =	0x00000100;
    public const UInt32 DSOP_SCOPE_FLAG_DEFAULT_FILTER_CONTACTS =	0x00000200;		
}

/// <summary>
/// Bit flags, combined with OR. For example, USERS | COMPUTERS gives 0x802.
/// </summary>
internal class DSOP_FILTER_FLAGS_FLAGS
{
    // available for both Up level and Down level scopes.
    // refers to attributes displayed in the DS UI advanced view.
    public const UInt32 DSOP_FILTER_INCLUDE_ADVANCED_VIEW	=		0x00000001;
		
    // user objects
    public const UInt32 DSOP_FILTER_USERS			=		0x00000002;
		
    // objects are Domain Local groups that are builtin
    public const UInt32 DSOP_FILTER_BUILTIN_GROUPS =		0x00000004;

    // objects are WellKnownPrincipals
    public const UInt32 DSOP_FILTER_WELL_KNOWN_PRINCIPALS =	0x00000008;
	
    // The object flags specified below are used to specify what type of
    // object SIDS to include in the results for our computer targeted object
    // picker.  NOTE we don't give DownLevel equivalents as the Downlevel code
    // will be required to be changed to take this into account.

    // objects are Uplevel Domain Local groups that are not builtin
    public const UInt32 DSOP_FILTER_UNIVERSAL_GROUPS_DL	=		0x00000010;
		
    // objects are Uplevel Universal security groups
    public const UInt32 DSOP_FILTER_UNIVERSAL_GROUPS_SE =		0x00000020;

    // objects are Uplevel Global Groups
    public const UInt32 DSOP_FILTER_GLOBAL_GROUPS_DL =		0x00000040;

    // objects are Uplevel Global Groups that are security enabled
    public const UInt32 DSOP_FILTER_GLOBAL_GROUPS_SE =		0x00000080;

    // objects are Downlevel Domain Local Groups that are not builtin
    public const UInt32 DSOP_FILTER_DOMAIN_LOCAL_GROUPS_DL	=	0x00000100;

    // objects are Downlevel Domain Local Groups that are security enabled and not builtin
    public const UInt32 DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE =	0x00000200;

    // objects are contacts (uplevel only)
    public const UInt32 DSOP_FILTER_CONTACTS	=			0x00000400;

    // objects are computers (computers in down-level domains may not be recognized as such)
    public const UInt32 DSOP_FILTER_COMPUTERS =			0x00000800;		

}

/// <summary>
/// Bit flags of the downlevel filter, combined with OR. The high bit marks them as downlevel.
/// </summary>
internal class DSOP_DOWNLEVEL_FILTER_FLAGS
{
    public const UInt32 DSOP_DOWNLEVEL_FILTER_USERS =			0x80000001;
    public const UInt32 DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS =		0x80000002;
    public const UInt32 DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS =		0x80000004;
    public const UInt32 DSOP_DOWNLEVEL_FILTER_COMPUTERS =		0x80000008;
}

internal class HRESULT
{
    public const Int32 S_OK =	0x00000000;
    /// <summary>
    /// S_FALSE is still a success code, so a success test must not compare against S_OK alone.
    /// </summary>
    public const Int32 S_FALSE =	0x00000001;
    /// <summary>
    /// unchecked is needed because 0x80004001 exceeds Int32.MaxValue. The set high bit marks
    /// failure and makes the value negative.
    /// </summary>
    public const Int32 E_NOTIMPL =   unchecked((Int32)0x80004001);
}

internal class CLIPBOARD_FORMAT
{ 
    /// <summary>
    /// Name of the registered clipboard format under which the picker's selection is read from the
    /// data object.
    /// </summary>
    public const string CFSTR_DSOP_DS_SELECTION_LIST =  "CFSTR_DSOP_DS_SELECTION_LIST"; 
}
}
