/*
 * Provides a named logger that prefixes each message with its name in brackets. IsActive is
 * hard-coded to false, so every method returns without logging. The overloads that take format
 * arguments check IsActive before calling string.Format, so no formatting work is done while
 * logging is off.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Profile.Debugging
{
    public class ProfilePersistenceDebugger
    {
	    private string m_name;
	    public ProfilePersistenceDebugger(string p_name)
	    {
		    m_name = p_name;
	    }

	    /// <summary>
	    /// Changing this value enables all six logging methods at once. No instance can switch it
	    /// on its own.
	    /// </summary>
	    public bool IsActive { get { return false; } }
	
	    public void Log(string p_message) 
	    {
		    if (IsActive)
			    Debug.LogFormat("[{0}] {1}", m_name, p_message);
	    }

	    public void Log(string p_message, params object[] p_args)
	    {
		    if (IsActive)
			    Log(string.Format(p_message, p_args));
	    }

	    public void LogWarning(string p_message) 
	    {
		    if (IsActive)
			    Debug.LogWarningFormat("[{0}] {1}", m_name, p_message);
	    }

	    public void LogWarning(string p_message, params object[] p_args)
	    {
		    if (IsActive)
			    LogWarning(string.Format(p_message, p_args));
	    }

	    public void LogError(string p_message)
	    {
		    if (IsActive)
			    Debug.LogErrorFormat("[{0}] {1}", m_name, p_message);
	    }

	    public void LogError(string p_message, params object[] p_args)
	    {
		    if (IsActive)
			    LogError(string.Format(p_message, p_args));
	    }
    }
}
