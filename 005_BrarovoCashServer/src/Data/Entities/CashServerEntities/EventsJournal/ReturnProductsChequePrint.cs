/*
 * Wraps a returnProductsChequePrint journal entry as a read-only order event. After the base
 * constructor runs, it copies the comment and percent attributes from the UserEvent into readonly
 * fields.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public sealed class ReturnProductsChequePrint : OrderEvent, IOrdersGroup
	{
		/// <summary>
		/// This string is the switch label EventExtensions uses to build this class, so changing it
		/// here alone would route matching events to the NotSupportedException branch.
		/// </summary>
		public const string EventType = "returnProductsChequePrint";
		readonly string comment;
		readonly int? percent;

		[NotNull]
		public override string DisplayName => nameof(BrarovoServerRU.EventType_returnProductsChequePrint).GetLocalName();

		public string Comment => comment;

		public int? Percent => percent;

		public ReturnProductsChequePrint(Brarovo.Data.UserEvent userEvent) : base(userEvent)
		{
			comment = userEvent.GetAttributeString("comment");
			percent = userEvent.GetAttributeInt("percent");
		}

		private ReturnProductsChequePrint()
		{
		}
	}
}
