/*
 * Shadow rendering choice between MultiBlob and Rendered modes.
 */
namespace DRARITEC.Unity.Platform
{
	public enum ShadowsType
	{
		MultiBlob,
		Rendered
	}
}
