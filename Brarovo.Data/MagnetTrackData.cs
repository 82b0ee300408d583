/*
 * Holds three track strings and a secret string, set together through the constructor or one at a
 * time through the properties.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("MagnetTrackData")]
public class MagnetTrackData
{
	#region Fields
	private string track1;
	private string track2;
	private string track3;
	private string secret;
	#endregion

	/// <summary>
	/// Protected, so outside code has to pass all four strings, though any of them may be null.
	/// </summary>
	protected MagnetTrackData() {}

	public MagnetTrackData(string track1, string track2, string track3, string secret)
	{
		this.track1 = track1;
		this.track2 = track2;
		this.track3 = track3;
		this.secret = secret;
	}

	#region Properties
	public string Track1 
	{
		get { return track1; }
		set { track1 = value; }
	}

	public string Track2 
	{
		get { return track2; }
		set { track2 = value; }
	}

	public string Track3 
	{
		get { return track3; }
		set { track3 = value; }
	}

	public string Secret 
	{
		get { return secret; }
		set { secret = value; }
	}
	#endregion
}
}
