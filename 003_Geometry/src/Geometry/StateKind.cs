/*
 * Two internal state enums whose zero members, Unset and Idle, are their defaults.
 */
namespace Geometry
{
	internal enum StateKind
	{
		Unset = 0,
		Active = 1,
		Inactive = 2
	}

	internal enum ConnectionState
	{
		Idle = 0,
		Pending = 1,
		Connected = 2,
		Failed = 3,
		Closed = 4
	}
}
