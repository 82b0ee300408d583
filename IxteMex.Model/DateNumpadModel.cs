/*
 * Backs a date entry dialog. It holds a disposable date input model seeded with the default value,
 * a title and button captions, plus settable DateSelected and ShowNumpad properties for the chosen
 * date and numpad visibility.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;
using IxteMex.Model.ValueInput;

namespace IxteMex.Model
{
	internal sealed class DateNumpadModel : DisposableModelBase<DateNumpadModel>, IDateNumpadModel
	{
		public IDateValueInputModel ValueInput { get; }

		public string Title { get; }

		public string OkButtonText { get; }

		public string CancelButtonText { get; }

		public DateNumpadModel(DateTime defaultValue, string title, string okBtnText = null, string cancelBtnText = null)
		{
			// Owned through AddDisposable, so the input model is released with this one.
			ValueInput = AddDisposable(new DateValueInputModel(defaultValue));

			Title = title;

			// Null captions fall back to the localized OK and Cancel texts; an empty string is
			// kept as given.
			OkButtonText = okBtnText ?? CommonUILocalResources.OK;
			CancelButtonText = cancelBtnText ?? CommonUILocalResources.CANCEL;
		}

		public static readonly DependencyProperty DateSelectedProperty = Register((DateNumpadModel o) => o.DateSelected);
		public DateTime? DateSelected
		{
			get { return (DateTime?)GetValue(DateSelectedProperty); }
			set { SetValue(DateSelectedProperty, value); }
		}

		public static readonly DependencyProperty ShowNumpadProperty = Register((DateNumpadModel o) => o.ShowNumpad);
		public bool ShowNumpad
		{
			get { return (bool)GetValue(ShowNumpadProperty); }
			set { SetValue(ShowNumpadProperty, value); }
		}
	}
}
