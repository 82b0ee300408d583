/*
 * Editable email entry with a comment and a main flag; ToEmail returns the service Email type.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IEmailModel
	{
		Email ToEmail();
		string Email { get; set; }
		string Comment { get; set; }
		bool IsMain { get; set; }
	}
}
