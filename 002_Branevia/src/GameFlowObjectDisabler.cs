/*
 * Hides this GameObject on start-up when the active scene's name differs, ignoring case, from the
 * stored scene name, or when GameFlowFacade reports normal flow. A separate flag hides it after
 * any later level load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using Branevia.SuperstarSoccer.GameFlow.Facade;

public class GameFlowObjectDisabler : MonoBehaviour
{
	[SerializeField] private bool m_disableOnNormalFlow = false;
	[SerializeField] private bool m_disableOnLevelLoad = false;

	[FormerlySerializedAs("m_disableOnSceneName")]
	[SerializeField] private bool m_disableOnDifferentScene = false;
	[FormerlySerializedAs("m_sceneName")]
	[SerializeField] private string m_originalSceneName = "";

	private void Awake()
	{
		// && binds tighter than ||, so each flag guards only its own test: a scene mismatch with
		// m_disableOnDifferentScene set, or normal flow with m_disableOnNormalFlow set.
		if (m_disableOnDifferentScene && !SceneManager.GetActiveScene().name.Equals(m_originalSceneName, System.StringComparison.OrdinalIgnoreCase) ||
		    m_disableOnNormalFlow && GameFlowFacade.IsNormalFlow)
		{
			gameObject.SetActive(false);
		}
	}


	void OnLevelWasLoaded(int p_level)
	{
		if (m_disableOnLevelLoad)
		{
			gameObject.SetActive(false);
		}
	}
}
