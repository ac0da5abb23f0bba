/*
 * A menu arrow that remembers the area and type it was last shown for. It plays its show and hide
 * animations through Animator triggers and reports that remembered pair through OnClick when
 * clicked.
 */
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

public class MainMenuArrow : MonoBehaviour
{
    public Signal<ArrowArea,ArrowType> OnClick = new Signal<ArrowArea, ArrowType>();

    private Animator m_animator;

    private ArrowArea m_activeArea;
    private ArrowType m_activeType;
    
    void Awake()
    {
        // Needs an Animator on the same GameObject, because Show and Hide use m_animator without a
        // null check.
        m_animator = GetComponent<Animator>();
    }

    public bool Show(ArrowArea p_area, ArrowType p_type)
    {
        m_activeArea = p_area;
        m_activeType = p_type;
        
        m_animator.SetTrigger("Show");
        
        return true;
    }

    public void Hide()
    {
        m_animator.SetTrigger("Out");
    }

    public void HandleClick()
    {
        OnClick.Dispatch(m_activeArea, m_activeType);
    }
}
