/*
 * Completes the two event provider classes. Each explicit interface event routes += and -= to the
 * add_ and remove_ methods of the same class. Finalize unadvises every sink still held and
 * releases the connection point, under the same lock on the instance that those methods take.
 */
namespace dmssrvLib {

  internal sealed partial class _IMonitoringAdminEvents_EventProvider {
    #region Implementation of _IMonitoringAdminEvents_Event

    event _IMonitoringAdminEvents_OnConnectionAddedEventHandler
    _IMonitoringAdminEvents_Event.OnConnectionAdded {
      // Each += advises a new sink on the server, so adding one handler twice gives two sinks.
      add { add_OnConnectionAdded(value); }
      remove { remove_OnConnectionAdded(value); }
    }

    event _IMonitoringAdminEvents_OnConnectionRemovedEventHandler
    _IMonitoringAdminEvents_Event.OnConnectionRemoved {
      add { add_OnConnectionRemoved(value); }
      remove { remove_OnConnectionRemoved(value); }
    }

    #endregion

    #region Finalization

    /// <summary>
    /// Unadvises every sink still held and releases the connection point. Nothing is held before
    /// the first add or after the last remove.
    /// </summary>
    public void Finalize() {
      // Locking the instance keeps teardown from interleaving with an add or remove on another
      // thread.
      lock (this) {
        // A second call, or a call when nothing was ever added, finds no connection point and does
        // nothing.
        if (m_ConnectionPoint == null)
          return;

        foreach (_IMonitoringAdminEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
          m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
        // With the point cleared, the next add calls Init again and starts from a new sink list.
        m_ConnectionPoint = null;
        m_aEventSinkHelpers = null;
      }
    }

    #endregion
  }

  internal sealed partial class _IConnectionEvents_EventProvider {
    #region Implementation of _IConnectionEvents_Event

    event _IConnectionEvents_OnSessionAddedEventHandler
    _IConnectionEvents_Event.OnSessionAdded {
      add { add_OnSessionAdded(value); }
      remove { remove_OnSessionAdded(value); }
    }

    event _IConnectionEvents_OnSessionRemovedEventHandler
    _IConnectionEvents_Event.OnSessionRemoved {
      add { add_OnSessionRemoved(value); }
      remove { remove_OnSessionRemoved(value); }
    }

    #endregion

    #region Finalization

    /// <summary>
    /// As in the monitoring provider: every sink still held is unadvised, then the point released.
    /// </summary>
    public void Finalize() {
      // Takes the same lock as the add and remove methods of this class.
      lock (this) {
        if (m_ConnectionPoint == null)
          return;

        foreach (_IConnectionEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
          m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
        m_ConnectionPoint = null;
        m_aEventSinkHelpers = null;
      }
    }

    #endregion
  }
}
