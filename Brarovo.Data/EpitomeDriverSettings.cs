/*
 * Settings for an Epitome driver: server, database, login details, a timeout and a printing flag.
 * It also holds an API URL, a UseDatabaseConnection flag and a list of guest info headers to show.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("EpitomeDriverSettings")]
public class EpitomeDriverSettings
{
	#region Fields
	private string server;
	private string database;
	private bool useWindowsAccount;
	/// <summary>
	/// Stored as given with no unit or range check, so zero and negative values pass through.
	/// </summary>
	private int timeOut;
	private string login;
	private string password;
	/// <summary>
	/// Field initializers run before either constructor body, so both constructors start with this
	/// flag true and the URL empty. The seven-argument constructor never overwrites either of them.
	/// </summary>
	[HasDefaultValue]
	private bool useDatabaseConnection = true;
	[HasDefaultValue]
	private String serverApiUrl = "";
	/// <summary>
	/// It has no initializer and no constructor sets it, so it stays null until assigned; readers
	/// have to handle null.
	/// </summary>
	private List<EpitomeGuestInfoHeaders> headersToShow;

	private bool printSignaturePlace;
	#endregion

	/// <summary>
	/// Gives null strings, a zero timeout, a null header list, and false flags except
	/// useDatabaseConnection.
	/// </summary>
	public EpitomeDriverSettings() {}

	public EpitomeDriverSettings(string server, string database, bool useWindowsAccount, int timeOut,
		string login, string password, bool printSignaturePlace)
	{
		this.server = server;
		this.database = database;
		this.useWindowsAccount = useWindowsAccount;
		this.timeOut = timeOut;
		this.login = login;
		this.password = password;
		this.printSignaturePlace = printSignaturePlace;
	}

	#region Properties
	public string Server
	{
		get { return server; }
		set { server = value; }
	}

	public string Database
	{
		get { return database; }
		set { database = value; }
	}

	public bool UseWindowsAccount
	{
		get { return useWindowsAccount; }
		set { useWindowsAccount = value; }
	}

	public int TimeOut
	{
		get { return timeOut; }
		set { timeOut = value; }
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

	public bool UseDatabaseConnection
	{
		get { return useDatabaseConnection; }
		set { useDatabaseConnection = value; }
	}

	public String ServerApiUrl
	{
		get { return serverApiUrl; }
		set { serverApiUrl = value; }
	}

	public List<EpitomeGuestInfoHeaders> HeadersToShow
	{
		get { return headersToShow; }
		set { headersToShow = value; }
	}

	public bool PrintSignaturePlace
	{
		get { return printSignaturePlace; }
		set { printSignaturePlace = value; }
	}
	#endregion
}
}
