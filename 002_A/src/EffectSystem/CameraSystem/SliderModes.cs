/*
 * Four axis combinations, from XYZ at 0 down to X alone at 3.
 */
namespace EffectSystem.CameraSystem
{
	public enum SliderModes 
	{
		XYZ,
		XY,
		XZ,
		X
	}
}
