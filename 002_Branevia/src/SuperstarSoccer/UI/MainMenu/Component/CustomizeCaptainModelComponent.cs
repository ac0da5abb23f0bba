/*
 * Shows the 3D character being customized and lets the player spin it. InternalInitialize destroys
 * items left on the previous model, builds the new one through CharacterContainer and points the
 * camera at the screen. EquipItem then keeps at most one spawned item per category in m_itemMap.
 * Dragging rotates the model directly, and releasing hands the last drag step to Update, which
 * lets the spin coast to a stop. A fast enough drag marks a stun that plays once the coast slows
 * down.
 */
using System;
using System.Collections.Generic;
using Branevia.Sound;
using Branevia.SuperstarSoccer.AttachableItems;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Sound;
using Branevia.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class CustomizeCaptainModelComponent: MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler
    {
        [Header ("Character Container")]
        public Camera CharacterCamera;
        public CharacterContainerComponent CharacterContainer;

        private bool m_isRotating;
        private float m_deltaRotation;
        private float m_deceleration;
        private bool m_shouldStun;
        private bool m_canBeStunned;

        public string CharacterTriggerName = "CharacterSelectIdle";

        [Header ("Rotation Configuration")]
        public float RotationSpeed = 75.0f;

        public float RotationDrag = 0.025f;

        public float RotationSpeedToStun = 500.0f;

        public float MaxRotationToStun = 20.0f;

        private CharacterModel m_currentCharacter = CharacterModel.None;
        private Dictionary<AttachableItemCategory, EquippedItem> m_itemMap = new Dictionary<AttachableItemCategory, EquippedItem> ();

        public void InitializeWithCaptain (CharacterModel p_captain)
        {
            InternalInitialize (p_captain, p_captain);
        }

        public void InitializeWithGoalkeeper (CharacterModel p_captain)
        {
            // The goalkeeper model is built, with the captain still passed to the container as the
            // second argument.
            InternalInitialize (CharacterModel.GoalKeeper, p_captain);
        }

        private void InternalInitialize (CharacterModel p_character, CharacterModel p_captain)
        {
            foreach (KeyValuePair<AttachableItemCategory, EquippedItem> tuple in m_itemMap)
            {
                tuple.Value.SpawnedItem.Detach ();
                DisposeItem (tuple.Value.SpawnedItem);
            }
            m_itemMap.Clear ();

            m_isRotating = false;
            m_canBeStunned = true;

            m_currentCharacter = p_character;
            CharacterContainer.InstantiateCharacter (p_character, p_captain, false);
            CharacterContainer.SetAnimatorTrigger (CharacterTriggerName);

            // Clearing only depth and rendering to the screen draws the model over whatever is
            // already behind it.
            CharacterCamera.clearFlags = CameraClearFlags.Depth;
            CharacterCamera.targetTexture = null;
            CharacterCamera.enabled = true;
            m_itemMap.Clear ();
        }

        public void ShowCharacter (bool p_show)
        {
            CharacterCamera.enabled = p_show;
            this.gameObject.SetActive (p_show);
        }

        public void EquipItem (string p_itemId, AttachableItemCategory p_slot)
        {
            EquippedItem currentItem;
            // An item already in the slot is removed before the new one is loaded, unless it has
            // the same ID.
            if (m_itemMap.TryGetValue(p_slot, out currentItem))
            {
                if (currentItem.ItemId == p_itemId)
                {
                    //same item already equipped on the slot
                    return;
                }
                //unequip current item on the slot
                m_itemMap.Remove (p_slot);
                currentItem.SpawnedItem.Detach ();
                DisposeItem (currentItem.SpawnedItem);
            }

            // A null or empty ID only unequips the slot.
            if (!String.IsNullOrEmpty(p_itemId))
            {
                AttachableItem fromResources = Resources.Load<AttachableItem> (p_itemId);
                AttachableItem instantiated = UnityEngine.Object.Instantiate (fromResources);
                // The instance is kept and recorded only if it attaches to the current model;
                // otherwise it is destroyed at once.
                if (instantiated.Attach (CharacterContainer.InstantiatedCharacter.transform, m_currentCharacter))
                {
                    instantiated.gameObject.MoveToLayerRecursive ("UI");
                    m_itemMap.Add(p_slot, new EquippedItem()
                        {
                            ItemId = p_itemId,
                            ItemPrefab = fromResources,
                            SpawnedItem = instantiated,
                        });
                }
                else
                {
                    UnityEngine.Object.Destroy (instantiated.gameObject);
                }
            }
        }

        private void DisposeItem(AttachableItem p_item)
        {
            UnityEngine.Object.Destroy (p_item.gameObject);
        }

        private void Update ()
        {
            if (m_isRotating)
            {
                // Worked example: a last drag step of 10 degrees with RotationDrag 0.025 at a
                // 0.016 s frame gives a deceleration of 15.625 degrees per second. At that frame
                // time each frame turns 0.25 degrees less, so the coast ends after about 40
                // frames, when the step crosses zero or drops below 0.01.
                float step = (m_deltaRotation - (m_deceleration * Time.unscaledDeltaTime));
                if (Mathf.Sign (step) != Mathf.Sign (m_deltaRotation) || Mathf.Abs (step) < 0.01f)
                {
                    m_isRotating = false;
                }
                else
                {
                    m_deltaRotation = step;
                    Quaternion quat = Quaternion.Euler(0.0f, m_deltaRotation, 0.0f);
                    CharacterContainer.Rotate(quat);
                }

                float speed = Mathf.Abs (step) / Time.deltaTime;

                if (m_shouldStun && m_canBeStunned)
                {
                    // A stun flagged during the drag fires once the coast falls below
                    // MaxRotationToStun degrees per second or ends, and it stops the spin.
                    if (speed < MaxRotationToStun || !m_isRotating)
                    {
                        m_deltaRotation = 0.0f;
                        m_isRotating = false;
                        m_shouldStun = false;
                        CharacterContainer.SetAnimatorTrigger ("Stun");
                        if (CharacterEnums.IsCaptain (m_currentCharacter))
                        {
                            DoctorAudio.Play (SoundNameFacade.VoiceOver.GetCaptainStunnedVO (m_currentCharacter));
                        }
                    }
                }
            }
        }

        private void OnDisable()
        {
            m_isRotating = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Horizontal drag is scaled by screen width: 192 pixels to the right on a 1920-wide
            // screen gives -0.1 times 75, a turn of -7.5 degrees about Y.
            float deltaRotation = -eventData.delta.x / UnityEngine.Screen.width * RotationSpeed;
            float speed = (Mathf.Abs (deltaRotation) / Time.deltaTime);
            // At 60 frames per second that example is 450 degrees per second, below the default
            // 500, so only a faster drag sets the stun flag. The flag stays set until Update
            // consumes it.
            if (speed > RotationSpeedToStun)
            {
                m_shouldStun = true;
            }
            Quaternion quat = Quaternion.Euler (0.0f, deltaRotation, 0.0f);
            CharacterContainer.Rotate (quat);
        }

        public void OnEndDrag (PointerEventData eventData)
        {
            m_isRotating = true;
            // The last drag step becomes the first coast step, and the deceleration is scaled so
            // each frame at this frame time takes RotationDrag of that step off.
            m_deltaRotation = (-eventData.delta.x / UnityEngine.Screen.width * RotationSpeed);
            m_deceleration = (RotationDrag * m_deltaRotation / Time.unscaledDeltaTime);
        }

        public void OnPointerDown (PointerEventData eventData)
        {
            // Touching the model stops any coasting spin.
            m_isRotating = false;
        }

        /// <summary>
        /// Records one equipped category: the ID used for the same-item check, the loaded prefab
        /// and the instance attached to the model.
        /// </summary>
        private struct EquippedItem
        {
            public string ItemId;
            public AttachableItem ItemPrefab;
            public AttachableItem SpawnedItem;
        }
    }
}
