/*
 * An empty MonoBehaviour in the test namespace, with no members or behaviour.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Platform.v10.Test
{
    class NamesTest : MonoBehaviour
    {
    }
}
