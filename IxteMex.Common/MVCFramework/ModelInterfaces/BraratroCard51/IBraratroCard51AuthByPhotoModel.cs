using System.Windows.Media.Imaging;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.BraratroCard51
{
	/// <summary>
	/// Model for guest authorisation by a photo.
	/// </summary>
	public interface IBraratroCard51AuthByPhotoModel
	{
		/// <summary>
		/// Активна ли кнопка Ok
		/// </summary>
		bool IsOkButtonEnabled { get; }

		/// <summary>
		/// <see cref="BitmapImage"/>
		/// </summary>
		BitmapImage Photo { get; set; }

		/// <summary>
		/// Создавать ли гостя, если он не найден.
		/// </summary>
		bool CreateGuestIfNotFound { get; }
	}
}
