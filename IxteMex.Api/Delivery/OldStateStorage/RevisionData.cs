/*
 * XML-serializable pair of an entity id and its revision.
 */
using System;
using System.Xml.Serialization;

namespace IxteMex.Api.Delivery.OldStateStorage
{
	[XmlRoot("RevisionData")]
	public class RevisionData
	{
		[XmlElement("Id")]
		public Guid Id { get; set; }
		
		[XmlElement("Revision")]
		public int Revision { get; set; }

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor.
		/// </summary>
		public RevisionData()
		{
		}

		public RevisionData(Guid id, Int32 revision)
		{
			Id = id;
			Revision = revision;
		}
	}
}
