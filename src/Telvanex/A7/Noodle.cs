using System.Collections.Generic;
using UnityEngine;

namespace Telvanex.A7
{
	/// <summary>
	/// The line drawn through the letters of the word being spelled. It keeps the points, width
	/// and colour of the last drawing, so the screen can show the line. Its SpriteRenderer decides
	/// whether the line sits in front of the tutorial overlay or behind it.
	/// </summary>
	public class Noodle : MonoBehaviour
	{
		public List<Vector3> points = new List<Vector3>();
		public float width;
		public Color color;

		SpriteRenderer _renderer;
		string _sortingLayerName;
		int _sortingOrder;
		int _layer;

		public Noodle()
		{
		}

		public void DrawNoodle(List<Vector3> points, float width, Color color)
		{
			this.points = new List<Vector3>(points);
			this.width = width;
			this.color = color;
		}

		public void Clear()
		{
			points = new List<Vector3>();
			width = 0f;
		}

		/// <summary>
		/// Draws the line on the overlay's layer, 1000 orders up, as JpMessage moves the soup bowl,
		/// so the line stays in front of the bowl over the tutorial overlay.
		/// </summary>
		public void RenderOpaque()
		{
			RememberSorting();
			gameObject.layer = 8;
			_renderer.sortingLayerName = "UI Elements";
			_renderer.sortingOrder = _sortingOrder + 1000;
		}

		/// <summary>
		/// Puts the line back where the scene placed it, behind the overlay.
		/// </summary>
		public void RenderFade()
		{
			RememberSorting();
			gameObject.layer = _layer;
			_renderer.sortingLayerName = _sortingLayerName;
			_renderer.sortingOrder = _sortingOrder;
		}

		// The scene's own placement is read on the first call, after the scene is set up.
		void RememberSorting()
		{
			if (_renderer == null)
			{
				_renderer = GetComponent<SpriteRenderer>();
				_sortingLayerName = _renderer.sortingLayerName;
				_sortingOrder = _renderer.sortingOrder;
				_layer = gameObject.layer;
			}
		}
	}
}
