/*
 * Declares the contract for entering an inventory amount of one product, either typed through
 * InputValue or taken from scales via SetWeightFromScales and ResetWeightFromScales.
 * SetCurrentContainer and SwitchInventoryMode change CurrentContainer and Mode, and
 * MeasuringUnitsAmount exposes the amount in measuring units.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation
{
	public interface IInventoryItemAmountEditModel : IDisposable
	{
		INumberValueInputModel InputValue { get; }

		IProduct Product { get; }

		IContainer DefaultContainer { get; }

		IReadOnlyCollection<IContainer> Containers { get; }
		
		bool HasWeightFromScales { get; }
		
		void SetCurrentContainer(IContainer container);

		void SetWeightFromScales(decimal weight);

		void ResetWeightFromScales();

		void SwitchInventoryMode(InventoryMode mode);

		InventoryMode Mode { get; }
		
		IContainer CurrentContainer { get; }
		
		decimal MeasuringUnitsAmount { get; }

		bool IsScalesCompatibleMode { get; }
	}
}
