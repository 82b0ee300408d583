/*
 * Describes a product group as an Id-keyed entity with a name, number, menu index, colors, image
 * flag and fast code, and serializes it by hand. GetObjectData writes Id and the seven properties
 * under keys equal to their names. The private constructor reads Id for the base entity and then
 * the rest under the same keys, so the two lists must stay in step.
 */
extern alias IxteMexApiV8;
#region Using directives

using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using JetBrains.Annotations;

#endregion

namespace IxteMex.Api.V8.Data.Assortment
{
	[Serializable]
	internal sealed class ProductGroup: Api.Data.Entity, IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup, ISerializable
    {
    	public ProductGroup(Guid id): base(id)
    	{
    	}

    	[CanBeNull, ValidateObject(ValidateNullProperty = true)]
    	public string Name { get; set; }

		public int MenuIndex { get; set; }

    	[CanBeNull, ValidateObject(ValidateNullProperty = true)]
    	public string Number { get; set; }

		/// <summary>
		/// Colors are nullable: null round-trips as null, and a set Color is cast back from the
		/// stored boxed value.
		/// </summary>
		public Color? BackgroundColor { get; set; }

		public Color? FontColor { get; set; }

		public bool HasMenuImage { get; set; }

		[CanBeNull, ValidateObject(ValidateNullProperty = true)]
    	public string FastCode { get; set; }
    	
		/// <summary>
		/// Values are looked up by key name rather than by position, so the read order need not
		/// match the write order, but every name must match exactly.
		/// </summary>
		private ProductGroup(SerializationInfo info, StreamingContext context) : base ((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
        	MenuIndex = (int) info.GetValue("MenuIndex", typeof (int));
			Number = (string) info.GetValue("Number", typeof (string));
			BackgroundColor = (Color?)info.GetValue("BackgroundColor", typeof(Color?));
			FontColor = (Color?)info.GetValue("FontColor", typeof(Color?));
			HasMenuImage = (bool)info.GetValue("HasMenuImage", typeof(bool));
			FastCode = (string)info.GetValue("FastCode", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("MenuIndex", MenuIndex);
            info.AddValue("Number", Number);
            info.AddValue("BackgroundColor", BackgroundColor);
            info.AddValue("FontColor", FontColor);
            info.AddValue("HasMenuImage", HasMenuImage);
            info.AddValue("FastCode", FastCode);
        }
    }
}
