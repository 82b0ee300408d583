// ReSharper disable once CheckNamespace

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>
	/// Progress display with changeable text.
	/// </summary>
	public interface IProgressBarModel
	{
		string Text { get; set; }
	}
}
