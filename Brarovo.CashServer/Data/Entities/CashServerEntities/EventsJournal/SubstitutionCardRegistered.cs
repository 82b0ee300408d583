/*
 * Wraps a substitutionCardRegistered journal entry as a common event in the managing-employees
 * group. It copies the auth and employee ids, role name, card number, reason, date and two name
 * strings from the UserEvent.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public sealed class SubstitutionCardRegistered : CommonEvent, IManagingEmployees
	{
		public const string EventType = "substitutionCardRegistered";
		readonly Guid? auth;
		readonly Guid? employee;
		readonly string roleName;
		readonly string cardNumber;
		readonly string reason;
		/// <summary>
		/// Separate from the inherited DateTime: that one comes from UserEvent.Date, while this one
		/// is read from the date attribute and may be null.
		/// </summary>
		readonly DateTime? date;
		readonly string name;
		readonly string userName;

		[NotNull]
		public override string DisplayName => nameof(BrarovoServerRU.EventType_substitutionCardRegistered).GetLocalName();

		public Guid? Auth => auth;

		public Guid? Employee => employee;

		public string RoleName => roleName;

		public string CardNumber => cardNumber;

		public string Reason => reason;

		public DateTime? Date => date;

		public string Name => name;

		public string UserName => userName;

		/// <summary>
		/// After the CommonEvent constructor, the constructor reads auth and employee as Guid? and
		/// the rest as strings, except the nullable date.
		/// </summary>
		public SubstitutionCardRegistered(Brarovo.Data.UserEvent userEvent) : base(userEvent)
		{
			auth = userEvent.GetAttributeGuid("auth");
			employee = userEvent.GetAttributeGuid("employee");
			roleName = userEvent.GetAttributeString("roleName");
			cardNumber = userEvent.GetAttributeString("cardNumber");
			reason = userEvent.GetAttributeString("reason");
			date = userEvent.GetAttributeDateTime("date");
			name = userEvent.GetAttributeString("name");
			userName = userEvent.GetAttributeString("userName");
		}

		private SubstitutionCardRegistered()
		{
		}
	}
}
