using System;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// The scale factory a plug-in registers, as the front reaches it across the process boundary.
    /// </summary>
    public abstract class RemotableScaleFactory : MarshalByRefObject, IRemotableScaleFactory
    {
        public abstract string FactoryCode { get; }

        public abstract string Description { get; }
    }
}
