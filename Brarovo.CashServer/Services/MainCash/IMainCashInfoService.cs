/*
 * Remote service contract in which every member is an operation contract. It offers a ping that
 * carries the expected agent id, queries for the plugin set and routine text, and the next order,
 * reserve banquet and additional order numbers. It also has calls to reset the order counter and
 * to set whether stop-listed products are hidden from the menu.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;

namespace Brarovo.CashServer.Services.MainCash
{
    [ServiceContract(Namespace = "http://braratro.ru/")]
    public interface IMainCashInfoService : IHostedRemoteService
    {
        [OperationContract]
        void Ping( Guid expectedAgentId);

        [OperationContract]
        List<string> GetMainCashPluginSet();

        [OperationContract]
        string GetMainCashRoutine();

        [OperationContract]
        int GetNextOrderNumber();

        [OperationContract]
        int GetNextReserveBanquetNumber();

        [OperationContract]
        int GetNextAdditionalOrderNumber();

        [OperationContract]
        void ResetOrderCounter();

        [OperationContract]
        void SetHideFromMenuProductsInStopList(bool hideFromMenuProductsInStopList);
    }
}
