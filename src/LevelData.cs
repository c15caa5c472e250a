/*
 * Keeps a per-scene table of mob patrol routes, mob links and key monsters, and lets other code
 * query it through static methods. Awake publishes the component as the single static instance and
 * OnDestroy clears it. Every query returns null when no instance exists, so callers must handle
 * null both before the level is ready and after it is torn down. Link lookups can be read in both
 * directions, depending on each entry's link type.
 */
using UnityEngine;
using System.Collections;

public class LevelData : MonoBehaviour {
	public MobPatrolData[] mobPatrolList;
	public MobLinkData[] mobLinkList;

	public GameObject[] keyMonsterList;

	private static LevelData instance = null;

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		instance = null;
	}

	/// <summary>
	/// Returns the positions of the first patrol entry whose mob matches. Null means either no
	/// instance or no entry for this mob.
	/// </summary>
	public static Transform[] GetPatrolData(GameObject mob) {
		if (null == instance) {
			return null;
		}

		for (int i = 0; i < instance.mobPatrolList.Length; ++i) {
			if (instance.mobPatrolList[i].mob == mob) {
				return instance.mobPatrolList[i].positions;
			}
		}

		return null;
	}

	/// <summary>
	/// Collects every mob linked to the given one. An entry the mob owns adds all of its
	/// linkedMobs. An entry of another type adds its owner when the mob is one of that entry's
	/// linkedMobs, and an All entry also adds the other linked mobs. Example: owner A links [B, C]
	/// as All, so GetLinkData(B) gives [A, C]; as One it gives nothing for B. Duplicates are not
	/// removed.
	/// </summary>
	public static GameObject[] GetLinkData(GameObject mob) {
		if (null == instance) {
			return null;
		}

		ArrayList list = new ArrayList();

		for (int i = 0; i < instance.mobLinkList.Length; ++i) {
			if (instance.mobLinkList[i].mob == mob) {
				list.AddRange(instance.mobLinkList[i].linkedMobs);
			} else if (instance.mobLinkList[i].linkType != MobLinkType.One) {
				int index = System.Array.IndexOf(instance.mobLinkList[i].linkedMobs, mob);

				if (index == -1) {
					continue;
				}

				list.Add(instance.mobLinkList[i].mob);

				if (instance.mobLinkList[i].linkType == MobLinkType.All) {
					foreach (GameObject item in instance.mobLinkList[i].linkedMobs) {
						if (item != mob) {
							list.Add(item);
						}
					}
				}
			}
		}

		return list.ToArray(typeof(GameObject)) as GameObject[];
	}

	public static GameObject[] GetKeyMonsterList() {
		if (null == instance) {
			return null;
		}

		return instance.keyMonsterList;
	}
}
