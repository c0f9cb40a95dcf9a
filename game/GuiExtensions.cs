/*
 * Layout helpers for immediate-mode GUI rects. CenterVertical shifts a rect's x inside a given
 * width, and ToGuiContentTemp reuses one shared GUIContent. PositionFixed places a sized rect
 * against one of nine screen anchors, with optional offsets from the anchored edges.
 */
using System;
using UnityEngine;

public static class GuiExtensions
{
	private static readonly GUIContent _temp = new GUIContent();

	public static Rect CenterVertical(this Rect r, float width)
	{
		// Only warns: a rect with less than 2 units of room is still shifted, by a negative amount
		// if it is wider.
		if (width - r.width < 2) Debug.LogWarning(string.Format("cannot center Rect.width = {0} in width = {1}", r.width, width));

		float centerX = (width - r.width) / 2;
		// Half the spare width is rounded up: r.width 100 in width 301 gives 100.5, so x grows by
		// 101.
		return new Rect(r.x + Mathf.Ceil(centerX), r.y, r.width, r.height);
	}

	/// <summary>
	/// Each call returns the same instance, so a later call changes the text of any earlier result
	/// still in use.
	/// </summary>
	public static GUIContent ToGuiContentTemp(this string text)
	{
		_temp.text = text;
		return _temp;
	}


	[Serializable]
	public enum AnchorType
	{
		TopLeft,
		TopCenter,
		TopRight,

		MiddleLeft,
		MiddleCenter,
		MiddleRight,

		BottomLeft,
		BottomCenter,
		BottomRight,
	}

	public static Rect PositionFixed(this Vector2 size, Vector2 offset, AnchorType type)
	{
		return PositionFixed(size.x, size.y, offset.x, offset.y, type);
	}

	public static Rect PositionFixed(this Rect rect, AnchorType type)
	{
		return PositionFixed(rect.width, rect.height, 0, 0, type);
	}

	public static Rect PositionFixed(Vector2 size, float xOffset, float yOffset, AnchorType type)
	{
		return PositionFixed(size.x, size.y, xOffset, yOffset, type);
	}

	public static Rect PositionFixed(float x, float y, float xOffset, float yOffset, AnchorType type)
	{
		float ypos = 0;
		float xpos = 0;

		switch (type)
		{
			case AnchorType.TopCenter:
			case AnchorType.MiddleCenter:
			case AnchorType.BottomCenter:
				// Center anchors ignore the offset; Screen.width is an int, so Screen.width / 2
				// truncates (801 gives 400).
				xpos = Screen.width / 2 - x / 2;
				break;

			case AnchorType.TopRight:
			case AnchorType.MiddleRight:
			case AnchorType.BottomRight:
				// Right offsets count inward from the right edge: Screen.width 800, x 200, xOffset
				// 10 gives 590.
				xpos = Screen.width - x - xOffset;
				break;

			case AnchorType.TopLeft:
			case AnchorType.MiddleLeft:
			case AnchorType.BottomLeft:
				xpos = xOffset;
				break;
		}

		switch (type)
		{
			case AnchorType.TopLeft:
			case AnchorType.TopCenter:
			case AnchorType.TopRight:
				ypos = yOffset;
				break;


			case AnchorType.MiddleLeft:
			case AnchorType.MiddleCenter:
			case AnchorType.MiddleRight:
				ypos = Screen.height / 2 - y / 2;
				break;

			case AnchorType.BottomLeft:
			case AnchorType.BottomCenter:
			case AnchorType.BottomRight:
				// Bottom offsets likewise count upward from the screen's bottom edge.
				ypos = Screen.height - y - yOffset;
				break;
		}
		
		return new Rect(xpos, ypos, x, y);
	}
}
