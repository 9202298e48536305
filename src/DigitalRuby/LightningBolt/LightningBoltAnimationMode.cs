/*
 * Modes for animating a lightning bolt: none, random, looping or ping-pong.
 */
namespace DigitalRuby.LightningBolt
{
	public enum LightningBoltAnimationMode
	{
		None,
		Random,
		Loop,
		PingPong
	}
}
