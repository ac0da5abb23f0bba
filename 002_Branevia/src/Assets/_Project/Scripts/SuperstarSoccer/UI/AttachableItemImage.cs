/*
 * Shows an attachable item's sprite on this object's required Image: Load fetches the Image on
 * first use, looks the item up by name and copies its sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Branevia.SuperstarSoccer.AttachableItems;

namespace Assets._Project.Scripts.SuperstarSoccer.UI
{
	[RequireComponent(typeof(Image))]
	public class AttachableItemImage : IImage
	{
		private Image _image;

		public override void Load(string pImageName)
		{
			if (_image == null)
				_image = GetComponent<Image>();

			_image.sprite = AttachableItemData.GetItem(pImageName).ItemSprite;
		}
	}
}
