// Engine stand-in (not Unity): Resources. The start registers the assets (prefab templates, textures, text...) under
// their Resources paths with Resources.register(path, asset); Load returns the registered asset itself (as Unity does:
// Instantiate it to get a scene copy), or null when nothing is registered there.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>(StringComparer.Ordinal);

		static string normalize(string path)
		{
			if (path == null)
			{
				return "";
			}
			return path.Replace('\\', '/').Trim('/');
		}

		/// <summary>Host-facing: registers an asset under a Resources path (no extension, '/' separated). A GameObject that is
		/// still in the scene becomes an asset (leaves the scene: no more messages, survives scene loads).</summary>
		public static void register(string path, Object asset)
		{
			if ((object)asset == null)
			{
				s_assets.Remove(normalize(path));
				return;
			}
			Engine.make_asset(asset);
			s_assets[normalize(path)] = asset;
		}

		internal static void reset()
		{
			s_assets.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!s_assets.TryGetValue(normalize(path), out asset) || !Object.alive(asset))
			{
				return null;
			}
			return as_type(asset, systemTypeInstance ?? typeof(Object));
		}

		static Object as_type(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset))
			{
				return asset;
			}
			GameObject go = asset as GameObject;
			if ((object)go != null && typeof(Component).IsAssignableFrom(type))
			{
				return go.GetComponent(type);
			}
			return null;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string folder = normalize(path);
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> pair in s_assets)
			{
				if (folder.Length == 0 || pair.Key == folder || pair.Key.StartsWith(folder + "/", StringComparison.Ordinal))
				{
					keys.Add(pair.Key);
				}
			}
			keys.Sort(StringComparer.Ordinal);
			List<Object> result = new List<Object>();
			foreach (string key in keys)
			{
				Object asset = s_assets[key];
				if (!Object.alive(asset))
				{
					continue;
				}
				Object typed = as_type(asset, systemTypeInstance ?? typeof(Object));
				if ((object)typed != null)
				{
					result.Add(typed);
				}
			}
			return result.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.complete();
			return operation;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}
}
