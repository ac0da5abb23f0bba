/*
 * Creates GameObjects, empty or from a prefab, and puts them under a parent chosen by category.
 * One instance, registered in Awake, supplies the parents from serialized fields. The static
 * creators need that instance to exist before they are called.
 */
using UnityEngine;

namespace Branevia.Engine.Unity
{
    public class GameObjectFactory : MonoBehaviour
    {
        private static GameObjectFactory m_instance;

        [SerializeField]
        private GameObject m_environmentParent;
        [SerializeField]
        private GameObject m_actorParent;
        [SerializeField]
        private GameObject m_effectParent;
        [SerializeField]
        private GameObject m_uiParent;

        public enum Type
        {
            Controller,
            Environment,
            Actor,
            Effect,
            UI
        }

        public static GameObjectFactory Instance
        {
            get
            {
                return m_instance;
            }
        }

        public static GameObject CreateEmptyGameObject(string p_name, Type p_type)
        {
            var go = new GameObject(p_name);
            SetParent(go, p_type);

            return go;
        }

        public static GameObject CreateGameObjectFromPrefab(GameObject p_prefab, Type p_type)
        {
            var go = Instantiate(p_prefab) as GameObject;
            SetParent(go, p_type);

            return go;
        }

        private static void SetParent(GameObject p_gameObject, Type p_type)
        {
            GameObject parent = null;
            switch (p_type)
            {
                case Type.Controller:
                    // Controller objects go under the factory's own parent, so the factory object
                    // must have a parent transform.
                    parent = Instance.transform.parent.gameObject;
                    break;
                case Type.Environment:
                    parent = Instance.m_environmentParent;
                    break;
                case Type.Actor:
                    parent = Instance.m_actorParent;
                    break;
                case Type.Effect:
                    parent = Instance.m_effectParent;
                    break;
                case Type.UI:
                    parent = Instance.m_uiParent;
                    break;
            }

            // A category whose serialized parent is unassigned falls back to the factory's own
            // transform. For example, an Effect object with no effect parent set ends up under the
            // factory.
            if (parent != null)
            {
                p_gameObject.transform.parent = parent.transform;
            }
            else
            {
                p_gameObject.transform.parent = Instance.transform;
            }
        }
        
        void Awake()
        {
            // A duplicate removes only its own component and leaves the first instance in place.
            // OnDestroy clears the static field only for that first instance.
            if (m_instance != null)
            {
                Destroy(this);
                return;
            }

            m_instance = this;
        }

        void OnDestroy()
        {
            if (m_instance == this)
            {
                m_instance = null;
            }
        }
    }
}
