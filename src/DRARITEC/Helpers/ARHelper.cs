/*
 * Reports AR support as a fixed false value, whatever the device.
 */
namespace DRARITEC.Helpers
{
	public static class ARHelper
	{
		public static bool IsArSupported => false;
	}
}
