/*
 * Names the CPU kind written into each exported Device element.
 */
namespace GenericUnits
{
	public enum CPUType
	{
		CPU100
	}
}
