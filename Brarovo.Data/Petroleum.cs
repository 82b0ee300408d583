namespace Brarovo.Data {
  using JetBrains.Annotations;
  using Brarovo.Framework.Data;

  /// <summary>
  /// Each enum is marked as a data class and key, and is part of the public API. Members have no
  /// explicit values, so declaration order sets their numbers: NEW is 0, FUELLING is 1 and
  /// COMPLETED is 2. Inserting or reordering members changes the numbers of the ones after them.
  /// Renaming members changes their names. Add new members at the end and keep the existing
  /// spelling, including AUTO_BY_SHEDULING and TENATIVE.
  /// </summary>
  [DataClass("FuelAcceptanceStatus"), DataKey, PublicAPI]
  public enum FuelAcceptanceStatus {
    /// <summary>
    /// Новый, не принятый в смену
    /// </summary>
    NEW,
    /// <summary>
    /// Заправка
    /// </summary>
    FUELLING,
    /// <summary>
    /// Завершенная
    /// </summary>
    COMPLETED
  }

  /// <summary>
  /// Тип установки гашения колонки
  /// </summary>
  [DataClass("FuelGagingType"), DataKey, PublicAPI]
  public enum FuelGagingType {
    /// <summary>
    /// Ручное гашение
    /// </summary>
    MANUAL,
    /// <summary>
    /// Автоматическое гашение по времени
    /// </summary>
    AUTO_BY_SHEDULING,
    /// <summary>
    /// Автоматическое гашение при неподтвержденном фиксировании продаж топлива
    /// </summary>
    AUTO_FUEL_ACCEPTANCE,
    /// <summary>
    /// Автоматическое гашение при закрытии смены АРМ
    /// </summary>
    AUTO_SESSION_CLOSE,
    /// <summary>
    /// Аппаратное гашение
    /// </summary>
    HARDWARE
  }

  /// <summary>
  /// Текущий статус ТРК
  /// </summary>
  [DataClass("FuellingPointStatus"), DataKey, PublicAPI]
  public enum FuellingPointStatus {
    /// <summary>
    /// ТРК заблокирована
    /// </summary>
    CLOSED,
    /// <summary>
    /// Ошибка работы ТРК
    /// </summary>
    ERROR,
    /// <summary>
    /// ТРК готова к началу продажи топлива
    /// </summary>
    READY,
    /// <summary>
    /// Поднят рукав, ТРК ожидает авторизации
    /// </summary>
    STARTED,
    /// <summary>
    /// Вызов оператора
    /// </summary>
    CALLING,
    /// <summary>
    /// Поднят рукав, авторизован
    /// </summary>
    AUTHORIZED,
    /// <summary>
    /// Заправка
    /// </summary>
    FUELLING,
    /// <summary>
    /// Приостановлено
    /// </summary>
    SUSPENDED,
  }

  /// <summary>
  /// Статус пистолета
  /// </summary>
  [DataClass("NozzleStatus"), DataKey, PublicAPI]
  public enum NozzleStatus {
    /// <summary>
    /// Подвешен
    /// </summary>
    HANGED,
    /// <summary>
    /// Снят
    /// </summary>
    TAKEN_OFF
  }


  /// <summary>
  /// Флаг указывающий предоплату на кассе за конкретные литры/деньги топлива <br/>
  /// Определяется непосредственно на ТРК
  /// </summary>
  [DataClass("PrepayRequired"), DataKey, PublicAPI]
  public enum PrepayRequired {
    /// <summary>
    /// Предоплата обязательна! Нужно сделать предоплату на кассе перед началом разлива.
    /// </summary>
    ALWAYS,
    /// <summary>
    /// Предоплата не обязательна.
    /// </summary>
    NEVER,
    /// <summary>
    /// Предварительное авторизирование - потребность в предоплате зависит от прилагаемой карты и настроек карты
    /// </summary>
    TENATIVE
  }

  /// <summary>
  /// Статус закрытия смены АЗС
  /// </summary>
  [DataClass("PetroleumSessionClosingState"), DataKey, PublicAPI]
  public enum PetroleumSessionClosingState {
    /// <summary>
    /// Загрузка данных для закрытия смены АЗС.
    /// </summary>
    BEFORE_CLOSING,
    /// <summary>
    /// Закрытие.
    /// </summary>
    CLOSING,
    /// <summary>
    /// Обычное состояние.
    /// </summary>
    NORMAL
  }
}
