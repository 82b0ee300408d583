/*
 * Substitution card value and the comment given for the substitution.
 */
namespace Brarovo.CashServer.Services.Data
{
	public interface ISubstitutionCardInfo
	{
		string SubstitutionCard { get; }
		string SubstitutionComment { get; }
	}
}
