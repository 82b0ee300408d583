using System.Drawing;

namespace IxteMex.Common.Ui.Extensions
{
	/// <summary>
	/// Расширения типов цвета WPF и system.drawing
	/// </summary>
	public static class ColorExtensions
	{
		/// <summary>
		/// Конвертация типа WPF-цвета в тип цвета system.drawing
		/// </summary>
		/// <param name="color">WPF-цвет</param>
		public static Color WPFColorToSystemColor(System.Windows.Media.Color color)
		{
			// Channels copy one-to-one; alpha keeps its place as the first argument.
			return Color.FromArgb(color.A, color.R, color.G, color.B);
		}
	}
}
