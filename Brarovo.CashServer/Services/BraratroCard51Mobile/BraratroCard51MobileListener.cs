using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using braratroCard5.Mobile.Contracts;
using log4net;
using RabbitMqClient;

namespace Brarovo.CashServer.Services.BraratroCard51Mobile
{
	/// Слушатель, получающий запросы к серверу от мобильного приложения
	internal sealed class BraratroCard51MobileListener : AbstractRabbitMqListener, IBraratroCard51MobileListener
	{
		/// Обязательно одинаково у CL и BL
		private const int CheckExchangeTtl = 24*60*60*1000;
		/// <summary>
		/// Очередь для отправки запроса braratroCard при подключении ресторана.
		/// После подключения Бек загрузит свой список ресторанов и определит групповую рассылку
		/// </summary>
		private const string CheckExchangeQueueName = "braratroCard5Mobile.checkExchange";

		/// <summary>
		/// When settings are missing the constructor returns early, so no connection is made and
		/// nothing listens; the same happens if the custom MQ URI is malformed.
		/// </summary>
		public BraratroCard51MobileListener()
		{
			var settings = ServiceFactory.Instance.BraratroCard51.Settings;
			if (settings == null)
			{
				Log.Warn("braratroCard (old) Settings is not initialized (probably this is braratro before the first replication with braratroChain). braratroCard (old) MobileListener won't be started.");
				return;
			}

			var connectionFactory = new RabbitMqConnectionFactory("amqp://<login>:<password>@mq.example:5672", 10000, 3000d, true);
			rabbitMqConnectionContainer = new RabbitMqConnectionContainer(connectionFactory);
			if (!settings.UseDefaultMqCredentials)
			{
				var customMqUri = new RabbitMqUriBuilder(settings.MqProtocol, settings.MqHost, settings.MqLogin, settings.MqPassword, settings.MqPort);
				try
				{
					rabbitMqConnectionContainer.InitCustomMqConnection(customMqUri.Uri);
				}
				catch (UriFormatException ex)
				{
					Log.Error("RabbitMq custom uri has invalid format. BraratroCard51MobileListener won't be started.", ex);
					return;
				}
			}
			// Runs on a separate task so the constructor is not held up by the publish. Its
			// failures are only logged, and listening still starts.
			Task.Factory.StartNew(IntroduceListener);
			StartListening();
			Log.Info("braratroCard (old) MobileListenerService service initialized.");
		}

		/// Получает ответ Front на запрос клиента
		protected override string GetResponse(string requestMessage, string correlationId)
		{
			return ServiceFactory.Instance.BraratroCard51Mobile.Process(requestMessage);
		}

		protected override string GetFaultResponse(Exception exception)
		{
			var exceptionWithCode = exception as BraratroCard51MobileException;
			// A coded exception keeps its own code and message. Any other exception maps to
			// Unknown, with the stack trace appended to the message text.
			return (exceptionWithCode != null
				? FrontToBizResponse.CreateErrorResult(exceptionWithCode.Code.ToBizDto(), exceptionWithCode.Message)
				: FrontToBizResponse.CreateErrorResult(BraratroCard5MobileExceptionCode.Unknown, exception.Message + Environment.NewLine + exception.StackTrace)).ToJson();
		}

		/// Уникальное имя очереди Back для конкретного Front
		protected override string QueueNameListener => $"braratroCard5Mobile.{CurrentGroupId:D}";

		/// Параметры очереди. Специально указана Ttl 10 сек - чтобы очередь +- быстро удалять
		protected override IDictionary<string, object> ResponseQueueArgs => RabbitMqUtils.ResponseQueueArgs(10000L);

		/// Запросы из мобильного приложения не "Durable" - поэтому, если Back не работает - сообщения по ним не копятся
		protected override bool QueueDurable => false;

		private void IntroduceListener()
		{
			try
			{
				var request = new BraratroCard5MobileCheckExchangeRequest(CurrentGroupId, CurrentCrmId, BraratroCard51MobileService.Version);
				var writer = new RabbitMqWriter(rabbitMqConnectionContainer.Connection.CreateChannel(),
					CheckExchangeQueueName,
					false,
					null,
					CheckExchangeTtl,
					DefaultResponseMessageTtl);
				// Each introduction gets a fresh correlation id. The TTL passed above is
				// 24*60*60*1000 = 86,400,000 ms, one day.
				writer.Publish(request.ToJson(), Guid.NewGuid().ToString(), null);
			}
			catch (Exception e)
			{
				Log.Error("Can not check exchange with server.", e);
			}
		}

		/// <summary>
		/// Read from config on every access, so a changed configuration is picked up by the next
		/// request.
		/// </summary>
		private static string CurrentCrmId => ServiceFactory.Instance.Config.RestarauntDepartment.CrmId;

		private static Guid CurrentGroupId => ServiceFactory.Instance.Config.Group.Current.Id;

		private static readonly ILog Log = LogManager.GetLogger(typeof (BraratroCard51MobileListener));
	}
}
