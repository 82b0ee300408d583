using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Настройки конфигурации считывателя пластиковых карт
    /// </summary>
    public interface ICardReaderConfigurationModel
    {
        /// <summary>
        /// Возвращает префиксы пластиковой карты локальным считывателем
        /// </summary>
        IList<int> CardReaderPrefix           { get; }
   
        /// <summary>
        /// Возвращает суффиксы пластиковой карты локальным считывателем
        /// </summary>
        IList<int> CardReaderSuffix           { get; }

        /// <summary>
        /// Возваращает кол-во символов пластиковой карты локальным считывателем
        /// </summary>
        IList<int> Symbols                    { get; }


        /// <summary>
        /// Возвращает список устройств опроса пластиковых карт на удалённом терминале обслуживания
        /// </summary>
        IList<String> PosItems                { get; }

  
        /// <summary>
        /// Возвращает признак корректной конфигурации  выбранного считывателя
        /// </summary>
        Boolean IsValidConfig                 { get; }

        /// <summary>
        /// Возвращает и устанавливает информационный текст о подключенном считывателе
        /// </summary>
        string InfoText { get; set; }
      
        /// <summary>
        /// Возвращает и устанавливает выбранный режим именования считываемой информации с карты
        /// </summary>
        Boolean? IsUnicode                    { get; set; }

     
        /// <summary>
        /// Если пластиковые карты опрашиваются на удалённом терминале обслуживания
        /// </summary>
        Boolean IsPOSCardReader               { get; set; }


        /// <summary>
        /// Возвращает и устанавливает выбранный считыватель для опроса пластиковых карт на
        /// удалённом терминале обслуживания
        /// </summary>
        string SelectedPOSDeviceName          { get; set; }

      
    }
}
