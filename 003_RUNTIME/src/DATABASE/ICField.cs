/*
 * Two marker interfaces with no members to implement.
 */
namespace RUNTIME.DATABASE
{
	public interface ICField
	{
	}

	public interface ICProperty
	{
	}
}
