/*
 * Gathers one delivery terminal's load: a list of kitchen workloads per cooking place, a list of
 * courier workloads, and a peak-hour flag. Only code in this assembly or the serialization
 * constructor can set the two lists, while IsTimePeak has a public setter. GetObjectData stores
 * each list as a whole object, so the list instances and their elements are serialized along with
 * it.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace IxteMex.Api.V10.Data.Orders
{

    [Serializable]
    sealed class DeliveryTerminalWorkload : IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload
    {
        /// <summary>
        /// Нагрузка на места приготовления
        /// </summary>
        public IReadOnlyList<IxteMex.Api.Data.Orders.IKitchenWorkload> KitchenWorkload { get; internal set; }

        /// <summary>
        /// Нагрузка на курьеров
        /// </summary>
        public IReadOnlyList<IxteMex.Api.Data.Orders.ICourierWorkload> CourierWorkload { get; internal set; }

        /// <summary>
        /// Признак часа пик
        /// </summary>
        public bool IsTimePeak { get; set; }


        #region ISerializable members

        /// <summary>
        /// Both lists stay null until assembly code assigns them. Readers have to allow for a null
        /// list, not just an empty one.
        /// </summary>
        public DeliveryTerminalWorkload(){}

        DeliveryTerminalWorkload( SerializationInfo info, StreamingContext context )
        {
            // The stored object is cast to IReadOnlyList, so its concrete type has to implement
            // that interface. A null list written by GetObjectData is restored as null.
            KitchenWorkload = (IReadOnlyList<IxteMex.Api.Data.Orders.IKitchenWorkload>)info.GetValue( "KitchenWorkload", typeof( IReadOnlyList<IxteMex.Api.Data.Orders.IKitchenWorkload> ) );
            CourierWorkload = (IReadOnlyList<IxteMex.Api.Data.Orders.ICourierWorkload>)info.GetValue( "CourierWorkload", typeof( IReadOnlyList<IxteMex.Api.Data.Orders.ICourierWorkload> ) );
            IsTimePeak = (bool)info.GetValue( "IsTimePeak", typeof( bool ) );
        }

        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if( info == null )
            {
                throw new ArgumentNullException( "info" );
            }
            // The list reference is stored as is, and its elements are serialized through their
            // own implementations.
            info.AddValue( "KitchenWorkload", KitchenWorkload );
            info.AddValue( "CourierWorkload", CourierWorkload );
            info.AddValue( "IsTimePeak", IsTimePeak );
        }

        #endregion
    }
}
