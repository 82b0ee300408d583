/*
 * Wraps another driver description. At construction it reads the source's name, description, agent
 * model and driver type once and keeps them in read-only fields. The overridden properties serve
 * those kept values, and only the driver settings are handed to the base constructor.
 */
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    public class EpitomeDriverStub : EpitomeDriver
    {
        private readonly string name;
        private readonly string description;
        private readonly string agentModel;
        private readonly AgentDriverType driverType;

        /// <summary>
        /// The parameterless constructor leaves all four fields at their default values, so every
        /// overridden property returns null or the default driver type for an instance built this
        /// way.
        /// </summary>
        [Obsolete]
        public EpitomeDriverStub()
        {}

        /// <summary>
        /// A null source fails in the base call, since source.EpitomeDriverSettings is evaluated
        /// before any field is set. Later changes to the source are not seen, because the four
        /// values are stored once here.
        /// </summary>
        public EpitomeDriverStub(EpitomeDriver source, IDeserializationContext cache) : base(null, source.EpitomeDriverSettings)
        {
            name = source.Name;
            description = source.Description;
            agentModel = source.AgentModel;
            driverType = source.DriverType;
        }

        public override string Name
        {
            get
            {
                return name;
            }
        }

        public override string Description
        {
            get
            {
                return description;
            }
        }

        public override string AgentModel
        {
            get
            {
                return agentModel;
            }
        }

        public override AgentDriverType DriverType
        {
            get
            {
                return driverType;
            }
        }
    }
}
