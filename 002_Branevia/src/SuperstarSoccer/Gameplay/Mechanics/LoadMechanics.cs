/*
 * Instantiates the mechanics prefab, and the power-ups prefab when one is assigned, as children of
 * this object with a zeroed local transform, then removes itself.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics
{
    public class LoadMechanics : MonoBehaviour
    {
        #region UI Members

        public GameObject Mechanics;
        public GameObject PowerUps;

        #endregion
        
        void Awake()
        {
            var mechanics = Instantiate(Mechanics);
            mechanics.transform.parent = transform;
            mechanics.transform.localPosition = Vector3.zero;
            mechanics.transform.localRotation = Quaternion.identity;
            mechanics.transform.localScale = Vector3.one;

            if (PowerUps != null)
            {
                var powers = Instantiate(PowerUps);
                powers.transform.parent = transform;
                powers.transform.localPosition = Vector3.zero;
                powers.transform.localRotation = Quaternion.identity;
                powers.transform.localScale = Vector3.one;
            }
            
            // Only this component is destroyed, not its GameObject, so the spawned children stay
            // and loading happens once.
            Destroy(this);
        }
    }
}
