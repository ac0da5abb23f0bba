/*
 * Allows only one live object per GameObject name. An Awake whose name is already registered
 * deactivates and destroys its own object, and OnDestroy unregisters instances.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Branevia.SuperstarSoccer.Utilities 
{
    public class SingletonPersistence : MonoBehaviour 
    {	
	    private static List<SingletonPersistence> m_instanceList = new List<SingletonPersistence>();

	    private void Awake()
	    {
		    if(m_instanceList.Find( s => s.name == name ) != null)
		    {
			    gameObject.SetActive(false);
			    Destroy(gameObject);
			    return;
		    }

		    m_instanceList.Add(this);
	    }

	    void OnDestroy()
	    {
		    m_instanceList.Remove(this);
	    }
    }
}
