/*
 * Defines the fixed map colours as static read-only values, each given as 0 to 255 channel values
 * and divided by 255 into Unity's 0 to 1 Color range, so alpha ends at 1.
 */
using UnityEngine;

public class Colors
{
	public static readonly Color COLOR_MAP_SAND = new Color(237, 202, 116, 255)/255;
	public static readonly Color COLOR_MAP_GRASS = new Color(6, 165, 6, 255)/255;
	public static readonly Color COLOR_MAP_DIRT = new Color(139, 110, 41, 255)/255;
	/// <summary>
	/// BLACK, BLACK_CLIFF and BLACK_SLOPE differ by one 1/255 step per channel, and FLOOR and
	/// FLOOR_VIP by one step in red, so they stay apart only while values match exactly.
	/// </summary>
	public static readonly Color COLOR_MAP_BLACK = new Color(0, 0, 0, 255)/255;
	public static readonly Color COLOR_MAP_BLACK_CLIFF = new Color(1, 1, 1, 255)/255;
	public static readonly Color COLOR_MAP_BLACK_SLOPE = new Color(2, 2, 2, 255)/255;
	public static readonly Color COLOR_MAP_BLACK_EXIT = new Color(63, 63, 63, 255)/255;
	public static readonly Color COLOR_MAP_STONE = new Color(192, 192, 192, 255)/255;
	public static readonly Color COLOR_MAP_CLIFF_GRASS = new Color(63, 196, 49, 255)/255;
	public static readonly Color COLOR_MAP_CLIFF_DIRT = new Color(186, 154, 84, 255)/255;
	public static readonly Color COLOR_MAP_CLIFF_STONE = new Color(234, 234, 234, 255)/255;
	public static readonly Color COLOR_MAP_FARM = new Color(46, 28, 0, 255)/255;
	public static readonly Color COLOR_MAP_FLOOR = new Color(174, 135, 84, 255)/255;
    public static readonly Color COLOR_MAP_FLOOR_VIP = new Color(175, 135, 84, 255) / 255;
    public static readonly Color COLOR_MAP_FLOOR_TRANSITION = new Color(75, 67, 57, 255)/255;
}
