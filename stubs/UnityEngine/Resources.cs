// Stand-in of the Unity engine (not Unity): Resources.Load — the asset the host registered under the path
// (Host.RegisterResource), null when none is registered or its type does not match.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			Object asset;
			if (path != null && Host.resources.TryGetValue(path, out asset) && asset)
				return asset;
			return null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}
}
