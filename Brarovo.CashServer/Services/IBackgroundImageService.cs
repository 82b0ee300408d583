namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис фонового изображения.
	/// </summary>
	public interface IBackgroundImageService : Core.IInitable
	{
		/// <summary>
		/// Получить фоновое изображение.
		/// </summary>
		byte[] Image { get; }
	}
}
