/*
 * Named persisted entity that maps each point of sale to a card processing device and to a
 * settings object. Both dictionaries are created with the instance and handed out by reference, so
 * callers change them in place.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("CardProcessingMapping")]
public class CardProcessingMapping : LocalizableNamePersistedEntity
{
	#region Fields
	[NotNullField]
	[HasDefaultValue]
	private readonly Dictionary<PointOfSale, CardProcessingDevice> pointToDevice = new Dictionary<PointOfSale, CardProcessingDevice>();
	[NotNullField]
	[HasDefaultValue]
	private readonly Dictionary<PointOfSale, object> pointToSettings = new Dictionary<PointOfSale, object>();
	#endregion

	protected CardProcessingMapping() {}
	public CardProcessingMapping(Guid id, LocalizableValue name) : base(id, name) {}

	#region Properties
	public Dictionary<PointOfSale, CardProcessingDevice> PointToDevice
	{
		get { return pointToDevice; }
	}

	/// <summary>
	/// Values are typed as object, so a reader has to cast each one back to the type stored for
	/// that point.
	/// </summary>
	public Dictionary<PointOfSale, object> PointToSettings
	{
		get { return pointToSettings; }
	}
	#endregion
}
}
