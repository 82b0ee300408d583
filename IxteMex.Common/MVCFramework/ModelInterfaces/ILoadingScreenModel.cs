/*
 * Settable information text and progress bar visibility for a loading screen.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ILoadingScreenModel
	{
		string Information { get; set; }
		bool IsProgressBarVisible { get; set; }
	}
}
