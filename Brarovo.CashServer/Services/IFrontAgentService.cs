using IpcServiceFramework.Interfaces;
using System.ServiceModel;

namespace Brarovo.CashServer.Services
{
  /// <summary>
  /// Удаленный сервис фронта для выполнения операций локально.
  /// </summary>
  [ServiceContract]
  // ReSharper disable once InconsistentNaming
  public interface IFrontAgentService: IHostedRemoteService
  {
    #region service tasks

    /// <summary>
    /// Task and result both travel as plain strings, so format agreement is up to both ends.
    /// </summary>
    [OperationContract]
    string PutTask(string task);

    #endregion service tasks
  }
}
