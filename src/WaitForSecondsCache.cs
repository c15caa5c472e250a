/*
 * Holds one shared zero-second WaitForSeconds for coroutines to reuse.
 */
using UnityEngine;

public static class WaitForSecondsCache
{
	public static readonly WaitForSeconds zero = new WaitForSeconds(0f);
}
