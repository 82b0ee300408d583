/*
 * Defines the street editing model: the street name and city, whether the city can change, the UAE
 * addressing flag, a title and input validity.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IStreetModel : IDisposable
	{
		bool CanChangeCity { get; }

        bool UseUaeAddressingSystem { get; }

        string Title { get; }

		string Name { get; set; }

		ICity City { get; set; }

		bool IsValidInput { get; }
	}
}
