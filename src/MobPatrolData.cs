/*
 * Serializable pairing of a mob object with its patrol position transforms.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MobPatrolData
{
	public GameObject mob;
	public Transform[] positions;
}
