/*
 * Prepares a character model and serves its per-model data at runtime. InitializeModel must run
 * first. It gives the uniformed renderers a private copy of the uniform, sets up captain props and
 * minion hair and skin, may merge meshes, collects the active renderers, gives most of their
 * materials per-instance copies, and attaches items. Each frame, Update reads the actor: it swaps
 * a cached highlight material list in or out for pass targets, and it refreshes every material
 * through HighlightSetter when the special, powerup or star-ball flag changes. Effect materials
 * are appended to one renderer on request and removed by restoring a snapshot.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Animation;
using Branevia.SuperstarSoccer.AttachableItems;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Environment;
using Branevia.Utilities;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Characters {
    public class CharacterModelInfo : ActorComponent<CharacterActor> {
        public Material HighlightMaterial;
        public Renderer EffectRenderer;
        public Transform BallPivot;
        public Transform HeadStrikeBallPivot;
        public Transform LeftHandPivot;
        public Transform RightHandPivot;
        public Transform SpecialPivot;
        public Transform VictimCenter;
        public Transform Root;
        public Transform RootMotionNode;
        public Transform HudIndicatorPivot;
        public Transform SpecialMoveDummyProp;
        public bool SpecialMovePropsStartEnabled = false;
        public Transform SpecialMovePropFXPrefab;
        public Transform SpecialMoveCaptainFXPrefab;
        public bool HasNewDribble;
        public bool HasNewTackle;
        public RuntimeAnimatorController UIAnimationController;
        public GameObject CharacterAudioGroups;
        public Texture2D CharacterPortraitTexture;
        public bool CompensateRootMotionAutomatically = false;

        /// <summary>
        /// Snapshot of EffectRenderer's materials, taken on the first AddEffectMaterials call and
        /// restored by RemoveEffectMaterials.
        /// </summary>
        private Material[] m_initialSharedMaterials;
        /// <summary>
        /// Reused buffer for the original plus effect materials; it only ever grows, so slots past
        /// the current count stay null.
        /// </summary>
        private Material[] m_effectSharedMaterials;
        /// <summary>
        /// Override pairs read from the animator's override controller on the first lookup and
        /// reused on every later call.
        /// </summary>
        private AnimationClipPair[] m_overrideClips;
        private HighlightSetter m_highlightSetter;
        /// <summary>
        /// Actor flags from the previous frame; Update compares against them to notice a change.
        /// </summary>
        private bool m_specialWasActive;
        private bool m_powerupWasActive;
        private bool m_starBallWasActive;

        public float DefaultWalkSpeed = 4f;
        public float DefaultRunningSpeed = 4f;
        public float DefaultSpecialRunningSpeed = 4f;
        public float CatchJumpDistance = 1.6f;
        public float PalmJumpDistance = 2f;

        public List<Component> SpecialMoveProps = new List<Component>();
        public List<Component> SpecialMovePropShadows = new List<Component>();
        public bool HasLoopedDribble = true;
        public bool HasLoopedTackle = true;

        public List<Renderer> UniformedRenderers = new List<Renderer>();
        /// <summary>
        /// Renderers that receive highlight and state updates: filled in InitializeModel, with
        /// destroyed entries pruned in Update.
        /// </summary>
        private List<Renderer> m_activeRenderers = new List<Renderer>();

        /// <summary>
        /// Per-renderer caches of the material arrays to use with the highlight off and on, built
        /// lazily by GetMaterialListForHighlight.
        /// </summary>
        private Dictionary<Renderer, Material[]> m_highlightDisabledMaterials = new Dictionary<Renderer, Material[]>();
        private Dictionary<Renderer, Material[]> m_highlightEnabledMaterials = new Dictionary<Renderer, Material[]>();

        public Transform FeetReference {
            get { return transform.parent; }
        }

        private bool m_highlightActive;
        /// <summary>
        /// Write-only. Assigning the current value does nothing; a new value gives every active
        /// renderer its cached list for that state.
        /// </summary>
        public bool HighlightActive {
            set {
                if (m_highlightActive != value) {
                    for (int i = 0; i < m_activeRenderers.Count; i++) {
                        m_activeRenderers[i].sharedMaterials = GetMaterialListForHighlight(m_activeRenderers[i], value);
                    }
                    m_highlightActive = value;
                }
            }
        }

        /// <summary>
        /// Returns the material array for the given highlight state, caching it per renderer and
        /// state from the renderer's materials at first request. With highlight on,
        /// HighlightMaterial is put in front if missing, e.g. [Skin, Hair] becomes [Highlight,
        /// Skin, Hair]. With highlight off and the material present, the first slot is dropped.
        /// Otherwise the current array is used as is. Once a renderer is cached, later changes to
        /// its materials are not seen.
        /// </summary>
        private Material[] GetMaterialListForHighlight(Renderer p_renderer, bool p_highlightActive) {
            Material[] materials;
            Dictionary<Renderer, Material[]> targetDictionary = p_highlightActive ? m_highlightEnabledMaterials : m_highlightDisabledMaterials;
            if (!targetDictionary.TryGetValue(p_renderer, out materials)) {
                Material[] inspectedMaterials = p_renderer.sharedMaterials;

                bool hasHighlightMaterial = inspectedMaterials.Contains(HighlightMaterial);
                if (!hasHighlightMaterial && p_highlightActive) {
                    materials = new Material[inspectedMaterials.Length + 1];
                    System.Array.Copy(inspectedMaterials, 0, materials, 1, inspectedMaterials.Length);
                    materials[0] = HighlightMaterial;
                }
                else if (hasHighlightMaterial && !p_highlightActive) {
                    materials = new Material[inspectedMaterials.Length - 1];
                    System.Array.Copy(inspectedMaterials, 1, materials, 0, inspectedMaterials.Length - 1);
                }
                else {
                    materials = inspectedMaterials;
                }

                targetDictionary.Add(p_renderer, materials);
            }
            return materials;
        }

        /// <summary>
        /// Shorthand that combines meshes, keeps offscreen updating off, destroys captain-specific
        /// items and generates captain FX.
        /// </summary>
        public void InitializeModel(CharacterModel p_character, CharacterModel p_captain, Material p_uniform, string p_minionNameKey = null, List<string> p_itemsToAttach = null) {
            InitializeModel(p_character, p_captain, p_uniform, p_minionNameKey, true, false, true, true, p_itemsToAttach);
        }

        public void InitializeModel(CharacterModel p_character, CharacterModel p_captain, Material p_uniform, string p_minionNameKey = null, bool p_combineMeshes = true, bool p_updateWhenOffscreen = false, bool p_destroyCaptainSpecificItems = true, bool p_generateCaptainSpecialFX = true, List<string> p_itemsToAttach = null) {
            // One copy of the uniform is shared by all uniformed renderers, so the skin texture
            // and shader keywords set below reach all of them without touching the source asset.
            Material uniformCopy = Instantiate(p_uniform);

            // Every slot of each uniformed renderer is replaced; the array read from
            // sharedMaterials has to be assigned back for the change to apply.
            for (int i = 0; i < UniformedRenderers.Count; ++i) {
                Material[] renderMats = UniformedRenderers[i].sharedMaterials;
                for (int j = 0; j < renderMats.Length; ++j) {
                    renderMats[j] = uniformCopy;
                }
                UniformedRenderers[i].sharedMaterials = renderMats;
            }

            // Includes inactive children, so props hidden in the prefab are updated too.
            foreach (CaptainBasedProp captainBasedProp in GetComponentsInChildren<CaptainBasedProp>(true)) {
                captainBasedProp.UpdateState(p_captain, p_destroyCaptainSpecificItems);
            }

            // The hair child whose name matches the appearance's hair mesh, ignoring case and
            // outer spaces, is shown. Every other hair is hidden, and also destroyed when
            // captain-specific items are destroyed. With no appearance found, all hair is hidden.
            if (p_minionNameKey != null) {
                MinionDictionary.MinionAppearance appearance = MinionDictionary.GetAppearance(p_minionNameKey, p_captain);

                foreach (MinionHair minionHair in GetComponentsInChildren<MinionHair>(true)) {
                    if (appearance != null && minionHair.Name.Trim().ToLower() == appearance.HairMeshName.Trim().ToLower()) {
                        minionHair.gameObject.SetActive(true);
                    }
                    else {
                        minionHair.gameObject.SetActive(false);

                        if (p_destroyCaptainSpecificItems) {
                            Destroy(minionHair.gameObject);
                        }
                    }
                }

                if (appearance != null) {
                    uniformCopy.mainTexture = appearance.SkinTexture;
                }
                // Replaces all shader keywords on the uniform copy with the one for the face type;
                // a face type outside the three cases leaves the list empty.
                if (appearance != null) {
                    List<string> keywords = new List<string>();
                    switch (appearance.FaceType) {
                        case MinionDictionary.FaceTypes.Male:
                            keywords.Add("GENDER_MALE");
                            break;
                        case MinionDictionary.FaceTypes.Female:
                            keywords.Add("GENDER_FEMALE");
                            break;
                        case MinionDictionary.FaceTypes.Asian:
                            keywords.Add("GENDER_CUSTOM");
                            break;
                    }
                    uniformCopy.shaderKeywords = keywords.ToArray();
                }
            }

            // The combiner is handed m_activeRenderers before the collection below, which then
            // adds only renderers not already listed.
            if (p_combineMeshes) {
                CharacterMeshCombiner combiner = GetComponent<CharacterMeshCombiner>();
                if (combiner != null) {
                    combiner.Combine(m_activeRenderers, p_updateWhenOffscreen);
                }
            }

            // Only active child renderers are found; any whose name contains "shadow" or "Shadow"
            // is left out of highlighting and state updates.
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; ++i) {
                if (renderers[i].name.Contains("shadow") || renderers[i].name.Contains("Shadow")) {
                    continue;
                }
                if (!m_activeRenderers.Contains(renderers[i])) {
                    m_activeRenderers.Add(renderers[i]);
                }
            }

            // Special move prop renderers are added from the explicit list, whether or not the
            // collection above found them.
            for (int i = 0; i < SpecialMoveProps.Count; ++i) {
                Renderer renderer = SpecialMoveProps[i].GetComponent<Renderer>();
                if (!m_activeRenderers.Contains(renderer)) {
                    m_activeRenderers.Add(renderer);
                }
            }

            // Gives each material a per-instance copy unless its name ends in ')'. Unity appends
            // "(Clone)" to instantiated objects, so uniformCopy, already on the uniformed
            // renderers, stays shared and is not copied again. Null renderers and empty slots are
            // skipped.
            for (int i = 0; i < m_activeRenderers.Count; ++i) {
                if (m_activeRenderers[i] == null) {
                    continue;
                }
                Material[] mats = m_activeRenderers[i].sharedMaterials;
                for (int j = 0; j < mats.Length; ++j) {
                    if (mats[j] == null) {
                        continue;
                    }
                    bool isPaletteMaterial = mats[j]. name.EndsWith(")");
                    if (!isPaletteMaterial)
                        mats[j] = Instantiate(mats[j]);
                }

                m_activeRenderers[i].sharedMaterials = mats;
            }

            // The base highlight goes on the uniform copy after all materials are in place; Update
            // later passes every material to this setter when actor state changes.
            m_highlightSetter = GetComponent<HighlightSetter>();
            if (m_highlightSetter != null) {
                m_highlightSetter.ApplyBaseHighlight(uniformCopy);
            }

            SetEnableOnSpecialMoveProps(SpecialMovePropsStartEnabled);

            // Captain FX is spawned as a child at the model's local origin.
            if (p_generateCaptainSpecialFX && SpecialMoveCaptainFXPrefab != null && CharacterEnums.IsCaptain(p_character)) {
                Transform captainSpecialFX = Instantiate(SpecialMoveCaptainFXPrefab);
                captainSpecialFX.parent = transform;
                captainSpecialFX.localPosition = Vector3.zero;
            }

            // An item is attached when the character is a captain and the item is not in the
            // goalkeeper category, or when the character is the goalkeeper and the item is. The
            // prefab is loaded from Resources by that name. An instance that fails to attach is
            // destroyed; one that attaches is moved, with its children, to the Player layer.
            if (p_itemsToAttach != null) {
                for (int i = 0; i < p_itemsToAttach.Count; ++i) {
                    bool isCharacterItem = AttachableItemData.GetItemCategory(p_itemsToAttach[i]) != AttachableItemCategory.Goalkeeper;
                    bool isGkItem = AttachableItemData.GetItemCategory(p_itemsToAttach[i]) == AttachableItemCategory.Goalkeeper;
                    bool attach = (CharacterEnums.IsCaptain(p_character) && isCharacterItem) || ((p_character == CharacterModel.GoalKeeper) && isGkItem);

                    if (attach) {
                        AttachableItem o = Resources.Load<AttachableItem>(p_itemsToAttach[i]);
                        if (o != null) {
                            AttachableItem card = Instantiate(o);
                            if (!card.Attach(transform, p_character)) {
                                Destroy(card.gameObject);
                            }
                            else {
                                card.gameObject.MoveToLayerRecursive("Player");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blends normal and special running speed by p_specialFactor (Mathf.Lerp clamps it to
        /// 0..1) and scales the result by Root's z scale. Example: speeds 4 and 6 with factor 0.5
        /// give 5, and a Root z scale of 1.2 makes it 6.
        /// </summary>
        public float GetModelRunningSpeed(float p_specialFactor) {
            float speed = Mathf.Lerp(DefaultRunningSpeed, DefaultSpecialRunningSpeed, p_specialFactor);
            if (Root != null) {
                return speed * Root.transform.localScale.z;
            }
            else {
                return speed;
            }
        }

        /// <summary>
        /// Returns null when no animator is found, and p_defaultClip when the controller is not an
        /// override controller. Otherwise it returns the override paired with p_defaultClip, or
        /// null if no pair has it as original. The pairs are read once and cached, so later
        /// controller swaps are not seen.
        /// </summary>
        public AnimationClip GetReplacementAnimationClip(AnimationClip p_defaultClip) {
            Animator animator = GetComponentInChildren<Animator>();
            if (animator == null) {
                return null;
            }

            AnimatorOverrideController overrideController = animator.runtimeAnimatorController as AnimatorOverrideController;
            if (overrideController == null) {
                return p_defaultClip;
            }

            if (m_overrideClips == null) {
                m_overrideClips = overrideController.clips;
            }
            for (int i = 0; i < m_overrideClips.Length; ++i) {
                if (m_overrideClips[i].originalClip == p_defaultClip) {
                    return m_overrideClips[i].overrideClip;
                }
            }

            return null;
        }

        /// <summary>
        /// Shows EffectRenderer's original materials followed by p_materials; each call replaces
        /// the previous effect set rather than adding to it. Example: 3 originals and 2 effects
        /// fill slots 0-2 and 3-4 of the 6-slot buffer, leaving slot 5 null.
        /// </summary>
        public void AddEffectMaterials(Material[] p_materials) {
            if (EffectRenderer == null) {
                return;
            }

            // Must come before the counts below, since it takes the snapshot and allocates the
            // buffer on first use.
            InitializeMaterialLists();

            int originalMatCount = m_initialSharedMaterials.Length;
            int effectMatCount = p_materials.Length;
            if (m_effectSharedMaterials.Length < originalMatCount + effectMatCount) {
                System.Array.Resize(ref m_effectSharedMaterials, originalMatCount + effectMatCount);
            }

            for (int i = 0; i < m_effectSharedMaterials.Length; ++i) {
                m_effectSharedMaterials[i] = null;
            }
            for (int i = 0; i < originalMatCount; ++i) {
                m_effectSharedMaterials[i] = m_initialSharedMaterials[i];
            }
            for (int i = 0; i < effectMatCount; ++i) {
                m_effectSharedMaterials[originalMatCount + i] = p_materials[i];
            }
            EffectRenderer.sharedMaterials = m_effectSharedMaterials;
        }

        public void RemoveEffectMaterials() {
            if (EffectRenderer == null) {
                return;
            }

            // Restores the snapshot taken by the first AddEffectMaterials call.
            EffectRenderer.sharedMaterials = m_initialSharedMaterials;
        }

        private void InitializeMaterialLists() {
            if (m_initialSharedMaterials != null) {
                return;
            }

            m_initialSharedMaterials = new Material[EffectRenderer.sharedMaterials.Length];
            for (int i = 0; i < EffectRenderer.sharedMaterials.Length; ++i) {
                m_initialSharedMaterials[i] = EffectRenderer.sharedMaterials[i];
            }

            // The buffer starts at twice the original count and grows in AddEffectMaterials only
            // when more slots are needed.
            m_effectSharedMaterials = new Material[m_initialSharedMaterials.Length * 2];
        }

        /// <summary>
        /// Props and prop shadows under a SpecialMovePropAnimation are skipped; only the others are
        /// switched here.
        /// </summary>
        public void SetEnableOnSpecialMoveProps(bool p_enable) {
            foreach (Component prop in SpecialMoveProps) {
                Renderer propRenderer = prop.GetComponent<Renderer>();
                if (propRenderer != null && propRenderer.GetComponentInParent<SpecialMovePropAnimation>() == null) {
                    propRenderer.enabled = p_enable;
                }
            }

            foreach (Component prop in SpecialMovePropShadows) {
                Renderer propRenderer = prop.GetComponent<Renderer>();
                if (propRenderer != null && propRenderer.GetComponentInParent<SpecialMovePropAnimation>() == null) {
                    propRenderer.enabled = p_enable;
                }
            }
        }

        /// <summary>
        /// Picks the hand that takes the ball. A low jump uses the hand on the jump side, and any
        /// other height uses the opposite hand. Any direction other than Left or Right uses the
        /// right hand.
        /// </summary>
        public Transform GetGoalkeeperBallPivot(GoalKeeperAgent.JumpDirectionType p_jumpDirection, GoalKeeperAgent.JumpHeightType p_jumpHeight) {
            Transform ballPivot = null;
            if (p_jumpDirection == GoalKeeperAgent.JumpDirectionType.Left) {
                if (p_jumpHeight == GoalKeeperAgent.JumpHeightType.Low) {
                    ballPivot = LeftHandPivot;
                }
                else {
                    ballPivot = RightHandPivot;
                }
            }
            else if (p_jumpDirection == GoalKeeperAgent.JumpDirectionType.Right) {
                if (p_jumpHeight == GoalKeeperAgent.JumpHeightType.Low) {
                    ballPivot = RightHandPivot;
                }
                else {
                    ballPivot = LeftHandPivot;
                }
            }
            else {
                ballPivot = RightHandPivot;
            }
            return ballPivot;
        }

        /// <summary>
        /// Moves this transform against RootMotionNode's local offset and rotation, cancelling
        /// animated horizontal travel; y ends as its previous value times scale. Example at scale
        /// 1: a node at (2, 0.5, 1) and an own y of 0.3 give local position (-2, 0.3, -1).
        /// </summary>
        public void CompensateRootMotionHorizontalMovement() {
            float scale = transform.localScale.z;
            Vector3 position = RootMotionNode.localPosition;
            position.y = -transform.localPosition.y;
            transform.localPosition = -position * scale;
            transform.localRotation = Quaternion.Inverse(RootMotionNode.localRotation);
        }

        void Update() {
            // Drops destroyed renderers; stepping i back keeps the entry that shifts into the
            // removed slot from being skipped.
            for (int i = 0; i < m_activeRenderers.Count; ++i) {
                if (m_activeRenderers[i] == null) {
                    m_activeRenderers.RemoveAt(i);
                    --i;
                }
            }

            if (Actor != null) {
                // Pass targets show the highlight material; the setter swaps materials only when
                // the value changes.
                HighlightActive = Actor.IsPassTarget;

                // Refreshes every material of every active renderer, but only on a frame where one
                // of the three flags differs from the previous frame.
                if (m_highlightSetter != null && (m_specialWasActive != Actor.IsSpecialMoveActive || m_powerupWasActive != Actor.IsPowerupActive || m_starBallWasActive != Actor.IsStarBallActive)) {
                    for (int i = 0; i < m_activeRenderers.Count; ++i) {
                        Material[] mats = m_activeRenderers[i].sharedMaterials;
                        for (int j = 0; j < mats.Length; ++j) {
                            m_highlightSetter.UpdateState(mats[j]);
                        }
                    }
                }
                m_specialWasActive = Actor.IsSpecialMoveActive;
                m_powerupWasActive = Actor.IsPowerupActive;
                m_starBallWasActive = Actor.IsStarBallActive;
            }
        }

        /// <summary>
        /// Runs after the frame's animation, so the compensation uses this frame's root motion node
        /// pose.
        /// </summary>
        void LateUpdate() {
            if (CompensateRootMotionAutomatically) {
                CompensateRootMotionHorizontalMovement();
            }
        }
    }
}
