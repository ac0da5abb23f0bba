/*
 * Each time the object is enabled, refreshes a rank label. The root object is shown only for an
 * online account with a rank above zero, but the label text is formatted either way.
 */
using Branevia.SuperstarSoccer.Profile;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Project.Scripts.SuperstarSoccer.UI.Component
{
    public class PlayerRankLabel : MonoBehaviour
    {
        public GameObject DisableRoot;
        public Text RankLabel;

        void OnEnable()
        {
            var hasRank = ProfileFacade.HasOnlineAccount();
            var rank = ProfileFacade.GetPlayerRanking();
            DisableRoot.SetActive(hasRank && rank > 0);
            RankLabel.text = string.Format(TextLocalization.Get("my_rank").ToUpperInvariant(), rank);
        }
    }
}
