/*
 * Callback receiving MeshGeneratorBuffers by value; the arrays inside still refer to the same
 * data.
 */
namespace Spine.Unity
{
	public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);
}
