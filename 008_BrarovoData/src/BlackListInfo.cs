using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// BlackList information
	/// </summary>
	[DataClass("BlackListInfo")]
	public class BlackListInfo
	{
		/// <summary>
		/// InBlackList defaults to false, and the constructor sets only the reason, so the flag has
		/// to be set separately.
		/// </summary>
		[HasDefaultValue]
		private bool inBlackList;
		/// <summary>
		/// Is in black list
		/// </summary>
		public bool InBlackList
		{
			get { return inBlackList; }
			set { inBlackList = value; }
		}

		private string blackListReason;
		/// <summary>
		/// Black list reason
		/// </summary>
		public string BlackListReason
		{
			get { return blackListReason; }
			set { blackListReason = value; }
		}

		/// <summary>
		/// Constructor to be used by RPC code ONLY!
		/// </summary>
		protected BlackListInfo()
		{
			// do nothing
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="blackListReason"/>
		public BlackListInfo(string blackListReason)
		{
			this.blackListReason = blackListReason;
		}
	}
}
