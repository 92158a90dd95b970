/*
 * Panel element categories, from cubes and terrain through plants and animals to effects.
 */
namespace DRARITEC.UI.Panel
{
	public enum ElementTypes
	{
		Cubes,
		Terrain,
		Trees,
		Flowers,
		Fruits,
		AnimalsSmall,
		AnimalsMedium,
		AnimalsLarge,
		Birds,
		Buildings,
		Effects
	}
}
