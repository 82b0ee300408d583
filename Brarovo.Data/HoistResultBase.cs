/*
 * Abstract base for Hoist results. It holds a status flag, a description and a details string,
 * which subclasses set through the protected three-argument constructor.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("HoistResultBase")]
public abstract class HoistResultBase
{
	#region Fields
	/// <summary>
	/// Plain bool, so it is false after the parameterless constructor.
	/// </summary>
	private bool operationStatus;
	private string operationDescr;
	private string operationDetails;
	#endregion

	/// <summary>
	/// Leaves the status false and both strings null.
	/// </summary>
	protected HoistResultBase() {}

	protected HoistResultBase(bool operationStatus, string operationDescr, string operationDetails)
	{
		this.operationStatus = operationStatus;
		this.operationDescr = operationDescr;
		this.operationDetails = operationDetails;
	}

	#region Properties
	public bool OperationStatus
	{
		get { return operationStatus; }
		set { operationStatus = value; }
	}

	public string OperationDescr
	{
		get { return operationDescr; }
		set { operationDescr = value; }
	}

	public string OperationDetails
	{
		get { return operationDetails; }
		set { operationDetails = value; }
	}
	#endregion
}
}
