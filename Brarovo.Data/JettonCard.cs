/*
 * Card entity derived from BaseCard that adds one optional external id string, set through the
 * public constructor or the property.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("JettonCard")]
	public class JettonCard : BaseCard
	{
		private string externalId;

		protected JettonCard()
		{
		}
		
		public JettonCard(string externalId) : base()
		{
			this.externalId = externalId;
		}
		
		public string ExternalId
		{
			get
			{
				return this.externalId;
			}
			set
			{
				// value can be null
				this.externalId = value;
			}
		}
	}
}
