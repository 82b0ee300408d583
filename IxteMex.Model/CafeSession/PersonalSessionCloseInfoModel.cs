/*
 * Tracks one user's personal session for the session-close list: when it opened, when it closes,
 * how long it lasted and whether it is marked to close. The open time is fetched once, at
 * construction. SessionLength is the gap from the open time to SessionCloseTime, or to the current
 * time while SessionCloseTime is null, and it is recomputed whenever IsToClose changes. Unmarking
 * IsToClose also clears SessionCloseTime.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Model.CafeSession
{
	internal sealed class PersonalSessionCloseInfoModel : IxteMex.Common.Ui.MvcFramework.ModelBase< PersonalSessionCloseInfoModel >, IPersonalSessionCloseInfoModel
	{
		#region Static fields

		private static readonly DependencyPropertyKey UserPropertyKey = RegisterReadOnly(o => o.User);

		public static readonly DependencyProperty UserProperty = UserPropertyKey.DependencyProperty;

		/// <summary>
		/// The change callback goes through the static IsToCloseChanged_UpdateCache to reach the
		/// instance handler.
		/// </summary>
		public static readonly DependencyProperty IsToCloseProperty = Register(o => o.IsToClose, IsToCloseChanged_UpdateCache);

		public static readonly DependencyProperty SessionOpenTimeProperty = Register(o => o.SessionOpenTime);

		public static readonly DependencyProperty SessionCloseTimeProperty = Register(o => o.SessionCloseTime);

		public static readonly DependencyProperty SessionLengthProperty = Register(o => o.SessionLength);

		#endregion

		#region Constructors

		public PersonalSessionCloseInfoModel(IUser user)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}

			User = user;
			SessionOpenTime = Services.Users.GetPersonalSessionStartDate( User );
			// With no close time set, the length runs to the current moment. For example, a
			// session opened at 09:00 and constructed at 17:30 gives 8:30.
			UpdateSessionLength();
		}

		#endregion

		#region Private methods

		private void UpdateSessionLength()
		{
			// The result is a snapshot. It does not advance on its own or follow later changes to
			// the open or close time; only calls to this method update it.
			SessionLength = ( SessionCloseTime ?? DateTime.Now ) - SessionOpenTime;
		}

		private void IsToClosePropertyChanged(DpChangedEventArgs<bool> args)
		{
			// Unmarking drops any close time, so the length goes back to running up to now.
			if (!args.NewValue)
			{
				SessionCloseTime = null;
			}

			UpdateSessionLength();
		}

		private static void IsToCloseChanged_UpdateCache(PersonalSessionCloseInfoModel self, DpChangedEventArgs<bool> e)
		{
			self.IsToClosePropertyChanged(e);
		}

		#endregion

		#region Public properties

		public IUser User
		{
			get { return (IUser)GetValue( UserProperty ); }
			private set { SetValue( UserPropertyKey, value ); }
		}

		public bool IsToClose
		{
			get { return (bool)GetValue( IsToCloseProperty ); }
			set { SetValue( IsToCloseProperty, value ); }
		}

		public DateTime SessionOpenTime
		{
			get { return (DateTime)GetValue( SessionOpenTimeProperty ); }
			set { SetValue( SessionOpenTimeProperty, value ); }
		}

		public DateTime? SessionCloseTime
		{
			get { return (DateTime?)GetValue( SessionCloseTimeProperty ); }
			set { SetValue( SessionCloseTimeProperty, value ); }
		}

		public TimeSpan SessionLength
		{
			get { return (TimeSpan)GetValue( SessionLengthProperty ); }
			set { SetValue( SessionLengthProperty, value ); }
		}

		#endregion
	}
}
