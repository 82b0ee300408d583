/*
 * Server-side discount device filled by ConvertFrom from a Brarovo.Data.DiscountDevice, noting
 * whether its driver is a LuckyTicketDriver.
 */
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.DiscountSystem
{
	[ServerRootEntity]
	public sealed class DiscountDevice : ServerEntity, IDiscountDevice, IRmsAssignable<Brarovo.Data.DiscountDevice>
	{
	    private bool isLuckyTicket;

	    public void ConvertFrom(Brarovo.Data.DiscountDevice source, IDeserializationContext cache)
	    {
	        ReadPersistedEntityFields(source);
	        // Set only here; before ConvertFrom runs, IsLuckyTicket reads false.
	        isLuckyTicket = source.Driver is LuckyTicketDriver;
	    }

	    public bool IsLuckyTicket => isLuckyTicket;
	}
}
