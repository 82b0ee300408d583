using System;
using System.ServiceModel;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Core;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.MainCash
{
    /// <summary>
	/// Выполняет задачи, перенесённые с Front на Main Cash, например, печать фискальных чеков в ККМ.
	/// 
	/// </summary>
	[ServiceContract(Namespace = "http://braratro.ru", Name = "IMainCashRegisterService")]
    public interface IMainCashRegisterService : IHostedRemoteService
    {
        /// <summary>
        /// Проверяет кассу на предмет наличия марки.
        /// </summary>
        /// <param name="userId">Идентификатор официанта, выполняющего проверку. Он нужен, чтобы при выдаче ошибки вернуть сообщение о чеке, в котором мексит кассир.</param>
        /// <param name="chequeSale">Содержимое чека возврата</param>
        [OperationContract]
        [FaultContract(typeof(MainCashRegisterFaultDetails))]
        CheckFfd12MarkingResult CheckFfd12Mark(Guid userId, ChequeSale chequeSale);

        /// <summary>
        /// Идентификатор ККМ ФФД 1.2
        /// </summary>
        [OperationContract]
        Guid GetFfd12CashRegisterId();

        /// <summary>
        /// Наличие ФФД 1.2 ККМ на мейн кассе
        /// </summary>
        bool HasFfd12CashRegister { [OperationContract] get; }

        /// <summary>
        /// Открыта ли сессия ФФД 1.2 на кафе-кассе
        /// </summary>
        bool IsFfd12CafeSessionOpen { [OperationContract] get; }
        
        /// <summary>
        /// Требуется ли печатать ставку НДС на ККТ ФФД 1.2
        /// </summary>
        bool IsFfd12CashRegisterPrintNds { [OperationContract] get; }
    }
}
