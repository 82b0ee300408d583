extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Data.View;

namespace IxteMex.Api.V5.Data.Organization.Sections
{
    /// <summary>
    /// Представляет схему, по которой располагаются столики в зале.
    /// </summary>
    [Serializable]
    internal sealed class SectionSchema : Entity, ISectionSchema, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="SectionSchema"/>.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        public SectionSchema(Guid id)
            : base(id)
        { }

        /// <summary>
        /// Получает или устанавливает ширину схемы.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Получает или устанавливает высоту схемы.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Получает или устанавливает список надписей на схеме зала.
        /// </summary>
        public ReadOnlyCollection<RestaurantSectionMark> MarkElements { get; set; }

        /// <summary>
        /// Получает или устанавливает список графических объектов на схеме зала в виде картинки.
        /// </summary>
        public ReadOnlyCollection<RestaurantSectionImage> ImageElements { get; set; }

        /// <summary>
        /// Получает или устанавливает список объектов на схеме зала, являющихся столиками зала.
        /// </summary>
        public ReadOnlyCollection<RestaurantSectionTable> TableElements { get; set; }

        /// <summary>
        /// Получает или устанавливает список прямоугольников на схеме зала.
        /// </summary>
        public ReadOnlyCollection<RestaurantSectionRectangle> RectangleElements { get; set; }

        /// <summary>
        /// Получает или устанавливает список эллипсов на схеме зала.
        /// </summary>
        public ReadOnlyCollection<RestaurantSectionEllipse> EllipseElements { get; set; }

        /// <summary>
        /// Id first, through the base constructor, then dimensions and the five element collections
        /// by key. Every key must be present in the stream.
        /// </summary>
        private SectionSchema(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Width = (int)info.GetValue("Width", typeof(int));
            Height = (int)info.GetValue("Height", typeof(int));
            // The collections are cast to ReadOnlyCollection of the exact element type, so
            // changing an element type breaks reading of previously stored schemas. A null
            // collection stays null.
            MarkElements = (ReadOnlyCollection<RestaurantSectionMark>)info.GetValue("MarkElements", typeof(ReadOnlyCollection<RestaurantSectionMark>));
            ImageElements = (ReadOnlyCollection<RestaurantSectionImage>)info.GetValue("ImageElements", typeof(ReadOnlyCollection<RestaurantSectionImage>));
            TableElements = (ReadOnlyCollection<RestaurantSectionTable>)info.GetValue("TableElements", typeof(ReadOnlyCollection<RestaurantSectionTable>));
            RectangleElements = (ReadOnlyCollection<RestaurantSectionRectangle>)info.GetValue("RectangleElements", typeof(ReadOnlyCollection<RestaurantSectionRectangle>));
            EllipseElements = (ReadOnlyCollection<RestaurantSectionEllipse>)info.GetValue("EllipseElements", typeof(ReadOnlyCollection<RestaurantSectionEllipse>));
        }

        /// <summary>
        /// Link demand for the ISerializable entry point.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Null info is rejected explicitly.
            if (info == null)
                throw new ArgumentNullException("info");

            // Id must be written for the base constructor on read.
            info.AddValue("Id", Id);
            info.AddValue("Width", Width);
            info.AddValue("Height", Height);
            // The collections are written as whole object graphs, so each element type must be
            // serializable.
            info.AddValue("MarkElements", MarkElements);
            info.AddValue("ImageElements", ImageElements);
            info.AddValue("TableElements", TableElements);
            info.AddValue("RectangleElements", RectangleElements);
            info.AddValue("EllipseElements", EllipseElements);
        }
    }
}
