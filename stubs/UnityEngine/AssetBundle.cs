// Stand-in for Unity's asset loading: AssetBundle reads the plug-in's placeholder bundle (plain text, see DESIGN.md),
// and Addressables plays the game's catalog with a blank asset for each key.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> assets = [];

        /// <summary>
        /// Each unindented line is an asset name, its type taken from the extension; the lines under a prefab indented
        /// one space per level are its child transforms in order. Lines starting with '#' are comments.
        /// </summary>
        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            using var reader = new StreamReader(stream);
            Transform prefab = null;
            for (string line; (line = reader.ReadLine()) != null;)
            {
                var assetName = line.TrimStart(' ');
                var depth = line.Length - assetName.Length;
                if (line.StartsWith("#"))
                {
                    continue;
                }
                if (depth > 0)
                {
                    var parent = prefab;
                    for (var level = 1; level < depth; level++)
                    {
                        parent = parent.GetChild(parent.childCount - 1);
                    }
                    new GameObject(assetName).transform.SetParent(parent);
                    continue;
                }
                var file = assetName.Substring(assetName.LastIndexOfAny(['/', '\\']) + 1);
                Object asset = Path.GetExtension(file) switch
                {
                    ".mat" => new Material(),
                    ".png" => new Sprite(),
                    ".mesh" => new Mesh(),
                    ".prefab" => new GameObject(),
                    _ => throw new InvalidDataException($"No asset type for \"{assetName}\""),
                };
                asset.name = Path.GetFileNameWithoutExtension(file);
                prefab = (asset as GameObject)?.transform;
                bundle.assets.Add(assetName, asset);
            }
            return bundle;
        }

        /// <summary>The asset listed under exactly that name when it is a T, else null.</summary>
        public T LoadAsset<T>(string name) where T : Object => assets.TryGetValue(name, out var asset) ? asset as T : null;
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<object, object> catalog = [];

        /// <summary>A blank asset of type T named after the key, the same object for the same key.</summary>
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            if (!catalog.TryGetValue(key, out var asset))
            {
                asset = catalog[key] = Activator.CreateInstance<T>();
                if (asset is Object unityObject)
                {
                    unityObject.name = key.ToString();
                }
            }
            return new AsyncOperationHandle<T>((T)asset);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public readonly struct AsyncOperationHandle<T>
    {
        private readonly T result;

        internal AsyncOperationHandle(T result) => this.result = result;

        public T WaitForCompletion() => result;
    }
}
