/*
 * Swaps the texture on this object's RawImage for one loaded by name from Resources. A coroutine
 * hides the image, by an alpha fade or by disabling it. It then runs an optional callback and
 * unloads the old texture. After an optional test delay, it loads the new texture asynchronously
 * and shows the image again. The last requested name is kept, so re-enabling the object reloads it
 * if the texture was cleared.
 */
using System;
using System.Collections;
using Assets._Project.Scripts.SuperstarSoccer.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.Utilities
{
    [RequireComponent(typeof(RawImage))]
    public class RawImageTextureLoader : IImage
    {
        public bool DoFadeInOut;
        public float FadeOutTime = 0.1f;
        public float FadeInTime = 0.2f;

        [Header("Testing")]
        public float LoadDelay = 0;


        /// <summary>
        /// The image component
        /// </summary>
        private RawImage _image;

        /// <summary>
        /// The name of the current image being used
        /// </summary>
        private string _currentImageName;

        /// <summary>
        /// Callback event for doing something after the image is made invisible: Example (Disable RawImage)
        /// </summary>
        private Action _onInvisibleCallback;

        public override void Load(string pImageName)
        {
            LoadTextureByName(pImageName);
        }

        /// <summary>
        /// Load the new texture
        /// </summary>
        /// <param name="pImageName"></param>
        /// <param name="pOnInvisibleCallback"> The callback that will get called when the image alpha is zero</param>
        public void LoadTextureByName(string pImageName, Action pOnInvisibleCallback = null)
        {
            // The RawImage is fetched lazily, because Load may be called before this component's
            // own lifecycle methods run.
            if (_image == null)
            {
                _image = GetComponent<RawImage>();
            }

            _currentImageName = pImageName;
            // Overwrites any earlier callback, so only the latest request's callback is kept.
            _onInvisibleCallback = pOnInvisibleCallback;
            StartCoroutine(LoadTexture(pImageName));
        }

        public void UnloadTexture()
        {
            if (_image == null)
            {
                _image = GetComponent<RawImage>();
            }

            // The texture is detached from the image before Resources.UnloadAsset frees it.
            if (_image.texture != null)
            {
                var previousTexture = _image.texture;
                _image.texture = null;
                Resources.UnloadAsset(previousTexture);
            }
        }
        
        void OnEnable()
        {
            // A null _image means no load has happened yet, so there is no name to restore.
            if (_image != null && _image.texture == null)
            {
                LoadTextureByName(_currentImageName);
            }
        }

        private IEnumerator LoadTexture(string pImageName)
        {
            if (DoFadeInOut)
            {
                // Fades alpha to zero without regard to timeScale, then waits out the fade before
                // anything else runs.
                _image.CrossFadeAlpha(0, FadeOutTime, true);
                yield return new WaitForSeconds(FadeOutTime);                
            }
            else
                _image.enabled = false;

            // Runs while the image is invisible and before the old texture is unloaded.
            if (_onInvisibleCallback != null)
                _onInvisibleCallback();

            UnloadTexture();

            if (LoadDelay > 0)
                yield return new WaitForSeconds(LoadDelay);
            // The name is a path under a Resources folder. The load yields until it completes. If
            // the asset is missing or not a Texture, the image gets null.
            ResourceRequest request = Resources.LoadAsync(pImageName);
            yield return request;
            _image.texture = request.asset as Texture;

            // Fades alpha back to 1, reversing the earlier fade-out.
            if (DoFadeInOut)
                _image.CrossFadeAlpha(1, FadeInTime, true);
            else
                _image.enabled = true;
        }
    }
}
