/*
 * Copies a text asset's contents into the sibling `Text` each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
	[RequireComponent(typeof(Text))]
	public class VersionInfoComponent : MonoBehaviour
	{
		public TextAsset VersionInfoAsset;


		private void OnEnable()
		{
			// With no asset assigned, the `Text` keeps whatever it already shows.
			if (VersionInfoAsset != null)
			{
				GetComponent<Text>().text = VersionInfoAsset.text;
			}
		}
	}
}
