/*
 * Checks how dmssrvLib's event providers turn event subscriptions into COM connection-point sinks,
 * using a Point class that serves as both container and connection point and records each sink by
 * cookie. Each += should ask for the point of the event's source interface and advise a new sink.
 * Each sink should pass on calls for its own event only. Each -= should unadvise a single sink
 * whose handler equals the removed delegate. Both tests run these checks on the connection events
 * and again on the site's admin events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using dmssrvLib;
using Xunit;

namespace dms.Tests
{
    /// <summary>
    /// The rules of dmssrvLib's event providers, through a connection point held by the test
    /// in place of the COM server's.
    /// </summary>
    public class EventProviderTests
    {
        /// <summary>
        /// Returns itself for any interface and keeps the requested GUID, so a test can check which
        /// source interface the provider asked for.
        /// </summary>
        sealed class Point : IConnectionPointContainer, IConnectionPoint
        {
            public Guid Interface;
            /// <summary>
            /// Sorted by cookie, so Keys come out in advise order, the order the asserts compare
            /// against.
            /// </summary>
            public readonly SortedDictionary<int, object> Sinks = new SortedDictionary<int, object>();
            /// <summary>
            /// Cookies start at 1 and rise by one per Advise: the first sink gets 1 and the third
            /// gets 3.
            /// </summary>
            int cookies;

            public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) { Interface = riid; ppCP = this; }
            public void Advise(object pUnkSink, out int pdwCookie) { pdwCookie = ++cookies; Sinks.Add(pdwCookie, pUnkSink); }
            /// <summary>
            /// Unadvising a cookie that was never handed out, or was already removed, fails the
            /// test here.
            /// </summary>
            public void Unadvise(int dwCookie) { Assert.True(Sinks.Remove(dwCookie)); }
            /// <summary>
            /// The providers must never call these members; a call would throw and fail the test.
            /// </summary>
            public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
            public void GetConnectionInterface(out Guid pIID) { throw new NotSupportedException(); }
            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { throw new NotSupportedException(); }
            public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }
        }

        [Fact]
        public void EachAddAdvisesASinkOfItsOwnOnTheSourceInterfacesPoint()
        {
            var point = new Point();
            _IConnectionEvents_Event connection = new _IConnectionEvents_EventProvider(point);
            int added = 0, removed = 0;
            _IConnectionEvents_OnSessionAddedEventHandler onAdded = s => added++;
            connection.OnSessionAdded += onAdded;
            // The same delegate added twice still yields two sinks, so there are three sinks once
            // the next line runs.
            connection.OnSessionAdded += onAdded;
            connection.OnSessionRemoved += s => removed++;

            Assert.Equal(typeof(_IConnectionEvents).GUID, point.Interface);
            Assert.Equal(3, point.Sinks.Count);
            // Every sink receives both calls. The counts show that a sink passes on only its own
            // event: two OnSessionAdded sinks give added 2, and one OnSessionRemoved sink gives
            // removed 1.
            foreach (_IConnectionEvents sink in point.Sinks.Values)
            {
                sink.OnSessionAdded(null);
                sink.OnSessionRemoved(null);
            }
            Assert.Equal(2, added);
            Assert.Equal(1, removed);

            var sitePoint = new Point();
            _IMonitoringAdminEvents_Event site = new _IMonitoringAdminEvents_EventProvider(sitePoint);
            site.OnConnectionAdded += c => added++;
            site.OnConnectionRemoved += c => removed++;
            Assert.Equal(typeof(_IMonitoringAdminEvents).GUID, sitePoint.Interface);
            foreach (_IMonitoringAdminEvents sink in sitePoint.Sinks.Values)
            {
                sink.OnConnectionAdded(null);
                sink.OnConnectionRemoved(null);
            }
            // added and removed carry over from above, so one more of each gives 3 and 2.
            Assert.Equal(3, added);
            Assert.Equal(2, removed);
        }

        [Fact]
        public void RemoveUnadvisesOnlyTheFirstSinkOfAnEqualHandlerPassingOverTheOtherEvent()
        {
            var point = new Point();
            _IConnectionEvents_Event connection = new _IConnectionEvents_EventProvider(point);
            _IConnectionEvents_OnSessionAddedEventHandler onAdded = s => { };
            // Cookie 1 goes to this OnSessionRemoved sink, and cookies 2 and 3 go to the two
            // onAdded sinks.
            connection.OnSessionRemoved += s => { };
            connection.OnSessionAdded += onAdded;
            connection.OnSessionAdded += onAdded;

            // A lambda written here is a different delegate from any that was added, so neither
            // removal matches a sink and all three cookies remain.
            connection.OnSessionAdded -= s => { };
            connection.OnSessionRemoved -= s => { };
            Assert.Equal(new[] { 1, 2, 3 }, point.Sinks.Keys.ToArray());
            // Only cookie 2, the first of onAdded's two sinks, is unadvised. The OnSessionRemoved
            // sink at cookie 1 comes earlier but is passed over.
            connection.OnSessionAdded -= onAdded;
            Assert.Equal(new[] { 1, 3 }, point.Sinks.Keys.ToArray());

            var sitePoint = new Point();
            _IMonitoringAdminEvents_Event site = new _IMonitoringAdminEvents_EventProvider(sitePoint);
            _IMonitoringAdminEvents_OnConnectionRemovedEventHandler onRemoved = c => { };
            site.OnConnectionAdded += c => { };
            site.OnConnectionRemoved += onRemoved;
            site.OnConnectionRemoved += onRemoved;
            // The same pattern on the site: cookie 1 is OnConnectionAdded, and cookies 2 and 3 are
            // onRemoved, so only cookie 2 goes.
            site.OnConnectionRemoved -= c => { };
            site.OnConnectionRemoved -= onRemoved;
            Assert.Equal(new[] { 1, 3 }, sitePoint.Sinks.Keys.ToArray());
        }
    }
}
