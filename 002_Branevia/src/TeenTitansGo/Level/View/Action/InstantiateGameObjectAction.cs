/*
 * Spawns one instance of every listed prefab and places each at the position and rotation of a
 * transform that RandomTools picks from m_Location. Each prefab gets its own pick, so several
 * instances may share a spot.
 */
using System.Collections.Generic;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Action
{
    public class InstantiateGameObjectAction : TriggerAction
    {
        [SerializeField]
        private List<GameObject> m_prefabs;
        [SerializeField]
        private List<Transform> m_Location;
        [SerializeField]
        private bool m_enableAfterInstantiation;

        public override void Action()
        {
            foreach (GameObject prefab in m_prefabs)
            {
                Transform location = RandomTools.GetRandomItem<Transform>(m_Location, null);
                GameObject instance = Instantiate<GameObject>(prefab);
                instance.transform.position = location.position;
                instance.transform.rotation = location.rotation;

                if (m_enableAfterInstantiation)
                {
                    // This only ever activates. With the flag off, the instance keeps whatever
                    // active state the prefab has.
                    instance.SetActive(true);
                }
            }
        }
    }
}
