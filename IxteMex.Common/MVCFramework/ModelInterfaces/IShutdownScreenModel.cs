/*
 * Holds one settable information string for the shutdown screen.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IShutdownScreenModel
	{
		string Information { get; set; }
	}
}
