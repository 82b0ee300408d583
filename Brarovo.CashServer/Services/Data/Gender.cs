/*
 * Gender choice; NotSelected is the first member and so the default value.
 */
namespace Brarovo.CashServer.Services.Data
{
	public enum Gender
	{
		NotSelected,
		Male,
		Female
	}
}
