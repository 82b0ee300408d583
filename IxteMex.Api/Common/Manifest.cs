using JetBrains.Annotations;

namespace IxteMex.Api.Common
{
    /// <summary>
    /// Манифест плагина
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public sealed class Manifest
    {
        /// <summary>
        /// Имя файла библиотеки плагина 
        /// </summary>
        [NotNull]
        public string FileName { get; set; }

        /// <summary>
        /// Имя класса плагина
        /// </summary>
        [NotNull]
        public string TypeName { get; set; }

        /// <summary>
        /// Версия API плагина
        /// </summary>
        [CanBeNull]
        public string ApiVersion { get; set; }

        /// <summary>
        /// Идентификатор модуля лицензии (id модуля в сервисе проверки лицензий у вендора)
        /// </summary>
        [CanBeNull]
        public int? LicenseModuleId { get; set; }

        /// <summary>
        /// Единственный экземпляр приложения
        /// </summary>
        [CanBeNull]
        public bool? IsSingleInstance { get; set; }

        /// <summary>
        /// Перезапускать плагин после падения
        /// </summary>
        [CanBeNull]
        public bool? RestartOnCrash { get; set; }
    }
}
