/*
 * Recolors scene materials for both teams once match loading finishes. The captain models from
 * MatchController choose a palette per side, and the right side asks for the secondary palette
 * when both captains are the same model. Each color slot index pairs a material group in
 * LeftTeamMaterials and RightTeamMaterials with a color from the matching palette. Every material
 * in a group is cloned, tinted, and swapped into each renderer that shares it, disabled renderers
 * included, so the original material objects keep their colors.
 */
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using Branevia.Utilities;

namespace Branevia.SuperstarSoccer.Environment
{
    [ExecuteInEditMode]
    public class TeamColors : MonoBehaviour
    {
        [System.Serializable]
        public class TeamColorEntry
        {
            public string Name = "Team Color";
            public List<Material> Materials = new List<Material>();

            public TeamColorEntry(string p_name = "New Color")
            {
                Name = p_name;
            }
        }

        [System.Serializable]
        public class PaletteEntry
        {
            public bool Secondary;
            public CharacterModel Captain = CharacterModel.Finn;
            public List<Color> TeamColors = new List<Color>();
        }

        public List<string> Colors = new List<string>();

        public List<TeamColorEntry> LeftTeamMaterials = new List<TeamColorEntry>();
        public List<TeamColorEntry> RightTeamMaterials = new List<TeamColorEntry>();
        public List<PaletteEntry> TeamPalettes = new List<PaletteEntry>();

        /// <summary>
        /// Returns the captain's palette whose Secondary flag matches, otherwise that captain's
        /// first palette, otherwise the first palette overall; it returns null only when
        /// TeamPalettes is empty. Example: with [Finn primary, Finn secondary] and a secondary
        /// request for Finn, the first entry is taken, then replaced by the second, and the loop
        /// stops.
        /// </summary>
        private PaletteEntry GetPalette(CharacterModel p_captain, bool p_secondary)
        {
            PaletteEntry palette = null;

            for (int i = 0; i < TeamPalettes.Count; i++)
            {
                if (TeamPalettes[i].Captain == p_captain)
                {
                    if (palette == null || TeamPalettes[i].Secondary == p_secondary)
                    {
                        palette = TeamPalettes[i];
                        if (TeamPalettes[i].Secondary == p_secondary)
                            break;
                    }
                }
            }

            if (palette == null && TeamPalettes.Count > 0)
            {
                palette = TeamPalettes[0];
            }
            return palette;
        }

        #region Event handling

        private void OnEnable()
        {
            Signals.Match.OnMatchLoadingFinished.AddListener(HandleMatchLoadingFinished);
        }

        private void OnDisable()
        {
            Signals.Match.OnMatchLoadingFinished.RemoveListener(HandleMatchLoadingFinished);
        }

        private void HandleMatchLoadingFinished()
        {
            ApplyColors();
        }

        #endregion

        private void ApplyColors()
        {
            CharacterModel leftCaptainModel = MatchController.LeftSideCaptain;
            CharacterModel rightCaptainModel = MatchController.RightSideCaptain;

            // In a mirror match both sides would otherwise get identical colors, so the right side
            // takes the captain's secondary palette.
            bool useSecondaryRight = leftCaptainModel == rightCaptainModel;

            PaletteEntry paletteLeft = GetPalette(leftCaptainModel, false);
            PaletteEntry paletteRight = GetPalette(rightCaptainModel, useSecondaryRight);

            // Colors only sets the slot count; each index must exist in both material lists and in
            // both palettes' TeamColors.
            for (int i = 0; i < Colors.Count; i++)
            {
                ReplaceMaterials(LeftTeamMaterials[i].Materials, paletteLeft.TeamColors[i]);
                ReplaceMaterials(RightTeamMaterials[i].Materials, paletteRight.TeamColors[i]);
            }
        }

        /// <summary>
        /// Maps each original material to a tinted clone, then walks every renderer and replaces
        /// any shared material slot found in that map.
        /// </summary>
        private void ReplaceMaterials(List<Material> p_materialsToChange, Color p_teamColor)
        {
            var newMatDict = new Dictionary<Material, Material>();

            for (int i = 0; i < p_materialsToChange.Count; i++)
            {
                Material oldMaterial = p_materialsToChange[i];
                Material newMaterial = GameObject.Instantiate(oldMaterial);

                // Property preference is _TeamColor, then _TintColor, then the material's main
                // color.
                if (newMaterial.HasProperty("_TeamColor"))
                {
                    newMaterial.SetColor("_TeamColor", p_teamColor);
                }
                else if (newMaterial.HasProperty("_TintColor"))
                {
                    newMaterial.SetColor("_TintColor", p_teamColor);
                }
                else
                {
                    newMaterial.color = p_teamColor;
                }

                // Instantiate appends "(Clone)" to the name; cutting from the last "(" drops it.
                // Example: "Shirt(Clone)" becomes "Shirt (Duplicated for TeamColor)".
                newMaterial.name = newMaterial.name.Remove(newMaterial.name.LastIndexOf("(")) + " (Duplicated for TeamColor)";
                // Add throws if the same material appears twice in one group.
                newMatDict.Add(oldMaterial, newMaterial);
            }

            var rendererList = new List<Renderer>();
            GameObjectTools.FindObjectsOfTypeIncludeDisabled(rendererList);
            foreach (var rend in rendererList)
            {
                var sharedMaterials = rend.sharedMaterials;
                bool materialChanged = false;

                for (int j = 0; j < sharedMaterials.Length; j++)
                {
                    if (sharedMaterials[j] == null)
                        continue;

                    Material newMaterial;
                    if (newMatDict.TryGetValue(sharedMaterials[j], out newMaterial))
                    {
                        materialChanged = true;
                        sharedMaterials[j] = newMaterial;
                    }
                }
                // sharedMaterials hands back a copy of the array, so the edited array has to be
                // assigned back, and only renderers that changed are written.
                if (materialChanged)
                {
                    rend.sharedMaterials = sharedMaterials;
                }
            }
        }

        private void Awake()
        {
            Signals.Match.OnMatchLoadingFinished.AddListener(HandleMatchLoadingFinished);
        }
    }
}
