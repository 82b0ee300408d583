using System.ComponentModel;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Text;

namespace Brarovo.CashServer.Services.Data.Hardware
{
	/// <summary>
	/// Code page settings for a device, with change notification so bound controls can update.
	/// </summary>
	public interface ICodePageListInfo : INotifyPropertyChanged
	{
		/// <summary>
		/// Назание кодовой страницы
		/// </summary>
		string CodePage { get; set; }

		/// <summary>
		/// Название кодовой страницы
		/// </summary>
		string CodePageName { get; }
		
		/// <summary>
		/// Номер кодовой страницы
		/// </summary>
		string CodePageNumber { get; }

		/// <summary>
		/// Автоматически определять команду смены кодовой страницы
		/// </summary>
		bool IsAutoCharsetCommand { get; }

		/// <summary>
		/// Команда смены кодовой страницы
		/// </summary>
		string CharsetCommand { get; set; }

		/// <summary>
		/// Разрешено изменять команду смены кодовой страницы
		/// </summary>
		bool IsCharsetCommandEnabled { get; set; }

		/// <summary>
		/// Команда смены кодовой страницы корректна
		/// </summary>
		bool IsCharsetCommandValid { get; set; }
		
		/// <summary>
		/// Обновить данные о кодовой странице
		/// </summary>
		/// <param name="driver">Драйвер</param>
		/// <param name="encodingMetadataLookup">Характеристики кодировки</param>
		void UpdateCodePageProperties(IByteStreamDriver driver, EncodingMetadataLookup encodingMetadataLookup);
		
		/// <summary>
		/// Обновить состояние контролов
		/// </summary>
		void UpdateCodePageControls();
	}
}
