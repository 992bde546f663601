/*
 * Builds and caches Unity meshes holding one zero-area triangle per cell of a width-by-height
 * grid. The triangles are split over as many meshes as the 16-bit index limit needs. GetMeshes
 * reuses the static cache when the triangle count matches and no mesh is missing, and otherwise
 * builds new meshes. Cleanup destroys them. All three vertices of a triangle share one clip-space
 * position, while uv marks each vertex's corner and uv2 holds the cell's normalized grid position.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	class Triangles {
		static Mesh[] meshes;
		/// <summary>
		/// Triangle count the cached meshes were built for, compared on each request.
		/// </summary>
		static int currentTris;

		/// <summary>
		/// Returns false when the array is missing or any entry is null. With Unity's equality, a
		/// destroyed mesh also counts as null.
		/// </summary>
		static bool HasMeshes() {
			if (meshes == null)
				return false;

			for (int i = 0; i < meshes.Length; i++) {
				if(null == meshes[i])
					return false;
			}

			return true;
		}

		static void Cleanup() {
			if(meshes == null)
				return;

			for (int i = 0; i < meshes.Length; i++) {
				if(null != meshes[i]) {
					UnityEngine.Object.DestroyImmediate(meshes[i]);
					meshes[i] = null;
				}
			}
			meshes = null;
		}

		// 21845*3 = 65535 , which is maximum indexable via a ushort. +
		// bit of overlap for connecting meshes together
		const int maxTrisPerMesh = 21666;

		static Mesh[] GetMeshes(int totalWidth, int totalHeight) {
			if (HasMeshes() && currentTris == totalWidth*totalHeight)
				return meshes;

			int totalTriCount = totalWidth * totalHeight;
			currentTris = totalTriCount;
			// For example, 640 x 360 = 230400 triangles gives ceil(230400 / 21666) = 11 meshes.
			int meshCount = Mathf.CeilToInt((1.0f * totalTriCount) / (1.0f * maxTrisPerMesh));
			meshes = new Mesh[meshCount];

			int tris = 0;
			int idx = 0;
			for (tris = 0; tris < totalTriCount; tris += maxTrisPerMesh) {
				// Clamping gives full meshes of 21666 triangles and a smaller last one: 230400 -
				// 10 * 21666 = 13740 triangles.
				var triCount = Mathf.FloorToInt(Mathf.Clamp(totalTriCount - tris, 0, maxTrisPerMesh));
				meshes[idx] = GetMesh (triCount, tris, totalWidth, totalHeight);
				idx++;
			}

			return meshes;
		}

		static Mesh GetMesh (int triCount, int triOffset, int totalWidth, int totalHeight) {
			var mesh = new Mesh();
			// DontSave keeps the mesh out of saved scenes and automatic unloading, so Cleanup has
			// to destroy it explicitly.
			mesh.hideFlags = HideFlags.DontSave;

			var verts = new Vector3[triCount*3];
			var uvs = new Vector2[triCount*3];
			var uv2s = new Vector2[triCount*3];
			var tris = new int[triCount*3];

			for (int i = 0; i < triCount; i++) {
				int i3 = i*3;
				int idx = triOffset + i;
				// Cell idx maps to column idx % width and row idx / width, each normalized. With
				// width 4, height 2 and idx 5: x = 0.25 and y = 0.5, giving position (-0.5, 0, 1).
				float x = Mathf.Floor(idx % totalWidth) / totalWidth;
				float y = Mathf.Floor(idx / (totalWidth)) / totalHeight;
				Vector3 pos = new Vector3(x*2-1, y*2-1, 1.0f);

				verts[i3+0] = pos;
				verts[i3+1] = pos;
				verts[i3+2] = pos;

				uvs[i3+0] = new Vector2(0,0);
				uvs[i3+1] = new Vector2(1,0);
				uvs[i3+2] = new Vector2(0,1);

				uv2s[i3+0] = new Vector2(x,y);
				uv2s[i3+1] = new Vector2(x,y);
				uv2s[i3+2] = new Vector2(x,y);

				// Indices are sequential with no shared vertices, so 21666 triangles use 64998
				// indices, within the ushort range.
				tris[i3+0] = i3+0;
				tris[i3+1] = i3+1;
				tris[i3+2] = i3+2;
			}

			mesh.vertices = verts;
			mesh.triangles = tris;
			mesh.uv = uvs;
			mesh.uv2 = uv2s;

			return mesh;

		}
	}

} // namespace
