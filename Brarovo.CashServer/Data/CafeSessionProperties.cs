/*
 * Holds a fixed group, id and number for a cafe session and converts them into the Brarovo.Data
 * form. Values are set only in the constructor and never change afterwards.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data
{
    public sealed class CafeSessionProperties : IRmsCompatible<Brarovo.Data.CafeSessionProperties>, ICafeSessionProperties
    {
        private readonly IGroup group;
        private readonly Guid id;
        private readonly int number;

        public IGroup Group
        {
            get { return group; }
        }

        public Guid Id
        {
            get { return id; }
        }

        public int Number
        {
            get { return number; }
        }

        /// <summary>
        /// Leaves group null, id at Guid.Empty and number at 0.
        /// </summary>
        public CafeSessionProperties()
        { }

        public CafeSessionProperties(IGroup group, Guid id, int number)
        {
            this.group = group;
            this.id = id;
            this.number = number;
        }

        Brarovo.Data.CafeSessionProperties IRmsCompatible<Brarovo.Data.CafeSessionProperties>.ConvertTo()
        {
            // The id is wrapped as Guid? so the converted object always gets a value, even
            // Guid.Empty.
            Guid? idValue = Id;
            // The cast to the concrete Group throws InvalidCastException for any other IGroup
            // implementation. Number is copied after construction through the initializer.
            var cafeSessionProperties = new Brarovo.Data.CafeSessionProperties(((Group)Group).NullSafeConvertTo(), idValue) { Number = Number };
            return cafeSessionProperties;
        }

        public override string ToString()
        {
            // The group is left out of the text.
            return $"CafeSessionProperties (id={Id}, number={number})";
        }
    }
}
