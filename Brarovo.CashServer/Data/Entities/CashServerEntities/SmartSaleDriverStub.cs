/*
 * Carries a SmartSale agent driver's name, model, description, Pulsar settings and point of sale
 * as read-only values captured once at construction. The second constructor copies them from a
 * SmartSaleDriver and resolves the point of sale through the deserialization context; the
 * parameterless one leaves every field at its default.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Агент SmartSale.
    /// </summary>
    public sealed class SmartSaleDriverStub : AgentDriver
    {
        private readonly String name;
        private readonly String agentModel;
        private readonly String description;
        private readonly PulsarSettings settings;
        private readonly PulsarTerminalSettings terminalSettings;
        private readonly PointOfSale pointOfSale;

        /// <summary>
        /// All fields are readonly, so an instance made here keeps null or default values for its
        /// whole life.
        /// </summary>
        public SmartSaleDriverStub()
        {
        }

        /// <summary>
        /// Создание экземпляра драйвера SmartSale.
        /// </summary>
        /// <param name="driver">Драйвер SmartSale.</param>
        /// <param name="cache">Контекст дессериализации.</param>
        public SmartSaleDriverStub(SmartSaleDriver driver, IDeserializationContext cache)
        {
            // A null driver causes a NullReferenceException on this first access.
            name = driver.Name;
            agentModel = driver.AgentModel;
            description = driver.Description;
            settings = driver.Settings;
            terminalSettings = driver.TerminalSettings;
            // Only the point of sale is looked up through the context; the other members are taken
            // from the driver as they are.
            pointOfSale = cache.GetServerEntityForIfNotNull<PointOfSale, Brarovo.Data.PointOfSale>(driver.PointOfSale);
        }

        /// <summary>
        /// Название драйвера.
        /// </summary>
        public String Name
        {
            get { return name; }
        }

        /// <summary>
        /// Модель агента.
        /// </summary>
        public String AgentModel
        {
            get { return agentModel; }
        }

        /// <summary>
        /// Описание драйвера.
        /// </summary>
        public String Description
        {
            get { return description; }
        }

        /// <summary>
        /// Тип драйвера.
        /// </summary>
        public AgentDriverType DriverType
        {
            // Fixed: every instance reports a Front driver, whatever it was built from.
            get { return AgentDriverType.Front; }
        }

        /// <summary>
        /// Признак устаревания драйвера.
        /// </summary>
        public Boolean IsObsolete
        {
            // Fixed: never reported as obsolete, regardless of the source driver.
            get { return false; }
        }

        /// <summary>
        /// Настройки Pulsar'а.
        /// </summary>
        public PulsarSettings Settings
        {
            get
            {
                return settings;
            }
        }

        /// <summary>
        /// Настройки терминала Pulsar'а.
        /// </summary>
        public PulsarTerminalSettings TerminalSettings
        {
            get
            {
                return terminalSettings;
            }
        }

        /// <summary>
        /// Точка продаж.
        /// </summary>
        public PointOfSale PointOfSale
        {
            get
            {
                return pointOfSale;
            }
        }
    }
}
