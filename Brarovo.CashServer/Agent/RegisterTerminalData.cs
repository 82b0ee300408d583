using System;

namespace Brarovo.CashServer.Agent
{
	/// <summary>
	/// Represents all data required for terminal registration
	/// </summary>
	public sealed class RegisterTerminalData
	{

		/// <summary>
		/// Gets or sets back office url to register terminal against
		/// </summary>
		public string ServerUrl { get; set; }

		/// <summary>
		/// Gets or sets back office user name.
		/// Empty if user is not required.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets back office user password
		/// Empty if user is not required.
		/// </summary>
		public string UserPassword { get; set; }
		
		/// <summary>
		/// Gets or sets token
		/// </summary>
		public string Token { get; set; }

		/// <summary>
		/// Gets or sets id of agent to register terminal in
		/// </summary>
		public Guid AgentId { get; set; }

		/// <summary>
		/// Gets or sets terminal identifier
		/// </summary>
		public Guid TerminalId { get; set; }

		/// <summary>
		/// Gets or sets terminal name.
		/// </summary>
		public string TerminalName { get; set; }

		/// <summary>
		/// Gets or sets code terminal should be connected to
		/// </summary>
		public string ConnectionCode { get; set; }
	}
}
