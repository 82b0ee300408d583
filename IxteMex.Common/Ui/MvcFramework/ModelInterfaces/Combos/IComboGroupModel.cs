/*
 * Combo builder step that is also a group: an id, name, order, a settable completion flag and its
 * group specification.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
	public interface IComboGroupModel : IComboBuilderStepModel
	{
		Guid Id { get; }
		string Name { get; }
		int Order { get; }
		bool EditCompleted { get; set; }
		ComboGroup GroupSpecification { get; }
	}
}
