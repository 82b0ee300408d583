using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that wraps number of minutes
	/// </summary>
	/// <includeInCommunications />
	[DataClass("DurationInMinutes")]
	public class DurationInMinutes
	{
		/// <summary>
		/// Nullable so that no value can be told apart from zero minutes.
		/// </summary>
		private long? minutes;

		/// <summary>
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="DurationInMinutes"/> instance.
		/// </remarks>
		protected DurationInMinutes()
		{
		}

		/// <include file='DurationInMinutes.xml' path='doc/constructor[@name="full"]/*' />
		public DurationInMinutes(
			long? minutes)
		{
			this.minutes = minutes;
		}

		/// <summary>
		/// Gets: Quantity of minutes. 
		/// Sets: This value specifies number of minutes.
		/// </summary>
		public long? Minutes
		{
			get { return minutes; }
			set { minutes = value; }
		}
	}
}
