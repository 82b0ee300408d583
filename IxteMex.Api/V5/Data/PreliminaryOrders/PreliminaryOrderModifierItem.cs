/*
 * Models a modifier entry of a preliminary product line: the dish, a whole-number amount and a
 * child-modifier flag, serialized as three named values. Unlike the order types it derives from no
 * Entity and carries no Id, so only these three keys are written and read.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.PreliminaryOrders;
using System;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V5.Data.PreliminaryOrders
{
    [Serializable]
    internal sealed class PreliminaryOrderModifierItem : IPreliminaryOrderModifierItem, ISerializable
    {
		
        public PreliminaryOrderModifierItem()
        {
        }
		
        public IProduct Dish { get; set; }
        
        /// <summary>
        /// Amount is an Int32 here, while the product line's Amount is a Decimal, so modifier
        /// quantities are whole counts.
        /// </summary>
        public Int32 Amount { get; set; }
        
        public Boolean IsChildModifier { get; set; }
        
        /// <summary>
        /// The formatter calls this private constructor. If the Dish, Amount or IsChildModifier key
        /// is missing, GetValue throws SerializationException.
        /// </summary>
        private PreliminaryOrderModifierItem(SerializationInfo info, StreamingContext context)
        {
        
            this.Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
        
            this.Amount = (Int32)info.GetValue("Amount", typeof(Int32));
        
            this.IsChildModifier = (Boolean)info.GetValue("IsChildModifier", typeof(Boolean));
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            info.AddValue("Dish", this.Dish);
        
            info.AddValue("Amount", this.Amount);
        
            info.AddValue("IsChildModifier", this.IsChildModifier);
        }
    }
}
