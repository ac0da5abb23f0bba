/*
 * Moves one shared selection marker onto a given parent and local position, resets its scale to
 * one, and mirrors it with a 180-degree Y rotation when p_reverseGraphic is true, otherwise
 * clearing its rotation.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship
{
    public class ChampionshipSelectedCellComponent : MonoBehaviour 
    {
        public GameObject SelectedCellPrefab;

        public void SetSelectedCell(Transform p_parent, Vector3 p_localPosition, bool p_reverseGraphic)
        {
            SelectedCellPrefab.transform.SetParent(p_parent);
            SelectedCellPrefab.transform.localPosition = p_localPosition;
            SelectedCellPrefab.transform.localScale = Vector3.one; //Needed due to page rescaling effect
            if (p_reverseGraphic)
            {
                SelectedCellPrefab.transform.localRotation = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                SelectedCellPrefab.transform.localRotation = Quaternion.identity;
            }
        }
    }
}
