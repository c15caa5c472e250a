/*
 * Plain record of a level name, its start and end point indexes (-1 by default) and a music clip.
 */
using UnityEngine;

public class LevelListData {
	public string level;
	public int startPoint = -1;
	public int endPoint = -1;
	public AudioClip bgm = null;
}
