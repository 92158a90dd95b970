/*
 * Three screen resolution tiers: SD, HD and SHD.
 */
namespace DRARITEC.Unity.Platform
{
	public enum ScreenResolution
	{
		SD,
		HD,
		SHD
	}
}
