/*
 * Exception for card parsing failures that carries an arbitrary reason object, exposed read-only
 * through Reason.
 */
using Brarovo.Framework.Common;

namespace IxteMex.Common.Core.CardParser
{
	public sealed class CardParserException : BrarovoException
	{
		private readonly object reason;

		public CardParserException(object reason)
		{
			this.reason = reason;
		}

		public object Reason
		{
			get { return reason; }
		}
	}
}
