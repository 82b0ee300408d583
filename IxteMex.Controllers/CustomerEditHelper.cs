/*
 * Opens a list editor popup for a customer's phone numbers or e-mail addresses, writes the edited
 * list back to the customer, and returns the value the user picked. EditPhones and both EditEmails
 * overloads only set up the options for their kind of value and hand them to
 * EditCustomerPhonesOrEmailsCore. That method fills the edit model, shows the popup, makes sure a
 * selection exists and then calls the caller's write-back delegate. A cancelled popup leaves the
 * customer untouched and returns null.
 */
using System;
using JetBrains.Annotations;
using Brarovo.Framework.Attributes.DataStructures;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LegacyMultiProps;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MultiProps;
using IxteMex.Controllers.Core.Interfaces;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Localization;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using BrdLocalResources = IxteMex.Localization.Resources.BrdLocalResources;
using ModelFactoryBase = IxteMex.Model.ModelFactoryBase;
using JetBrains.Annotations;

namespace IxteMex.Controllers {
	/// <summary>Вспомогательный класс, макетирующий общее поведение для редактирования телефонов и почт.</summary>
	internal static class CustomerEditHelper {
		/// <summary>
		/// The shared model factory, used by the write-back delegates to build phone and e-mail
		/// records from edited rows.
		/// </summary>
		[NotNull] private static IModelFactory Models { get { return ModelFactoryBase.Instance; } }
		
		/// <summary>
		/// Country phone code from the cafe setup, read from configuration on every access.
		/// </summary>
		private static string CountryPhoneCode {
			get { return ServiceFactory.Instance.Config.CafeSetup.Instance.CountryPhoneCode; }
		}
		
		/// <summary>
		/// Phone rows may be up to 15 characters long, with at most 100 of them, on the phone
		/// keyboard and with no reset option. Each entry is checked and normalized by PhoneUtils
		/// against the current culture and the customer's city and country codes.
		/// </summary>
		[CanBeNull]
		public static string EditPhones(IViewManager viewManager, ICustomerModel customer, string selectedValue) {
			if (viewManager == null) throw new ArgumentNullException("viewManager");
			if (customer == null) throw new ArgumentNullException("customer");

			var customerPhones = customer.Phones.Select(p => new Pair<string, bool>(p.Number, p.IsMain));
			// The prefix offered for a new row, for example "+" plus a country code of "7" gives
			// "+7"; a null or empty code gives an empty template.
			var cilkCode = string.IsNullOrEmpty(CountryPhoneCode) ? string.Empty : "+" + CountryPhoneCode;
			return EditCustomerPhonesOrEmailsCore(
				viewManager,
				customerPhones,
				selectedValue,
				15,
				cilkCode,
				editedValues =>
				{
					// Replaces the whole phone list, passing each row's value and IsSelected flag
					// to the factory.
					customer.Phones.Set(editedValues.Select(r => Models.GetPhone(r.Value, r.IsSelected)));
				},
				BrdLocalResources.ChoosePhone,
				BrdLocalResources.Add,
				BrdLocalResources.CorrectExistingPhone,
				phoneNumber => PhoneUtils.Validate(phoneNumber, Localizer.Culture.Name, customer.CityPhoneCode, CountryPhoneCode),
				BrdLocalResources.Error, 
				BrdLocalResources.DeliveryPhoneIsInvalidBeforeSave,
				phoneNumber => 
					PhoneUtils.Normalize(phoneNumber, Localizer.Culture.Name, customer.CityPhoneCode, CountryPhoneCode),
				true,
				KeyboardStyle.Phone,
				false,
				100);
		}

		/// <summary>
		/// E-mail rows may be up to 60 characters long, with no prefix, normalizer or item limit,
		/// on the default keyboard and with a reset option. This overload edits the additional-info
		/// model.
		/// </summary>
		[CanBeNull]
		public static string EditEmails(IViewManager viewManager, ICustomerAdditionalInfoModel customer, string selectedValue) {
			if (viewManager == null) throw new ArgumentNullException("viewManager");
			if (customer == null) throw new ArgumentNullException("customer");

			var customerEmails = customer.Emails.Select(p => new Pair<string, bool>(p.Email, p.IsMain));

			return EditCustomerPhonesOrEmailsCore(
				viewManager,
				customerEmails,
				selectedValue,
				60,
				string.Empty,
				editedValues => { customer.Emails.Set(editedValues.Select(r => Models.GetEmail(r.Value, r.IsSelected))); },
				BrdLocalResources.ChooseEmail,
				BrdLocalResources.Add,
				BrdLocalResources.CorrectExistingEmail,
				EmailValidator,
				string.Empty,
				BrdLocalResources.StringIsNotACorrectEmail,
				null,
				true,
				KeyboardStyle.Default,
				true,
				null);
		}

		/// <summary>
		/// Same settings as the other overload, but it reads and writes the e-mails of the customer
		/// model.
		/// </summary>
		[CanBeNull]
		public static string EditEmails(IViewManager viewManager, ICustomerModel customer, string selectedValue) {
			if (viewManager == null) throw new ArgumentNullException("viewManager");
			if (customer == null) throw new ArgumentNullException("customer");

			var customerEmails = customer.Emails.Select(p => new Pair<string, bool>(p.Email, p.IsMain));

			return EditCustomerPhonesOrEmailsCore(
				viewManager,
				customerEmails,
				selectedValue,
				60,
				string.Empty,
				editedValues => { customer.Emails.Set(editedValues.Select(r => Models.GetEmail(r.Value, r.IsSelected))); },
				BrdLocalResources.ChooseEmail,
				BrdLocalResources.Add,
				BrdLocalResources.CorrectExistingEmail,
				EmailValidator,
				string.Empty,
				BrdLocalResources.StringIsNotACorrectEmail,
				null,
				true,
				KeyboardStyle.Default,
				true,
				null);
		}
		
		/// <summary>
		/// Rejects only null, empty or whitespace-only input, so any other text is accepted as an
		/// address.
		/// </summary>
		private static bool EmailValidator(string value) {
			// Валидация не должна отлавливаться на несоответствии стандарту, т.к. могут быть разные почты
			return !string.IsNullOrWhiteSpace(value); 
		}

		/// <summary>
		/// Returns null on cancel, and also when the user confirmed without selecting anything.
		/// setResult is required because a confirmed popup always ends by calling it.
		/// </summary>
		[CanBeNull]
		private static string EditCustomerPhonesOrEmailsCore(IViewManager viewManager, IEnumerable<Pair<string, bool>> items,
			string selectedValue, int itemMaxLength, string newItemTemplate, Action<IEnumerable<ICustomerMultiPropertyValueEditModel>> setResult,
			string title, string addItemTitle, string editItemTitle, Func<string, bool> validator, string validatorErrTitle,
			string validatorErrMsg, Func<string, string> normalizator = null, bool canEditRecords = true,
			KeyboardStyle keyboardStyle = KeyboardStyle.Phone, bool isHasResetValue = false, int? maxItemsCount = null) {
			if (setResult == null) throw new ArgumentNullException("setResult");
			IList<ICustomerMultiPropertyValueEditModel> r;
			// The edit model is disposed when this block exits, including the early return on
			// cancel.
			using (var editModel = ModelFactoryBase.Instance.GetStringListEdit(items, selectedValue, itemMaxLength, canEditRecords, keyboardStyle, isHasResetValue)) {
				editModel.NewItemTemplate = newItemTemplate;
				editModel.SelectedValue = selectedValue;
				editModel.Title = title;
				editModel.AddValueTitle = addItemTitle;
				editModel.EditValueTitle = editItemTitle;
				editModel.ValidationErrorTitle = validatorErrTitle;
				editModel.ValidationErrorMessage = validatorErrMsg;
				editModel.MaxItemsCount = maxItemsCount;
				// A null result means the popup was cancelled. It returns before setResult, so the
				// customer's list is not changed.
				r = viewManager.ShowMultiPropertyEditPopup(editModel, validator, normalizator);
				if (r == null)
					return null;
			}
			// SingleOrDefault throws if more than one row comes back selected.
			var t = r.SingleOrDefault(v => v.IsSelected);
			// For an empty list nothing is marked. Otherwise Single requires exactly one main row,
			// for example rows [a (main), b] with no selection get a marked as selected.
			if (t == null && r.Count > 0) 
				// если не было выбрано ни одного значения, выберем главное (чтобы не запоминать, было ли оно выбрано вручную)
				r.Single(p => p.IsMain).IsSelected = true;
			// The write-back runs even when no selection was made, so the list and the forced main
			// selection are stored.
			setResult(r); 
			// Uses the selection as it was before the main row was forced, so in the example above
			// the caller still gets null.
			if (t == null) return null;
			return t.Value;
		}
	}
}
