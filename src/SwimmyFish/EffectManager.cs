/*
 * Spawns copies of prefab effect templates as children of a single manager object and destroys
 * them once finished. Awake keeps only the first instance and hides the templates. PlayEffect
 * clones, places, activates and records one. A coroutine started in Awake checks every half second
 * and destroys recorded clones with no children left, while resetEffects destroys all recorded
 * clones at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SwimmyFish
{
	// manager for creating effects objects at certain points in the game.
	// these effects are usually under the EffectLayer in the hierarchy
	public class EffectManager : MonoBehaviour
	{
		// effect ids to access the GameObjects in the effectPrefab array
		public const int SKULLEFFECT = 0;
		public const int STARSEFFECT = 1;
		public const int BONUSLIFEEFFECT = 2;
		public const int LOSTLIFEEFFECT = 3;
		
		public static EffectManager instance { get; private set; }
		
		public GameObject[] effectObjects;
		
		private List<GameObject> createdEffectList;
		
		private List<GameObject> destroyThese;
		
		void Awake()
		{
			if(instance != null)
			{
				Debug.Log("Can only be one instance of EffectManager!");
				Destroy(this.gameObject);
				return;
			}
			else
			{
				instance = this;
			}
			
			// turns off all effects, the effectsprefab objects are just prefabs
			foreach(GameObject effectGO in effectObjects)
			{
				effectGO.SetActive(false);
			}
			
			createdEffectList = new List<GameObject>();
			
			destroyThese = new List<GameObject>();
			
			StartCoroutine(this.cleanupEffects());
		}
		
		public static void resetEffects()
		{
			if(instance == null) { return; }
			
			// Targets are gathered into a separate list before removal because removing from
			// createdEffectList while enumerating it would throw.
			instance.destroyThese.Clear();
			foreach(GameObject go in instance.createdEffectList)
			{
				if(go != null)
				{
					instance.destroyThese.Add(go);
				}
			}
			
			foreach(GameObject go in instance.destroyThese)
			{
				instance.createdEffectList.Remove(go);
				Destroy(go);
			}
			
			instance.destroyThese.Clear();
		}
		
		public static void PlayEffect(int effectID, Vector3 position)
		{
			// IDs at or beyond the array length are ignored, and the clone is placed in the
			// manager's local space.
			if(effectID >= instance.effectObjects.Length) { return; }
			
			GameObject effectGO = NGUITools.AddChild(instance.transform.gameObject, instance.effectObjects[effectID]);
			effectGO.transform.localPosition = position;
			effectGO.SetActive(true);
			
			instance.createdEffectList.Add(effectGO);
		}
		
		private IEnumerator cleanupEffects()
		{
			while(true)
			{
				yield return new WaitForSeconds(0.5f);
				
				destroyThese.Clear();
				foreach(GameObject go in createdEffectList)
				{
					// A clone counts as finished once its transform has no children, and clones
					// that still have children stay recorded for the next check.
					if(go != null && go.transform.childCount == 0)
					{
						destroyThese.Add(go);
					}
				}
				
				foreach(GameObject go in destroyThese)
				{
					createdEffectList.Remove(go);
					Destroy(go);
				}
				
				destroyThese.Clear();
				
			}
		}
			
	}
}
