/*
 * Drives one spawned target. Birds hide their renderer and flap upward at random intervals; any
 * type, on a ShotObject message from ShooterGamePanel's raycast, explodes, removes itself through
 * ShooterTargetManager and credits the hit, with reload containers adding five rounds or five
 * seconds.
 */
using UnityEngine;
using SwimmyFish;

namespace Shooter {
    public class ShooterTarget : MonoBehaviour {
        const float FlapDelayMin = 1f;
        const float FlapDelayMax = 2.5f;


        public TargetType type;

        Animator anim;
        float flapDelay;

        // Use this for initialization
        void Start() {
            if (type == TargetType.Bird) {
                renderer.enabled = false;
                flapDelay = 1f;
                anim = GetComponent<Animator>();
            }
        }

        // Update is called once per frame
        void Update() {
            if (type == TargetType.Bird) {
                flapDelay -= Time.deltaTime;
                // Each flap adds 15 to upward speed; the next comes 1 to 2.5 s later.
                if (flapDelay < 0) {
                    flapDelay = Random.Range(FlapDelayMin, FlapDelayMax);
                    Vector3 v = rigidbody.velocity;
                    v.y += 15;
                    rigidbody.velocity = v;
                    if (anim) {
                        anim.SetTrigger("OpenBeak");
                    }
                }
            }

        }

        void ShotObject(Vector3 hitPoint) {
            SendMessage("Explode");
            MeshExploder[] exploders = GetComponentsInChildren<MeshExploder>();
            foreach (MeshExploder e in exploders) {
                e.Explode();
            }
            // Destroy is deferred to the end of the frame, so the rest of this method still runs.
            ShooterTargetManager.DestroyTarget(gameObject);
            // Set before the event because HandleUpdateScore reads it to score the hit.
            ShooterGamePanel.lastTargetType = type;
            GameEventManager.TriggerUpdateScore();
            if (type == TargetType.AmmoContainer) {
                AudioManager.PlaySFX(ShooterGamePanel.SFX_RELOAD);
                if (ShooterGamePanel.ThisGame == GameID.AmmofreeShoot) {
                    ShooterGamePanel.instance.gameTimeLeft += 5;
                }
                else {
                    ShooterGamePanel.instance.ammoCount += 5;
                }
            }
            AudioManager.PlaySFX(ShooterGamePanel.SFX_EXPLODE);
        }
    }
}
