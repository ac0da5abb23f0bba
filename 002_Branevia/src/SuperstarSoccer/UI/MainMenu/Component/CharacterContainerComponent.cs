/*
 * Shows a character preview model in a menu. InstantiateCharacter loads the character and captain
 * prefabs from Resources and parents the character under a generated pivot. It applies a
 * per-character offset, rotation and scale, dresses the model in the captain's uniform and
 * switches its animators to UI controllers. The new model first sits far below its spot, and after
 * one frame SetNewCharacter moves it into place and destroys the model it replaced. Update runs
 * every frame: it places the pivot at the base position plus a per-model extra offset, and it
 * delivers a pending animator trigger once all animators are initialized.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Environment.Particles;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Sound;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
  public class CharacterContainerComponent : MonoBehaviour
  {
    /// <summary>
    /// Inspector entry giving the placement for one character model; when
    /// OffsetAndRotationReference is set, GetOffsetForCharacter copies that transform's local
    /// values over Offset, Rotation and Scale.
    /// </summary>
    [System.Serializable]
    public class CaptainOffsetEntry
    {
      public CharacterModel Character;
      public Transform OffsetAndRotationReference;
      public Vector3 Offset;
      public Vector3 Rotation;
      /// <summary>
      /// Uniform scale for the pivot; values at or below 0.001, including the default zero, leave
      /// the pivot at scale one.
      /// </summary>
      public float Scale;
    }

    public List<CaptainOffsetEntry> CharacterOffsets = new List<CaptainOffsetEntry>();
    /// <summary>
    /// Added to the pivot position every frame in Update, one field per kid model; every other
    /// model gets no extra offset.
    /// </summary>
    public Vector3 ExtraOffensiveOffset = Vector3.zero;
    public Vector3 ExtraDefensiveOffset = Vector3.zero;
    public Vector3 ExtraPlaymakerOffset = Vector3.zero;

    /// <summary>
    /// Number of frames SetNewCharacter waits before moving the new model into view and destroying
    /// the old one.
    /// </summary>
    private const int m_framesToWait = 1;
    /// <summary>
    /// Holds the body animator first, then the gumball head animator if there is one; Update sets
    /// the Slow bool and the trigger on all of them.
    /// </summary>
    private List<Animator> m_characterAnimators = new List<Animator>();

    /// <summary>
    /// Model being replaced; it is kept until SetNewCharacter runs, then destroyed.
    /// </summary>
    private GameObject m_previousCharacter;
    private CharacterModel m_currentCharacterModel;
    private GameObject m_currentCharacter;
    private string m_currentMinionKey;

    /// <summary>
    /// Pivot position without the per-model extra offset; it includes m_hiddenCharacterOffset while
    /// m_characterHidden is true.
    /// </summary>
    private Vector3 m_baseLocalPosition;
    private Transform m_characterPivot;
    /// <summary>
    /// Pushes a new model 10000 units down for its first frame; for example, an entry offset of
    /// (0,1,0) gives a base of (0,-9999,0) until SetNewCharacter subtracts this back to (0,1,0).
    /// </summary>
    private Vector3 m_hiddenCharacterOffset = 10000f * Vector3.down;
    private bool m_characterHidden;

    /// <summary>
    /// m_triggerToSet is cleared by Update once delivered; m_lastTrigger is kept so
    /// SetSlowGumballMode can replay it.
    /// </summary>
    private string m_triggerToSet;
    private string m_lastTrigger;
    /// <summary>
    /// Sent as the Slow animator bool with every trigger Update delivers; nothing in this class
    /// sets it back to false.
    /// </summary>
    private bool m_setSlowMode;

    public GameObject InstantiatedCharacter { get { return m_currentCharacter; } }

    /// <summary>
    /// Returns the last entry whose Character matches, or a new entry with zero offset, rotation
    /// and scale. When the entry has a reference transform, that transform's local position, euler
    /// angles and x scale are written into the entry itself before it is returned.
    /// </summary>
    private CaptainOffsetEntry GetOffsetForCharacter( CharacterModel p_captain ) 
    {
      CaptainOffsetEntry result = null;
      for ( int k = 0; k < CharacterOffsets.Count; k++ ) 
      {
        if ( CharacterOffsets[k].Character == p_captain ) 
        {
          result = CharacterOffsets[k];
        }
      }

      if ( result == null )
      {
        result = new CaptainOffsetEntry();
      }

      if ( result.OffsetAndRotationReference != null )
      {
        result.Offset = result.OffsetAndRotationReference.localPosition;
        result.Rotation = result.OffsetAndRotationReference.localEulerAngles;
        result.Scale = result.OffsetAndRotationReference.localScale.x;
      }

      return result;
    }

    /// <summary>
    /// Destroys the model left over from an earlier InstantiateCharacter call; this runs at the
    /// start of each new call and again in SetNewCharacter.
    /// </summary>
    private void ClearPreviousCharacter()
    {
      // Destroy previous character instance
      if ( m_previousCharacter != null )
      {
        Destroy( m_previousCharacter.gameObject );
      }
    }

    /// <summary>
    /// m_currentCharacter is not reassigned, so the other methods see it as null only once Unity
    /// has finished destroying the object.
    /// </summary>
    public void ClearCharacter()
    {
      // Destroy current character instance
      if ( m_currentCharacter != null )
      {
        Destroy( m_currentCharacter );
      }
    }

    /// <summary>
    /// Loads the preview prefab for the model and instantiates it; a missing prefab is logged and
    /// yields null, which makes InstantiateCharacter stop.
    /// </summary>
    private GameObject GetCharacter( CharacterModel p_character )
    {
      var characterPrefab = Resources.Load<GameObject>( CharacterInfoFacade.GetResourcePathForPreviewModel( p_character ) );
      if ( characterPrefab == null )
      {
        Debug.LogError( $"[{nameof( CharacterContainerComponent )}] No UI prefab found for {p_character}" );
        return null;
      }
      return Instantiate( characterPrefab );
    }

    /// <summary>
    /// Re-dresses the current model in the given captain's uniform without rebuilding it, reusing
    /// the stored model and minion key; it does nothing before a model exists.
    /// </summary>
    public void ChangeMinionUniform( CharacterModel p_captain, bool p_useSecondaryUniform, bool p_combineMeshes )
    {
      if ( m_currentCharacter == null ) 
      {
        return;
      }

      GameObject captainPrefab = GetCaptainPrefab( p_captain );

      CharacterUniforms captainUniformInfo = captainPrefab.GetComponent<CharacterUniforms>();
      Material characterUniform = captainUniformInfo.GetUniform( m_currentCharacterModel, p_useSecondaryUniform, false );

      CharacterModelInfo characterInfo = m_currentCharacter.GetComponent<CharacterModelInfo>();

      characterInfo.InitializeModel(m_currentCharacterModel, p_captain, characterUniform, m_currentMinionKey, p_combineMeshes, false, false, false, null);
    }

    /// <summary>
    /// This also discards the rotation that InstantiateCharacter took from the offset entry.
    /// </summary>
    public void ResetRotation()
    {
      m_characterPivot.localRotation = Quaternion.identity;  
    }

    public void Rotate( Quaternion p_rotation )
    {
      // Composes onto the existing rotation in the pivot's local frame, so repeated calls
      // accumulate.
      m_characterPivot.localRotation *= p_rotation;
    }

    public void SetGumballHeadLookAtOverride( Vector3 p_lookAtPosition )
    {
      if ( m_currentCharacter != null )
      {
        GumballHeadController gumballController = m_currentCharacter.GetComponentInChildren<GumballHeadController>();
        if ( gumballController != null )
        {
          gumballController.SetLookAtOverride( p_lookAtPosition );
        }
      }
    }

    /// <summary>
    /// Replays the last trigger with Slow set to true, then disables the gumball head's own
    /// animator.
    /// </summary>
    public void SetSlowGumballMode()
    {
      m_setSlowMode = true;
      SetAnimatorTrigger( m_lastTrigger );

      GumballHeadController gumballController = m_currentCharacter.GetComponentInChildren<GumballHeadController>();
      if ( gumballController != null )
      {
        gumballController.GetComponentInChildren<Animator>().enabled = false;
      }
    }

    public void InstantiateCharacter( CharacterModel p_character, CharacterModel p_captain, bool p_secondaryUniform = false, string p_minionKey = null, bool p_updateWhenOffscreen = false, bool p_combineMeshes = true, bool p_destroyCaptainSpecificItems = true, bool p_equipProfileItems = true, List<string> p_customItemsToEquip = null )
    {
      // Destroys any model still pending from a previous call whose SetNewCharacter has not run
      // yet, then marks the current model as the one to remove once the new one is placed.
      ClearPreviousCharacter();
      m_previousCharacter = m_currentCharacter;

      if ( m_characterPivot == null )
      {
        m_characterPivot = new GameObject( "pivot" ).transform;
        m_characterPivot.parent = this.transform;
      }

      // Resets the pivot so that the last model's offset, rotation and scale do not carry over.
      m_characterPivot.localPosition = Vector3.zero;
      m_characterPivot.localRotation = Quaternion.identity;
      m_characterPivot.localScale    = Vector3.one;

      // The captain prefab is used only for its CharacterUniforms; if it is missing, the method
      // returns before a new model is created.
      GameObject captainPrefab = GetCaptainPrefab( p_captain );
      if ( captainPrefab == null )
      {
        Debug.LogError( $"[{nameof( CharacterContainerComponent )}] No UI prefab found for {p_captain}" );
        return;
      }

      m_currentCharacterModel = p_character;
      m_currentCharacter = GetCharacter( p_character );
      if ( m_currentCharacter == null )
      {
        return;
      }

      var particleDispatcher = m_currentCharacter.GetComponentInChildren<AnimationParticleDispatcher>();
      if ( particleDispatcher != null )
      {
        particleDispatcher.Deactivate();
      }

      m_currentMinionKey       = p_minionKey;
      CaptainOffsetEntry offsetEntry = GetOffsetForCharacter( p_character );

      m_currentCharacter.transform.parent      = m_characterPivot;
      // The model starts hidden: the base position includes the large downward offset until
      // SetNewCharacter removes it.
      m_baseLocalPosition                      = m_hiddenCharacterOffset + offsetEntry.Offset;
      m_characterHidden                        = true;
      m_characterPivot.localPosition           = m_baseLocalPosition;
      m_currentCharacter.transform.localPosition = Vector3.zero;

      m_characterPivot.transform.localEulerAngles = offsetEntry.Rotation;
      m_currentCharacter.transform.localScale  = Vector3.one;
      // Skips unset scales, so an entry with no reference transform and no explicit scale keeps
      // scale one.
      if ( offsetEntry.Scale > 0.001f )
      {
        m_characterPivot.localScale = offsetEntry.Scale * Vector3.one;
      }


      CharacterUniforms captainUniformInfo = captainPrefab.GetComponent<CharacterUniforms>();
      Material characterUniform = captainUniformInfo.GetUniform( p_character, p_secondaryUniform, true );


      CharacterModelInfo characterInfo = m_currentCharacter.GetComponent<CharacterModelInfo>();
      List<string> customItemsToEquip  = null;

      // Profile items take priority over p_customItemsToEquip; with neither, null is passed as the
      // item list.
      if ( p_equipProfileItems )
      {
        customItemsToEquip = new List<string>();
        ProfileFacade.GetEquippedAttachableItems( p_captain, customItemsToEquip );
      }
      else if ( p_customItemsToEquip != null )
      {
        customItemsToEquip = p_customItemsToEquip;
      }

      characterInfo.InitializeModel(p_character, p_captain, characterUniform, p_minionKey, p_combineMeshes, p_updateWhenOffscreen, p_destroyCaptainSpecificItems, false, customItemsToEquip);
      characterInfo.CompensateRootMotionAutomatically = true;

      // Set character layer to the same as the container layer
      var childs = m_currentCharacter.GetComponentsInChildren<Transform>(true);
      // Walks every descendant, inactive ones included, moving each to the container's layer and
      // deactivating any whose lowercased name contains smk or shadow.
      foreach (var child in childs )
      {
        child.gameObject.layer = gameObject.layer;

        //Hiding smoke and shadow in MainMenu.
        if( child.name.ToLower().Contains( "smk" ) )
        {
          child.gameObject.SetActive( false );
        }
        if( child.name.ToLower().Contains( "shadow" ) )
        {
          child.gameObject.SetActive( false );
        }
      }
      // Hook animator trigger events
      var characterAnimator = m_currentCharacter.GetComponent<Animator>();
      // Installs the UI controller and rebinds so the animator picks up the new controller;
      // AlwaysAnimate keeps it updating even when it is not visible.
      characterAnimator.runtimeAnimatorController = characterInfo.UIAnimationController;
      characterAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
      characterAnimator.Rebind();
      // The list is rebuilt for each model so that Update only triggers the new animators.
      m_characterAnimators.Clear();
      m_characterAnimators.Add(characterAnimator);

      var gumballHead = m_currentCharacter.GetComponentInChildren<GumballHeadController>();
      if ( gumballHead != null )
      {
        var headAnimator = gumballHead.GetComponentInChildren<Animator>();
        headAnimator.runtimeAnimatorController = gumballHead.UIAnimationController;
        m_characterAnimators.Add( headAnimator );
      }
      //Preventing the Animator to wait for audio events that are not actually going to be played.
      var soundDispatcher = m_currentCharacter.GetComponent<SoundEventDispatcher>();
      // Whether or not a dispatcher existed, soundDispatcher is null at the next check, so a
      // DummySoundEventDispatcher allowing only the stun sound is added every time.
      if( soundDispatcher != null )
      {
        Destroy(soundDispatcher);
        soundDispatcher = null;
      }

      if( soundDispatcher == null )
      {
        var dummySoundDispatcher = m_currentCharacter.AddComponent<DummySoundEventDispatcher>();
        dummySoundDispatcher.AddAllowedSound( "sfx_action_basicmovement_stun" );
      }

      //Disable gems
      for( int i = 0; i < m_currentCharacter.transform.childCount; ++i )
      {
        Transform child = m_currentCharacter.transform.GetChild( i );
        if( child.name.ToLowerInvariant().StartsWith( "amethystball" ) )
        {
          child.gameObject.SetActive( false );
        }
      }

      Branevia.Utilities.CoroutineTools.Invoke( SetNewCharacter );
    }

    private GameObject GetCaptainPrefab( CharacterModel p_captain )
    {
      return Resources.Load<GameObject>( CharacterInfoFacade.GetResourcePathForPreviewModel( p_captain ) );
    }

    /// <summary>
    /// Waits m_framesToWait frames before un-hiding the model; m_characterHidden makes the offset
    /// subtraction happen only once, even if several of these iterators overlap.
    /// </summary>
    private System.Collections.IEnumerator SetNewCharacter()
    {
      for( int i = 0; i < m_framesToWait; ++i ) 
      {
        yield return null;
      }
      // Remove trick offset to move character into place
      if ( m_characterHidden )
      {
        m_baseLocalPosition -= m_hiddenCharacterOffset;
        m_characterHidden = false;
      }

      ClearPreviousCharacter();
    }

    /// <summary>
    /// Stores the trigger instead of setting it, because the animators may not be initialized yet;
    /// Update delivers it later.
    /// </summary>
    public void SetAnimatorTrigger( string p_trigger )
    {
      m_triggerToSet = p_trigger;
      m_lastTrigger  = p_trigger;
    }

    private void Update()
    {
      if( !string.IsNullOrEmpty( m_triggerToSet ) ) 
      {
        // Every animator must report isInitialized; with an empty list the check passes and the
        // trigger is simply cleared.
        bool animatorsInitialized = true;
        for ( int i = 0; i < m_characterAnimators.Count; ++i )
        {
          animatorsInitialized &= m_characterAnimators[i].isInitialized;
        }
        if( animatorsInitialized ) 
        {
          for( int i = 0; i < m_characterAnimators.Count; ++i )
          {
            m_characterAnimators[i].SetBool( "Slow", m_setSlowMode );
            m_characterAnimators[i].SetTrigger( m_triggerToSet );
          }
          m_triggerToSet = null;   
        }
      }

      if ( m_currentCharacter != null )
      {
        Vector3 extraOffset = Vector3.zero;
        // Only the three kid models get an extra offset; it is reapplied every frame, so edits to
        // the Extra fields take effect on the next frame.
        switch ( m_currentCharacterModel )
        {
          case CharacterModel.OffensiveKid:
            extraOffset = ExtraOffensiveOffset;
            break;
          case CharacterModel.DefensiveKid:
            extraOffset = ExtraDefensiveOffset;
            break;
          case CharacterModel.PlaymakerKid:
            extraOffset = ExtraPlaymakerOffset;
            break;
        }
        m_characterPivot.localPosition = m_baseLocalPosition + extraOffset;
      }


    }
  }
}
