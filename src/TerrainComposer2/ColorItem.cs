/*
 * Serializable pair of a Vector3 selection and a Vector4 colour, set together by the constructor.
 */
using UnityEngine;

namespace TerrainComposer2
{
	[System.Serializable]
	public struct ColorItem 
	{
		public Vector3 select;
		public Vector4 color;

		public ColorItem(Vector3 select, Vector4 color) 
		{
			this.select=select;
			this.color=color;
		}
	}
}
