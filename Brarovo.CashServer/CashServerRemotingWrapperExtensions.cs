using System;
using System.Threading;
using Brarovo.CashServer.Services.Core;

namespace Brarovo.CashServer
{
  public static class CashServerRemotingWrapperExtensions
  {
    /// <summary>
    /// Делает WCF вызов FireNotification с заданным количетсовом попыток и таймаутом между попытками
    /// Используется, когда необходимо отправить критическое уведомление без вывода ошибок на кассовый сервер
    /// </summary>
    /// <param name="messenger">>Wrapper для взаимодействия с кассовым сервером</param>
    /// <param name="message">Содержание уведомления</param>
    /// <param name="attemptCount">Количество попыток</param>
    /// <param name="millisecondsTimeout">Таймаут в миллисекундах между попытками</param>
    /// <exception cref="ArgumentNullException"></exception>
    public static void FireNotificationWithAttempts(this CashServerRemotingWrapper messenger, string message, int attemptCount = 10, int millisecondsTimeout = 500)
    {
      if (messenger == null)
      {
        throw new ArgumentNullException(nameof(messenger));
      }

      // Zero is accepted: the loop never runs and nothing is sent.
      if (attemptCount < 0)
      {
        throw new ArgumentOutOfRangeException(nameof(attemptCount), "attemptCount should have positive value");
      }

      if (millisecondsTimeout < 0)
      {
        throw new ArgumentOutOfRangeException(nameof(millisecondsTimeout), "millisecondsTimeout should have positive value");
      }

      var messageCanBeSent = false;
      var currentAttemptCount = 0;
      // With the defaults, at most 10 checks take about 10 × 500 ms = 5 s before giving up.
      while (!messageCanBeSent && currentAttemptCount < attemptCount)
      {
        currentAttemptCount++;
        messageCanBeSent = messenger.CanFireNotification();
        // The pause follows every check, including the one that succeeds, so a successful send is
        // always delayed by at least one millisecondsTimeout.
        Thread.Sleep(millisecondsTimeout);
      }

      // If no check succeeded, the method returns without sending or throwing.
      if (messageCanBeSent)
        messenger.FireNotification(message, default(ServerState?), 500);
    }
  }
}
