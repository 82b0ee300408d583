/*
 * Builds a read-only template model of a guest from the cash server's customer object, copying
 * every field once in the constructor so later changes to the source do not show through. A null
 * customer still yields a usable model: an empty name, null text fields, not blacklisted, and no
 * phones. Phones are wrapped eagerly into a nested type that normalises each number.
 */
using System;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates.Reports.TemplateModels;

using ICustomer = IxteMex.PrintTemplates.Reports.TemplateModels.ICustomer;

namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
	/// <inheritdoc />
	internal sealed class Customer : ICustomer
	{
		#region Constructors

        /// <summary>
        /// Создает в памяти wrapper для гостя.
        /// </summary>
        /// <param name="customer">Объект бизнес-модели.</param>
        internal Customer(Services.Data.ICustomer customer)
		{
			// Name is the only text field given a fallback; Surname, Comment, CardNumber and
			// BlackListReason stay null when the customer is null or the value is missing.
			Name = customer?.Name ?? String.Empty;
			Surname = customer?.Surname;
			Comment = customer?.Comment;
			CardNumber = customer?.CardNumber;
			InBlackList = customer?.InBlackList ?? false;
			BlackListReason = customer?.BlackListReason;

			// The null-conditional skips the whole chain only when the customer itself is null;
			// ToArray builds the phone wrappers here, once, rather than on each enumeration.
			var phones = customer?.Phones.Select(phone => new Phone(phone)).ToArray();
			// With a null customer the list becomes empty rather than null, so templates can
			// enumerate Phones without a check.
			Phones = phones ?? Array.Empty<IPhone>();
		}

		#endregion
		
		#region ICustomer implementation

		/// <inheritdoc />
		public string Name { get; }
		
		/// <inheritdoc />
		public string Surname { get; }
		
		/// <inheritdoc />
		public string Comment { get; }
		
		/// <inheritdoc />
		public string CardNumber { get; }
		
		/// <inheritdoc />
		public bool InBlackList { get; }
		/// <inheritdoc />
		public string BlackListReason { get; }

		/// <inheritdoc />
		public System.Collections.Generic.IEnumerable<IPhone> Phones { get; }

		#endregion

		#region Nested IPhone implementation

		/// <summary>
		/// Immutable phone entry used only by the enclosing customer model.
		/// </summary>
		private sealed class Phone : IPhone
		{
			internal Phone(Services.Data.Phone phone)
			{
				// A null entry in the customer's phone list fails the whole customer construction
				// with this exception.
				if (phone == null)
				{
					throw new ArgumentNullException(nameof(phone));
				}

				// The number is stored already converted by the shared phone utility, so templates
				// never see the raw stored form.
				Number = Framework.Common.Phone.PhoneUtils.ConvertToInternationalFormat(phone.Number);
				IsMain = phone.IsMain;
			}

			/// <inheritdoc />
			public string Number { get; }
			
			/// <inheritdoc />
			public bool IsMain { get; }
		}
		#endregion
	}
}
