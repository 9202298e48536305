/*
 * Bundles a vertex count, the vertex, UV and color arrays, and the MeshGenerator they belong to.
 */
using UnityEngine;

namespace Spine.Unity
{
	public struct MeshGeneratorBuffers
	{
		public int vertexCount;

		public Vector3[] vertexBuffer;

		public Vector2[] uvBuffer;

		public Color32[] colorBuffer;

		public MeshGenerator meshGenerator;
	}
}
