using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Data
{
	/// <summary>
	/// Restaurant section schema object.
	/// </summary>
	[RootEntity, DataClass("RestaurantSectionSchema")]
	public class RestaurantSectionSchema : LocalizableNamePersistedEntity
	{
		/// <summary>
		/// Constructs a new restaurant section schema object.
		/// </summary>
		protected RestaurantSectionSchema()
		{
		}
		
		
		/// <summary>
		/// Constructs a new restaurant section schema object.
		/// </summary>
		/// <param name="id">Guid of section schema.</param>
		/// <param name="name">Section schema name.</param>
		/// <param name="section">Section.</param>
		/// <param name="colorBack">Background color.</param>
		/// <param name="colorUnoccupiedTable">Unoccupied table color.</param>
		/// <param name="colorOccupiedTable">Occupied table color.</param>
		/// <param name="colorTableNumber">Table number color.</param>
		/// <param name="colorPrechekedTable">Prechecked table color.</param>
		/// <param name="renderedImage">Rendered image.</param>
		/// <param name="width">Width of rendered image.</param>
		/// <param name="height">Height of rendered image.</param>
		/// <param name="modifier">Modifier.</param>
		/// <param name="modificationDate">Modification date.</param>
		public RestaurantSectionSchema(Guid id, LocalizableValue name, RestaurantSection section, int colorBack, int colorUnoccupiedTable, int colorOccupiedTable, int colorTableNumber, int colorPrechekedTable, SavedImageInfo renderedImage, int width, int height, User modifier, DateTime? modificationDate)
			: base(id, name)
		{
			// Every colour is an int and nothing checks it. Width and height describe the rendered
			// image, not the objects in it.
			this.section = section;
			this.colorBack = colorBack;
			this.colorUnoccupiedTable = colorUnoccupiedTable;
			this.colorOccupiedTable = colorOccupiedTable;
			this.colorTableNumber = colorTableNumber;
			this.colorPrechekedTable = colorPrechekedTable;
			this.renderedImage = renderedImage;
			this.width = width;
			this.height = height;
			this.modifier = modifier;
			this.modificationDate = modificationDate;
		}
		
		
		/// <summary>
		/// Constructs a new restaurant section schema object without section.
		/// </summary>
		/// <param name="id">Guid of section schema.</param>
		/// <param name="name">Section schema name.</param>
		public RestaurantSectionSchema(Guid id, LocalizableValue name)
			: base(id, name)
		{
		}
		
		
		/// <summary>
		/// Restaurant section.
		/// </summary>
		private RestaurantSection section;
		
		public RestaurantSection Section
		{
			get
			{
				return section;
			}
			set
			{
				section = value;
			}
		}
		
		
		/// <summary>
		/// Set of objects.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly HashSet<RestaurantSectionObject> objects = new HashSet<RestaurantSectionObject>();
		
		/// <summary>
		/// A HashSet, so duplicates are decided by the objects' equality. RestaurantSectionObject
		/// does not override Equals here, so two objects with equal fields are still distinct
		/// entries. The set is never null and is never replaced.
		/// </summary>
		public HashSet<RestaurantSectionObject> Objects
		{
			get
			{
				return objects;
			}
		}
		
		
		/// <summary>
		/// Background color.
		/// </summary>
		private int colorBack;
		
		public int ColorBack
		{
			get
			{
				return colorBack;
			}
			set
			{
				colorBack = value;
			}
		}
		
		
		/// <summary>
		/// Unoccupied table color.
		/// </summary>
		private int colorUnoccupiedTable;
		
		public int ColorUnoccupiedTable
		{
			get
			{
				return colorUnoccupiedTable;
			}
			set
			{
				colorUnoccupiedTable = value;
			}
		}
		
		
		/// <summary>
		/// Occupied table color.
		/// </summary>
		private int colorOccupiedTable;
		
		public int ColorOccupiedTable
		{
			get
			{
				return colorOccupiedTable;
			}
			set
			{
				colorOccupiedTable = value;
			}
		}
		
		
		/// <summary>
		/// Table number color.
		/// </summary>
		private int colorTableNumber;
		
		public int ColorTableNumber
		{
			get
			{
				return colorTableNumber;
			}
			set
			{
				colorTableNumber = value;
			}
		}
		
		
		/// <summary>
		/// Prechecked table color.
		/// </summary>
		private int colorPrechekedTable;
		
		public int ColorPrechekedTable
		{
			get
			{
				return colorPrechekedTable;
			}
			set
			{
				colorPrechekedTable = value;
			}
		}


		/// <summary>
		/// Rendered image.
		/// </summary>
		private SavedImageInfo renderedImage;
		
		/// <summary>
		/// May be null. Nothing here refreshes it or the Width and Height values when Objects
		/// changes.
		/// </summary>
		public SavedImageInfo RenderedImage
		{
			get
			{
				return renderedImage;
			}
			set
			{
				renderedImage = value;
			}
		}


		/// <summary>
		/// Rendered image width.
		/// </summary>
		private int width;
		
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		
		/// <summary>
		/// Rendered image height.
		/// </summary>
		private int height;
		
		public int Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}


		/// <summary>
		/// Modifier.
		/// </summary>
		private User modifier;
		
		public User Modifier
		{
			get
			{
				return modifier;
			}
			set
			{
				modifier = value;
			}
		}


		/// <summary>
		/// Modification date.
		/// </summary>
		private DateTime? modificationDate;
		
		/// <summary>
		/// Nullable: null means no modification has been recorded.
		/// </summary>
		public DateTime? ModificationDate
		{
			get
			{
				return modificationDate;
			}
			set
			{
				modificationDate = value;
			}
		}
	}
}
