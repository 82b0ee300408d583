/*
 * Edits a customer's referrer in a popup. The constructor fills the model from an existing
 * referrer. The OK and Delete events both send the change to the card service through
 * SetCustomerReferrerToCustomer, and close the popup only when it returns true. On success the
 * model takes the phone and email the service returns. A BrarovoException shows a not-found
 * message instead and leaves the popup open for correction.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Controls.Popups;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
	internal sealed class CustomerReferrerEditController : PopupController
	{
		private readonly ICustomerReferrerEditModel model;

		public CustomerReferrerEditController(ICustomerReferrerEditModel model, IPopup control, CustomerReferrerInfo existingCustomerReferrer): base(control)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			this.model = model;
			Events.EditCustomerReferrerOk += Events_EditCustomerReferrerOk;
			Events.EditCustomerReferrerDelete += Events_EditCustomerReferrerDelete;

			// A null existing referrer means a new one is being entered, so the model fields and
			// ReferrerExist keep whatever values the model already had.
			if (existingCustomerReferrer != null)
			{
				model.Phone = existingCustomerReferrer.Phone;
				model.Email = existingCustomerReferrer.Email;
				model.ReferrerExist = true;
			}
		}

		private void Events_EditCustomerReferrerOk(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			if (SetCustomerReferrerToCustomer(model.CustomerAuthData, model.Phone, model.Email))
			{
				ClosePopup();
			}
		}

		private void Events_EditCustomerReferrerDelete(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			// Delete still passes the phone and email, but with deleteReferrer set they are not
			// sent to the service. They only feed the not-found message.
			if (SetCustomerReferrerToCustomer(model.CustomerAuthData, model.Phone, model.Email, deleteReferrer: true))
			{
				ClosePopup();
			}
		}

		/// <summary>
		/// Sends the referrer change to the card service and reports the outcome; returns false
		/// only when the service raises BrarovoException, so the popup stays open.
		/// </summary>
		private bool SetCustomerReferrerToCustomer(AuthorizationData customerAuthData, string referrerPhone, string referrerEmail, bool deleteReferrer = false)
		{
			if (customerAuthData == null)
			{
				throw new ArgumentNullException("customerAuthData");
			}

			// For a delete this stays null rather than becoming a list. For a set with both fields
			// blank it becomes an empty list.
			List<AuthorizationData> customerReferrerAuthDataList = null;

			if (!deleteReferrer)
			{
				customerReferrerAuthDataList = new List<AuthorizationData>();

				if (!String.IsNullOrWhiteSpace(referrerPhone))
				{
					// Phone is added before email, so phone "123" and a non-blank email give two
					// entries, phone first.
					customerReferrerAuthDataList.Add(new AuthorizationData(referrerPhone, SearchScope.Phone));
				}

				if (!String.IsNullOrWhiteSpace(referrerEmail))
				{
					customerReferrerAuthDataList.Add(new AuthorizationData(referrerEmail, SearchScope.Email));
				}
			}

			try
			{
				var setCustomerReferrerTask = Services.BraratroCard51.SetCustomerReferrer(customerAuthData, customerReferrerAuthDataList);
				// The task's result is taken as the referrer the service now holds.
				var customerReferrer = ViewManager.ExecuteWithProgressBar(
					setCustomerReferrerTask, 
					BrarovoCard5LocalResources.UpdateOrderInProgress
				);

				// A null result skips the model update and the info message but still returns
				// true, so the popup closes.
				if (customerReferrer != null)
				{
					model.Phone = customerReferrer.Phone;
					model.Email = customerReferrer.Email;
					ViewManager.MessageBox.ShowInfo(String.Format(BrarovoCard5LocalResources.CustomerReferrerHasBeenSet, customerReferrer.FullName));
				}
			}
			catch (BrarovoException)
			{
				// Phone wins whenever it is non-blank, even if an email was also entered. The
				// email message is used only when the phone is blank.
				Controller.MessageBox.ShowInfo(String.IsNullOrWhiteSpace(referrerPhone) 
						? String.Format(BrarovoCard5LocalResources.CustomerReferrerWasNotFoundByEmail, referrerEmail) 
						: String.Format(BrarovoCard5LocalResources.CustomerReferrerWasNotFoundByPhone, referrerPhone)
				);

				return false;
			}

			return true;
		}
	}
}
