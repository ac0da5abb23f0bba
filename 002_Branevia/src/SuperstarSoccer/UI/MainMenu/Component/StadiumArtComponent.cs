/*
 * Shows a stadium's localized title and its art. ShowStadium sets the title from
 * LocalizationFacade. It then looks up the first list entry for that stadium and asks the texture
 * loader to load that entry's image by name. Once loading completes, the image is moved and
 * resized to match the entry's Rect when one is set. A stadium with no entry gets its title
 * updated but keeps the previous image.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class StadiumArtComponent : MonoBehaviour
    {
        #region Types
        /// <summary>
        /// One Inspector row linking a stadium to its image name and, optionally, a RectTransform
        /// whose position and size the image should copy.
        /// </summary>
        [Serializable]
        private struct StadiumImagePair
        {
            public StadiumModel Stadium;
            public RectTransform Rect;
            public string ImageName;
        }
        #endregion

        #region Editor
        [Header("Description")]
        [SerializeField]
        private Text m_title;

        [SerializeField]
        private RawImageTextureLoader m_image;

        [Header("Image List")]
        [SerializeField]
        private List<StadiumImagePair> m_stadiumImageList = new List<StadiumImagePair>();
        #endregion

        #region Public
        public void ShowStadium(StadiumModel p_stadium)
        {
            SetDescription(p_stadium);
            SetImage(p_stadium);
        }
        #endregion

        #region Private
        private void SetImage(StadiumModel p_stadium)
        {
            // Only the first matching entry is used, because of the break below.
            for (int i = 0; i < m_stadiumImageList.Count; i++)
            {
                var t_stadiumData = m_stadiumImageList[i];
                if (t_stadiumData.Stadium == p_stadium)
                {
                    // The layout change waits for the load callback, so the image is repositioned
                    // only after its texture arrives. The lambda keeps its own copy of this entry.
                    m_image.LoadTextureByName(t_stadiumData.ImageName, () =>
                        {
                            // Without a Rect, the image keeps its current position and size.
                            if (t_stadiumData.Rect != null)
                            {
                                RectTransform t_imageRect = m_image.GetComponent<RectTransform>();
                                t_imageRect.anchoredPosition = t_stadiumData.Rect.anchoredPosition;
                                t_imageRect.sizeDelta = t_stadiumData.Rect.sizeDelta;
                            }
                        });
                    break;
                }
            }
        }

        private void SetDescription(StadiumModel p_stadium)
        {
            m_title.text = LocalizationFacade.GetStadiumName(p_stadium);
        }
        #endregion
    }
}
