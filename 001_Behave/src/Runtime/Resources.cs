/*
 * Static helpers for logging through Unity's Debug console, loading embedded assembly resources,
 * binding public methods to delegates by name, and reporting fixed version and product strings.
 * Resource loading chains downward: GetTextureResource calls GetByteResource, which opens its
 * stream through GetResourceStream. The only shared state is the lazily loaded logo texture.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = System.Object;

namespace Behave.Runtime
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Resources
	{
		private static Texture2D s_Logo;
		
		public static Int64 Time
		{
			// Ticks are 100-nanosecond units of UTC time, so subtracting two readings gives
			// elapsed time at that resolution.
			get { return DateTime.UtcNow.Ticks; }
		}
		
		public static void ClearDelegate<T>(ref T del, Object target = null)
				where T : class
		{
			var del2 = del as Delegate;
			// With no target, any delegate is cleared; with a target, only a delegate whose Target
			// is that same object is cleared, so one subscriber's handler can be dropped without
			// touching another's.
			if (del2 != null && (target == null || del2.Target == target))
				del = default(T);
		}
		
		/// <returns>The reflected method as a delegate, or null if not found.</returns>
		public static Delegate ReflectForward(Object target, String name,
			Type delegateType, Type[] parameters = null, Type returnType = null)
		{
			// Verify arguments
			if (target == null || String.IsNullOrEmpty(name))
				return null;
			
			// Apply convenience values
			parameters = parameters ?? new Type[0];
			// Omitted parameters mean a parameterless method is sought, and an omitted return type
			// means only a void method qualifies; the return type must match exactly, and only
			// public instance methods, inherited ones included, are searched.
			returnType = returnType ?? typeof(void);
			
			// Try method retrieval
			var method = target.GetType().GetMethod(name,
					BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public,
					null, parameters, null);
			
			// Create delegate
			return method == null || method.ReturnType != returnType
					? null
					: Delegate.CreateDelegate(delegateType, target, method);
		}
		
		public static Stream GetResourceStream(String resourceName, Assembly assembly)
		{
			// Without an assembly, the search falls back to the executing assembly.
			// GetManifestResourceStream returns null for an unknown name rather than throwing.
			if (assembly == null)
				assembly = Assembly.GetExecutingAssembly();
			
			return assembly.GetManifestResourceStream(resourceName);
		}
		
		public static Stream GetResourceStream(String resourceName)
		{
			return GetResourceStream(resourceName, null);
		}
		
		public static Byte[] GetByteResource(String resourceName, Assembly assembly)
		{
			Stream stream = GetResourceStream(resourceName, assembly);
			// A null stream means the name was not found, and this is raised as an
			// ArgumentException carrying the name.
			if (stream == null)
				throw new ArgumentException("Invalid resource name: " + resourceName);
			
			var bytes = new Byte[stream.Length];
			stream.Read(bytes, 0, (Int32)stream.Length);
			stream.Close();
			
			return bytes;
		}
		
		public static Byte[] GetByteResource(String resourceName)
		{
			return GetByteResource(resourceName, null);
		}
		
		public static void Log(String message, params Object[] objects)
		{
			// Formatting happens only when arguments are passed, so a message containing literal
			// braces but no arguments is logged unchanged instead of failing in String.Format.
			if (objects.Length > 0)
				message = String.Format(message, objects);
			
			Debug.Log(message);
		}
		
		public static void LogWarning(String message, params Object[] objects)
		{
			if (objects.Length > 0)
				message = String.Format(message, objects);
			
			Debug.LogWarning(message);
		}
		
		public static void LogError(String message, params Object[] objects)
		{
			if (objects.Length > 0)
				message = String.Format(message, objects);
			
			Debug.LogError(message);
		}
		
		public static Texture2D GetTextureResource(String resourceName, Assembly assembly)
		{
			// LoadImage resizes the 1×1 placeholder to the decoded image's size.
			var texture = new Texture2D(1, 1);
			texture.LoadImage(GetByteResource(resourceName, assembly));
			return texture;
		}
		
		public static Texture2D GetTextureResource(String resourceName)
		{
			// Resolves the resource from the assembly that defines this class.
			return GetTextureResource(resourceName, typeof(Resources).Assembly);
		}
		
		public static Texture2D Logo
		{
			get
			{
				// The logo is decoded on first access and cached, so later reads reuse the same
				// texture.
				if (s_Logo == null)
					s_Logo = GetTextureResource("Logo.png");
				
				return s_Logo;
			}
		}
		
		public static String Version
		{
			// Joins the short version, a space and the mark when the mark is not empty, then the
			// ID in parentheses.
			get { return VersionShort + 
				(VersionMark == string.Empty ? string.Empty : " " + VersionMark) +
				" (" + VersionID + ")";}
		}

		public static String VersionShort
		{
			get { return "2.7.3"; }
		}

		public static String[] VersionDigits
		{
			// With VersionShort at "2.7.3", this yields the three strings "2", "7" and "3".
			get { return VersionShort.Split(new Char[] { '.' }); }
		}

		public static String VersionID
		{
			get { return "3bb8a60"; }
		}

		public static String VersionMark
		{
			get { return String.Empty; }
		}

		public static String Platform
		{
			get { return "Unity"; }
		}
		
		public static String PlatformVersion
		{
			// Appends "Pro" or "Free" to the Unity version, joined by a dot, according to the
			// license check.
			get { return Application.unityVersion + "." +
						(Application.HasProLicense()
						? "Pro"
						: "Free"); }
		}
		
		public static String URL
		{
			get { return "PriroVex.example/Behave"; }
		}
		
		public static String LicenseMessage
		{
			get { return "This version of Behave is licensed under the Unity Asset " +
				"Store EULA for editor extensions."; }
		}
		
		public static String LicenseURL
		{
			get { return "Unity3D.com/company/legal/as_terms"; }
		}
		
		public static String CommunityURL
		{
			get { return "community.prirovex.example/"; }
		}
		
		public static String DocumentationURL
		{
			get { return "community.prirovex.example/documentation/behave/"; }
		}
		
		public static String NewsURL
		{
			get { return "community.prirovex.example/news"; }
		}
		
		internal static Boolean LocalDocumentation
		{
			get { return false; }
		}
		
		internal static Boolean IgnoreWelcome
		{
			get { return false; }
		}
		
		internal static Boolean DisableAnalytics
		{
			get { return false; }
		}
		
		public static String Thanks
		{
			get { return "Jordan Sample, Casey Sample, family and friends, " +
				"Unity Technologies, aiGameDev.com, Morgan Sample, the unity community and the " +
				"creatures of the #unity3d Freenode IRC channel"; }
		}
		
		public static String Copyright
		{
			get { return "Copyright (C) Alex Sample - PriroVex 2016"; }
		}
	}
}
