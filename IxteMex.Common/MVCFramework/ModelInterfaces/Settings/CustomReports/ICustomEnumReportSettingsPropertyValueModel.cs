namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Модель для одного возможного значения для конструктора отчетов, позволяющего выбрать несколько значений из выпадающего списка элементов перечисления.
    /// </summary>
    /// <seealso cref="ICustomEnumReportSettingsPropertyModel"/>
    public interface ICustomEnumReportSettingsPropertyValueModel
    {
        /// <summary>
        /// Признак выбора значения.
        /// </summary>
        bool Selected { get; set; }

        /// <summary>
        /// Имя. Не показывается пользователю.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Заголовок.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Название группы, которой принадлежит значение. Может быть пустой строкой.
        /// </summary>
        string GroupName { get; }
    }
}
