/*
 * Draws a club quest progress track measured in pips: a background sized for every rewarded match,
 * a bar for victories so far, a marker with the coin reward at the next reward threshold, and one
 * prize pip at each threshold. ConsolidatePrizePipList keeps the pooled prize pip count equal to
 * the number of rewards before the pips are positioned.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Clubs
{
  public class ClubScreenQuestComponent : MonoBehaviour
  {
    public Text NumberVictoriesLabel;
    public Text QuestRewardLabel;

    public RectTransform MatchPipsBackgroundRect;
    public RectTransform VictoryPipsRect;
    public RectTransform RewardRect;
    public RectTransform PrizePipParent;

    public GameObject PrizePipPrefab;
    public float PipSize = 12;

    private List<GameObject> m_prizePipInstances = new List<GameObject>();

    /// <summary>
    /// Formats with comma groups of three and no decimals, so 12500 becomes 12,500.
    /// </summary>
    private static readonly NumberFormatInfo m_nfi = new NumberFormatInfo()
    { 
      NumberGroupSizes      = new int[]{3}, 
      NumberGroupSeparator  = ",", 
      NumberDecimalDigits   = 0 
    };
    public void SetupClubQuest( int p_numberVictories, int p_gamesPerReward, int p_maxRewards, int p_coinsPerReward )
    {
      // The label shows the raw count, and the cap on the next line affects only the bar and the
      // marker; for example, 15 wins with 3 games per reward and 4 rewards shows 15 but draws 12.
      NumberVictoriesLabel.text = p_numberVictories.ToString();
      p_numberVictories = Mathf.Min( p_numberVictories, p_gamesPerReward* p_maxRewards );


      // set min size to represent ALL rewarded match pips
      var matchBgSize = MatchPipsBackgroundRect.sizeDelta;
      // Adds two extra pips of width: with 3 games per reward, 4 rewards and PipSize 12, the width
      // is (12 + 2) * 12 = 168.
      matchBgSize.x   = ( p_gamesPerReward * p_maxRewards + 2 ) * PipSize;
      MatchPipsBackgroundRect.sizeDelta = matchBgSize;

      // set the win pips visualizer to the same width that the1 gaps
      var currentSize = VictoryPipsRect.sizeDelta;
      currentSize.x   = p_numberVictories * PipSize;
      VictoryPipsRect.sizeDelta = currentSize;

      // check if we still have rewards available, and place the value label in the correct position
      if ( p_numberVictories >= p_gamesPerReward * p_maxRewards )
      {
        // set reward component to false
        RewardRect.gameObject.SetActive( false );
      }
      else
      {
        // set reward component to true
        RewardRect.gameObject.SetActive( true );

        // Rounds down to the last threshold reached and adds one step: 5 wins at 3 per reward
        // gives 3 * 1 + 3 = 6, and exactly 6 wins gives 9, so the marker sits past the current
        // count.
        int victoriesTarget   = p_gamesPerReward * (p_numberVictories / p_gamesPerReward) + p_gamesPerReward;
        var rewardTransform   = RewardRect.anchoredPosition;
        rewardTransform.x     = victoriesTarget * PipSize;
        RewardRect.anchoredPosition = rewardTransform;
        QuestRewardLabel.text = p_coinsPerReward.ToString( "N", m_nfi );
      }

      // generate prize pips
      ConsolidatePrizePipList( p_maxRewards );
      for( int i = 0; i < p_maxRewards; ++i )
      {
        var rect = m_prizePipInstances[i].transform as RectTransform;
        // Pip i sits on the last match of reward i + 1: with 3 games per reward and PipSize 12,
        // the pips land at 24, 60, 96 and 132.
        rect.anchoredPosition = new Vector2 ( ( p_gamesPerReward * ( i + 1 ) - 1 ) * PipSize, 0.0f );
        m_prizePipInstances[i].SetActive( true );
      }
    }

    /// <summary>
    /// Hides every pip, then removes pips from the front or instantiates new ones until the count
    /// equals p_trueSize; the caller re-activates the pips it uses.
    /// </summary>
    private void ConsolidatePrizePipList( int p_trueSize )
    {
      for( int i = 0; i < m_prizePipInstances.Count; ++i )
      {
        m_prizePipInstances[i].SetActive( false );
      }

      if ( m_prizePipInstances.Count == p_trueSize )
      {
        return;
      }

      if ( m_prizePipInstances.Count > p_trueSize )
      {
        int removeAmount = m_prizePipInstances.Count - p_trueSize;
        for ( int i = 0; i < removeAmount; ++i )
        {
          Destroy( m_prizePipInstances[0] );
          m_prizePipInstances.RemoveAt( 0 );
        }
      }
      else
      {
        int addAmount = p_trueSize - m_prizePipInstances.Count;
        for ( int i = 0; i < addAmount; ++i )
        {
          var instance = Instantiate( PrizePipPrefab );
          // SetParent keeps the world position, so the local position and scale are reset
          // afterwards.
          instance.transform.SetParent( PrizePipParent );
          instance.transform.localPosition = Vector3.zero;
          instance.transform.localScale = Vector3.one;
          m_prizePipInstances.Add( instance );
        }
      }
    }
  }
}
