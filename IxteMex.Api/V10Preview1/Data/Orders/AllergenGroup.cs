/*
 * Carries an allergen group's code and name and lets them round-trip through runtime
 * serialization. GetObjectData writes both values under fixed keys, and the private constructor
 * reads them back under the same keys.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    /// Группы аллергенов
    /// </summary>
    [Serializable]
    internal sealed class AllergenGroup : IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IAllergenGroup, ISerializable
    {
        public AllergenGroup()
        {

        }

        /// <summary>
        /// Код группы [max 32] (например, #Milk) ,<seealso cref="IxteMex.Api.Data.Labels.IAllergen.Code"/>
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Название группы аллергенов [max 255].
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The formatter calls this constructor on deserialization. GetValue throws
        /// SerializationException if a key written by GetObjectData is absent, so the key names
        /// here and below must stay identical.
        /// </summary>
        private AllergenGroup(SerializationInfo info, StreamingContext context)
        {
            Code = (string)info.GetValue("Code", typeof(string));
            Name = (string)info.GetValue("Name", typeof(string));
        }

        /// <summary>
        /// The LinkDemand requires the immediate caller to hold the SerializationFormatter
        /// permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Code", Code);
            info.AddValue("Name", Name);

        }
    }
}
