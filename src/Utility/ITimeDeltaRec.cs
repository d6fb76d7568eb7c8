/*
 * Contract for objects that are handed a float time delta each call.
 */
namespace Utility
{
	public interface ITimeDeltaRec
	{
		void UpdateTimeDelta(float timeDelta);
	}
}
