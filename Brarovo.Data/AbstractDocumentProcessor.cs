/*
 * Abstract data class that adds one Conception reference, stored as given and null until set, on
 * top of DocumentProcessor.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AbstractDocumentProcessor")]
	public abstract class AbstractDocumentProcessor : DocumentProcessor
	{
		/// <summary>
		/// The setter accepts null.
		/// </summary>
		private Conception conception = null;
		public Conception Conception { 
			get	{ return conception; }
			set	{ conception = value; }
		}

		protected AbstractDocumentProcessor()
			: base()
		{
		}
	}
}
