/*
 * Scene-bound object that only switches its own GameObject on or off.
 */
using UnityDI.SceneObjectBinding;

namespace Assets.Scripts.Ar
{
	public class MainGroup : SceneObject
	{
		public void EnableContainer(bool enable)
		{
			gameObject.SetActive(enable);
		}
	}
}
