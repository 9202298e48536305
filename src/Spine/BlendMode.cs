/*
 * Blend modes for rendering: normal, additive, multiply or screen.
 */
namespace Spine
{
	public enum BlendMode
	{
		Normal,
		Additive,
		Multiply,
		Screen
	}
}
