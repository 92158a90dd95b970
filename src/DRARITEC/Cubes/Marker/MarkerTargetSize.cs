/*
 * Three marker target sizes, declared from small through medium to big.
 */
namespace DRARITEC.Cubes.Marker
{
	public enum MarkerTargetSize
	{
		Small,
		Medium,
		Big
	}
}
