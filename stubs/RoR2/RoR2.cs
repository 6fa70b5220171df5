// Stand-in for the game's RoR2 code: skin definitions, the model's skin controller, the body catalog, survivors,
// the language table and the prefab path helper, holding what the host sets and nothing of the game behind them.
using System;
using System.Collections.Generic;
using System.Linq;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    public class SkinDef : ScriptableObject
    {
        public SkinDefParams skinDefParams;
        public string nameToken;
        public GameObject rootObject;
        public Sprite icon;
        public UnlockableDef unlockableDef;
        public SkinDef[] baseSkins;
    }

    public class SkinDefParams : ScriptableObject
    {
        public CharacterModel.RendererInfo[] rendererInfos;
        public MeshReplacement[] meshReplacements;
        public GameObjectActivation[] gameObjectActivations;
        public CharacterModel.LightInfo[] lightReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;

        public struct MeshReplacement
        {
            public Mesh mesh;
            public Renderer renderer;
        }

        public struct GameObjectActivation
        {
            public GameObject gameObject;
            public bool shouldActivate;
            public bool spawnPrefabOnModelObject;
            public Vector3 localPosition;
            public Vector3 localRotation;
            public Vector3 localScale;
            public GameObject prefab;
        }

        public struct MinionSkinReplacement { }

        public struct ProjectileGhostReplacement { }
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
            public Renderer renderer;
            public bool hideOnDeath;
            public bool ignoresMaterialOverrides;
        }

        public struct LightInfo { }
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins;

        public int currentSkinIndex = -1;

        /// <summary>Records the applied index, called through every hook added for this method.</summary>
        public void ApplySkin(int skinIndex) => HookEndpointManager.Wrap<Action<ModelSkinController, int>>(
            typeof(ModelSkinController).GetMethod(nameof(ApplySkin)),
            (self, index) => self.currentSkinIndex = index,
            (hook, orig) => (self, index) => hook.DynamicInvoke(orig, self, index))(this, skinIndex);
    }

    public class ResourceAvailability
    {
        private bool available;
        private readonly List<Action> waiting = [];

        public void CallWhenAvailable(Action callback)
        {
            if (available)
            {
                callback();
            }
            else
            {
                waiting.Add(callback);
            }
        }

        public void MakeAvailable()
        {
            available = true;
            foreach (var callback in waiting)
            {
                callback();
            }
            waiting.Clear();
        }
    }

    public static class BodyCatalog
    {
        public static ResourceAvailability availability = new();

        private static GameObject[] bodyPrefabs = [];

        /// <summary>The host's body prefabs.</summary>
        public static void SetBodyPrefabs(GameObject[] newBodyPrefabs) => bodyPrefabs = newBodyPrefabs;

        public static GameObject FindBodyPrefab(string bodyName) => bodyPrefabs.FirstOrDefault(p => p.name == bodyName);
    }

    public class SurvivorDef : ScriptableObject
    {
        public GameObject bodyPrefab;
        public GameObject displayPrefab;
    }

    public class UnlockableDef : ScriptableObject { }

    public static class Util
    {
        /// <summary>The names from below root down to transform, joined by '/'.</summary>
        public static string BuildPrefabTransformPath(Transform root, Transform transform, bool appendCloneSuffix, bool includeRoot)
        {
            var names = new List<string>();
            for (var current = transform; current != root; current = current.parent)
            {
                names.Insert(0, current.name);
            }
            if (includeRoot)
            {
                names.Insert(0, root.name + (appendCloneSuffix ? "(Clone)" : ""));
            }
            return string.Join("/", names);
        }
    }

    public class Language
    {
        private readonly Dictionary<string, string> strings = [];

        /// <summary>
        /// Reloads the game's string table, which the stand-in holds empty, so tokens set before are gone; called
        /// through every hook added for this method.
        /// </summary>
        public void LoadStrings() => HookEndpointManager.Wrap<Action<Language>>(
            typeof(Language).GetMethod(nameof(LoadStrings)),
            self => self.strings.Clear(),
            (hook, orig) => self => hook.DynamicInvoke(orig, self))(this);

        public void SetStringByToken(string token, string localizedString) => strings[token] = localizedString;

        /// <summary>The token itself when unknown.</summary>
        public string GetLocalizedStringByToken(string token) => strings.TryGetValue(token, out var localized) ? localized : token;
    }
}

namespace RoR2.ContentManagement
{
    public static class ContentManager
    {
        /// <summary>Set by the host.</summary>
        public static SurvivorDef[] survivorDefs { get; set; } = [];
    }
}
