extern alias IxteMexApiV10Preview1;
using Brarovo.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Содержит методы расшинения для <see cref="XmlFont"/>
	/// </summary>
	internal static class FontExtensions
	{
		/// <summary>
		/// Конвертирует <see cref="XmlFont"/> в <see cref="Font"/>
		/// </summary>
		/// <param name="font">Исходный <see cref="XmlFont"/></param>
		public static Font ToApiFont(this XmlFont font)
		{
			// No null check: a null font throws NullReferenceException here.
			return new Font(font.FontFamily, font.Size, font.Style);
		}
	}
}
