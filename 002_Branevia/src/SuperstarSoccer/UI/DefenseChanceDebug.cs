/*
 * Declares a MonoBehaviour with an empty Update, so the component has no behaviour of its own.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI
{
    public class DefenseChanceDebug : MonoBehaviour
    {
        void Update()
        {
        }

    }

}
