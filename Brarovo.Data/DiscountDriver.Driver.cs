namespace Brarovo.Data
{
    public abstract partial class DiscountDriver
    {
        /// <summary>
        /// Наименование драйвера.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Описание драйвера.
        /// </summary>
        public abstract string Description { get; }

        /// <summary>
        /// Модель устройства, которое обслуживается драйвером.
        /// </summary>
        public abstract string AgentModel { get; }

        /// <summary>
        /// Тип драйвера.
        /// </summary>
        public abstract AgentDriverType DriverType { get; }

        /// <summary>
        /// Устаревшее устройство: no discount driver is.
        /// </summary>
        public bool IsObsolete
        {
            get { return false; }
        }
    }
}
