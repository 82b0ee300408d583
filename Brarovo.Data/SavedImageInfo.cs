/*
 * Returns the id of a saved image as a single Guid with a read-write ImageId property.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[DataClass("SavedImageInfo")]
	public class SavedImageInfo {
			private Guid imageId;

			protected SavedImageInfo() { }

			public SavedImageInfo(Guid imageId) {
				this.imageId = imageId;
			}
			public Guid ImageId {
			get { return imageId; }
			set { imageId = value; }
		}
	}
}
