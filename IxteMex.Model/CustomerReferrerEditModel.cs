/*
 * Holds the phone and email entered for a customer's referrer, together with the loyalty model and
 * the customer's authorization data passed in at construction. Phone and Email both start empty,
 * and each change to either runs OnChange. OnChange recomputes the read-only CanBeSaved flag, so
 * saving is allowed once at least one contact is filled in. ReferrerExist and IsSaved are plain
 * settable flags with no logic of their own here.
 */
using System;
using System.Windows;
using Brarovo.Framework;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Model
{
	internal sealed class CustomerReferrerEditModel : DisposableModelBase<CustomerReferrerEditModel>, ICustomerReferrerEditModel
	{
		public static readonly DependencyProperty ReferrerExistProperty = Register((CustomerReferrerEditModel o)=> o.ReferrerExist);
		public static readonly DependencyProperty PhoneProperty = Register((CustomerReferrerEditModel o)=>o.Phone, string.Empty, PhoneChanged_UpdateCache);
		public static readonly DependencyProperty EmailProperty = Register((CustomerReferrerEditModel o) => o.Email, string.Empty, EmailChanged_UpdateCache);
		public static readonly DependencyProperty IsSavedProperty = Register((CustomerReferrerEditModel o) => o.IsSaved);
		/// <summary>
		/// Registered through a private key so only this class can set CanBeSaved; outside code
		/// sees only the public CanBeSavedProperty.
		/// </summary>
		private static readonly DependencyPropertyKey CanBeSavedPropertyKey = RegisterReadOnly((CustomerReferrerEditModel o) => o.CanBeSaved);
		public static readonly DependencyProperty CanBeSavedProperty = CanBeSavedPropertyKey.DependencyProperty;

		private readonly ILoyaltyModel loyalty;
		private readonly AuthorizationData customerAuthData;

		/// <exception cref="ArgumentNullException"><paramref name="loyalty"/> equals <see langword="null"/></exception>
		public CustomerReferrerEditModel(ILoyaltyModel loyalty, AuthorizationData customerAuthData)
		{
			if (loyalty == null)
			{
				throw new ArgumentNullException("loyalty");
			}
			this.loyalty = loyalty;
			// customerAuthData is not checked and may be null.
			this.customerAuthData = customerAuthData;
		}

		public ILoyaltyModel Loyalty
		{
			get { return loyalty; }
		}

		public AuthorizationData CustomerAuthData
		{
			get { return customerAuthData; }
		}

		private void OnChange()
		{
			// False only when both fields are null, empty or whitespace. For example, Phone "  "
			// with Email "" gives false, while an empty Phone with a non-blank Email gives true.
			CanBeSaved = !(string.IsNullOrWhiteSpace(Phone) && string.IsNullOrWhiteSpace(Email));
		}

		/// <summary>
		/// Both change callbacks ignore the old and new values and re-evaluate from the current
		/// Phone and Email.
		/// </summary>
		private static void PhoneChanged_UpdateCache(CustomerReferrerEditModel self, DpChangedEventArgs<string> e)
		{
			self.OnChange();
		}

		private static void EmailChanged_UpdateCache(CustomerReferrerEditModel self, DpChangedEventArgs<string> e)
		{
			self.OnChange();
		}

		/// <summary>
		/// Есть ли уже реферал для клиента, пришедшего по приглашению
		/// </summary>
		public bool ReferrerExist
		{
			get { return (bool)GetValue(ReferrerExistProperty); }
			set { SetValue(ReferrerExistProperty, value); }
		}

		public string Phone
		{
			get { return (string)GetValue(PhoneProperty); }
			set { SetValue(PhoneProperty, value); }
		}

		public string Email
		{
			get { return (string)GetValue(EmailProperty); }
			set { SetValue(EmailProperty, value); }
		}

		public bool IsSaved
		{
			get { return (bool)GetValue(IsSavedProperty); }
			set { SetValue(IsSavedProperty, value); }
		}

		public bool CanBeSaved
		{
			get { return (bool)GetValue(CanBeSavedProperty); }
			private set { SetValue(CanBeSavedPropertyKey, value); }
		}
	}
}
