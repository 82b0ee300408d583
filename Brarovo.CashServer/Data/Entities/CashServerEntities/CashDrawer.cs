using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	/// <summary>
	/// <para> Денежный ящик. В текущий момент предназначен только для передачи его полей между серверами.</para>
	/// <para>При передаче блюда с чека со станции на станцию, cashServer может обновить поля Order.LastCashSession и Product.LastCashSession.</para>
	/// <para>Они хранят ссылку на денежный ящик.</para>
	/// <para>После десериализации блюда на другой станции эта ссылка теряется, что приводит к ошибкам удаления и печати. </para>
	/// <para>cashServer десериализует блюда и шлет изменения платежей на front. Front обновляет свой кеш данных.</para>
	/// После этого на такую станцию невозможно отправить ни одного блюда.
	/// </summary>
	public sealed class CashDrawer : PrintingAgentDevice, IRmsAssignable<Brarovo.Data.CashDrawerDevice>, IRmsCompatible<Brarovo.Data.CashDrawerDevice>,
		ICashDrawer
	{
		private LocalizableString name;

		/// <summary>
		/// Имя.
		/// </summary>
		public string Name
		{
			get { return name.Value; }
		}

		/// <summary>
		/// Динамический конвертер.
		/// </summary>
		/// <param name="source">RMS-сущность, из которой происходит конвертирование.</param>
		/// <param name="cache">Контекст.</param>
		public void ConvertFrom(Brarovo.Data.CashDrawerDevice source, IDeserializationContext cache)
		{
			// The common agent device fields are read before the name, which is kept as a
			// localizable value.
			ReadAgentDeviceFields(source, cache);

			name = LocalizableString.FromLocalizableValue(source.Name);
		}

		/// <summary>
		/// Создает экземпляр RMS-сущности.
		/// </summary>
		/// <returns>Новый экземпляр RMS-сущности.</returns>
		public Brarovo.Data.CashDrawerDevice ConvertTo()
		{
			// The RMS device is rebuilt from the common agent device fields only; the name is not
			// passed back by this call.
			return CreateAgentDeviceWithCommonFields<Brarovo.Data.CashDrawerDevice>();
		}
	}
}
