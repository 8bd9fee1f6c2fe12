/*
 * Handles shots hitting the floor by logging the hit, playing effect 0 at the hit point and a
 * ricochet sound. The spark object starts hidden.
 */
using UnityEngine;

namespace Shooter
{
    public class ShooterFloor : MonoBehaviour
    {
        public GameObject sparkObject;
        // Start is called before the first frame update
        void Start()
        {
            sparkObject.SetActive(false);
        }

        private void ShotObject(Vector3 hitPoint)
        {
            Debug.Log("Hit Floor!");
            SwimmyFish.EffectManager.PlayEffect(0, hitPoint);
            AudioManager.PlaySFX(ShooterGamePanel.SFX_RICOCHET, 1f, 0f);
        }
    }
}
