/*
 * Wraps one report for the session-close list, with flags for whether it is checked, whether it is
 * enabled and whether it is corrupted. The report is a read-only dependency property, set once by
 * the constructor, which rejects null. The three flags are writable and bindable. The constructor
 * does not set IsCorrupted, so it starts at its registered default.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Model.CafeSession
{
	internal sealed class ReportCloseInfoModel: IxteMex.Common.Ui.MvcFramework.ModelBase< ReportCloseInfoModel >, IReportCloseInfoModel
	{
		#region Static fields

		/// <summary>
		/// The key is private, so only this class can set Report; others read it through
		/// ReportProperty.
		/// </summary>
		private static readonly DependencyPropertyKey ReportPropertyKey = RegisterReadOnly(o => o.Report);

		public static readonly DependencyProperty ReportProperty = ReportPropertyKey.DependencyProperty;

		public static readonly DependencyProperty IsCheckedProperty = Register(o => o.IsChecked);

		public static readonly DependencyProperty IsEnabledProperty = Register(o => o.IsEnabled);

		public static readonly DependencyProperty IsCorruptedProperty = Register(o => o.IsCorrupted);

		#endregion

		#region Constructors

		public ReportCloseInfoModel( IReport report, bool isChecked, bool isEnabled )
		{
			if ( report == null )
				throw new ArgumentNullException( "report" );
			
			Report = report;
			// None of these properties is registered with a change callback, so the order of these
			// assignments has no side effects.
			IsChecked = isChecked;
			IsEnabled = isEnabled;
		}

		#endregion

		#region Public properties

		public IReport Report
		{
			get { return (IReport)GetValue( ReportProperty ); }
			private set { SetValue( ReportPropertyKey, value ); }
		}

		public bool IsChecked
		{
			get { return (bool)GetValue( IsCheckedProperty ); }
			set { SetValue( IsCheckedProperty, value ); }
		}

		public bool IsEnabled
		{
			get { return (bool)GetValue( IsEnabledProperty ); }
			set { SetValue( IsEnabledProperty, value ); }
		}

		public bool IsCorrupted
		{
			get { return (bool)GetValue( IsCorruptedProperty ); }
			set { SetValue( IsCorruptedProperty, value ); }
		}

		#endregion
	}
}
