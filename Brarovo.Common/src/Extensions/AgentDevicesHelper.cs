using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.src.Extensions;
using Brarovo.Data;

namespace Brarovo.Common.src.Extensions;

public static class AgentDevicesHelper
{
    /// <summary>
    /// Объединяет список настроек оборудования с набором настроек по умолчанию.
    /// При объединении учитываются расширенные параметры настроек, которые присутствуют
    /// у настроек по умолчанию. Если у этих настроек с одинаковыми именами расширенные параметры
    /// различаются, то объединения таких настроек не происходит - для них сохраняется значение по умолчанию.
    /// <see cref="PeripheralSettingExtensions.TryMergeWith" />.
    /// </summary>
    /// <param name="deviceSettings">Список настроек для объединения. Не обязательно должен быть в правильном порядке,
    /// и не обязательно должен включать все настройке, которые есть в defaultSettings.</param>
    /// <param name="defaultSettings">Список настроек, которые используются в качестве заготовки.
    /// Он обязательно должен полностью включать в себя все параметры оборудования, которое нужно настроить.
    /// Порядок важен.</param>
    /// <returns></returns>
    public static List<ExternalDeviceSetting> MergeSettings(
        List<ExternalDeviceSetting>? deviceSettings,
        List<ExternalDeviceSetting> defaultSettings)
    {
        // deviceSettings may be null, but defaultSettings may not.
        if (defaultSettings == null)
        {
            throw new ArgumentNullException(nameof(defaultSettings));
        }

        // The result follows the order and count of defaultSettings. Device entries whose names
        // are not among the defaults are dropped. With duplicate names, the first match wins.
        // Names are compared with ==, which is case-sensitive. A null deviceSettings passes null
        // to TryMergeWith for every default.
        return (from defaultSetting in defaultSettings
                let receivedSetting = deviceSettings?.FirstOrDefault(item => item.Name == defaultSetting.Name)
                select defaultSetting.TryMergeWith(receivedSetting)).ToList();
    }
}
