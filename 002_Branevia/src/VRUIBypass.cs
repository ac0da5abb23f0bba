/*
 * Moves the HUD and Result canvases between screen-space overlay and a world-space layout for a VR
 * rig, switches cameras and audio listeners to match, and can start a match directly. Awake
 * records the HUD's original transform and a reference canvas's transform. Start waits one frame,
 * sets up the OVR rig, the SteamVR rig or the flat cameras, waits another frame, and then may
 * launch a game mode. Update later undoes the VR layout once, after no VR device is reported.
 */
using Branevia;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.UI.Ingame;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VR;

public class VRUIBypass : MonoBehaviour
{
    public MatchFlowPrototypeView MatchFlow;
    public GameObject HUD;
    public GameObject Result;
    public List<Camera> CameraList = new List<Camera>();
    [Space]
    public GameObject VR_HUD_REF;        // The Canvas Object, on the root of your camera
    public Transform VR_PARENT;
    public Transform UI_PARENT;
    [Space]
	public GameObject Crosshair;
    public GameObject OVR_CamRIG;
    public GameObject SteamVR;
    public Camera OVR_Camera;
    [Space]
    public bool VR_ENABLED = true;
    public HMD VR_HMD = HMD.SteamVR;
    [Space]
    public Selection VRStartOption;
    /// <summary>
    /// Start reads these private properties rather than the public VR_ENABLED and VRStartOption
    /// fields. Because m_VR_ENABLED returns false, Start takes the non-VR branch, and because of
    /// Selectable, the launch step makes no MatchFlow call.
    /// </summary>
    private bool m_VR_ENABLED => false;
    private Selection m_VRStartOption => Selection.Selectable;


    /// <summary>
    /// Awake fills the Save values with the HUD's local transform and the VR values with
    /// VR_HUD_REF's transform. The world-space branches and the revert in Update read them.
    /// </summary>
    private Vector3 HUD_SCALE_Save, HUD_POS_Save;
    private Quaternion HUD_ROT_Save;
    private Vector3 HUD_SCALE_VR, HUD_POS_VR;
    private Quaternion HUD_ROT_VR;
    /// <summary>
    /// Stays true until Update has done the no-device revert, so that revert runs at most once.
    /// </summary>
    private bool once;

    private void VRLog(string p_message)
    {
    }
    private void Awake()
    {
        // HUD, Crosshair and VR_HUD_REF must be assigned and the canvases must carry
        // RectTransforms, or Awake fails with an exception.
        HUD_POS_Save = HUD.GetComponent<RectTransform>().localPosition;
        HUD_SCALE_Save = HUD.GetComponent<RectTransform>().localScale;
        HUD_ROT_Save = HUD.GetComponent<RectTransform>().localRotation;
		Crosshair.SetActive(false);
        // Position and rotation are world values, while scale is local; the VR branches write them
        // back the same way.
        HUD_SCALE_VR = VR_HUD_REF.GetComponent<RectTransform>().transform.localScale;
        HUD_POS_VR = VR_HUD_REF.GetComponent<RectTransform>().transform.position;
        HUD_ROT_VR = VR_HUD_REF.GetComponent<RectTransform>().transform.rotation;
        once = true;
    }
    private IEnumerator Start()
    {

        // Render the first frame with camera settings before activating VR:
        yield return null;
        // The OVR camera's listener is switched off first, and each branch then turns on only the
        // listeners for the view it uses.
        var OVRaudioListener = OVR_Camera.GetComponent<AudioListener>();
        OVRaudioListener.enabled = false;

        // OVR path: turns on VR output and its listener, recenters tracking, disables the flat
        // cameras and the SteamVR rig, then moves both canvases into world space under VR_PARENT.
        if (m_VR_ENABLED && VR_HMD == HMD.OVR)
        {
            VRSettings.enabled = true;
            OVRaudioListener.enabled = true;
			InputTracking.Recenter();
            VRLog("...VR Tracking Recentered to current pose...");

            foreach (var cam in CameraList)
            {
                cam.enabled = false;
                var audioListener = cam.GetComponent<AudioListener>();

                if (audioListener != null)
                {
                    audioListener.enabled = false;
                }
            }
            SteamVR.GetComponentInChildren<AudioListener>().enabled = false;
            SteamVR.SetActive(false);

            HUD.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace; // Switch Canvas to World-Space for VR
            HUD.transform.parent = VR_PARENT;
            // The offsets from the reference position place the HUD 4 units below it and Result 4
            // units above it, both 12 units along world Z.
            HUD.GetComponent<RectTransform>().position = HUD_POS_VR + new Vector3(0, -4, 12);
            HUD.GetComponent<RectTransform>().rotation = HUD_ROT_VR;
            HUD.GetComponent<RectTransform>().localScale = HUD_SCALE_VR;
            Result.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace; // Switch Canvas to World-Space for VR
            Result.transform.parent = VR_PARENT;
            Result.GetComponent<RectTransform>().position = HUD_POS_VR + new Vector3(0, 4, 12);
            Result.GetComponent<RectTransform>().rotation = HUD_ROT_VR;
            Result.GetComponent<RectTransform>().localScale = HUD_SCALE_VR;

            VRLog("___|-OculusVR activated-|___");
        }
        else if (m_VR_ENABLED && VR_HMD == HMD.SteamVR)
        {
            SteamVR.SetActive(true);
            SteamVR.GetComponentInChildren<AudioListener>().enabled = true;
            foreach (var cam in CameraList)
            {
                cam.enabled = false;
                var audioListener = cam.GetComponent<AudioListener>();

                if (audioListener != null)
                {
                    audioListener.enabled = false;
                }
            }
            HUD.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace; // Switch Canvas to World-Space for VR
            HUD.transform.parent = VR_PARENT;
            HUD.GetComponent<RectTransform>().position = HUD_POS_VR + new Vector3(0, -4, 12);
            HUD.GetComponent<RectTransform>().rotation = HUD_ROT_VR;
            HUD.GetComponent<RectTransform>().localScale = HUD_SCALE_VR;

            Result.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace; // Switch Canvas to World-Space for VR
            Result.transform.parent = VR_PARENT;
            Result.GetComponent<RectTransform>().position = HUD_POS_VR + new Vector3(0, 4, 12);
            Result.GetComponent<RectTransform>().rotation = HUD_ROT_VR;
            Result.GetComponent<RectTransform>().localScale = HUD_SCALE_VR;

            VRLog("___|-SteamVR activated-|___");
        }
        else
        {
            // Non-VR path: hides both rigs, turns VR output off, and re-enables every camera in
            // CameraList together with its listener. The canvases keep their scene setup.
            if (OVR_Camera != null) OVR_Camera.gameObject.SetActive(false);
            if (SteamVR != null) SteamVR.gameObject.SetActive(false);
            VRSettings.enabled = false;
            OVRaudioListener.enabled = false;
            foreach (var cam in CameraList)
            {
                cam.enabled = true;
                var audioListener = cam.GetComponent<AudioListener>();

                if (audioListener != null)
                {
                    audioListener.enabled = true;
                }
            }
            VRLog("___|-VR not activated-|___");
        }
        // Waits one more frame after the camera switch before any match is launched.
        yield return null;

        // A match is started here only when the game flow is not the normal one, and the MatchFlow
        // entry point is picked from m_VRStartOption; Selectable calls none of them.
        if (!GameFlowFacade.IsNormalFlow)
        {
            if (m_VRStartOption == Selection.AI)
            {
                MatchFlow.StartSinglePlayerGame();
                VRLog(">>>Singleplayer launched" );
            }
            else if (m_VRStartOption == Selection.Local_VS)
            {
                MatchFlow.StartMultiplayerLocalGame();
                VRLog(">>>Local Versus launched");
            }
            else if (m_VRStartOption == Selection.Online_VS)
            {
                MatchFlow.StartMultiplayerInternetFlow();
                VRLog(">>>Online Versus launched");
            }
            else
            {
                VRLog(">>>Selection screen launched");
            }
            
        }
        
    }
    

    private void Update()
    {
        // On the first frame with no VR device present, this restores the flat cameras and
        // listeners and puts both canvases back under UI_PARENT in overlay mode, using the HUD's
        // saved transform values.
        if (VRDevice.isPresent == false && once)
        {
            AudioListener OVRaudioListener = OVR_Camera.GetComponent<AudioListener>();
            if (OVR_Camera != null) OVR_Camera.gameObject.SetActive(false);
            VRSettings.enabled = false;
            OVRaudioListener.enabled = false;
            foreach (var cam in CameraList)
            {
                cam.enabled = true;
                var audioListener = cam.GetComponent<AudioListener>();

                if (audioListener != null)
                {
                    audioListener.enabled = true;
                }
            }
            HUD.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay; // Switch back Canvas to Overlay for NoVR
            HUD.transform.parent = UI_PARENT;
            HUD.GetComponent<RectTransform>().localPosition = HUD_POS_Save;
            HUD.GetComponent<RectTransform>().localRotation = HUD_ROT_Save;
            HUD.GetComponent<RectTransform>().localScale = HUD_SCALE_Save;
            Result.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay; // Switch back Canvas to Overlay for NoVR
            Result.transform.parent = UI_PARENT;
            Result.GetComponent<RectTransform>().position = HUD_POS_Save;
            Result.GetComponent<RectTransform>().rotation = HUD_ROT_Save;
            Result.GetComponent<RectTransform>().localScale = HUD_SCALE_Save;
            once = false;
            VRLog("___|-OVR disconnected-|___");
        }
    }

    /// <summary>
    /// Chooses which rig Start sets up when VR is on.
    /// </summary>
    public enum HMD
    {
        OVR = 0,
        SteamVR = 1
    }

    /// <summary>
    /// Maps to the MatchFlow start calls in Start; Selectable means no call.
    /// </summary>
    public enum Selection
    {
        Selectable = 0,
        AI = 1,
        Local_VS = 2,
        Online_VS = 3
    }
}
