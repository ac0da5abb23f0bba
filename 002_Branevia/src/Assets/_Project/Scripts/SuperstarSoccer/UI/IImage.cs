/*
 * Abstract base for components that load an image given its name.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Assets._Project.Scripts.SuperstarSoccer.UI
{
	public abstract class IImage : MonoBehaviour
	{
		public abstract void Load(string pImageName);
	}
}
