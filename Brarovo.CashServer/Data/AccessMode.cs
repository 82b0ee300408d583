/*
 * Two access levels, read-only and read-write.
 */
namespace Brarovo.CashServer.Data {
	public enum AccessMode {
		ReadOnly, ReadWrite
	}
}
