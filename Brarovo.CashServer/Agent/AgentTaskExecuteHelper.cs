using System;
using System.Linq;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Data;
using AgentMsgStart = Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMsgStart;

namespace Brarovo.CashServer.Agent
{
  internal static class AgentTaskExecuteHelper
  {
    //старт/рестарт агента и попытка выполнить задачу повторно, при запуске агента
    private const int ErrorBadStateCode = -103;

    /// <summary>
    /// Retries at most once: if the task fails with the bad-state code and the device is set to
    /// autorun, the device is started and the task is run a second time; otherwise the first result
    /// is returned.
    /// </summary>
    public static AgentPostResult ExecuteWithStartIfRequired(this IAgentDevice device, Func<AgentPostResult> func)
    {
      // попытаемся выполнить задачу с текущими настройками
      AgentPostResult res = func();

      if (!res.Success)
      {
        // если не удалось, проверим очередь
        var deviceInfo = ServiceFactory.Instance.Agent.GetDevicesList().AgentDevices.SingleOrDefault(d => d.Id == device.Id);

        // The cast assumes every unsuccessful result is an AgentErrorResult; a different type
        // throws InvalidCastException here.
        if (deviceInfo?.Settings != null && deviceInfo.Settings.Autorun && ((AgentErrorResult)res).NCode == ErrorBadStateCode)
        {
          // тут резделяем автоматом и попробуем его запустить и выполнить задачу повторно
          var result = ServiceFactory.Instance.Agent.ExecuteTask(new AgentMsgStart(true, Guid.NewGuid(), device.Id));

          // If the start also fails, the original task error is returned, not the start error.
          if (result.Success)
            return func();
        }
      }

      return res;
    }

    public static Task<AgentPostResult> ExecuteWithStartIfRequired(IAgentDevice device, Func<Task<AgentPostResult>> task)
    {
      return ExecuteWithStartIfRequired(device.Id, task);
    }

    /// <summary>
    /// Async form of the same single retry; t.Result rethrows a faulted first task as
    /// AggregateException, and the retry blocks this continuation until it finishes.
    /// </summary>
    public static Task<AgentPostResult> ExecuteWithStartIfRequired(Guid deviceId, Func<Task<AgentPostResult>> task)
    {
      // попытаемся выполнить задачу с текущими настройками
      return task().ContinueWith(t =>
      {
        var res = t.Result;
        if (!res.Success)
        {
          // если не удалось, проверим очередь
          var deviceInfo = ServiceFactory.Instance.Agent.GetDevicesList().AgentDevices.SingleOrDefault(d => d.Id == deviceId);

          if (deviceInfo?.Settings != null && deviceInfo.Settings.Autorun && ((AgentErrorResult)res).NCode == ErrorBadStateCode)
          {
            // тут резделяем автоматом и попробуем его запустить и выполнить задачу повторно
            var result = ServiceFactory.Instance.Agent.ExecuteTask(new AgentMsgStart(true, Guid.NewGuid(), deviceId));

            if (result.Success)
              return task().Result;

            return res;
          }
        }

        return res;
      });
    }
  }
}
