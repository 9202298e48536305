/*
 * Flag values combine bits: NoScaleOrReflection (6) is NoScale (2) plus bit 4, and OnlyTranslation
 * (7) sets bits 1, 2 and 4.
 */
namespace Spine
{
	[System.Flags]
	public enum TransformMode
	{
		Normal = 0,
		OnlyTranslation = 7,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 6
	}
}
