/*
 * Plain structs with only public fields, holding imported data: upgrade names with level and price
 * arrays, task ids, placed objects with position and angle, and timed animation steps.
 */
using System.Xml.Serialization;

using UnityEngine;
using UnityEngine.UI;

public struct UpgradedObject
{
	public string name;
	public int[] level;
	public int[] price;
}

public struct ImportedTask
{
	public int id;
	public int type;
	public int back;
	public int comix;
}

public struct ImportedObject
{
	public float x;
	public float y;
	public float angle;
	public string name;
	public string path;
	public string group;
}

public struct ImportedAnimation
{
	public string id;
	public string from;
	public float start_time;
	public float duration;
	public string type;
	public float x;
	public float y;
	public float angle;
	public float alpha;
	public float scale;
	public string path;
}
