/*
 * Holds a currency's display and formatting settings on the cash server and converts them to and
 * from CurrencyEntity. ConvertFrom copies each setting from the incoming entity into properties
 * and private fields, and ConvertTo writes the same set back into a new entity, so a setting added
 * to one method must also be added to the other.
 */
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	[ServerRootEntity]
	public sealed class AdditionalCurrency : ServerEntity, IAdditionalCurrency, IRmsAssignable<CurrencyEntity>
	{
		/// <summary>
		/// ISO-шное название для валюты
		/// </summary>
		public string IsoName { get; private set; }
		/// <summary>
		/// Краткое название валюты, отображаемое польхователю в окне выбора валюты.
		/// Отображается вместо индентификационного кода валюты
		/// </summary>
		public string ShortNameForGui { get; private set; }
		/// <summary>
		/// Краткое названиевалюты (отображается в отчётах, на чеках и т.д.)
		/// </summary>
		public string ShortName { get; private set; }
		/// <summary>
		/// Показывать ли признак валюты
		/// </summary>
		public bool ShowCurrency { get; private set; }

		#region Члены IRmsAssignable<CurrencyEntity>

		public void ConvertFrom(CurrencyEntity source, IDeserializationContext cache)
		{
			// Common persisted fields are read first, and the currency-specific values follow in
			// the same order in which ConvertTo writes them.
			ReadPersistedEntityFields(source);
			IsoName = source.IsoName;
			ShortNameForGui = source.ShortNameForGui;
			ShortName = source.ShortName;
			centName = source.CentName;
			showFractionalPart = source.ShowFractionalPart;
			ShowCurrency = source.ShowCurrency;
			showCurrencyAfterSum = source.ShowCurrencyAfterSum;
			denominations = source.Denominations;
			code = source.Code;
		}

		public CurrencyEntity ConvertTo()
		{
			var entity = this.CreatePersistedEntityWithCommonFields<CurrencyEntity>();
			entity.IsoName = IsoName;
			entity.ShortNameForGui = ShortNameForGui;
			entity.ShortName = ShortName;
			entity.CentName = centName;
			entity.ShowFractionalPart = showFractionalPart;
			entity.ShowCurrency = ShowCurrency;
			entity.ShowCurrencyAfterSum = showCurrencyAfterSum;
			// ToList gives the outgoing entity its own copy of the denominations list. It throws
			// if denominations is still null, as it is before ConvertFrom has run.
			entity.Denominations = denominations.ToList();
			entity.Code = code;
			return entity;
		}

		#endregion

		#region Private
		private string centName;
		private bool showFractionalPart;
		private bool showCurrencyAfterSum;
		private List<int> denominations;
		private string code;
		#endregion
	}
}
