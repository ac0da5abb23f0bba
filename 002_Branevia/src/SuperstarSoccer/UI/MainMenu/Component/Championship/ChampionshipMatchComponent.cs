/*
 * Drives one bracket match widget: a left and a right captain cell plus optional connector-string
 * animators. Initialize must run first; it spawns both cells from the pool under the two parents
 * and gives them animator overrides. SetupMatch then works out each cell's state and player number
 * from the match, pushes them to the cells along with captain and score, and sets that side's
 * string animator. Animated setups of matches that include the player are deferred through
 * CoroutineTools.InvokeLater.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.SuperstarSoccer.Match;
using Branevia.Utilities;
using Branevia.Utilities.Components;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship
{
    public class ChampionshipMatchComponent : MonoBehaviour 
    {
        /// <summary>
        /// When either parent is unassigned, Initialize replaces both with this object's first and
        /// second children, so those children must exist then.
        /// </summary>
        [Header("Leave as \"None\" unless it's a Final Match")]
        public Transform LeftMatchParent;
        public Transform RightMatchParent;

        /// <summary>
        /// Both string animators are optional; SetupCell skips a null one.
        /// </summary>
        [Header("\"Strings\"")]
        public Animator LeftMatchString;
        public Animator RightMatchString;

        [Header("Force specific animation controller")]
        public EForcedController ForceController = EForcedController.None; //Used only by the final match

        /// <summary>
        /// Assigned only in Initialize; SetupMatch uses them directly.
        /// </summary>
        private ChampionshipCaptainCellComponent m_leftMatchCell;
        private ChampionshipCaptainCellComponent m_rightMatchCell;

        public enum EForcedController
        {
            None,
            UpController,
            DownController
        }

        public void Initialize(GameObject p_container, AnimatorOverrideController p_upController, AnimatorOverrideController p_downController)
        {
            if (LeftMatchParent == null || RightMatchParent == null)
            {
                LeftMatchParent = transform.GetChild(0);
                RightMatchParent = transform.GetChild(1);
            }

            //Controller assignment
            AnimatorOverrideController leftController;
            AnimatorOverrideController rightController;
            // By default left gets the up controller and right the down one; the forced modes give
            // both cells the same controller.
            switch(ForceController)
            {
                case EForcedController.UpController:
                    leftController = p_upController;
                    rightController = p_upController;
                    break;
                
                case EForcedController.DownController:
                    leftController = p_downController;
                    rightController = p_downController;
                    break;
                    
                default:
                    leftController = p_upController;
                    rightController = p_downController;
                    break;
            }
            
            GameObject leftCell = ObjectPool.Spawn(p_container, LeftMatchParent);
            GameObject rightCell = ObjectPool.Spawn(p_container, RightMatchParent);

            leftCell.transform.localScale = Vector3.one;
            rightCell.transform.localScale = Vector3.one;

            m_leftMatchCell = leftCell.GetComponent<ChampionshipCaptainCellComponent>();
            m_rightMatchCell = rightCell.GetComponent<ChampionshipCaptainCellComponent>();

            m_leftMatchCell.gameObject.SetActive(true);
            m_rightMatchCell.gameObject.SetActive(true);

            // AnimatorOverride must be set before Initialize, since the cell's Initialize only
            // applies what it finds in that field; a null value leaves the spawned animator
            // unchanged.
            m_leftMatchCell.AnimatorOverride = leftController;
            m_rightMatchCell.AnimatorOverride = rightController;

            m_leftMatchCell.Initialize();
            m_rightMatchCell.Initialize();
        }

        public void SetupMatch(ChampionshipMatch p_match, CharacterModel p_playerCaptain, bool p_instantTransition)
        {
            int playerID = GetPlayerID(p_match, p_playerCaptain, FieldSide.Left); //1 if left side is the player's, 2 if not, 3 if doesn't have player

            // Only player matches (ID 1 or 2) that are not instant are deferred, with a delay of
            // 1, and both cells are set in that one call; the return keeps them from also being
            // set now.
            if (!p_instantTransition && playerID < 3)
            {
                CoroutineTools.InvokeLater(1, () =>
                {
                    SetupCell(m_leftMatchCell, p_match, p_playerCaptain, FieldSide.Left, p_instantTransition);
                    SetupCell(m_rightMatchCell, p_match, p_playerCaptain, FieldSide.Right, p_instantTransition);
                });
                return;
            }
            
            SetupCell(m_leftMatchCell, p_match, p_playerCaptain, FieldSide.Left, p_instantTransition);
            SetupCell(m_rightMatchCell, p_match, p_playerCaptain, FieldSide.Right, p_instantTransition);
        }

        private void SetupCell(ChampionshipCaptainCellComponent p_cell, ChampionshipMatch p_match, CharacterModel p_playerCaptain, FieldSide p_side, bool p_instantTransition)
        {
            // Activated first so the cell's SetupCell usually finds it active; if a parent is
            // still inactive, the cell stores the state and replays it on its next enable.
            p_cell.gameObject.SetActive(true);
            ECaptainCellState cellState = GetCellState(p_match, p_playerCaptain, p_side);
            int playerID = GetPlayerID(p_match, p_playerCaptain, p_side);

            p_cell.SetupCell(cellState, playerID, p_instantTransition);
            p_cell.ShowCaptain(p_match.GetCaptain(p_side));
            p_cell.ShowScore(p_match.GetScore(p_side));

            // Won gets the player number (1 own side, 2 other side, 3 player absent) only for
            // Highlighted cells; every other state resets it to 0.
            Animator sign = p_side == FieldSide.Left ? LeftMatchString : RightMatchString;
            if (sign != null)
            {
                switch (cellState)
                {
                    case ECaptainCellState.Highlighted:
                        sign.SetInteger("Won", playerID);
                        break;
                    default:
                        sign.SetInteger("Won", 0);
                        break;
                }
            }
        }

        private int GetPlayerID(ChampionshipMatch p_match, CharacterModel p_playerCaptain, FieldSide p_cellSide)
        {
            // Example: player captain A in match A vs B gives the left cell 1 and the right cell
            // 2; in match C vs D both cells get 3.
            return p_match.GetCaptain(p_cellSide) == p_playerCaptain ? 1 : p_match.HasCaptain(p_playerCaptain) ? 2 : 3;
        }

        private ECaptainCellState GetCellState(ChampionshipMatch p_match, CharacterModel p_playerCaptain, FieldSide p_cellSide)
        {
            // A match that is not ready shows Empty on both sides; all the cases below need a
            // ready match.
            if (p_match.IsReady)
            {
                if (p_match.HasCaptain(p_playerCaptain))
                {
                    // Round of 16 only: in the player's match the winning side stays Highlighted,
                    // so A beating B gives left Highlighted and right Defeat, where a later round
                    // gives Victory and Defeat.
                    if (p_match.ChampionshipStage == (int)ChampionshipStage.RoundOf16
                        && p_match.WinnerCaptain == p_match.GetCaptain(p_cellSide))
                    {
                        return ECaptainCellState.Highlighted;
                    }

                    if (p_match.WinnerCaptain == CharacterModel.None)
                    {
                        //Show highlighted if it hasn't been decided yet
                        return ECaptainCellState.Highlighted;
                    }
                }

                // Reached for matches without the player and for decided player matches; an
                // undecided match highlights both sides either way.
                if (p_match.WinnerCaptain == CharacterModel.None)
                {
                    //Show highlighted if it hasn't been decided yet
                    return ECaptainCellState.Highlighted;
                }

                // Decided match: the winner's side shows Victory and the other side Defeat.
                if (p_match.WinnerCaptain == p_match.GetCaptain(p_cellSide))
                {
                    return ECaptainCellState.Victory;
                }

                return ECaptainCellState.Defeat;
            }

            //Match is not ready yet
            return ECaptainCellState.Empty;
        }
    }
}
