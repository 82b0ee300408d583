/*
 * Defines the two transfer directions as an enum-like class. Each direction carries its string
 * value, a name resource id and the EgaisRegister exposed as ToRegister.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopTransferDirection")]
	[EnumClassAttribute]
	public class EgaisShopTransferDirection : LocalizableName<EgaisShopTransferDirection>
	{
		/// <summary>
		/// FROM_SHOP pairs with EgaisRegister.STORE and TO_SHOP pairs with EgaisRegister.SHOP;
		/// ToRegister returns that value.
		/// </summary>
		public static readonly EgaisShopTransferDirection FROM_SHOP = new EgaisShopTransferDirection("FROM_SHOP", EgaisRegister.STORE);
		public static readonly EgaisShopTransferDirection TO_SHOP = new EgaisShopTransferDirection("TO_SHOP", EgaisRegister.SHOP);

		private readonly EgaisRegister toRegister;
		private readonly string __value;
		private readonly string __nameResId;

		private EgaisShopTransferDirection(string __value, EgaisRegister toRegister)
		{
			this.__value = __value;
			this.__nameResId = ("EGAISSHOPTRANSFERDIRECTION_NAME_" + __value);
			this.toRegister = toRegister;
		}

		public new static EgaisShopTransferDirection Parse(string value)
		{
			// The match on the two names is exact and case-sensitive, so any other string or null
			// throws ArgumentException.
			switch (value)
			{
				case "FROM_SHOP":
					return FROM_SHOP;
				case "TO_SHOP":
					return TO_SHOP;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		[NotNull]
		public new static EgaisShopTransferDirection[] VALUES
		{
			// Builds a fresh array on every call.
			get => new EgaisShopTransferDirection[] {
				FROM_SHOP, TO_SHOP
			};
		}

		public string _Value => __value;

		public override string NameResId => __nameResId;
		public EgaisRegister ToRegister => toRegister;
	}
}
