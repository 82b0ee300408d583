/*
 * Wraps one resource identifier in a mutable data object; the protected parameterless constructor
 * leaves ResId null.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass(nameof(LocalizedMessage))]
	public class LocalizedMessage
	{
		private string resId;

		protected LocalizedMessage() { }

		public LocalizedMessage(string resId)
		{
			ResId = resId;
		}

		public string ResId
		{
			get { return resId; }
			set { resId = value; }
		}
	}
}
