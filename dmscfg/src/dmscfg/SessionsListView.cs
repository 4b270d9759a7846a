/*
 * Shows the sessions of one connection as rows in a report-mode list in a management console
 * snap-in, one row per session with status, byte count, start time, source and age. While the view
 * is shown, it listens for sessions being added or removed, and a one-second timer redraws every
 * row; hiding the view stops both. Event and timer callbacks hand their work to the snap-in
 * through BeginInvoke before touching the rows. Selected rows offer drop, pause and resume actions
 * that call each session and then redraw its row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.ManagementConsole;
using dmssrvLib;
using System.Timers;

namespace dmscfg
{
	public sealed class SessionsListView : MmcListView
	{
		public SessionsListView()
		{
			// Kept in fields so OnHide removes the same delegates that OnShow added to the
			// connection.
			this.OnSessionAdded = this.HandleSessionAdded;
			this.OnSessionRemoved = this.HandleSessionRemoved;
			// The interval is in milliseconds, so rows are redrawn about once a second while
			// shown; Elapsed is raised off the snap-in thread, hence the BeginInvoke in
			// OnTimerTick.
			this.timer = new System.Timers.Timer(1000);
			this.timer.Elapsed += this.OnTimerTick;
		}

		protected override void OnInitialize(AsyncStatus status)
		{
			base.OnInitialize(status);
			// Column 0 shows the session's devices. The order of the others must match Refresh(ResultNode).
			base.Columns[0].Title = "Devices";
			base.Columns.AddRange(new MmcListViewColumn[] {
				new MmcListViewColumn("Status", 110),
				new MmcListViewColumn("Bytes", 90),
				new MmcListViewColumn("Start Time", 200),
				new MmcListViewColumn("Source", 70),
				new MmcListViewColumn("Age", 110)
			});
			base.Mode = MmcListViewMode.Report;
		}

		protected override void OnHide()
		{
			this.timer.Stop();
			// The view must sit under a ConnectionNode; for any other scope node the cast gives
			// null and reading Connection throws.
			Connection connection = (this.ScopeNode as ConnectionNode).Connection;
			connection.OnSessionAdded -= this.OnSessionAdded;
			connection.OnSessionRemoved -= this.OnSessionRemoved;
			base.OnHide();
		}

		protected override void OnShow()
		{
			// Rows are rebuilt before subscribing, so sessions already present are listed from the
			// collection and later ones arrive through the events.
			this.Refresh();
			Connection connection = (this.ScopeNode as ConnectionNode).Connection;
			connection.OnSessionAdded += this.OnSessionAdded;
			connection.OnSessionRemoved += this.OnSessionRemoved;
			this.timer.Start();
		}

		private void Refresh()
		{
			// Clearing first keeps a repeated show from listing a session twice.
			base.ResultNodes.Clear();
			Connection connection = (this.ScopeNode as ConnectionNode).Connection;
			foreach (ISession session in connection.Sessions) {
				AddSession(session);
			}
		}

		private void AddSession(ISession session)
		{
			// The tag keeps the session so actions, refreshes and removal can reach it from the
			// row.
			ResultNode resultNode = new ResultNode
			{
				Tag = session,
				DisplayName = GetDevicesName(session.Devices),
				ImageIndex = GetImageIndex(session)
			};
			// Sub-items are filled before the row is added, so it appears with every column set.
			Refresh(resultNode);
			base.ResultNodes.Add(resultNode);
		}

		/// <summary>
		/// A null or unrecognised source falls back to the Root icon.
		/// </summary>
		private int GetImageIndex(ISession session)
		{
			string dataSource = session.DataSource;
			if (dataSource != null) {
				if (dataSource == "USB") {
					return (int)Icons.Session_USB;
				}
				if (dataSource == "Serial") {
					return (int)Icons.Session_Serial;
				}
				if (dataSource == "Network") {
					return (int)Icons.Session_Network;
				}
			}
			return (int)Icons.Root;
		}

		/// <summary>
		/// Rows are matched by session Id rather than by reference; only the first matching row is
		/// removed, and an unknown Id leaves the list unchanged.
		/// </summary>
		private void RemoveSession(ISession session)
		{
			ulong id = session.Id;
			int index = 0;
			while (index < base.ResultNodes.Count) {
				if ((base.ResultNodes[index].Tag as ISession).Id == id) {
					base.ResultNodes.RemoveAt(index);
					return;
				}
				index++;
			}
		}

		private string GetStatusName(SessionStatus sessionStatus)
		{
			switch (sessionStatus) {
			case SessionStatus.SessionDisconnected:
				return "Disconnected";
			case SessionStatus.SessionRunning:
				return "Running";
			case SessionStatus.SessionPausedByClient:
				return "Paused on client";
			case SessionStatus.SessionPausedByServer:
				return "Paused on server";
			// Both pause flags set together read as plain Paused; any other value not listed falls
			// through to Unknown.
			case SessionStatus.SessionPausedByClient | SessionStatus.SessionPausedByServer:
				return "Paused";
			}
			return "Unknown";
		}

		private string GetDevicesName(IDeviceCollection devices)
		{
			// Names are joined with a comma and space, e.g. devices A and B give "A, B"; a session
			// with no devices gets an empty name.
			string text = string.Empty;
			foreach (IDevice device in devices) {
				if (!string.IsNullOrEmpty(text)) {
					text += ", ";
				}
				text += device.Name;
			}
			return text;
		}

		protected override void OnSelectionChanged(SyncStatus status)
		{
			// With nothing selected, the actions pane is emptied and no actions are offered.
			if (base.SelectedNodes.Count == 0) {
				base.SelectionData.Clear();
				return;
			}
			// The second argument marks whether more than one row is selected.
			base.SelectionData.Update(base.SelectedNodes, base.SelectedNodes.Count > 1, null, null);
			base.SelectionData.ActionsPaneItems.Clear();
			// The tag strings must match those checked in OnSelectionAction.
			base.SelectionData.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action("Drop", "Drop Session(s)", -1, "DropSessions")
			{
				ImageIndex = (int)Icons.SessionDrop
			});
			base.SelectionData.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action("Pause", "Pause Session(s)", -1, "PauseSessions")
			{
				ImageIndex = (int)Icons.SessionPause
			});
			base.SelectionData.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action("Resume", "Resume Session(s)", -1, "ResumeSessions")
			{
				ImageIndex = (int)Icons.SessionResume
			});
		}

		protected override void OnSelectionAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
		{
			Action<ISession> sessionAction;
			string tag;
			// A null or unrecognised tag does nothing.
			if ((tag = (string)action.Tag) == null) {
				return;
			} else if (tag == "DropSessions") {
				sessionAction = delegate (ISession s) {
					s.Drop();
				};
			} else if (tag == "PauseSessions") {
				sessionAction = delegate (ISession s) {
					s.Pause();
				};
			} else if (tag != "ResumeSessions") {
				return;
			} else {
				sessionAction = delegate (ISession s) {
					s.Resume();
				};
			}
			// Each selected session gets the action, and its row is redrawn at once rather than
			// waiting for the next timer tick.
			foreach (ResultNode node in base.SelectedNodes) {
				ISession session = node.Tag as ISession;
				sessionAction(session);
				this.Refresh(node);
			}
		}

		private void Refresh(ResultNode node)
		{
			ISession session = node.Tag as ISession;
			node.SubItemDisplayNames.Clear();
			// The order matches the columns after Devices in OnInitialize; e.g. 1234567 bytes
			// shows as "1,234,567" under n0 in a culture using commas, and the age is the TimeSpan
			// since creation, like "01:02:03.4567890".
			node.SubItemDisplayNames.AddRange(new string[]
			{
				this.GetStatusName(session.Status),
				session.BytesTransferred.ToString("n0"),
				session.CreationTime.ToString("F"),
				session.DataSource,
				(System.DateTime.Now - session.CreationTime).ToString()
			});
		}

		protected override void OnRefresh(AsyncStatus status)
		{
			// Only selected rows are redrawn; the list isn't rebuilt, so added or removed sessions
			// still rely on the connection events.
			foreach (ResultNode node in base.SelectedNodes) {
				this.Refresh(node);
			}
		}

		private void HandleSessionAdded(ISession session)
		{
			// The connection event's work is passed to the snap-in through BeginInvoke before
			// ResultNodes is changed.
			base.SnapIn.BeginInvoke(new Action<ISession>(delegate (ISession s) {
				this.AddSession(s);
			}), new object[] {
				session
			});
		}

		private void HandleSessionRemoved(ISession session)
		{
			base.SnapIn.BeginInvoke(new Action<ISession>(delegate (ISession s) {
				this.RemoveSession(s);
			}), new object[] {
				session
			});
		}

		private void OnTimerTick(object sender, ElapsedEventArgs e)
		{
			// The int argument is unused; it only fills BeginInvoke's argument array.
			base.SnapIn.BeginInvoke(new Action<int>(delegate (int stub) {
				foreach (ResultNode node in this.ResultNodes) {
					this.Refresh(node);
				}
			}), new object[] {
				0
			});
		}

		private _IConnectionEvents_OnSessionAddedEventHandler OnSessionAdded;
		private _IConnectionEvents_OnSessionRemovedEventHandler OnSessionRemoved;
		private System.Timers.Timer timer;
	}
}
