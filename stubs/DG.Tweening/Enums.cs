// Stand-in for DOTween (DG.Tweening): the enums that src/ names. Every ease plays as Linear.
namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		Flash,
		InBack,
		OutBack,
		InCirc,
		OutCirc,
		OutCubic,
		OutExpo,
		OutBounce,
		OutFlash,
		InOutFlash
	}

	public enum PathType
	{
		Linear
	}

	public enum PathMode
	{
		Full3D
	}

	public enum ScrambleMode
	{
		None
	}
}
