using UnityEngine;

namespace Shooter {
	public class ShooterTargetCatcher : MonoBehaviour {

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}

        /// <summary>
        /// Every collider entering this trigger is destroyed and dropped from the target list.
        /// </summary>
        void OnTriggerEnter(Collider c)
        {
            ShooterTargetManager.DestroyTarget(c.transform.gameObject);
        }
	}
}
