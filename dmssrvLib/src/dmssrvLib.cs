namespace dmssrvLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface: _IMonitoringAdminEvents
    /// Supports: Event notifications.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IMonitoringAdminEvents_SinkHelper : _IMonitoringAdminEvents
    {
        /// <summary>
        /// Invoked by OnConnectionAdded whenever the server reports a new connection. Null means no
        /// handler is attached, and the notification is then dropped.
        /// </summary>
        public _IMonitoringAdminEvents_OnConnectionAddedEventHandler m_OnConnectionAddedDelegate;

        /// <summary>
        /// Invoked by OnConnectionRemoved when the server reports a connection has gone. Null means
        /// the notification is dropped.
        /// </summary>
        public _IMonitoringAdminEvents_OnConnectionRemovedEventHandler m_OnConnectionRemovedDelegate;

        /// <summary>
        /// Cookie value kept alongside this sink. The constructor sets it to 0, so 0 is its value
        /// until other code assigns one.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// dispinterface _IMonitoringAdminEvents
        /// Flags:         (4096) Dispatchable
        /// Implements:    _IMonitoringAdminEvents
        /// </summary>
        public void OnConnectionAdded(Connection pConnection)
        {
            // Without a handler the call returns quietly, so a notification that arrives with
            // nobody subscribed raises no NullReferenceException back into the calling server.
            if (m_OnConnectionAddedDelegate != null)
            {
                // Every handler combined into this delegate runs in subscription order on the
                // thread that delivered the notification. An exception from any handler stops the
                // rest and propagates out of this method to the caller.
                m_OnConnectionAddedDelegate(pConnection);
                // Nothing follows the call, so returning here and falling out of the if end the
                // method the same way.
                return;
            }
        }

        /// <summary>
        /// dispinterface _IMonitoringAdminEvents
        /// Flags:         (4096) Dispatchable
        /// Implements:    _IMonitoringAdminEvents
        /// </summary>
        public void OnConnectionRemoved(Connection pConnection)
        {
            // Same rule as OnConnectionAdded. With no handler the removal notice is ignored rather
            // than failing.
            if (m_OnConnectionRemovedDelegate != null)
            {
                // All combined handlers run in order. The first one that throws skips those after
                // it, and the exception leaves this method.
                m_OnConnectionRemovedDelegate(pConnection);
                // The method ends here whether or not a handler ran.
                return;
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create a sink. Callers outside it receive
        /// notifications through the delegate types instead.
        /// </summary>
        internal _IMonitoringAdminEvents_SinkHelper()
        {
            // A new sink starts with cookie 0 and no handlers. It forwards nothing until a
            // delegate field is assigned.
            m_dwCookie = 0;
            // With no handler assigned, OnConnectionAdded does nothing.
            m_OnConnectionAddedDelegate = null;
            // With no handler assigned, OnConnectionRemoved does nothing.
            m_OnConnectionRemovedDelegate = null;
        }
    }
}
namespace dmssrvLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface: _IConnectionEvents
    /// Supports: Event notifications.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IConnectionEvents_SinkHelper : _IConnectionEvents
    {
        /// <summary>
        /// Invoked by OnSessionAdded when the server reports a new session on a connection. Null
        /// means the notification is dropped.
        /// </summary>
        public _IConnectionEvents_OnSessionAddedEventHandler m_OnSessionAddedDelegate;

        /// <summary>
        /// Invoked by OnSessionRemoved when the server reports a session has ended. Null means the
        /// notification is dropped.
        /// </summary>
        public _IConnectionEvents_OnSessionRemovedEventHandler m_OnSessionRemovedDelegate;

        /// <summary>
        /// Cookie value kept alongside this sink. The constructor sets it to 0, which stays its
        /// value until other code assigns one.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// dispinterface _IConnectionEvents
        /// Flags:         (4096) Dispatchable
        /// Implements:    _IConnectionEvents
        /// </summary>
        public void OnSessionAdded(ISession pSession)
        {
            // With no subscriber the call returns without effect, so an unobserved session event
            // raises no NullReferenceException back into the server.
            if (m_OnSessionAddedDelegate != null)
            {
                // Handlers run in subscription order on the delivering thread. An exception thrown
                // by one skips the remaining handlers and propagates to the caller.
                m_OnSessionAddedDelegate(pSession);
                // Nothing follows the call, so the method ends the same way with or without a
                // handler.
                return;
            }
        }

        /// <summary>
        /// dispinterface _IConnectionEvents
        /// Flags:         (4096) Dispatchable
        /// Implements:    _IConnectionEvents
        /// </summary>
        public void OnSessionRemoved(ISession pSession)
        {
            // Same rule as OnSessionAdded. With no handler the removal notice is ignored.
            if (m_OnSessionRemovedDelegate != null)
            {
                // All combined handlers run in order. The first exception stops the rest and
                // leaves this method.
                m_OnSessionRemovedDelegate(pSession);
                // The method ends here whether or not a handler ran.
                return;
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create a sink. Outside callers subscribe
        /// through the delegate types.
        /// </summary>
        internal _IConnectionEvents_SinkHelper()
        {
            // A new sink starts with cookie 0 and no handlers. It forwards nothing until a
            // delegate field is assigned.
            m_dwCookie = 0;
            // With no handler assigned, OnSessionAdded does nothing.
            m_OnSessionAddedDelegate = null;
            // With no handler assigned, OnSessionRemoved does nothing.
            m_OnSessionRemovedDelegate = null;
        }
    }
}

/* ConnectionClass Provides access to Connection as "ConnectionClass" */
namespace dmssrvLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// CoClass: ConnectionClass
    /// Interface: IConnection
    /// Flags: (2) CanCreate
    /// </summary>
    [Guid("4D763F84-01C8-403A-8850-6936372DAA19"), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("dmssrvLib._IConnectionEvents\0\0"), TypeLibType(((short)(2)))]
    [ComImport()]
    public class ConnectionClass : IConnection, Connection, _IConnectionEvents_Event
    {
        /// <summary>
        /// Method: Drop
        /// Interface: IConnection
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(500)]
        public virtual extern void /* #0 */ Drop();

        /// <summary>
        /// Method: SendCustomMessage
        /// Interface: IConnection
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(510)]
        public virtual extern void /* #1 */ SendCustomMessage([MarshalAs(UnmanagedType.BStr)] [In()] string text);

        /// <summary>
        /// Method: DropAllSessions
        /// Interface: IConnection
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(520)]
        public virtual extern void /* #2 */ DropAllSessions();

        /// <summary>
        /// Property: Id
        /// Interface: IConnection
        /// </summary>
        [DispId(20)]
        public virtual extern ulong /* #3 */ Id { [MethodImpl(MethodImplOptions.InternalCall)][DispId(20)] get; }

        /// <summary>
        /// Property: UserName
        /// Interface: IConnection
        /// </summary>
        [DispId(30)]
        public virtual extern string /* #4 */ UserName { [MethodImpl(MethodImplOptions.InternalCall)][DispId(30)][return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Property: Source
        /// Interface: IConnection
        /// </summary>
        [DispId(40)]
        public virtual extern string /* #5 */ Source { [MethodImpl(MethodImplOptions.InternalCall)][DispId(40)][return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Property: Status
        /// Interface: IConnection
        /// </summary>
        [DispId(50)]
        public virtual extern dmssrvLib.ConnectionStatus /* #6 */ Status { [MethodImpl(MethodImplOptions.InternalCall)][DispId(50)] get; }

        /// <summary>
        /// Property: SessionId
        /// Interface: IConnection
        /// </summary>
        [DispId(60)]
        public virtual extern int /* #7 */ SessionId { [MethodImpl(MethodImplOptions.InternalCall)][DispId(60)] get; }

        /// <summary>
        /// Property: ProcessId
        /// Interface: IConnection
        /// </summary>
        [DispId(70)]
        public virtual extern int /* #8 */ ProcessId { [MethodImpl(MethodImplOptions.InternalCall)][DispId(70)] get; }

        /// <summary>
        /// Property: Client64
        /// Interface: IConnection
        /// </summary>
        [DispId(80)]
        public virtual extern bool /* #9 */ Client64 { [MethodImpl(MethodImplOptions.InternalCall)][DispId(80)] get; }

        /// <summary>
        /// Property: Sessions
        /// Interface: IConnection
        /// </summary>
        [DispId(200)]
        public virtual extern dmssrvLib.ISessionCollection /* #10 */ Sessions { [MethodImpl(MethodImplOptions.InternalCall)][DispId(200)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Event: OnSessionAdded
        /// Interface: _IConnectionEvents_Event
        /// </summary>
        public virtual extern event _IConnectionEvents_OnSessionAddedEventHandler OnSessionAdded;

        /// <summary>
        /// Event: OnSessionRemoved
        /// Interface: _IConnectionEvents_Event
        /// </summary>
        public virtual extern event _IConnectionEvents_OnSessionRemovedEventHandler OnSessionRemoved;
    }
}

/* Connection */
namespace dmssrvLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// CoClass interface: Connection
    /// Implemented by: ConnectionClass
    /// GUID: {ECDC14E8-74BD-4AEB-9804-DAD698500A0B}
    /// </summary>
    [Guid("ECDC14E8-74BD-4AEB-9804-DAD698500A0B"), CoClass(typeof(ConnectionClass))]
    [ComImport()]
    public interface Connection : IConnection, _IConnectionEvents_Event
    {
    }
}

/* IConnection Provides access to Connection as "IConnection" */
namespace dmssrvLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// Interface: IConnection
    /// Flags: (4288) NonExtensible Dispatchable Dual
    /// GUID: {ECDC14E8-74BD-4AEB-9804-DAD698500A0B}
    /// </summary>
    [Guid("ECDC14E8-74BD-4AEB-9804-DAD698500A0B"), TypeLibType(((short)(4288)))]
    [ComImport()]
    public interface IConnection
    {
        /// <summary>
        /// Method: Drop
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(500)]
        void /* #0 */ Drop();

        /// <summary>
        /// Method: SendCustomMessage
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(510)]
        void /* #1 */ SendCustomMessage([MarshalAs(UnmanagedType.BStr)] [In()] string text);

        /// <summary>
        /// Method: DropAllSessions
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(520)]
        void /* #2 */ DropAllSessions();

        /// <summary>
        /// Property: Id
        /// </summary>
        [DispId(20)]
        ulong /* #3 */ Id { [MethodImpl(MethodImplOptions.InternalCall)][DispId(20)] get; }

        /// <summary>
        /// Property: UserName
        /// </summary>
        [DispId(30)]
        string /* #4 */ UserName { [MethodImpl(MethodImplOptions.InternalCall)][DispId(30)][return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Property: Source
        /// </summary>
        [DispId(40)]
        string /* #5 */ Source { [MethodImpl(MethodImplOptions.InternalCall)][DispId(40)][return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Property: Status
        /// </summary>
        [DispId(50)]
        dmssrvLib.ConnectionStatus /* #6 */ Status { [MethodImpl(MethodImplOptions.InternalCall)][DispId(50)] get; }

        /// <summary>
        /// Property: SessionId
        /// </summary>
        [DispId(60)]
        int /* #7 */ SessionId { [MethodImpl(MethodImplOptions.InternalCall)][DispId(60)] get; }

        /// <summary>
        /// Property: ProcessId
        /// </summary>
        [DispId(70)]
        int /* #8 */ ProcessId { [MethodImpl(MethodImplOptions.InternalCall)][DispId(70)] get; }

        /// <summary>
        /// Property: Client64
        /// </summary>
        [DispId(80)]
        bool /* #9 */ Client64 { [MethodImpl(MethodImplOptions.InternalCall)][DispId(80)] get; }

        /// <summary>
        /// Property: Sessions
        /// </summary>
        [DispId(200)]
        dmssrvLib.ISessionCollection /* #10 */ Sessions { [MethodImpl(MethodImplOptions.InternalCall)][DispId(200)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}

/* ConnectionStatus */
namespace dmssrvLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// Enum: ConnectionStatus
    /// ENUM: ConnectionStatus
    /// GUID: {3C7CD9D2-9B33-46CB-B468-3B15E68C479B}
    /// </summary>
    [Guid("3C7CD9D2-9B33-46CB-B468-3B15E68C479B")]
    public enum ConnectionStatus
    {
        /// <summary>
        /// 0x00000
        /// </summary>
        ClientDisconnected = 0,

        /// <summary>
        /// 0x00001
        /// </summary>
        ClientConnected = 1,
    }
}

/* IConnectionCollection Provides access to ConnectionCollection as "ConnectionCollection" */
namespace dmssrvLib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// Interface: IConnectionCollection
    /// Flags: (4288) NonExtensible Dispatchable Dual
    /// GUID: {99E11D3E-9E7A-4839-B633-1CD712DB7567}
    /// </summary>
    [Guid("99E11D3E-9E7A-4839-B633-1CD712DB7567"), TypeLibType(((short)(4288)))]
    [ComImport()]
    public interface IConnectionCollection : IEnumerable
    {
        /// <summary>
        /// Method: GetEnumerator
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// (Default value) Property: Item
        /// </summary>
        [DispId(0)]
        dmssrvLib.Connection this[[In()] [MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Property: Count
        /// </summary>
        [DispId(1)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall)][DispId(1)] get; }

    }
}

/* IDevice Provides access to Device as "IDevice" */
namespace dmssrvLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// Interface: IDevice
    /// Flags: (4288) NonExtensible Dispatchable Dual
    /// GUID: {5DE7034A-9400-4141-B2C5-043F210C508E}
    /// </summary>
    [Guid("5DE7034A-9400-4141-B2C5-043F210C508E"), TypeLibType(((short)(4288)))]
    [ComImport()]
    public interface IDevice
    {
        /// <summary>
        /// Property: Key
        /// </summary>
        [DispId(1)]
        string Key { [MethodImpl(MethodImplOptions.InternalCall)][DispId(1)][return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Property: Name
        /// </summary>
        [DispId(2)]
        string /* #1 */ Name { [MethodImpl(MethodImplOptions.InternalCall)][DispId(2)][return: MarshalAs(UnmanagedType.BStr)] get; }

    }
}

/* IDeviceCollection Provides access to DeviceCollection as "DeviceCollection" */
namespace dmssrvLib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// Interface: IDeviceCollection
    /// Flags: (4288) NonExtensible Dispatchable Dual
    /// GUID: {9F52AFF2-10F8-4D4F-95C4-9CA65D434953}
    /// </summary>
    [Guid("9F52AFF2-10F8-4D4F-95C4-9CA65D434953"), TypeLibType(((short)(4288)))]
    [ComImport()]
    public interface IDeviceCollection : IEnumerable
    {
        /// <summary>
        /// Method: GetEnumerator
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// (Default value) Property: Item
        /// </summary>
        [DispId(0)]
        dmssrvLib.IDevice this[[In()] [MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Property: Count
        /// </summary>
        [DispId(1)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall)][DispId(1)] get; }

    }
}

/* IMonitoringAdmin Provides access to MonitoringSite as "IMonitoringAdmin" */
namespace dmssrvLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// Interface: IMonitoringAdmin
    /// Flags: (4288) NonExtensible Dispatchable Dual
    /// GUID: {2702F06A-90FE-42FE-A36C-C4B0169A994F}
    /// </summary>
    [Guid("2702F06A-90FE-42FE-A36C-C4B0169A994F"), TypeLibType(((short)(4288)))]
    [ComImport()]
    public interface IMonitoringAdmin
    {
        /// <summary>
        /// Method: Shutdown
        /// Flags: (64) FunctionFlags.Hidden
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [TypeLibFunc(((short)(64)))]
        void /* #0 */ Shutdown();

        /// <summary>
        /// Method: InstallLicense
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(100)]
        void /* #1 */ InstallLicense([MarshalAs(UnmanagedType.BStr)] [In()] string LicenseFile);

        /// <summary>
        /// Property: ListenConnections
        /// </summary>
        [DispId(200)]
        bool /* #2 */ ListenConnections { [MethodImpl(MethodImplOptions.InternalCall)][DispId(200)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(200)] set; }

        /// <summary>
        /// Property: AutoDiscover
        /// </summary>
        [DispId(210)]
        bool /* #3 */ AutoDiscover { [MethodImpl(MethodImplOptions.InternalCall)][DispId(210)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(210)] set; }

        /// <summary>
        /// Property: Connections
        /// </summary>
        [DispId(300)]
        dmssrvLib.IConnectionCollection /* #4 */ Connections { [MethodImpl(MethodImplOptions.InternalCall)][DispId(300)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}

/* _IMonitoringAdminEvents */
namespace dmssrvLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// Interface: _IMonitoringAdminEvents
    /// Flags: (4096) Dispatchable
    /// GUID: {45CC9BDE-D230-4FE5-B095-A0FAC61BEA68}
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)(4096)))]
    [InterfaceType(((short)(2)))]
    [Guid("45CC9BDE-D230-4FE5-B095-A0FAC61BEA68")]
    public interface _IMonitoringAdminEvents
    {
        /// <summary>
        /// dispinterface _IMonitoringAdminEvents
        /// Flags:         (4096) Dispatchable
        /// Implements:    _IMonitoringAdminEvents
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(100)]
        void /* #0 */ OnConnectionAdded([MarshalAs(UnmanagedType.Interface)] [In()] dmssrvLib.Connection pConnection);

        /// <summary>
        /// dispinterface _IMonitoringAdminEvents
        /// Flags:         (4096) Dispatchable
        /// Implements:    _IMonitoringAdminEvents
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(120)]
        void /* #1 */ OnConnectionRemoved([MarshalAs(UnmanagedType.Interface)] [In()] dmssrvLib.Connection pConnection);
    }
}

/* _IMonitoringAdminEvents_Event */
namespace dmssrvLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Event interface: _IMonitoringAdminEvents_Event
    /// Source interface: _IMonitoringAdminEvents
    /// </summary>
    [ComEventInterface(typeof(_IMonitoringAdminEvents), typeof(_IMonitoringAdminEvents_EventProvider)), ComVisible(false), TypeLibType(((short)(16)))]
    public interface _IMonitoringAdminEvents_Event
    {
        /// <summary>
        /// Event: OnConnectionAdded
        /// </summary>
        event _IMonitoringAdminEvents_OnConnectionAddedEventHandler OnConnectionAdded;

        /// <summary>
        /// Event: OnConnectionRemoved
        /// </summary>
        event _IMonitoringAdminEvents_OnConnectionRemovedEventHandler OnConnectionRemoved;
    }
}

/* _IMonitoringAdminEvents_OnConnectionAddedEventHandler */
namespace dmssrvLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// DispInterface: _IMonitoringAdminEvents
    /// GUID: {45CC9BDE-D230-4FE5-B095-A0FAC61BEA68}
    /// </summary>
    [ComVisible(false)]
    public delegate void _IMonitoringAdminEvents_OnConnectionAddedEventHandler([MarshalAs(UnmanagedType.Interface)] [In()] dmssrvLib.Connection pConnection);
}

/* _IMonitoringAdminEvents_OnConnectionRemovedEventHandler */
namespace dmssrvLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// DispInterface: _IMonitoringAdminEvents
    /// GUID: {45CC9BDE-D230-4FE5-B095-A0FAC61BEA68}
    /// </summary>
    [ComVisible(false)]
    public delegate void _IMonitoringAdminEvents_OnConnectionRemovedEventHandler([MarshalAs(UnmanagedType.Interface)] [In()] dmssrvLib.Connection pConnection);
}

/* MonitoringSite */
namespace dmssrvLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// CoClass interface: MonitoringSite
    /// Implemented by: MonitoringSiteClass
    /// GUID: {2702F06A-90FE-42FE-A36C-C4B0169A994F}
    /// </summary>
    [Guid("2702F06A-90FE-42FE-A36C-C4B0169A994F"), CoClass(typeof(MonitoringSiteClass))]
    [ComImport()]
    public interface MonitoringSite : IMonitoringAdmin, _IMonitoringAdminEvents_Event
    {
    }
}

/* MonitoringSiteClass Provides access to MonitoringSite as "MonitoringSiteClass" */
namespace dmssrvLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// CoClass: MonitoringSiteClass
    /// Interface: IMonitoringAdmin
    /// </summary>
    [Guid("260180B3-7F4D-48BC-BFBC-62F686CD5D45"), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("dmssrvLib._IMonitoringAdminEvents\0\0"), TypeLibType(((short)(2)))]
    [ComImport()]
    public class MonitoringSiteClass : IMonitoringAdmin, MonitoringSite, _IMonitoringAdminEvents_Event
    {
        /// <summary>
        /// Method: Shutdown
        /// Interface: IMonitoringAdmin
        /// Flags: (64) FunctionFlags.Hidden
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [TypeLibFunc(((short)(64)))]
        public virtual extern void /* #0 */ Shutdown();

        /// <summary>
        /// Method: InstallLicense
        /// Interface: IMonitoringAdmin
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(100)]
        public virtual extern void /* #1 */ InstallLicense([MarshalAs(UnmanagedType.BStr)] [In()] string LicenseFile);

        /// <summary>
        /// Property: ListenConnections
        /// Interface: IMonitoringAdmin
        /// </summary>
        [DispId(200)]
        public virtual extern bool /* #2 */ ListenConnections { [MethodImpl(MethodImplOptions.InternalCall)][DispId(200)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(200)] set; }

        /// <summary>
        /// Property: AutoDiscover
        /// Interface: IMonitoringAdmin
        /// </summary>
        [DispId(210)]
        public virtual extern bool /* #3 */ AutoDiscover { [MethodImpl(MethodImplOptions.InternalCall)][DispId(210)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(210)] set; }

        /// <summary>
        /// Property: Connections
        /// Interface: IMonitoringAdmin
        /// </summary>
        [DispId(300)]
        public virtual extern dmssrvLib.IConnectionCollection /* #4 */ Connections { [MethodImpl(MethodImplOptions.InternalCall)][DispId(300)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Event: OnConnectionAdded
        /// Interface: _IMonitoringAdminEvents_Event
        /// </summary>
        public virtual extern event _IMonitoringAdminEvents_OnConnectionAddedEventHandler OnConnectionAdded;

        /// <summary>
        /// Event: OnConnectionRemoved
        /// Interface: _IMonitoringAdminEvents_Event
        /// </summary>
        public virtual extern event _IMonitoringAdminEvents_OnConnectionRemovedEventHandler OnConnectionRemoved;
    }
}

/* ISession Provides access to Session as "ISession" */
namespace dmssrvLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// Interface: ISession
    /// Flags: (4288) NonExtensible Dispatchable Dual
    /// GUID: {E6A58218-7DFA-4EA7-A449-74910ACE94C1}
    /// </summary>
    [Guid("E6A58218-7DFA-4EA7-A449-74910ACE94C1"), TypeLibType(((short)(4288)))]
    [ComImport()]
    public interface ISession
    {
        /// <summary>
        /// Property: Id
        /// </summary>
        [DispId(20)]
        ulong /* #0 */ Id { [MethodImpl(MethodImplOptions.InternalCall)][DispId(20)] get; }

        /// <summary>
        /// Property: Status
        /// </summary>
        [DispId(50)]
        dmssrvLib.SessionStatus /* #1 */ Status { [MethodImpl(MethodImplOptions.InternalCall)][DispId(50)] get; }

        /// <summary>
        /// Property: Connection
        /// </summary>
        [DispId(100)]
        dmssrvLib.Connection Connection { [MethodImpl(MethodImplOptions.InternalCall)][DispId(100)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Property: Devices
        /// </summary>
        [DispId(200)]
        dmssrvLib.IDeviceCollection /* #3 */ Devices { [MethodImpl(MethodImplOptions.InternalCall)][DispId(200)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Property: BytesTransferred
        /// </summary>
        [DispId(300)]
        ulong /* #4 */ BytesTransferred { [MethodImpl(MethodImplOptions.InternalCall)][DispId(300)] get; }

        /// <summary>
        /// Property: CreationTime
        /// </summary>
        [DispId(400)]
        System.DateTime /* #5 */ CreationTime { [MethodImpl(MethodImplOptions.InternalCall)][DispId(400)] get; }

        /// <summary>
        /// Property: DataSource
        /// </summary>
        [DispId(450)]
        string /* #6 */ DataSource { [MethodImpl(MethodImplOptions.InternalCall)][DispId(450)][return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Method: Pause
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(500)]
        void /* #7 */ Pause();

        /// <summary>
        /// Method: Resume
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(510)]
        void /* #8 */ Resume();

        /// <summary>
        /// Method: Drop
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(600)]
        void /* #9 */ Drop();
    }
}

/* ISessionCollection Provides access to SessionCollection as "ISessionCollection" */
namespace dmssrvLib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// Interface: ISessionCollection
    /// Flags: (4288) NonExtensible Dispatchable Dual
    /// GUID: {327D371F-412C-46B4-B8A3-F010532C0278}
    /// </summary>
    [Guid("327D371F-412C-46B4-B8A3-F010532C0278"), TypeLibType(((short)(4288)))]
    [ComImport()]
    public interface ISessionCollection : IEnumerable
    {
        /// <summary>
        /// Method: GetEnumerator
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// (Default value) Property: Item
        /// </summary>
        [DispId(0)]
        dmssrvLib.ISession this[[In()] [MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Property: Count
        /// </summary>
        [DispId(1)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall)][DispId(1)] get; }

    }
}

/* SessionStatus */
namespace dmssrvLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// Enum: SessionStatus
    /// ENUM: SessionStatus
    /// GUID: {C97C13EB-1BA5-427A-B146-144F9E63C969}
    /// </summary>
    [Guid("C97C13EB-1BA5-427A-B146-144F9E63C969")]
    public enum SessionStatus
    {
        /// <summary>
        /// 0x00000
        /// </summary>
        SessionDisconnected = 0,

        /// <summary>
        /// 0x00001
        /// </summary>
        SessionPausedByClient = 1,

        /// <summary>
        /// 0x00002
        /// </summary>
        SessionPausedByServer = 2,

        /// <summary>
        /// 0x00004
        /// </summary>
        SessionRunning = 4,
    }
}

/* _IConnectionEvents */
namespace dmssrvLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// Interface: _IConnectionEvents
    /// Flags: (4096) Dispatchable
    /// GUID: {F30A7EBE-78A6-44A5-BB92-7C08CB2A2EFF}
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)(4096)))]
    [InterfaceType(((short)(2)))]
    [Guid("F30A7EBE-78A6-44A5-BB92-7C08CB2A2EFF")]
    public interface _IConnectionEvents
    {
        /// <summary>
        /// dispinterface _IConnectionEvents
        /// Flags:         (4096) Dispatchable
        /// Implements:    _IConnectionEvents
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(100)]
        void /* #0 */ OnSessionAdded([MarshalAs(UnmanagedType.Interface)] [In()] dmssrvLib.ISession pSession);

        /// <summary>
        /// dispinterface _IConnectionEvents
        /// Flags:         (4096) Dispatchable
        /// Implements:    _IConnectionEvents
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(120)]
        void /* #1 */ OnSessionRemoved([MarshalAs(UnmanagedType.Interface)] [In()] dmssrvLib.ISession pSession);
    }
}

/* _IConnectionEvents_Event */
namespace dmssrvLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Event interface: _IConnectionEvents_Event
    /// Source interface: _IConnectionEvents
    /// </summary>
    [ComEventInterface(typeof(_IConnectionEvents), typeof(_IConnectionEvents_EventProvider)), ComVisible(false), TypeLibType(((short)(16)))]
    public interface _IConnectionEvents_Event
    {
        /// <summary>
        /// Event: OnSessionAdded
        /// </summary>
        event _IConnectionEvents_OnSessionAddedEventHandler OnSessionAdded;

        /// <summary>
        /// Event: OnSessionRemoved
        /// </summary>
        event _IConnectionEvents_OnSessionRemovedEventHandler OnSessionRemoved;
    }
}

/* _IConnectionEvents_OnSessionAddedEventHandler */
namespace dmssrvLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// DispInterface: _IConnectionEvents
    /// GUID: {F30A7EBE-78A6-44A5-BB92-7C08CB2A2EFF}
    /// </summary>
    [ComVisible(false)]
    public delegate void _IConnectionEvents_OnSessionAddedEventHandler([MarshalAs(UnmanagedType.Interface)] [In()] dmssrvLib.ISession pSession);
}

/* _IConnectionEvents_OnSessionRemovedEventHandler */
namespace dmssrvLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;

    /// <summary>
    /// DispInterface: _IConnectionEvents
    /// GUID: {F30A7EBE-78A6-44A5-BB92-7C08CB2A2EFF}
    /// </summary>
    [ComVisible(false)]
    public delegate void _IConnectionEvents_OnSessionRemovedEventHandler([MarshalAs(UnmanagedType.Interface)] [In()] dmssrvLib.ISession pSession);
}
