/*
 * Contract for one line of a product return: amount and sale price are editable, open price is
 * optional, and Price and Sum are read-only.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>Модель позиции в возврате</summary>
	public interface IReturnProductItem : IDisposable
	{
		Products.IProductModel Product { get; }

		IProductSize ProductSize { get; }

		decimal Amount { get; set; }

		decimal SalePrice { get; set; }
		
		decimal? OpenPrice { get; set; }
		
		decimal Price { get; }

		decimal Sum { get; }

		bool CanRemoveOne { get; }

		IReturnProductItem Parent { get; set; }

		bool IsInMultipleSelection { get; set; }
	}
}
