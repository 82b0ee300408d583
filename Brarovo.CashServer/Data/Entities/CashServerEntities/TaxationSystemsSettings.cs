/*
 * Read-only server-side copy of the taxation system settings. The constructor takes a data-layer
 * settings object and a deserialization context and rebuilds every map, turning its data-layer
 * order type and cooking place type keys into the server entities the context returns. It copies
 * the default systems and flags as they are. The getters only return the stored values, and this
 * class does not itself pick a taxation system from the maps or the flags. The private
 * parameterless constructor leaves the maps null and the flags false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	/// <summary>
	/// Настройки налоговых систем для устройств
	/// </summary>
	internal sealed class TaxationSystemsSettings : ITaxationSystemsSettings
	{
		#region Поля

		/// <summary>
		/// Two-level map, cooking place type first, then order type. The attribute names the
		/// concrete Dictionary type the constructor stores behind the read-only interface.
		/// </summary>
		[DefaultType (typeof (Dictionary<ICookingPlaceType, Dictionary<IOrderType, TaxationSystem>>))]
		private readonly IReadOnlyDictionary<ICookingPlaceType, Dictionary<IOrderType, TaxationSystem>> taxSystemsByOrderTypeAndCookingPlaceType;

		[DefaultType (typeof (Dictionary<IOrderType, TaxationSystem>))]
		private readonly IReadOnlyDictionary<IOrderType, TaxationSystem> taxSystemsByOrderType;

		[DefaultType (typeof (Dictionary<ICookingPlaceType, TaxationSystem>))]
		private readonly IReadOnlyDictionary<ICookingPlaceType, TaxationSystem> taxSystemsByCookingPlaceType;

		private readonly TaxationSystem taxationSystem;

		[DefaultType (typeof (Dictionary<IOrderType, TaxationSystem>))]
		private readonly IReadOnlyDictionary<IOrderType, TaxationSystem> taxSystemsByOrderTypeForPrepay;

		private readonly TaxationSystem taxationSystemForPrepay;

		private readonly bool isManuallySelectionTaxationSystemForPrepay;

		private readonly bool isTaxationSystemByOrderType;
		private readonly bool isTaxationSystemByCookingPlaceType;
		#endregion

		#region Конструкторы

		internal TaxationSystemsSettings(Brarovo.Data.TaxationSystemsSettings source, IDeserializationContext cache)
		{
			// Both arguments are checked up front, since every map below is rebuilt through cache.
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (cache == null)
			{
				throw new ArgumentNullException("cache");
			}
			// Both levels are rebuilt: an entry {data cooking place A: {data order type 1: X}}
			// becomes {server A: {server order type 1: X}}, with X copied. The inner maps stay
			// mutable Dictionary instances, matching the declared value type. If two source keys
			// at one level resolve to keys that compare equal, ToDictionary throws
			// ArgumentException, and a null source map throws ArgumentNullException.
			taxSystemsByOrderTypeAndCookingPlaceType = source.TaxSystemsByOrderTypeAndCookingPlaceType.ToDictionary (
				kvp => (ICookingPlaceType)cache.GetServerEntityFor<CookingPlaceType, Brarovo.Data.CookingPlaceType> (kvp.Key),
				kvp => kvp.Value.ToDictionary (pair => (IOrderType)cache.GetServerEntityFor<OrderType, Brarovo.Data.OrderType> (pair.Key), pair => pair.Value)
			);
			// The flat maps use the same key resolution and the same duplicate-key rule; values
			// are copied as they are.
			taxSystemsByOrderType = source.TaxSystemsByOrderType.ToDictionary (pair => (IOrderType)cache.GetServerEntityFor<OrderType, Brarovo.Data.OrderType> (pair.Key), pair => pair.Value);
			taxSystemsByCookingPlaceType = source.TaxSystemsByCookingPlaceType.ToDictionary (pair => (ICookingPlaceType)cache.GetServerEntityFor<CookingPlaceType, Brarovo.Data.CookingPlaceType> (pair.Key), pair => pair.Value);
			taxSystemsByOrderTypeForPrepay = source.TaxSystemsByOrderTypeForPrepay.ToDictionary (pair => (IOrderType)cache.GetServerEntityFor<OrderType, Brarovo.Data.OrderType> (pair.Key), pair => pair.Value);
			// Plain values need no resolution through the context.
			taxationSystem = source.TaxationSystem;
			taxationSystemForPrepay = source.TaxationSystemForPrepay;
			isManuallySelectionTaxationSystemForPrepay = source.IsManuallySelectionTaxationSystemForPrepay;
			isTaxationSystemByOrderType = source.IsTaxationSystemByOrderType;
			isTaxationSystemByCookingPlaceType = source.IsTaxationSystemByCookingPlaceType;
		}

		private TaxationSystemsSettings ()
		{}
		#endregion

		#region ITaxationSystemsSettings Members

		/// <summary>
		/// Мапинг системы налогооблажения по типу заказа и типу места приготовления
		/// </summary>
		public IReadOnlyDictionary<ICookingPlaceType, Dictionary<IOrderType, TaxationSystem>> TaxSystemsByOrderTypeAndCookingPlaceType { get { return taxSystemsByOrderTypeAndCookingPlaceType; } }

		/// <summary>
		/// Мапинг системы налогооблажения по типу заказа
		/// </summary>
		public IReadOnlyDictionary<IOrderType, TaxationSystem> TaxSystemsByOrderType { get { return taxSystemsByOrderType; } }

		/// <summary>
		/// Мапинг системы налогооблажения по типу места приготовления
		/// </summary>
		public IReadOnlyDictionary<ICookingPlaceType, TaxationSystem> TaxSystemsByCookingPlaceType { get { return taxSystemsByCookingPlaceType; } }

		/// <summary>
		/// Мапинг системы налогооблажения по типу заказа для предварительного чека
		/// </summary>
		public IReadOnlyDictionary<IOrderType, TaxationSystem> TaxSystemsByOrderTypeForPrepay { get { return taxSystemsByOrderTypeForPrepay; } }

		/// <summary>
		/// Система налогооблажения для печати чеков
		/// </summary>
		public TaxationSystem TaxationSystem { get { return taxationSystem; } }

		/// <summary>
		/// Система налогооблажения для печати предчеков
		/// </summary>
		public TaxationSystem TaxationSystemForPrepay { get { return taxationSystemForPrepay; } }

		/// <summary>
		/// Разрешен выбор системы налогооблажения при печати предчека
		/// </summary>
		public bool IsManuallySelectionTaxationSystemForPrepay { get { return isManuallySelectionTaxationSystemForPrepay; } }

		/// <summary>
		/// Используется связка четы и тип заказа
		/// </summary>
		public bool IsTaxationSystemByOrderType { get { return isTaxationSystemByOrderType; } }
		/// <summary>
		/// Используется связка четы и тип места приготовления
		/// </summary>
		public bool IsTaxationSystemByCookingPlaceType { get { return isTaxationSystemByCookingPlaceType; } }
		#endregion
	}
}
