// Stand-in for the MwSkinAdditions plug-in: it applies a skin's bone transformations when the skin is applied;
// InsertBones and AddDynamicColliders only hold their data.
using System;
using System.Collections.Generic;
using System.Linq;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using UnityEngine;

namespace MwSkinAdditions
{
    public class EventSub
    {
        public Options options = new();

        public SkinDef[] skinDefs;

        public class Options
        {
            public BoneTransformation[] boneTransformations;
        }

        public void Init() => HookEndpointManager.Add(typeof(ModelSkinController).GetMethod(nameof(ModelSkinController.ApplySkin)), new Action<Action<ModelSkinController, int>, ModelSkinController, int>(ApplySkin));

        /// <summary>
        /// When the applied skin is one of skinDefs, each bone transformation goes to the bone at its path under the
        /// controller's object: the scale is set, the offset added, and the bone moved under its parent path if one is
        /// named. All paths are looked up before any bone moves.
        /// </summary>
        private void ApplySkin(Action<ModelSkinController, int> orig, ModelSkinController self, int skinIndex)
        {
            orig(self, skinIndex);
            if (!skinDefs.Contains(self.skins[skinIndex]))
            {
                return;
            }
            var bones = options.boneTransformations
                .Select(t => (t, bone: self.transform.Find(t.path), parent: t.parentPath == null ? null : self.transform.Find(t.parentPath)))
                .Where(b => b.bone != null)
                .ToList();
            foreach (var (transformation, bone, parent) in bones)
            {
                bone.localScale = transformation.scale;
                bone.localPosition += transformation.offset;
                if (parent != null)
                {
                    bone.SetParent(parent);
                }
            }
        }
    }

    public class BoneTransformation
    {
        public string path;
        public Vector3 scale;
        public Vector3 offset;
        public string parentPath;

        public BoneTransformation(string path, Vector3 scale, Vector3 offset, string parentPath)
        {
            this.path = path;
            this.scale = scale;
            this.offset = offset;
            this.parentPath = parentPath;
        }
    }

    public class InsertBones : MonoBehaviour
    {
        public List<string> rendererPaths = [];
        public string afterPath;
        public List<Transform> newBones = [];
    }

    public class AddDynamicColliders : MonoBehaviour
    {
        public List<PathPair> pathPairs = [];
    }

    public class PathPair
    {
        public string path1;
        public string path2;
    }
}
