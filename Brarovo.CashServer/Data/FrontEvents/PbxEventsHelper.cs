/*
 * Records call state changes as user events. Each Fire method only chooses the event type string
 * and passes its arguments to CreatePbxEvent. CreatePbxEvent sets the call id, both account
 * attributes and a fixed software value taken from PbxRmsClient, then calls SaveEvent.
 */
using Brarovo.Data;

namespace Brarovo.CashServer.Data.FrontEvents
{
	internal static class PbxEventsHelper
	{
		internal static void FirePbxCallIncoming(string callId, string accountRms, string accountClient)
		{
			CreatePbxEvent("pbxCallIncoming", callId, accountRms, accountClient);
		}

		internal static void FirePbxCallOutcoming(string callId, string accountRms, string accountClient)
		{
			CreatePbxEvent("pbxCallOutcoming", callId, accountRms, accountClient);
		}

		internal static void FirePbxCallAccepted(string callId, string accountRms, string accountClient)
		{
			CreatePbxEvent("pbxCallAccepted", callId, accountRms, accountClient);
		}

		internal static void FirePbxCallRejected(string callId, string accountRms, string accountClient)
		{
			CreatePbxEvent("pbxCallRejected", callId, accountRms, accountClient);
		}

		internal static void FirePbxCallHungUp(string callId, string accountRms, string accountClient)
		{
			CreatePbxEvent("pbxCallHungUp", callId, accountRms, accountClient);
		}

		private static void CreatePbxEvent(string eventType, string callId, string accountRms, string accountClient)
		{
			// No time is passed to UserEventBuilder here, unlike the stock events in
			// ProductStocksEventsHelper, which pass the operation time explicitly.
			new UserEventBuilder(eventType)
				.SetAttribute("pbxCallId", callId)
				.SetAttribute("pbxAccountRms", accountRms)
				.SetAttribute("pbxAccountClient", accountClient)
				.SetAttribute("pbxRmsSoftware", PbxRmsClient.BRARATRO_FRONT_OFFICE._Value)
				.SaveEvent();
		}
	}
}
