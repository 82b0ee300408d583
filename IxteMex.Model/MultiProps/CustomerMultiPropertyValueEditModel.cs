/*
 * Exposes a string Value and three boolean flags (IsMain, IsSelected, CanEditRecords) as
 * dependency properties on a model object. Each one is registered from a lambda that names its CLR
 * property. The accessors do nothing but read and write through GetValue and SetValue, so any
 * value assigned from code or from a binding goes through the dependency property system.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MultiProps;

namespace IxteMex.Model.MultiProps
{
	internal sealed class CustomerMultiPropertyValueEditModel : ModelBase<CustomerMultiPropertyValueEditModel>, ICustomerMultiPropertyValueEditModel
	{
		public static readonly DependencyProperty ValueProperty = Register(o => o.Value);
		public static readonly DependencyProperty IsMainProperty = Register(o => o.IsMain);
		public static readonly DependencyProperty IsSelectedProperty = Register(o => o.IsSelected);
		public static readonly DependencyProperty CanEditRecordsProperty = Register(o => o.CanEditRecords);

		public string Value
		{
			get { return (string)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public bool IsMain
		{
			get { return (bool)GetValue(IsMainProperty); }
			set { SetValue(IsMainProperty, value); }
		}

		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}

		public bool CanEditRecords
		{
			get { return (bool)GetValue(CanEditRecordsProperty); }
			set { SetValue(CanEditRecordsProperty, value); }
		}
	}
}
