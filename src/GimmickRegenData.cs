/*
 * Holds the settings for one gimmick spawn entry. Clone returns an independent copy: plain values
 * are assigned directly, while the two int lists and three float arrays are each rebuilt. Edits to
 * the copy's collections therefore never reach the original. A null collection stays null in the
 * copy rather than becoming empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GimmickRegenData : ICloneable
{
	public GimmickType type;
	public bool isRandom;
	public float warningTime = 2f;
	public float distance;
	public Vector3 pos;			// 매드바통 == MAD_BARREL_WAVE, 수레상자 == TROLLEY
	public List<int> startPoint;
	public List<int> endPoint;
	public float[] regenDelay;	// 레이저 == LASER_BALL
	public float[] intervalTime;
	public float[] waveCooltime;
	public int	maxCount;
	public int	waveCount;
	public bool	isLoop;

	public object Clone()
	{
		// object 자체를 clone 하기에는 무리가 있음 ㅠㅠ
		GimmickRegenData copyObj = new GimmickRegenData();
		copyObj.type = this.type;
		copyObj.isRandom = this.isRandom;
		copyObj.warningTime = this.warningTime;

		copyObj.distance = this.distance;
		// Vector3 is a struct, so this assignment already copies the value; only the
		// reference-typed members below need new containers.
		copyObj.pos = this.pos;

		if (null != this.startPoint)
		{
			copyObj.startPoint = new List<int>();
			copyObj.startPoint.AddRange(this.startPoint);
		}

		if (null != this.endPoint)
		{
			copyObj.endPoint = new List<int>();
			copyObj.endPoint.AddRange(this.endPoint);
		}

		// A zero-length source yields a new zero-length array, so an empty array stays empty and
		// distinct from null after cloning.
		if (null != this.regenDelay)
		{
			copyObj.regenDelay = new float[this.regenDelay.Length];
			Array.Copy(this.regenDelay, copyObj.regenDelay, this.regenDelay.Length);
		}

		if (null != this.intervalTime)
		{
			copyObj.intervalTime = new float[this.intervalTime.Length];
			Array.Copy(this.intervalTime, copyObj.intervalTime, this.intervalTime.Length);
		}

		if (null != this.waveCooltime)
		{
			copyObj.waveCooltime = new float[this.waveCooltime.Length];
			Array.Copy(this.waveCooltime, copyObj.waveCooltime, this.waveCooltime.Length);
		}

		copyObj.maxCount = this.maxCount;
		copyObj.waveCount = this.waveCount;
		copyObj.isLoop = this.isLoop;
		return copyObj;
	}

}
