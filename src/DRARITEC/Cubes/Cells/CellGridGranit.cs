/*
 * Visual tile of a grid at a fixed X/Z coordinate, switching between a decor look and one randomly
 * chosen skin.
 */
using UnityEngine;

namespace DRARITEC.Cubes.Cells
{
	public class CellGridGranit : MonoBehaviour
	{
		[SerializeField] private GameObject _decor;
		[SerializeField] private GameObject[] _skins;
		[SerializeField] private Transform _animatedPart;

		/// <summary>
		/// Stays at -1 until Init assigns the grid coordinates.
		/// </summary>
		private int _x = -1;
		private int _z = -1;

		public int X { get { return _x; } }
		public int Z { get { return _z; } }

		public Transform AnimatedPart { get { return _animatedPart; } }

		public void Init(int x, int z)
		{
			_x = x;
			_z = z;
		}

		public void SetDecor()
		{
			// Hides every skin before showing decor, so the two looks never show together.
			for (var i = 0; i < _skins.Length; i++)
			{
				var skin = _skins[i];
				skin.gameObject.SetActive(false);
			}
			_decor.gameObject.SetActive(true);
		}

		public void SetStatic()
		{
			_decor.gameObject.SetActive(false);
			// Integer Random.Range excludes the upper bound, so exactly one skin ends up active.
			var index = Random.Range(0, _skins.Length);

			for (var i = 0; i < _skins.Length; i++)
			{
				var skin = _skins[i];
				skin.gameObject.SetActive(index == i);
			}
		}
	}
}
