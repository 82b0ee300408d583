using Brarovo.Data;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

namespace Brarovo.CashServer.Services.Data.Survey {
	///<summary>
	/// Server survey item interface
	///</summary>
	public interface ISurveyItem: IServerEntity {
		/// <summary>
		/// Type of survey
		/// </summary>
		SurveyType Type { get; }

		///<summary>
		/// Name of survey question
		///</summary>
		string Question { get; }
	}
}
