using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections
{
	/// <summary>
	/// Схема отображения резерва
	/// </summary>
	public interface IReservesSectionSchemaModel : ISectionSchemaModel
	{
		/// <summary>
		/// Минимально возможная дата работы с секциями
		/// </summary>
		DateTime MinDate { get; set; }
		
		/// <summary>
		/// Возможность показа предыдущего дня
		/// </summary>
		bool CanNavigateToPreviousDay { get; }

		/// <summary>
		/// Дата, отображаемая схемой (обычные сутки вида 0:00 - 24:00)
		/// </summary>
		DateTime Date { get; set; }
	}
}
