/*
 * Serializable BrarovoException with a fixed message: the localized OrderScreenLocalResources text
 * is read when each instance is built.
 */
using System;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Exceptions
{
	[Serializable]
	public sealed class ServiceFeeAlreadyExistsException : BrarovoException
	{
		public ServiceFeeAlreadyExistsException() :
		       base(OrderScreenLocalResources.CannotAddDiscountOrIncreaseBecauseItContainsInServiceFeeWhichIsAlreadyExistsInOrder)
		{
		}
	}
}
