/*
 * Spawns targets on timers while ShooterGamePanel is in GAME state, driven each frame by the
 * panel's gameUpdate. Live targets are kept in a list so resetTargets can destroy leftovers, and
 * the static DestroyTarget removes them as they are shot or caught. One timer releases a regular
 * target every 0.5 s and a second releases reload stars at growing gaps. AmmofreeShoot birds fly
 * in from the sides or sit in pipes gathered from pipeHolder, and JunkYardShoot bottles are thrown
 * tumbling from further out. Start reads ShooterGamePanel.instance, so the panel's Awake must have
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shooter
{
    public class ShooterTargetManager : MonoBehaviour
    {
        /// <summary>
        /// Regular targets spawn every 0.5 s of game time; reload stars first after 4 s, then at
        /// gaps growing by 4 s each.
        /// </summary>
        const float SpawnDelayReset = 0.5f;
        const float SpawnStarDelay = 4f;
		/// <summary>
		/// Speed ranges for JunkYardShoot bottles, thrown inward and upward from x ±15.
		/// </summary>
		const float bottleMinXVel = 11f;
		const float bottleMaxXVel = 16f;
		const float bottleMinYVel = 11f;
		const float bottleMaxYVel = 14f;

        public GameObject[] targetPrefabs;
        public GameObject reloadPrefab;

        /// <summary>
        /// Every spawned target still alive, so resetTargets can destroy leftovers; DestroyTarget
        /// removes entries.
        /// </summary>
        [HideInInspector]
        List<GameObject> targets;

        /// <summary>
        /// Pipe slots, the grandchildren of pipeHolder, each holding at most one vertical bird.
        /// </summary>
        List<GameObject> pipes;

        /// <summary>
        /// Used by shot targets and ShooterTargetCatcher; objects outside the list, such as
        /// wall-bottle targets, are just destroyed. Needs instance, set in Start.
        /// </summary>
        public static void DestroyTarget(GameObject target)
        {
            if (instance.targets.Contains(target))
                instance.targets.Remove(target);
            Destroy(target);
        }

        float spawnDelay;
        float starDelay;
        int starSpawnCount;
        static ShooterTargetManager instance;

        /// <summary>
        /// Box collider sizes applied to spawned birds and vertical birds, replacing the prefab's.
        /// </summary>
        readonly Vector3 birdColliderSize = new Vector3(1.25f, 1.25f, 1f);
        readonly Vector3 vertBirdColliderSize = new Vector3(1.25f, 1.25f, 1f);

        // Use this for initialization
        void Start()
        {
            targets = new List<GameObject>();
            instance = this;
            resetTargets();




            pipes = new List<GameObject>();
            // Pipes are gathered only in AmmofreeShoot, where vertical birds appear.
            if (ShooterGamePanel.ThisGame == GameID.AmmofreeShoot) {
                foreach (Transform t1 in ShooterGamePanel.instance.pipeHolder.transform) {
                foreach (Transform t2 in t1)
                    pipes.Add(t2.gameObject);
                }
            }
        }

		public void resetTargets()
        {
			// targets is still null if ShooterGamePanel's ResetGame runs before this manager's
			// Start; then only the timers are reset.
			if (targets != null) {
				foreach (GameObject go in targets) {
					// Destroyed objects compare equal to null in Unity, so they are skipped.
					if (go != null)
						Destroy (go);
				}
				targets.Clear ();
			}
            spawnDelay = SpawnDelayReset;
            starDelay = SpawnStarDelay;
            starSpawnCount = 0;
        }

        // Updates list of targets
        void updateTargets()
        {
            spawnDelay -= Time.deltaTime;
            if (spawnDelay <= 0)
            {
                spawnDelay = SpawnDelayReset;

                GameObject go = targetPrefabs[Random.Range(0, targetPrefabs.Length)];
				GameObject t = NGUITools.AddChild(this.gameObject, go);
                targets.Add(t);
                t.transform.localScale = go.transform.localScale;
                t.layer = go.layer;

                // The side is chosen 50/50; the target enters there and moves toward the other
                // side.
                bool left = Random.value < 0.5f;
                if (ShooterGamePanel.ThisGame == GameID.AmmofreeShoot) {
                    ShooterTarget st = t.GetComponent<ShooterTarget>();
                    // Vertical birds are placed in pipes instead of flying in from the side.
                    if (st != null && st.type == TargetType.VerticalBird) {
                        spawnVerticalBird(t);
                    }
                    else {

                        if (st != null) {
                            if (st.type == TargetType.Bird)
                                ((BoxCollider)t.collider).size = birdColliderSize;
                        }

                        // Right-side spawns are mirrored on x, since they move toward negative x.
                        if (!left) {
                            Vector3 tscale = t.transform.localScale;
                            tscale.x = -tscale.x;
                            t.transform.localScale = tscale;
                        }

                        // Left spawns sit at x -9, z -2 and right ones at x 9, z 2, with y from -2
                        // to 2; speed is 5 to 8 inward and 2 to 4 upward.
                        t.transform.localPosition = new Vector3(left ? -9 : 9, Random.Range(-2f, 2f), left ? -2 : 2);
                        if (left) {
                            t.rigidbody.velocity = new Vector3(Random.Range(5f, 8f), Random.Range(2f, 4f), 0);
                        }
                        else {
                            t.rigidbody.velocity = new Vector3(Random.Range(-5f, -8f), Random.Range(2f, 4f), 0);
                        }
                    }
                }
                else {
                    // JunkYard Shoot!!!
                    t.transform.localPosition = new Vector3(left ? -15 : 15, Random.Range(-1f, 3f), left ? -2 : 2);
                    // Bottles start at y -1 to 3 and are thrown at 11 to 16 inward and 11 to 14
                    // upward, tumbling.
                    if (left) {
						t.rigidbody.velocity = new Vector3(Random.Range(bottleMinXVel, bottleMaxXVel), Random.Range(bottleMinYVel, bottleMaxYVel), 0);
                    }
                    else {
						t.rigidbody.velocity = new Vector3(Random.Range(-bottleMinXVel, -bottleMaxXVel), Random.Range(bottleMinYVel, bottleMaxYVel), 0);
                    }
                    t.rigidbody.angularVelocity = new Vector3(2, 2, 2);
                }
            }

            starDelay -= Time.deltaTime;
            // starSpawnCount grows on every expiry even when no star spawns, so expiries come at
            // 4, 8, 16 and 28 s of play.
            if (starDelay <= 0) {
                starSpawnCount++;
                // A reload star spawns only while ammoCount is below 20.
                if (ShooterGamePanel.instance.ammoCount < 20) {
                    GameObject t;
                    targets.Add(t = NGUITools.AddChild(this.gameObject, reloadPrefab));
                    bool left = Random.value < 0.5f;
                    if (ShooterGamePanel.ThisGame == GameID.AmmofreeShoot) {
                        // Stars get a fixed scale, 5 in AmmofreeShoot and 10 in JunkYardShoot,
                        // instead of the prefab's.
                        t.transform.localScale = Vector3.one * 5;
                        if (!left) {
                            Vector3 tscale = t.transform.localScale;
                            tscale.x = -tscale.x;
                            t.transform.localScale = tscale;
                        }

                        t.transform.localPosition = new Vector3(left ? -9 : 9, Random.Range(3f, 1f), left ? -2 : 2);
                        if (left) {
                            t.rigidbody.velocity = new Vector3(Random.Range(6f, 8f), Random.Range(5f, 7f), 0);
                        }
                        else {
                            t.rigidbody.velocity = new Vector3(Random.Range(-6f, -8f), Random.Range(5f, 7f), 0);
                        }
                    }
                    else {
                        t.transform.localScale = Vector3.one * 10;
                        // JunkYardShoot stars enter high, at y 9 to 12, at a fixed speed of 18
                        // across and 2 up.
                        t.transform.localPosition = new Vector3(left ? -15 : 15, Random.Range(9f, 12f), left ? -2 : 2);
                        if (left) {
                            t.rigidbody.velocity = new Vector3(18, 2, 0);
                        }
                        else {
                            t.rigidbody.velocity = new Vector3(-18, 2, 0);
                        }
                        t.rigidbody.angularVelocity = new Vector3(2, 2, 2);
                    }
                }
                starDelay = SpawnStarDelay * starSpawnCount;
            }
        }

        /// <summary>
        /// Places a just-spawned bird in a free pipe; the bird is removed and destroyed when
        /// pipeHolder is missing or no free pipe is found.
        /// </summary>
        void spawnVerticalBird(GameObject bird) {
            if (ShooterGamePanel.instance.pipeHolder == null) {
                Debug.Log("Can't spawn vertical birds without pipes!!!");
                targets.Remove(bird);
                Destroy(bird);
                return;
            }

            GameObject pipe;
            // Up to 20 random picks look for a pipe with no child, that is, no bird; if every pick
            // is taken the bird is dropped.
            int tryCount = 20;
            do {
                pipe = pipes[Random.Range(0, pipes.Count)];
                tryCount--;
            } while (pipe.transform.childCount > 0 && tryCount > 0);

            if (pipe.transform.childCount > 0) {
                targets.Remove(bird);
                Destroy(bird);
                return;
            }

            bird.transform.parent = pipe.transform;
            Vector3 pos = Vector3.zero;
            Vector3 scale = bird.transform.localScale;
            pos.y = -0.2f;
            // Pipes above the centre hold the bird upside down at y 0.2, the others upright at y
            // -0.2.
            if (pipe.transform.localPosition.y > 0) {
                scale.y *= -1;
                pos.y = 0.2f;
            }
            if (Random.value < 0.5f) {
                scale.x *= -1;
            }
            bird.transform.localScale = scale;
            bird.transform.localPosition = pos;
            ((BoxCollider)bird.collider).size = vertBirdColliderSize;
        }

        /// <summary>
        /// Only spawns while the panel is in GAME state.
        /// </summary>
        public void gameUpdate()
        {
            if (ShooterGamePanel.instance.gameState != GAMESTATE.GAME)
                return;

            updateTargets();
        }
    }
}
