/*
 * Extension methods that copy call data from two source shapes, the ICallInfo contract and the
 * Tapi library's CallInfo, into the service-level CallInfo. Both reject null with
 * ArgumentNullException and return a new object. The contract overload copies every field,
 * including the call state and agent id, as given; the Tapi overload translates the state and
 * leaves ConnectedAgentId unset.
 */
namespace Brarovo.CashServer.Services.Tapi;

using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Tapi.ServiceContracts;

internal static class CallInfoConterter
{
    /// <summary>
    /// Plain field-by-field copy; CallState is assigned without any translation, unlike the Tapi
    /// overload below.
    /// </summary>
    internal static CallInfo Convert(this ICallInfo callInfo)
    {
        if (callInfo == null)
        {
            throw new ArgumentNullException(nameof(callInfo));
        }

        var serviceCallInfo = new CallInfo
        {
            CallId = callInfo.CallId,
            PhoneNumber = callInfo.PhoneNumber,
            CallState = callInfo.CallState,
            ParentLineName = callInfo.ParentLineName,
            ConnectedLine = callInfo.ConnectedLine,
            ConnectedAgentId = callInfo.ConnectedAgentId
        };
        return serviceCallInfo;
    }

    /// <summary>
    /// ConnectedAgentId is not copied here, so it keeps its default value in the result.
    /// </summary>
    internal static CallInfo Convert(this Cti.Tapi.CallInfo callInfo)
    {
        if (callInfo == null)
        {
            throw new ArgumentNullException(nameof(callInfo));
        }

        var serviceCallInfo = new CallInfo
        {
            CallId = callInfo.CallId,
            PhoneNumber = callInfo.PhoneNumber,
            ParentLineName = callInfo.ParentLineName,
            ConnectedLine = callInfo.ConnectedLine
        };

        // Each Tapi state is mapped to the service's (Calling to Offering, Disconnected to Idle). A
        // state not listed here leaves CallState at its default value.
        switch (callInfo.CallState)
        {
            case Cti.Tapi.IncomingCallState.Calling:
                serviceCallInfo.CallState = IncomingCallState.Offering;
                break;
            case Cti.Tapi.IncomingCallState.Connected:
                serviceCallInfo.CallState = IncomingCallState.Connected;
                break;
            case Cti.Tapi.IncomingCallState.Disconnected:
                serviceCallInfo.CallState = IncomingCallState.Idle;
                break;
        }
        return serviceCallInfo;
    }
}
