using System;
using System.Collections.Generic;
using System.Threading;


namespace Obnevio.Workflow.UI
{
	/// <summary>
	/// A [StatusName]<DUIStatusItem> pair used in the <see cref="DUIStatusManager"/> class.
	/// This type defines the status information being tracked, and the time to live (TTL).
	/// </summary>
	public class DUIStatusItem : IDisposable
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public DUIStatusItem()
		{
			// Both times start equal, so a fresh item is alive for LifeSpan (15 seconds by
			// default) before its first Ping.
			this.StartTimeUTC = DateTime.UtcNow;
			this.LastUpdatedUTC = DateTime.UtcNow;
			this.LifeSpan = TimeSpan.FromSeconds(15);
			this.Type = DUIStatusType.Custom;
		}

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public DUIStatusItem(DUIStatusType type)
			: this()
		{
			this.Type = type;
		}

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public DUIStatusItem(DUIStatusType type, TimeSpan timeToLive)
			: this(type)
		{
			this.LifeSpan = timeToLive;
		}

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public DUIStatusItem(string type)
			: this(DUIStatusType.Custom)
		{
			// A string type always goes with DUIStatusType.Custom, which the string overload of
			// IsInStatusState requires.
			this.CustomStatusType = type;
		}

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public DUIStatusItem(string type, TimeSpan timeToLive)
			: this(type)
		{
			this.LifeSpan = timeToLive;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the time when this status item got registered
		/// </summary>
		public DateTime StartTimeUTC { get; private set; }

		/// <summary>
		/// Gets or sets a timespan representing the life time of this instance.
		/// </summary>
		public TimeSpan LifeSpan { get; set; }

		/// <summary>
		/// Gets when the message was last 'Ping'ed.
		/// </summary>
		public DateTime LastUpdatedUTC { get; private set; }

		/// <summary>
		/// Gets the name of (custom) status type, if a custom status type is used. Use this property only if <see cref="Type"/> is <see cref="DUIStatusType.Custom"/>.
		/// </summary>
		public string CustomStatusType { get; private set; }

		/// <summary>
		/// Gets the status type of the status item. Use <see cref="CustomStatusType"/> to get the custom status type, if a custom status type is used.
		/// </summary>
		public DUIStatusType Type { get; private set; }

		/// <summary>
		/// If this status item had not been pinged within <see cref="LifeSpan"/>, it is a zombie.
		/// </summary>
		public bool IsZombie
		{
			get
			{
				// Example: LifeSpan of 15 s, last ping at 10:00:00; at 10:00:16 the item is a
				// zombie.
				return ((DateTime.UtcNow - this.LastUpdatedUTC) > this.LifeSpan);
			}
		}

		/// <summary>
		/// Gets whether this status item is still alive, that is, not a zombie.
		/// </summary>
		public bool IsAlive
		{
			get
			{
				return !this.IsZombie;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Pings this status to mark the status LastUpdated to UtcNow.
		/// </summary>
		public void Ping()
		{
			// Callers must ping within LifeSpan to keep a long-running state alive.
			this.LastUpdatedUTC = DateTime.UtcNow;
		}

		/// <summary>
		/// Ends the status state. This is the same as calling <see cref="Dispose()"/>.
		/// </summary>
		public void EndStatusState()
		{
			this.Dispose();
		}

		/// <summary>
		/// Ends the status state.
		/// </summary>
		public void Dispose()
		{
			// Setting MinValue makes the elapsed time huge, so the item is a zombie at once. It
			// stays a reusable object and can be revived by Ping.
			this.LastUpdatedUTC = DateTime.MinValue;
		}

		#endregion

	}

	/// <summary>
	/// A class that is used to manage the current state of the current DesignerUI with respect to other managers in the DesignerUI.
	/// </summary>
	public class DUIStatusManager
	{
		/// <summary>
		/// Weak references let an item whose owner drops it disappear without an explicit end.
		/// </summary>
		private List<WeakReference> currentActions = new List<WeakReference>();
		private ReaderWriterLockSlim currentActionLock = new ReaderWriterLockSlim();

		/// <summary>
		/// Begins a status state and returns the instance of the <see cref="DUIStatusItem"/> object holding the information about this status state.
		/// </summary>
		/// <param name="statusType">The enum <see cref="DUIStatusType"/> representing the type of status state.</param>
		/// <returns>The instance of the <see cref="DUIStatusItem"/> object holding the information about this status state.</returns>
		public DUIStatusItem BeginStatus(DUIStatusType statusType)
		{
			return this.BeginStatus(new DUIStatusItem(statusType));
		}

		/// <summary>
		/// Begins a status state and returns the instance of the <see cref="DUIStatusItem"/> object holding the information about this status state.
		/// </summary>
		/// <param name="statusType">The custom status type of status state.</param>
		/// <returns>The instance of the <see cref="DUIStatusItem"/> object holding the information about this status state.</returns>
		public DUIStatusItem BeginStatus(string statusType)
		{
			return this.BeginStatus(new DUIStatusItem(statusType));
		}

		/// <summary>
		/// Begins a status state and returns the instance of the <see cref="DUIStatusItem"/> object.
		/// </summary>
		/// <param name="statusItem">a <see cref="DUIStatusItem"/> object holding the information about this status state.</param>
		/// <returns><paramref name="statusItem"/></returns>
		public DUIStatusItem BeginStatus(DUIStatusItem statusItem)
		{
			currentActionLock.EnterWriteLock();
			try
			{
				// Zombies are purged only here, under the write lock; the read paths skip dead
				// entries instead of removing them.
				PurgeZombies();

				this.currentActions.Add(new WeakReference(statusItem));
			}
			finally
			{
				currentActionLock.ExitWriteLock();
			}

			return statusItem;
		}

		/// <summary>
		/// Returns whether an active status state of the specified <see cref="DUIStatusType"/> is registered.
		/// </summary>
		/// <param name="statusType">The <see cref="DUIStatusType"/> to check for.</param>
		/// <returns>True if one or more status state of the specified type is registered (and alive);False otherwise.</returns>
		public bool IsInStatusState(DUIStatusType statusType)
		{
			currentActionLock.EnterReadLock();
			try
			{
				foreach (WeakReference wr in this.currentActions)
				{
					// Target is read once into a local, so the item cannot be collected between the
					// check and the use.
					DUIStatusItem statusItem = (DUIStatusItem)wr.Target;
					if (statusItem != null)
					{

						if (statusItem.IsAlive && (statusItem.Type == statusType))
						{
							return true;
						}
					}
				}
			}
			finally
			{
				currentActionLock.ExitReadLock();
			}

			return false;
		}

		/// <summary>
		/// Returns whether an active status state matching the specified string is registered.
		/// </summary>
		/// <param name="statusType">The statusType to check for.</param>
		/// <returns>True if one or more status state of the specified type is registered (and alive);False otherwise.</returns>
		public bool IsInStatusState(string statusType)
		{
			currentActionLock.EnterReadLock();
			try
			{
				foreach (WeakReference wr in this.currentActions)
				{
					DUIStatusItem statusItem = (DUIStatusItem)wr.Target;
					if (statusItem != null)
					{
						// Custom names match without regard to case, and only on Custom items.
						if (statusItem.IsAlive && (statusItem.Type == DUIStatusType.Custom) && string.Equals(statusType, statusItem.CustomStatusType, StringComparison.OrdinalIgnoreCase))
						{
							return true;
						}
					}
				}
			}
			finally
			{
				currentActionLock.ExitReadLock();
			}

			return false;
		}

		/// <summary>
		/// Gets rid of any of the items in our collection that are no longer strongly referenced.
		/// </summary>
		private void PurgeZombies()
		{
			// traverse the list backwards so we don't mess up the indices
			for (int i = this.currentActions.Count - 1; i >= 0; i--)
			{
				bool shouldRemove = false;

				// remove it if it's been garbage collected.
				WeakReference wr = this.currentActions[i];
				// Target is read once into a local, because collection can happen
				// between reads.
				DUIStatusItem si = (DUIStatusItem)wr.Target;
				shouldRemove = (si == null);

				// if it's still alive, check to see if we think it's a zombie
				if (!shouldRemove)
				{
					shouldRemove = si.IsZombie;
				}

				if (shouldRemove)
				{
					this.currentActions.RemoveAt(i);
				}
			}
		}
	}
}
