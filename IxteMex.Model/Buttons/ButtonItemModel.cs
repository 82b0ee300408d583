/*
 * Describes one button in a buttons dialog: the object it stands for and an optional action. Its
 * label, checked state and enabled state are kept as dependency properties, so they can be bound
 * and observed. The debugger display and the action-log text both show the label.
 */
using System;
using System.Diagnostics;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;

namespace IxteMex.Model.Buttons
{
	[DebuggerDisplay( "{ToActionLogString()}" )]
	internal sealed class ButtonItemModel< TObj > : ModelBase< ButtonItemModel< TObj > >, IActionLogDisplayable, IButtonItemModel< TObj >
	{
		#region Static fields

		public static readonly DependencyProperty NameProperty = DependencyPropertyHelper< ButtonItemModel< TObj > >.Register(o => o.Name);

		public static readonly DependencyProperty SelectedProperty = DependencyPropertyHelper< ButtonItemModel< TObj > >.Register(o => o.Selected);

		public static readonly DependencyProperty EnabledProperty = DependencyPropertyHelper< ButtonItemModel< TObj > >.Register(o => o.Enabled);

		#endregion

		#region Public properties

		/// <summary>
		/// ButtonsModel uses this object as the binding source that drives the label, the enabled
		/// state and the checked state.
		/// </summary>
		public TObj Object { get; set; }

		public Action Action { get; set; }

		#endregion

		#region Implementation of IActionLogDisplayable

		/// <summary>
		/// Returns the label, so log entries and the debugger show the same text the button
		/// displays.
		/// </summary>
		public string ToActionLogString()
		{
			return Name;
		}

		#endregion

		#region Implementation of IButtonItemModel

		public string Name
		{
			get { return (string)GetValue( NameProperty ); }
			set { SetValue( NameProperty, value ); }
		}

		public bool Selected
		{
			get { return (bool)GetValue( SelectedProperty ); }
			set { SetValue( SelectedProperty, value ); }
		}

		public bool Enabled
		{
			get { return (bool)GetValue( EnabledProperty ); }
			set { SetValue( EnabledProperty, value ); }
		}

		#endregion
	}
}
