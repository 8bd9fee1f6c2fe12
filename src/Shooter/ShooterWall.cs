/*
 * Makes a shot that strikes the wall play a ricochet effect and sound and end the player's current
 * hit streak.
 */
using UnityEngine;
using SwimmyFish;

namespace Shooter {
    public class ShooterWall : MonoBehaviour{


        // Use this for initialization
        void Start () {
        }

        void ShotObject(Vector3 hitPoint) {
            EffectManager.PlayEffect(3, hitPoint);
            AudioManager.PlaySFX(ShooterGamePanel.SFX_RICOCHET);
            ShooterGamePanel.instance.ResetConsecutiveHits();

        }

    }
}
