/*
 * Connection settings for an Edelweiss driver: server, database, login and password strings, plus
 * a flag for printing a signature place. It is a plain data class with no id.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("EdelweissDriverSettings")]
public class EdelweissDriverSettings
{
	#region Fields
	private string edelServer;
	private string edelDb;
	private string login;
	private string password;
	/// <summary>
	/// False when the parameterless constructor is used.
	/// </summary>
	private bool printSignaturePlace;
	#endregion

	/// <summary>
	/// Leaves all strings null and the flag false; values are then filled in through the
	/// properties.
	/// </summary>
	public EdelweissDriverSettings() {}

	public EdelweissDriverSettings(string edelServer, string edelDb, string login,
		string password, bool printSignaturePlace)
	{
		this.edelServer = edelServer;
		this.edelDb = edelDb;
		this.login = login;
		this.password = password;
		this.printSignaturePlace = printSignaturePlace;
	}

	#region Properties
	public string EdelServer
	{
		get { return edelServer; }
		set { edelServer = value; }
	}

	public string EdelDb
	{
		get { return edelDb; }
		set { edelDb = value; }
	}

	public string Login
	{
		get { return login; }
		set { login = value; }
	}

	public string Password
	{
		get { return password; }
		set { password = value; }
	}

	public bool PrintSignaturePlace
	{
		get { return printSignaturePlace; }
		set { printSignaturePlace = value; }
	}
	#endregion
}
}
