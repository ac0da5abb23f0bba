/*
 * Mirrors an InControl touch stick with two instantiated visuals, a ring and a knob. Start spawns
 * both under this object on the virtual-joystick layer and cancels inherited scale. Each Update
 * scales each visual to its touch sprite's world size and moves it to the sprite's position.
 * Update then cancels inherited scale again, so changes made in edit mode are followed.
 */
using Branevia.Utilities;
using InControl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.VirtualInput
{
    public class VirtualStickChaser : MonoBehaviour
    {
        public GameObject RingPrefab;
        public GameObject KnobPrefab;

        GameObject m_ring;
        GameObject m_knob;

        RectTransform m_ringRect;
        RectTransform m_knobRect;

        TouchStickControl m_chase;


        void Start()
        {
            m_chase = GetComponent<TouchStickControl>();

            //Verify possibly unassigned components
            SetupComponent(RingPrefab, out m_ring, out m_ringRect);
            SetupComponent(KnobPrefab, out m_knob, out m_knobRect);

            //Fix parent scale for 1 to 1 world to control ratio
            FixGlobalScale();
        }

        void Update()
        {
            //Update both components
            ChaseComponent(m_chase.ring, m_ring, m_ringRect);
            ChaseComponent(m_chase.knob, m_knob, m_knobRect);

            //For edit mode
            FixGlobalScale();
        }

        /// <summary>
        /// Instantiates the prefab with its local position and rotation reset under this object. It
        /// returns the instance and its RectTransform through out parameters.
        /// </summary>
        void SetupComponent(GameObject p_prefab, out GameObject p_instance, out RectTransform p_rect)
        {
            p_instance = Instantiate(p_prefab);

            p_instance.transform.SetParent(transform, false);
            p_instance.transform.localPosition = Vector3.zero;
            p_instance.transform.localRotation = Quaternion.identity;

            GameObjectTools.MoveToLayerRecursive(p_instance, "InControlVirtualJoystick");

            p_rect = p_instance.GetComponent<RectTransform>();
        }

        /// <summary>
        /// The scale is the sprite's world size over the rect size, so a 1.5-unit ring over a
        /// 150-unit rect scales by 0.01. This equals world scale because the parent's lossy scale
        /// is kept at 1.
        /// </summary>
        void ChaseComponent(TouchSprite p_component, GameObject p_instance, RectTransform p_rect)
        {
            Vector2 l_ringSize = p_component.WorldSize;
            l_ringSize.x /= p_rect.rect.size.x;
            l_ringSize.y /= p_rect.rect.size.y;

            p_instance.transform.localScale = new Vector3(l_ringSize.x, l_ringSize.y, 1.0f);
            p_instance.transform.position = p_component.Position;
        }

        /// <summary>
        /// Dividing local by lossy scale makes this object's lossy scale 1. Once it is 1, repeated
        /// calls leave the local scale unchanged.
        /// </summary>
        void FixGlobalScale()
        {
            Vector3 l_inverseScale = transform.lossyScale;
            Vector3 l_localScale = transform.localScale;

            l_inverseScale.x = l_localScale.x / l_inverseScale.x;
            l_inverseScale.y = l_localScale.y / l_inverseScale.y;
            l_inverseScale.z = l_localScale.z / l_inverseScale.z;

            transform.localScale = l_inverseScale;
        }
    }
}
