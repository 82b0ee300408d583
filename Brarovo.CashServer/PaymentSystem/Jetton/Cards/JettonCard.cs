using System;
using Brarovo.Data;
using Brarovo.CashServer.Data;
using System.Xml.Serialization;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Common.Extensions;

namespace Brarovo.CashServer.PaymentSystem.Jetton.Cards
{
	/// <summary>
	/// Jetton card class. CashServer part.
	/// </summary>
	public sealed class JettonCard : IRmsCompatible<Brarovo.Data.JettonCard>, ICardInfo
	{
		#region Constants

		/// <summary>
		/// Card kind identifier for this card type.
		/// </summary>
		public const string Type = "jetton";

		#endregion

		#region Properties

		private readonly string externalId;

		/// <summary>
		/// Jetton card external id.
		/// </summary>
		public string ExternalId {
			get { return externalId; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Empty constructor for serialization.
		/// </summary>
		public JettonCard() { }

		/// <summary>
		/// Constructor for JettonCard.
		/// </summary>
		/// <param name="externalId">Card's external id.</param>
		public JettonCard(string externalId) {
			this.externalId = externalId;
		}

		#endregion

		#region IRmsCompatible

		/// <summary>
		/// Explicit implementation; reach it through IRmsCompatible.
		/// </summary>
		Brarovo.Data.JettonCard IRmsCompatible<Brarovo.Data.JettonCard>.ConvertTo() {
			return new Brarovo.Data.JettonCard(ExternalId);
		}

		#endregion

		public override string ToString() {
			return $"{{{GetType().Name}: ExternalId={ExternalId}}}";
		}
	}
}
