/*
 * Two providers let .NET handlers subscribe to events of a COM object through its connection point
 * container: one for the monitoring admin events and one for the connection events. The container
 * is given at construction. The first add looks up the connection point lazily through Init, and
 * every add advises a new sink helper carrying one handler and the cookie that Unadvise later
 * needs. A remove finds the first sink whose handler equals the given one and unadvises it; when
 * that sink was the last, it releases the connection point so that the next add starts over.
 * Dispose tears down whatever is still advised.
 */
namespace dmssrvLib {
  using System;

  internal sealed partial class _IMonitoringAdminEvents_EventProvider : _IMonitoringAdminEvents_Event, IDisposable {
    #region Private State

    /// <summary>
    /// Kept from construction and queried on each Init for the connection point.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer
    m_ConnectionPointContainer;
    /// <summary>
    /// Sink helpers currently advised, in the order they were added; null before the first add and
    /// after the last remove or Finalize.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    /// <summary>
    /// Null whenever no sink is advised; the add methods test it to decide whether to call Init.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

    #endregion

    #region Private Methods

    /// <summary>
    /// Needs m_ConnectionPointContainer, and runs under the lock taken by the calling add method.
    /// </summary>
    private void Init() {
      System.Runtime.InteropServices.ComTypes.IConnectionPoint oIConnectionPoint =
      null;
      // The interface ID of the event interface, used to pick the matching connection point from
      // the container.
      Guid IID_I_IMonitoringAdminEvents_Event =
        new Guid(new Byte[] { 0xde, 0x9b, 0xcc, 0x45, 0x30,
        0xD2, 0xE5, 0x4f, 0xb0, 0x95, 0xA0, 0xFA, 0xC6, 0x1B,
        0xEA, 0x68 });

      // The point found here is shared by every sink until it is released.
      m_ConnectionPointContainer.FindConnectionPoint(
        ref IID_I_IMonitoringAdminEvents_Event, out oIConnectionPoint);
      m_ConnectionPoint = oIConnectionPoint;
      // A fresh list each time, so sinks from before a release are never mixed with new ones.
      m_aEventSinkHelpers = new System.Collections.ArrayList();
    }

    #endregion

    #region Implementation of _I_IMonitoringAdminEvents_Event

    public void add_OnConnectionAdded(
      _IMonitoringAdminEvents_OnConnectionAddedEventHandler handler) {
      #region track event sinks

      // The check, Init and the list update happen under one lock, so two first adds cannot both
      // run Init.
      lock (this) {
        if (m_ConnectionPoint == null)
          Init();

        _IMonitoringAdminEvents_SinkHelper oSink =
          new _IMonitoringAdminEvents_SinkHelper();
        int dwCookie = 0;
        // Advise connects the sink to the server and returns the cookie that identifies this
        // connection.
        m_ConnectionPoint.Advise(oSink, out dwCookie);
        // The cookie is stored on the sink so that remove and Finalize can unadvise it.
        oSink.m_dwCookie = dwCookie;
        // Only this event's field is set; the sink's other delegate field stays null.
        oSink.m_OnConnectionAddedDelegate = handler;
        m_aEventSinkHelpers.Add(oSink);
      }

      #endregion
    }

    public void remove_OnConnectionAdded(
      _IMonitoringAdminEvents_OnConnectionAddedEventHandler handler) {
      #region track event sinks

      lock (this) {
        // A null list means nothing is advised, so the remove does nothing; an unmatched handler
        // also changes nothing.
        if ((m_aEventSinkHelpers != null)) {
          // The count is taken before any removal, and the break after RemoveAt ends the loop
          // before the shortened list is read again.
          int numEventSinkHelpers = m_aEventSinkHelpers.Count;

          for (int index = 0; index < numEventSinkHelpers; index++) {
            _IMonitoringAdminEvents_SinkHelper sinkHelper =
              (_IMonitoringAdminEvents_SinkHelper)
              m_aEventSinkHelpers[index];
            // Only the first sink holding this handler is removed, so a handler added twice
            // needs two removes. Sinks advised for the other event are skipped because this field
            // is null on them.
            if (sinkHelper.m_OnConnectionAddedDelegate != null &&
              sinkHelper.m_OnConnectionAddedDelegate.Equals(handler)) {
              // The sink leaves the list before it is unadvised.
              m_aEventSinkHelpers.RemoveAt(index);
              m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
              // A count of 1 means the sink just removed was the only one, as when one handler is
              // added and then removed; the point is then released and both fields are cleared.
              if (numEventSinkHelpers == 1) {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(
                  m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
              }

              break;
            }
          }
        }
      }

      #endregion
    }

    public void add_OnConnectionRemoved(
      _IMonitoringAdminEvents_OnConnectionRemovedEventHandler handler) {
      #region track event sinks

      lock (this) {
        // Both events share one connection point, so whichever event is added first triggers Init.
        if (m_ConnectionPoint == null)
          Init();

        _IMonitoringAdminEvents_SinkHelper oSink =
          new _IMonitoringAdminEvents_SinkHelper();
        int dwCookie = 0;
        m_ConnectionPoint.Advise(oSink, out dwCookie);
        oSink.m_dwCookie = dwCookie;
        // This sink can later be matched only through its OnConnectionRemoved field.
        oSink.m_OnConnectionRemovedDelegate = handler;
        m_aEventSinkHelpers.Add(oSink);
      }

      #endregion
    }

    public void remove_OnConnectionRemoved(
      _IMonitoringAdminEvents_OnConnectionRemovedEventHandler handler) {
      #region track event sinks

      lock (this) {
        if ((m_aEventSinkHelpers != null)) {
          int numEventSinkHelpers = m_aEventSinkHelpers.Count;

          for (int index = 0; index < numEventSinkHelpers; index++) {
            _IMonitoringAdminEvents_SinkHelper sinkHelper =
              (_IMonitoringAdminEvents_SinkHelper)
              m_aEventSinkHelpers[index];
            // Sinks advised for OnConnectionAdded have this field null and are skipped. Delegate
            // Equals matches the same target and method, so a newly created delegate for the same
            // method still finds the sink.
            if (sinkHelper.m_OnConnectionRemovedDelegate != null &&
              sinkHelper.m_OnConnectionRemovedDelegate.Equals(handler)) {
              m_aEventSinkHelpers.RemoveAt(index);
              m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
              // Both events share the list, so the release happens only when this was the last
              // sink for either event of the provider.
              if (numEventSinkHelpers == 1) {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(
                  m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
              }

              break;
            }
          }
        }
      }

      #endregion
    }

    #endregion

    #region Construction

    /// <summary>
    /// The cast queries the COM object for IConnectionPointContainer and throws
    /// InvalidCastException if the object does not support it; no connection point is looked up
    /// until the first add.
    /// </summary>
    public _IMonitoringAdminEvents_EventProvider(Object
      RCWConnectionPointContainer) {
      m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.
        IConnectionPointContainer)RCWConnectionPointContainer;
    }

    #endregion
    #region IDisposable Members

    /// <summary>
    /// Unadvises and releases through Finalize, then tells the garbage collector not to finalize
    /// this instance.
    /// </summary>
    public void Dispose() {
      Finalize();

      System.GC.SuppressFinalize(this);
    }

    #endregion
  }

  internal sealed partial class _IConnectionEvents_EventProvider : _IConnectionEvents_Event, IDisposable {
    #region Private State

    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer
    m_ConnectionPointContainer;
    /// <summary>
    /// Holds the sinks for both session events of one connection object.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

    #endregion

    #region Private Methods

    /// <summary>
    /// Works like the monitoring provider's Init, but with the connection events interface ID.
    /// </summary>
    private void Init() {
      System.Runtime.InteropServices.ComTypes.IConnectionPoint oIConnectionPoint =
      null;
      // Interface ID of the connection events interface, looked up in the container passed at
      // construction.
      Guid IID_I_IConnectionEvents_Event = new Guid(new Byte[] { 0xbe, 0x7e,
        0x0a, 0xf3, 0xa6, 0x78, 0xa5, 0x44, 0xbb, 0x92, 0x7c, 0x08, 0xcb,
        0x2a, 0x2e, 0xff });

      m_ConnectionPointContainer.FindConnectionPoint(
        ref IID_I_IConnectionEvents_Event, out oIConnectionPoint);
      m_ConnectionPoint = oIConnectionPoint;
      m_aEventSinkHelpers = new System.Collections.ArrayList();
    }

    #endregion

    #region Implementation of _I_IConnectionEvents_Event

    public void add_OnSessionAdded(
      _IConnectionEvents_OnSessionAddedEventHandler handler) {
      #region track event sinks

      lock (this) {
        // Lazy setup on the first add of either session event.
        if (m_ConnectionPoint == null)
          Init();

        _IConnectionEvents_SinkHelper oSink =
          new _IConnectionEvents_SinkHelper();
        int dwCookie = 0;
        m_ConnectionPoint.Advise(oSink, out dwCookie);
        oSink.m_dwCookie = dwCookie;
        // The OnSessionRemoved field stays null, so only remove_OnSessionAdded can match this
        // sink.
        oSink.m_OnSessionAddedDelegate = handler;
        m_aEventSinkHelpers.Add(oSink);
      }

      #endregion
    }

    public void remove_OnSessionAdded(
      _IConnectionEvents_OnSessionAddedEventHandler handler) {
      #region track event sinks

      lock (this) {
        // With nothing advised there is nothing to remove.
        if ((m_aEventSinkHelpers != null)) {
          int numEventSinkHelpers = m_aEventSinkHelpers.Count;

          for (int index = 0; index < numEventSinkHelpers; index++) {
            _IConnectionEvents_SinkHelper sinkHelper =
              (_IConnectionEvents_SinkHelper)m_aEventSinkHelpers[index];
            // Only the first matching sink is removed, so a handler added twice needs two removes.
            if (sinkHelper.m_OnSessionAddedDelegate != null &&
              sinkHelper.m_OnSessionAddedDelegate.Equals(handler)) {
              m_aEventSinkHelpers.RemoveAt(index);
              m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
              // Counted before RemoveAt, so 1 means the list is now empty and the point can be
              // released.
              if (numEventSinkHelpers == 1) {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(
                  m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
              }

              break;
            }
          }
        }
      }

      #endregion
    }

    public void add_OnSessionRemoved(
      _IConnectionEvents_OnSessionRemovedEventHandler handler) {
      #region track event sinks

      lock (this) {
        if (m_ConnectionPoint == null)
          Init();

        _IConnectionEvents_SinkHelper oSink =
          new _IConnectionEvents_SinkHelper();
        int dwCookie = 0;
        m_ConnectionPoint.Advise(oSink, out dwCookie);
        oSink.m_dwCookie = dwCookie;
        // The OnSessionAdded field stays null, so only remove_OnSessionRemoved can match this
        // sink.
        oSink.m_OnSessionRemovedDelegate = handler;
        m_aEventSinkHelpers.Add(oSink);
      }

      #endregion
    }

    public void remove_OnSessionRemoved(
      _IConnectionEvents_OnSessionRemovedEventHandler handler) {
      #region track event sinks

      lock (this) {
        if ((m_aEventSinkHelpers != null)) {
          int numEventSinkHelpers = m_aEventSinkHelpers.Count;

          for (int index = 0; index < numEventSinkHelpers; index++) {
            _IConnectionEvents_SinkHelper sinkHelper =
              (_IConnectionEvents_SinkHelper)m_aEventSinkHelpers[index];
            // Sinks for OnSessionAdded are skipped because this field is null on them.
            if (sinkHelper.m_OnSessionRemovedDelegate != null &&
              sinkHelper.m_OnSessionRemovedDelegate.Equals(handler)) {
              m_aEventSinkHelpers.RemoveAt(index);
              m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
              // Releases the point only once no sink for either session event remains.
              if (numEventSinkHelpers == 1) {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(
                  m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
              }
              break;
            }
          }
        }
      }

      #endregion
    }

    #endregion

    #region Construction

    public _IConnectionEvents_EventProvider(Object
      RCWConnectionPointContainer) {
      // Keeps only the container; the connection point is found on the first add.
      m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.
        IConnectionPointContainer)RCWConnectionPointContainer;
    }

    #endregion
    #region IDisposable Members

    /// <summary>
    /// Safe to call with nothing advised, since Finalize then returns at once.
    /// </summary>
    public void Dispose() {
      Finalize();

      System.GC.SuppressFinalize(this);
    }

    #endregion
  }
}
