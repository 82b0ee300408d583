using System;

namespace Brarovo.CashServer.Services.OutOfProcHost {
    /// <summary>
    /// Аргументы события, возникающего при создании нового прокси
    /// </summary>
    public sealed class ProxyEventArgs : EventArgs {
		/// <summary>
		/// Arguments for the event raised when a new proxy is created.
		/// </summary>
		public IOutOfProcHost Proxy { get; private set; }

		/// <param name="proxy">Созданное прокси</param>
        public ProxyEventArgs(IOutOfProcHost proxy) {
			Proxy = proxy;
        }
    }


	/// <summary>
    /// Содержит параметры подключения, необходимые прокси для создания и общения с обработчиком
	/// </summary>
	public sealed class OutOfProcHostParams {
		private readonly string logFileName;

		/// <summary>
		/// Таймаут ожидания запуска обработчика
		/// </summary>
		public TimeSpan WaitForProcessStartInterval { get; private set; }

		/// <summary>
		/// Период проверки работоспособности обработчика в миллисекундах
		/// </summary>
		public int CheckRemoteProxyIntervalInMs { get; private set; }

		/// <summary>
		/// Автоматически перезагружать обработчик при его аварийном завершении
		/// </summary>
		public bool ReloadProxyOnCrash { get; set; }

		/// <summary>
		/// Если true, то при неуспешном старте обработчика возникает исключение, в таком случае обработчик принудительно завершается (если еще не завершен). 
		/// Если false, то доступ к информации об ошибке загрузки возможен через метод GetLoadingErrorInfo
		/// </summary>
		public bool ThrowUnhandledExceptionOnLoadingError { get; set; }
		/// <summary>
		/// Была ли указана конфигурация обработчика при создании OutOfProcHostParams
		/// </summary>
		public bool IsConfigSpecified { get; private set; }

		/// <summary>
		/// Содержимое конфигурационного файла обработчика (только если он передавался в конструктор)
		/// </summary>
		public string Config { get; private set; }

		/// <summary>
		/// Имя лог-файла обработчика
		/// </summary>
		public string LogFileName {
			get { return logFileName; }
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="config">Содержимое конфигурационного файла, который будет создан для обработчика. Если передать null или string.Empty, 
		/// обработчик запустится без конфигурационного файла</param>
		/// <param name="logFileName">Имя лог-файла для нового обработчика (без пути)</param>
		public OutOfProcHostParams(string config, string logFileName): this(logFileName) {
			this.Config = config;
			IsConfigSpecified = true;
		}

		/// <summary>
		/// Конструктор. Загрузит обработчик без конфигурационного файла
		/// </summary>
		/// <param name="logFileName">Имя лог-файла для нового обработчика (без пути)</param>
		public OutOfProcHostParams(string logFileName) {
			// Only null is rejected here. An empty file name is accepted.
			if (logFileName == null) {
				throw new ArgumentNullException("logFileName");
			}
			// Defaults: wait up to 1 minute for the worker to start, check it every 5000 ms (5
			// seconds), restart it after a crash, and report loading errors without throwing.
			WaitForProcessStartInterval = TimeSpan.FromMinutes(1);
			CheckRemoteProxyIntervalInMs = 5000;
			ReloadProxyOnCrash = true;
			ThrowUnhandledExceptionOnLoadingError = false;
			// With this constructor Config is never null. Only the other constructor can leave it
			// null.
			Config = string.Empty;
			this.logFileName = logFileName;
			IsConfigSpecified = false;
		}
	}
}
