/*
 * Serializable pairing of a mob with linked mobs; link type defaults to All.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MobLinkData
{
	public GameObject mob;
	public GameObject[] linkedMobs;
	public MobLinkType linkType = MobLinkType.All;
}
