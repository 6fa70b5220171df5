/*
 * Adds one extra skin to the FalseSonBody character, on both its in-game model and its lobby
 * display model, using meshes, materials and prefabs from an asset bundle embedded in the
 * assembly. At startup it loads the bundle, moves two bundle materials onto a shader fetched
 * through Addressables, hooks language loading so the skin's name token resolves, and waits for
 * the body catalog. When the catalog is ready, one builder method makes a SkinDef for each model:
 * renderer infos, mesh replacements and four bone attachments whose cloned prefabs get InsertBones
 * setup. Each SkinDef is appended to its model's skin controller and recorded in a shared two-slot
 * array. That array is then handed to the EventSub created in Awake, whose Init runs last.
 */
using BepInEx;
using BepInEx.Logging;
using MonoMod.RuntimeDetour.HookGen;
using MwSkinAdditions;
using RoR2;
using RoR2.ContentManagement;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ZaniFalseSon
{
    /// <summary>
    /// All fields here are static and shared. Instance is set only in Start, so anything that logs
    /// through InstanceLogger must run after Start.
    /// </summary>
    [BepInPlugin("com.Jallanor.ZaniFalseSon", "ZaniFalseSon", "1.0.0")]
    public class ZaniFalseSonPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Two slots, filled as the skins are added: index 0 takes the skin for the body's in-game
        /// model and index 1 the skin for the lobby display model. A slot stays null if its skin
        /// could not be added. The array itself, not a copy, is later assigned to eventSub.
        /// </summary>
        private static SkinDef[] skins = new SkinDef[2];

        /// <summary>
        /// Keeps a static reference to each bundle material whose shader
        /// LoadMaterialsWithReplacedShader replaced.
        /// </summary>
        private static readonly List<Material> materialsWithRoRShader = [];

        /// <summary>
        /// Stays null until Start runs, because Awake does not set it.
        /// </summary>
        internal static ZaniFalseSonPlugin Instance { get; private set; }

        /// <summary>
        /// Evaluates to null while Instance is null, so a log call made through it before Start
        /// would throw. The only log calls are in AddFalseSonBodyDefZaniFalseSonSkin, which runs
        /// from the catalog callback that Start registers after setting Instance.
        /// </summary>
        internal static ManualLogSource InstanceLogger => Instance?.Logger;

        /// <summary>
        /// Created in Awake and passed to BoneTransformations before Start runs. It receives the
        /// finished skins array, and its Init is called only after both skins have been attempted.
        /// </summary>
        private static EventSub eventSub;

        /// <summary>
        /// Loaded once in Start from the embedded resource. It is then read by the shader swap and
        /// by every skin build.
        /// </summary>
        private static AssetBundle assetBundle;

        /// <summary>
        /// Awake runs before Start, so eventSub already exists when BoneTransformations.Init
        /// receives it and well before AfterBodyCatalogInit fills it.
        /// </summary>
        private void Awake()
        {
            eventSub = new EventSub();

            BoneTransformations.Init(eventSub);
        }

        private void Start()
        {
            // Must come before the catalog callback is registered below, since that callback logs
            // through InstanceLogger.
            Instance = this;

            // The bundle is read from a manifest resource of this assembly.
            // GetManifestResourceStream returns null when no resource has exactly this name.
            using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ZaniFalseSon.miyowizanifalseson"))
            {
                assetBundle = AssetBundle.LoadFromStream(manifestResourceStream);
            }

            // Defers the skin work until the body catalog is available, because the builder finds
            // the FalseSonBody prefab through BodyCatalog.FindBodyPrefab.
            BodyCatalog.availability.CallWhenAvailable(BodyCatalogInit);

            // Detours Language.LoadStrings through LanguageLoadStrings with MonoMod's
            // HookEndpointManager. Action<Action<Language>, Language> matches a parameterless
            // instance method with no return value, with the original method passed as the first
            // argument.
            HookEndpointManager.Add(typeof(Language).GetMethod(nameof(Language.LoadStrings)), new Action<Action<Language>, Language>(LanguageLoadStrings));

            // Runs synchronously inside Start, because the shader load below blocks until it
            // completes.
            ReplaceShaders();
        }

        private static void AfterBodyCatalogInit()
        {
            // Assigns the same array the Added callbacks wrote to. eventSub therefore sees slots 0
            // and 1 as they stand now, with null in any slot whose skin failed.
            eventSub.skinDefs = skins;

            // Called only after skinDefs has been assigned, so Init can read the skins.
            eventSub.Init();
        }

        /// <summary>
        /// Names the two bundle materials used by the skin's renderer infos and puts both on the
        /// game's HGStandard shader, fetched by its Addressables key.
        /// </summary>
        private static void ReplaceShaders()
        {
            LoadMaterialsWithReplacedShader("RoR2/Base/Shaders/HGStandard.shader", [ // Swap shaders to make sure it's an HG one
                "Assets/SkinAssets/ZaniFalseSon/matZaniBody.mat", 
                "Assets/SkinAssets/ZaniFalseSon/matArkveldLongsword.mat"]
            );
        }

        /// <summary>
        /// Takes one Addressables shader key and any number of bundle material paths, and applies
        /// that shader to each material.
        /// </summary>
        private static void LoadMaterialsWithReplacedShader(string shaderPath, params string[] materialPaths)
        {
            // WaitForCompletion blocks until the shader has loaded. The one loaded shader object
            // is then given to every material in the loop.
            var addressablesShader = Addressables.LoadAssetAsync<Shader>(shaderPath).WaitForCompletion();
            // AssetBundle.LoadAsset returns null for a path that is not in the bundle. The shader
            // assignment then throws, which ends the loop and propagates out of Start.
            foreach (string path in materialPaths)
            {
                Material material = assetBundle.LoadAsset<Material>(path); // Load material from path
                material.shader = addressablesShader; // Replace shader with HG one
                materialsWithRoRShader.Add(material);
            }
        }

        /// <summary>
        /// MonoMod hook body: orig is the original LoadStrings and self is the Language instance
        /// being loaded.
        /// </summary>
        private static void LanguageLoadStrings(Action<Language> orig, Language self)
        {
            // The original runs first, so the token is set after that language's own strings are
            // loaded.
            orig(self);

            // The same English name is set for every language. The token matches the nameToken
            // that CreateFalseSonBodyDefZaniFalseSonSkin gives the skin.
            self.SetStringByToken("JALLANOR_SKIN_DEFZANIFALSESON_NAME", "Zani");
        }

        /// <summary>
        /// Catalog callback. Both skins must be built and recorded before AfterBodyCatalogInit
        /// passes the skins array on, so the order of these two calls matters.
        /// </summary>
        private static void BodyCatalogInit()
        {
            AddFalseSonBodyDefZaniFalseSonSkin();

            AfterBodyCatalogInit();
        }

        //Called when added
        static void FalseSonBodyDefZaniFalseSonSkinAdded(SkinDef skinDef, GameObject bodyPrefab) => skins[0] = skinDef;

        //Called when adding skindef
        static SkinDef CreateFalseSonBodyDefZaniFalseSonSkin(GameObject mdl, ModelSkinController skinController)
        {
            // Builds one SkinDef rooted at mdl for the given controller. It is called twice, for
            // the in-game model and for the lobby display model, so every renderer name and bone
            // path used below must exist under both roots. The renderer search includes inactive
            // children because of the true argument.
            var renderers = mdl.GetComponentsInChildren<Renderer>(true);
            var lights = mdl.GetComponentsInChildren<Light>(true);

            // CreateInstance makes a new SkinDef on every call, so the two targets never share a
            // SkinDef or a SkinDefParams.
            var skin = ScriptableObject.CreateInstance<SkinDef>();

            var skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
            // The renderer, mesh, activation and replacement data live in this params object. The
            // sections below fill skinParams, not skin.
            skin.skinDefParams = skinParams;

            skin.name = "DefZaniFalseSon";
            // Must match the token set in LanguageLoadStrings, or the skin shows the raw token as
            // its name.
            skin.nameToken = "JALLANOR_SKIN_DEFZANIFALSESON_NAME";

            // Same mdl from whose transform the renderer search and the bone paths below start.
            skin.rootObject = mdl;

            // Filled after the mesh replacements are set and read by each InsertBones callback.
            // The lambdas capture the list itself, so they see whatever it holds when they run.
            var skinnedRendererPaths = new List<string>();

            // Each section runs inside Helpers.TryCatchThrow under a label naming the part of the
            // skin it fills. The helper's return value is discarded each time.
            _ = Helpers.TryCatchThrow("Icon", () =>
            {
                // LoadAsset returns null when the sprite path is not in the bundle, so a wrong
                // path leaves the icon empty rather than throwing here.
                skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\ZaniFalseSon\\Icons\\DefZaniFalseSonIcon.png");
            });

            _ = Helpers.TryCatchThrow("Unlockable Name", () =>
            {
                // No unlockable is attached to this skin.
                skin.unlockableDef = null;
            });

            _ = Helpers.TryCatchThrow("Base Skins", () =>
            {


                // The base skin is element 0 of the controller's skins array. This runs before the
                // caller appends the new skin, so it is the controller's existing first skin. The
                // helper is given a message for the case where index 0 is out of bounds, such as
                // an empty array.
                skin.baseSkins = [
                    Helpers.ThrowIfOutOfBounds(0, "Index 0 is out of bounds of skins array", skinController.skins, 0)
                ];
            });

            _ = Helpers.TryCatchThrow("Renderer Infos", () =>
            {
                // Three entries, each matched by exact renderer name. FirstOrDefault gives null
                // when a name is absent, and ThrowIfNull receives the entry's position (0 to 2)
                // and a message for that case. The cloth entry gets no material, casts no shadows
                // and ignores overlays, unlike the body and weapon entries.
                skinParams.rendererInfos =
                [
                    new CharacterModel.RendererInfo
                    {
                        // One of the two material paths whose shader ReplaceShaders swapped to
                        // HGStandard; the weapon entry uses the other.
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/SkinAssets/ZaniFalseSon/matZaniBody.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = Helpers.ThrowIfNull(0, $"There is no renderer with the name \"FalseSon_Body\"", renderers.FirstOrDefault(r => r.name == "FalseSon_Body")),
                        hideOnDeath = false,
                        ignoresMaterialOverrides = false
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = null,
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = true,
                        renderer = Helpers.ThrowIfNull(1, $"There is no renderer with the name \"FalseSon_Cloth\"", renderers.FirstOrDefault(r => r.name == "FalseSon_Cloth")),
                        hideOnDeath = false,
                        ignoresMaterialOverrides = false
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/SkinAssets/ZaniFalseSon/matArkveldLongsword.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = Helpers.ThrowIfNull(2, $"There is no renderer with the name \"L_FalseSon_Weapon\"", renderers.FirstOrDefault(r => r.name == "L_FalseSon_Weapon")),
                        hideOnDeath = false,
                        ignoresMaterialOverrides = false
                    }
                ];
            });

            _ = Helpers.TryCatchThrow("MeshReplacements", () =>
            {
                // Uses the same three renderer names in the same order as the renderer infos. The
                // cloth entry sets its mesh to null, while the body and weapon entries get meshes
                // from the bundle.
                skinParams.meshReplacements =
                [
                    new SkinDefParams.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\ZaniFalseSon\\Meshes\\Body.mesh"),
                        renderer = Helpers.ThrowIfNull(0, $"There is no renderer with the name \"FalseSon_Body\"", renderers.FirstOrDefault(r => r.name == "FalseSon_Body")),
                    },
                    new SkinDefParams.MeshReplacement
                    {
                        mesh = null,
                        renderer = Helpers.ThrowIfNull(1, $"There is no renderer with the name \"FalseSon_Cloth\"", renderers.FirstOrDefault(r => r.name == "FalseSon_Cloth")),
                    },
                    new SkinDefParams.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\ZaniFalseSon\\Meshes\\Group_2_Sub_0__it0300_0024_0_Mat__P_E_Weapon.mesh"),
                        renderer = Helpers.ThrowIfNull(2, $"There is no renderer with the name \"L_FalseSon_Weapon\"", renderers.FirstOrDefault(r => r.name == "L_FalseSon_Weapon"))
                    }
                ];
            });

            // Runs after meshReplacements is assigned, since it iterates that array, and before
            // the activation section that hands skinnedRendererPaths to InsertBones. Only
            // renderers that are SkinnedMeshRenderers contribute a path.
            foreach (SkinDefParams.MeshReplacement replacement in skinParams.meshReplacements)
            {
                if (replacement.renderer is SkinnedMeshRenderer)
                {
                    // Paths are built with mdl's transform as the root, so they are relative to
                    // the model passed in, which is different for the game and lobby builds.
                    skinnedRendererPaths.Add(Util.BuildPrefabTransformPath(mdl.transform, replacement.renderer.transform, false, false));
                }
            }

            _ = Helpers.TryCatchThrow("Game Object Activations", () =>
            {
                // Four activations, one per bone. Each finds its bone by path under mdl, sets
                // shouldActivate to false, and spawns a cloned prefab on that bone with the given
                // local position, rotation and scale. ThrowIfNull's leading number matches the
                // entry's position, 0 to 3.
                skinParams.gameObjectActivations =
                [
                    new SkinDefParams.GameObjectActivation
                    {
                        // Transform.Find returns null when the path does not exist under mdl. The
                        // helper is passed index 0 and a message for that case before .gameObject
                        // is read.
                        gameObject = Helpers.ThrowIfNull(0, $"There is no renderer at path \"FSArmature/Root/Hips\"", mdl.transform.Find("FSArmature/Root/Hips")).gameObject,
                        shouldActivate = false,
                        spawnPrefabOnModelObject = true,
                        localPosition = new Vector3(-8.393508E-08f, 0.1425425f, -0.1005344f),
                        localRotation = new Vector3(359.5781f, 9.568336E-05f, -1.344518E-06f),
                        localScale = new Vector3(1f, 1f, 1f),
                        prefab = Helpers.WithComponent(Helpers.ClonePrefab(assetBundle.LoadAsset<GameObject>($"Assets/SkinAssets/ZaniFalseSon/Prefabs/PelvisAdditions.prefab")), (InsertBones c) =>
                        {
                            // Every prefab receives the full list of skinned renderer paths
                            // collected above.
                            c.rendererPaths.AddRange(skinnedRendererPaths);
                            // afterPath is a full path from the model root down to the ButtCloth03
                            // bone below Hips.
                            c.afterPath = "FSArmature/Root/Hips/ButtCloth01/ButtCloth02/ButtCloth03";
                            // The prefab's root transform is the first entry in newBones. Each
                            // later entry is the value returned by Helpers.GetChild, and the out
                            // value of each call becomes the parent for the next call.
                            var body = c.transform;
                            c.newBones.Add(body);
                            // This chain always takes child 0, so it walks straight down one
                            // branch. The root plus 13 GetChild results leave newBones with 14
                            // entries, in this order.
                            var b0 = Helpers.GetChild(body, 0, out var b1);
                            c.newBones.Add(b0);
                            var b2 = Helpers.GetChild(b1, 0, out var b3);
                            c.newBones.Add(b2);
                            var b4 = Helpers.GetChild(b3, 0, out var b5);
                            c.newBones.Add(b4);
                            var b6 = Helpers.GetChild(b5, 0, out var b7);
                            c.newBones.Add(b6);
                            var b8 = Helpers.GetChild(b7, 0, out var b9);
                            c.newBones.Add(b8);
                            var b10 = Helpers.GetChild(b9, 0, out var b11);
                            c.newBones.Add(b10);
                            var b12 = Helpers.GetChild(b11, 0, out var b13);
                            c.newBones.Add(b12);
                            var b14 = Helpers.GetChild(b13, 0, out var b15);
                            c.newBones.Add(b14);
                            var b16 = Helpers.GetChild(b15, 0, out var b17);
                            c.newBones.Add(b16);
                            var b18 = Helpers.GetChild(b17, 0, out var b19);
                            c.newBones.Add(b18); 
                            var b20 = Helpers.GetChild(b19, 0, out var b21);
                            c.newBones.Add(b20);
                            var b22 = Helpers.GetChild(b21, 0, out var b23);
                            c.newBones.Add(b22); 
                            var b24 = Helpers.GetChild(b23, 0, out var b25);
                            c.newBones.Add(b24);
                        })
                    },
                    new SkinDefParams.GameObjectActivation
                    {
                        gameObject = Helpers.ThrowIfNull(1, $"There is no renderer at path \"FSArmature/Root/Hips/Spine1/Spine2/Spine3\"", mdl.transform.Find("FSArmature/Root/Hips/Spine1/Spine2/Spine3")).gameObject,
                        shouldActivate = false,
                        spawnPrefabOnModelObject = true,
                        localPosition = new Vector3(0.001042727f, 0.2976797f, -0.05789148f),
                        localRotation = new Vector3(359.8806f, 180f, 180f),
                        localScale = new Vector3(1f, 1f, 1f),
                        prefab = Helpers.WithComponent(Helpers.ClonePrefab(assetBundle.LoadAsset<GameObject>($"Assets/SkinAssets/ZaniFalseSon/Prefabs/ChestAdditions.prefab")), (InsertBones c) =>
                        {
                            // Same renderer path list as the pelvis entry.
                            c.rendererPaths.AddRange(skinnedRendererPaths); 
                            // afterPath points at R_Cape04, at the end of the cape chain below
                            // Spine3.
                            c.afterPath = "FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/Cape01/Cape02/Cape03/R_Cape01/R_Cape04";
                            // The chest prefab root branches. The walk visits its children at
                            // indices 4, 5, 1, 0, 3 and 2, in that order, so the root needs at
                            // least six children. newBones follows this walk order, not sibling
                            // order.
                            var chest = c.transform;
                            c.newBones.Add(chest);
                            // Starting from child 4, the walk descends through child 0. cape1
                            // later branches at child 1 (r10), and r13 branches at children 1 and
                            // 2 (r32, r50).
                            var capeparent = Helpers.GetChild(chest, 4, out var cape1);
                            c.newBones.Add(capeparent);
                            var cape2 = Helpers.GetChild(cape1, 0, out var cape3);
                            c.newBones.Add(cape2);
                            var cape4 = Helpers.GetChild(cape3, 0, out var cape5);
                            c.newBones.Add(cape4);
                            var r0 = Helpers.GetChild(cape5, 0, out var r1);
                            c.newBones.Add(r0);
                            var r2 = Helpers.GetChild(r1, 0, out var r3);
                            c.newBones.Add(r2);
                            var r4 = Helpers.GetChild(r3, 0, out var r5);
                            c.newBones.Add(r4);
                            var r6 = Helpers.GetChild(r5 , 0, out var r7);
                            c.newBones.Add(r6);
                            var r8 = Helpers.GetChild(r7, 0, out var r9);
                            c.newBones.Add(r8);
                            var r120 = Helpers.GetChild(r9, 0, out var r121);
                            c.newBones.Add(r120);
                            // Returns to cape1 at index 1 after its child-0 chain ending at r120
                            // is done, so cape1 needs at least two children.
                            var r10 = Helpers.GetChild(cape1, 1, out var r11);
                            c.newBones.Add(r10);
                            var r12 = Helpers.GetChild(r11, 0, out var r13);
                            c.newBones.Add(r12);
                            var r14 = Helpers.GetChild(r13, 0, out var r15);
                            c.newBones.Add(r14);
                            var r16 = Helpers.GetChild(r15, 0, out var r17);
                            c.newBones.Add(r16);
                            var r18 = Helpers.GetChild(r17, 0, out var r19);
                            c.newBones.Add(r18);
                            var r20 = Helpers.GetChild(r19, 0, out var r21);
                            c.newBones.Add(r20);
                            var r22 = Helpers.GetChild(r21, 0, out var r23);
                            c.newBones.Add(r22);
                            var r24 = Helpers.GetChild(r23, 0, out var r25);
                            c.newBones.Add(r24);
                            var r26 = Helpers.GetChild(r25, 0, out var r27);
                            c.newBones.Add(r26);
                            var r28 = Helpers.GetChild(r27, 0, out var r29);
                            c.newBones.Add(r28);
                            var r30 = Helpers.GetChild(r29, 0, out var r31);
                            c.newBones.Add(r30);
                            var r122 = Helpers.GetChild(r31, 0, out var r123);
                            c.newBones.Add(r122);
                            // r13 is revisited at index 1 here and at index 2 further down, so it
                            // needs at least three children.
                            var r32 = Helpers.GetChild(r13, 1, out var r33);
                            c.newBones.Add(r32);
                            var r34 = Helpers.GetChild(r33, 0, out var r35);
                            c.newBones.Add(r34);
                            var r36 = Helpers.GetChild(r35, 0, out var r37);
                            c.newBones.Add(r36);
                            var r38 = Helpers.GetChild(r37, 0, out var r39);
                            c.newBones.Add(r38);
                            var r40 = Helpers.GetChild(r39, 0, out var r41);
                            c.newBones.Add(r40);
                            var r42 = Helpers.GetChild(r41, 0, out var r43);
                            c.newBones.Add(r42);
                            var r44 = Helpers.GetChild(r43, 0, out var r45);
                            c.newBones.Add(r44);
                            var r46 = Helpers.GetChild(r45, 0, out var r47);
                            c.newBones.Add(r46);
                            var r48 = Helpers.GetChild(r47 , 0, out var r49);
                            c.newBones.Add(r48);
                            var r50 = Helpers.GetChild(r13, 2, out var r51);
                            c.newBones.Add(r50);
                            var r124 = Helpers.GetChild(r51, 0, out var r125);
                            c.newBones.Add(r124);
                            var r126 = Helpers.GetChild(r125, 0, out var r127);
                            c.newBones.Add(r126);
                            var r128 = Helpers.GetChild(r127, 0, out var r129);
                            c.newBones.Add(r128);
                            var r130 = Helpers.GetChild(r129, 0, out var r131);
                            c.newBones.Add(r130);
                            var r132 = Helpers.GetChild(r131, 0, out var r133);
                            c.newBones.Add(r132);
                            var r134 = Helpers.GetChild(r133, 0, out var r135);
                            c.newBones.Add(r134);
                            var r136 = Helpers.GetChild(r135, 0, out var r137);
                            c.newBones.Add(r136);
                            var r138 = Helpers.GetChild(r137, 0, out var r139);
                            c.newBones.Add(r138);
                            var r140 = Helpers.GetChild(r139, 0, out var r141);
                            c.newBones.Add(r140);
                            // Next top-level branch, chest child 5. Its subtree branches at r53
                            // index 1 (r70), and r73 branches at indices 1 and 2 (r148, r166).
                            var r52 = Helpers.GetChild(chest, 5, out var r53);
                            c.newBones.Add(r52);
                            var r54 = Helpers.GetChild(r53, 0, out var r55);
                            c.newBones.Add(r54);
                            var r56 = Helpers.GetChild(r55, 0, out var r57);
                            c.newBones.Add(r56);
                            var r58 = Helpers.GetChild(r57, 0, out var r59);
                            c.newBones.Add(r58);
                            var r60 = Helpers.GetChild(r59, 0, out var r61);
                            c.newBones.Add(r60);
                            var r62 = Helpers.GetChild(r61, 0, out var r63);
                            c.newBones.Add(r62);
                            var r64 = Helpers.GetChild(r63, 0, out var r65);
                            c.newBones.Add(r64);
                            var r66 = Helpers.GetChild(r65, 0, out var r67);
                            c.newBones.Add(r66);
                            var r68 = Helpers.GetChild(r67, 0, out var r69);
                            c.newBones.Add(r68);
                            var r70 = Helpers.GetChild(r53, 1, out var r71);
                            c.newBones.Add(r70);
                            var r72 = Helpers.GetChild(r71, 0, out var r73);
                            c.newBones.Add(r72);
                            var r74 = Helpers.GetChild(r73, 0, out var r75);
                            c.newBones.Add(r74);
                            var r76 = Helpers.GetChild(r75, 0, out var r77);
                            c.newBones.Add(r76);
                            var r78 = Helpers.GetChild(r77 , 0, out var r79);
                            c.newBones.Add(r78);
                            var r80 = Helpers.GetChild(r79, 0, out var r81);
                            c.newBones.Add(r80);
                            var r82 = Helpers.GetChild(r81, 0, out var r83);
                            c.newBones.Add(r82);
                            var r84 = Helpers.GetChild(r83, 0, out var r85);
                            c.newBones.Add(r84);
                            var r86 = Helpers.GetChild(r85, 0, out var r87);
                            c.newBones.Add(r86);
                            var r142 = Helpers.GetChild(r87, 0, out var r143);
                            c.newBones.Add(r142);
                            var r144 = Helpers.GetChild(r143, 0, out var r145);
                            c.newBones.Add(r144);
                            var r146 = Helpers.GetChild(r145, 0, out var r147);
                            c.newBones.Add(r146);
                            var r148 = Helpers.GetChild(r73, 1, out var r149);
                            c.newBones.Add(r148);
                            var r150 = Helpers.GetChild(r149, 0, out var r151);
                            c.newBones.Add(r150);
                            var r152 = Helpers.GetChild(r151, 0, out var r153);
                            c.newBones.Add(r152);
                            var r154 = Helpers.GetChild(r153, 0, out var r155);
                            c.newBones.Add(r154);
                            var r156 = Helpers.GetChild(r155, 0, out var r157);
                            c.newBones.Add(r156);
                            var r158 = Helpers.GetChild(r157, 0, out var r159);
                            c.newBones.Add(r158);
                            var r160 = Helpers.GetChild(r159, 0, out var r161);
                            c.newBones.Add(r160);
                            var r162 = Helpers.GetChild(r161, 0, out var r163);
                            c.newBones.Add(r162);
                            var r164 = Helpers.GetChild(r163, 0, out var r165);
                            c.newBones.Add(r164);
                            var r166 = Helpers.GetChild(r73, 2, out var r167);
                            c.newBones.Add(r166);
                            var r168 = Helpers.GetChild(r167, 0, out var r169);
                            c.newBones.Add(r168);
                            var r170 = Helpers.GetChild(r169, 0, out var r171);
                            c.newBones.Add(r170);
                            var r172 = Helpers.GetChild(r171, 0, out var r173);
                            c.newBones.Add(r172);
                            var r174 = Helpers.GetChild(r173, 0, out var r175);
                            c.newBones.Add(r174);
                            var r176 = Helpers.GetChild(r175, 0, out var r177);
                            c.newBones.Add(r176);
                            var r178 = Helpers.GetChild(r177, 0, out var r179);
                            c.newBones.Add(r178);
                            var r180 = Helpers.GetChild(r179, 0, out var r181);
                            c.newBones.Add(r180);
                            var r182 = Helpers.GetChild(r181, 0, out var r183);
                            c.newBones.Add(r182);
                            var r184 = Helpers.GetChild(r183, 0, out var r185);
                            c.newBones.Add(r184);
                            // Remaining short branches: chest children 1, 0, 3 and 2, each
                            // followed through a single child-0 chain.
                            var r88 = Helpers.GetChild(chest, 1, out  var r89);
                            c.newBones.Add(r88);
                            var r90 = Helpers.GetChild(r89, 0, out var r91);
                            c.newBones.Add(r90);
                            var r186 = Helpers.GetChild(r91, 0, out var r187);
                            c.newBones.Add(r186);
                            var r92 = Helpers.GetChild(chest, 0, out var r93);
                            c.newBones.Add(r92);
                            var r94 = Helpers.GetChild(r93, 0, out var r95);
                            c.newBones.Add(r94);
                            var r96 = Helpers.GetChild(r95, 0, out var r97);
                            c.newBones.Add(r96);
                            var r98 = Helpers.GetChild(chest, 3, out var r99);
                            c.newBones.Add(r98);
                            var r100 = Helpers.GetChild(r99, 0, out var r101);
                            c.newBones.Add(r100);
                            var r102 = Helpers.GetChild(r101, 0, out var r103);
                            c.newBones.Add(r102);
                            var r104 = Helpers.GetChild(r103, 0, out var r105);
                            c.newBones.Add(r104);
                            var r106 = Helpers.GetChild(r105, 0, out var r107);
                            c.newBones.Add(r106);
                            var r108 = Helpers.GetChild(r107, 0, out var r109);
                            c.newBones.Add(r108);
                            var r110 = Helpers.GetChild(chest, 2, out var r111);
                            c.newBones.Add(r110);
                            var r112 = Helpers.GetChild(r111, 0, out var r113);
                            c.newBones.Add(r112);
                            var r114 = Helpers.GetChild(r113, 0, out var r115);
                            c.newBones.Add(r114);
                            var r116 = Helpers.GetChild(r115, 0, out var r117);
                            c.newBones.Add(r116);
                            var r118 = Helpers.GetChild(r117, 0, out var r119);
                            c.newBones.Add(r118);
                        })
                    },
                    new SkinDefParams.GameObjectActivation
                    {
                        gameObject = Helpers.ThrowIfNull(2, $"There is no renderer at path \"FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/Neck/Head\"", mdl.transform.Find("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/Neck/Head")).gameObject,
                        shouldActivate = false,
                        spawnPrefabOnModelObject = true,
                        localPosition = new Vector3(0.01863876f, 0.07609f, 0.03118671f),
                        localRotation = new Vector3(0.02409966f, 0.5758687f, 0.4093949f),
                        localScale = new Vector3(1f, 0.9999999f, 1f),
                        prefab = Helpers.WithComponent(Helpers.ClonePrefab(assetBundle.LoadAsset<GameObject>($"Assets/SkinAssets/ZaniFalseSon/Prefabs/HeadAdditions.prefab")), (InsertBones c) =>
                        {
                            c.rendererPaths.AddRange(skinnedRendererPaths);
                            // afterPath here is the Head bone itself, the same bone this entry
                            // attaches its prefab to.
                            c.afterPath = "FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/Neck/Head";
                            // The head prefab root is walked at children 4, 2, 9, 10, 11, 5, 6, 7,
                            // 8, 1, 0 and 3, so it needs at least twelve children. Each branch
                            // continues through child 0, except where a node is revisited at index
                            // 1: ribbon2, hair14, alien6 and hat6.
                            var head = c.transform;
                            c.newBones.Add(head);
                            var mask1 = Helpers.GetChild(head, 4, out var mask2);
                            c.newBones.Add(mask1);
                            var mask3 = Helpers.GetChild(mask2, 0, out var mask4);
                            c.newBones.Add(mask3);
                            var mask5 = Helpers.GetChild(mask4, 0, out var mask6);
                            c.newBones.Add(mask5); 
                            var mask7 = Helpers.GetChild(mask6, 0, out var mask8);
                            c.newBones.Add(mask7);
                            var chest1 = Helpers.GetChild(head, 2, out var chest2);
                            c.newBones.Add(chest1);
                            var chest3 = Helpers.GetChild(chest2, 0, out var chest4);
                            c.newBones.Add(chest3);
                            var chest5 = Helpers.GetChild(chest4, 0, out var chest6);
                            c.newBones.Add(chest5);
                            var hood1 = Helpers.GetChild(head, 9, out var hood2);
                            c.newBones.Add(hood1);
                            var hood3 = Helpers.GetChild(hood2, 0, out var hood4);
                            c.newBones.Add(hood3);
                            var rope1 = Helpers.GetChild(hood4, 0, out var rope2);
                            c.newBones.Add(rope1);
                            var rope3 = Helpers.GetChild(rope2, 0, out var rope4);
                            c.newBones.Add(rope3);
                            var hood5 = Helpers.GetChild(head, 10, out var hood6);
                            c.newBones.Add(hood5);
                            var hood7 = Helpers.GetChild(hood6, 0, out var hood8);
                            c.newBones.Add(hood7);
                            var hood9 = Helpers.GetChild(hood8, 0, out var hood10);
                            c.newBones.Add(hood9);
                            var ribbon1 = Helpers.GetChild(head, 11, out var ribbon2);
                            c.newBones.Add(ribbon1);
                            var ribbon3 = Helpers.GetChild(ribbon2, 0, out var ribbon4);
                            c.newBones.Add(ribbon3);
                            var ribbon5 = Helpers.GetChild(ribbon4, 0, out var ribbon6);
                            c.newBones.Add(ribbon5);
                            var ribbon7 = Helpers.GetChild(ribbon6, 0, out var ribbon8);
                            c.newBones.Add(ribbon7);
                            var ribbon9 = Helpers.GetChild(ribbon8, 0, out var ribbon10);
                            c.newBones.Add(ribbon9);
                            var ribbon17 = Helpers.GetChild(ribbon10, 0, out var ribbon18);
                            c.newBones.Add(ribbon17);
                            // Second ribbon branch: ribbon2 is revisited at index 1 after its
                            // child-0 chain reaches ribbon17.
                            var ribbon11 = Helpers.GetChild(ribbon2, 1, out var ribbon12);
                            c.newBones.Add(ribbon11);
                            var ribbon13 = Helpers.GetChild(ribbon12, 0, out var ribbon14);
                            c.newBones.Add(ribbon13);
                            var ribbon15 = Helpers.GetChild(ribbon14, 0, out var ribbon16);
                            c.newBones.Add(ribbon15);
                            var hair1 = Helpers.GetChild(head, 5, out var hair2);
                            c.newBones.Add(hair1);
                            var hair3 = Helpers.GetChild(hair2, 0, out var hair4);
                            c.newBones.Add(hair3);
                            var hair5 = Helpers.GetChild(hair4, 0, out var hair6);
                            c.newBones.Add(hair5);
                            var hair37 = Helpers.GetChild(hair6, 0, out var hair38);
                            c.newBones.Add(hair37);
                            var hair7 = Helpers.GetChild(head, 6, out var hair8);
                            c.newBones.Add(hair7);
                            var hair9 = Helpers.GetChild(hair8, 0, out var hair10);
                            c.newBones.Add(hair9);
                            var hair11 = Helpers.GetChild(hair10, 0, out var hair12);
                            c.newBones.Add(hair11);
                            var hair13 = Helpers.GetChild(head, 7, out var hair14);
                            c.newBones.Add(hair13);
                            var hair15 = Helpers.GetChild(hair14, 0, out var hair16);
                            c.newBones.Add(hair15);
                            var hair17 = Helpers.GetChild(hair16, 0, out var hair18);
                            c.newBones.Add(hair17);
                            var hair19 = Helpers.GetChild(hair18, 0, out var hair20);
                            c.newBones.Add(hair19);
                            var hair39 = Helpers.GetChild(hair20, 0, out var hair40);
                            c.newBones.Add(hair39);
                            // hair14 is revisited at index 1 after its first chain, starting a
                            // second hair strand of five entries.
                            var hair21 = Helpers.GetChild(hair14, 1, out var hair22);
                            c.newBones.Add(hair21);
                            var hair23 = Helpers.GetChild(hair22, 0, out var hair24);
                            c.newBones.Add(hair23);
                            var hair25 = Helpers.GetChild(hair24, 0, out var hair26);
                            c.newBones.Add(hair25);
                            var hair27 = Helpers.GetChild(hair26 , 0, out var hair28);
                            c.newBones.Add(hair27);
                            var hair41 = Helpers.GetChild(hair28, 0, out var hair42);
                            c.newBones.Add(hair41);
                            var hair29 = Helpers.GetChild(head, 8, out var hair30);
                            c.newBones.Add(hair29);
                            var hair31 = Helpers.GetChild(hair30, 0, out var hair32);
                            c.newBones.Add(hair31);
                            var hair33 = Helpers.GetChild(hair32, 0, out var hair34);
                            c.newBones.Add(hair33);
                            var hair35 = Helpers.GetChild(hair34, 0, out var hair36);
                            c.newBones.Add(hair35);
                            var alien1 = Helpers.GetChild(head, 1, out var alien2);
                            c.newBones.Add(alien1);
                            var alien3 = Helpers.GetChild(alien2, 0, out var alien4);
                            c.newBones.Add(alien3);
                            var alien5 = Helpers.GetChild(alien4, 0, out var alien6);
                            c.newBones.Add(alien5);
                            var alien7 = Helpers.GetChild(alien6, 0, out var alien8);
                            c.newBones.Add(alien7);
                            var alien15 = Helpers.GetChild(alien8, 0, out var alien16);
                            c.newBones.Add(alien15);
                            var alien17 = Helpers.GetChild(alien16, 0, out var alien18);
                            c.newBones.Add(alien17);
                            // alien6 is revisited at index 1 after its child-0 chain reaches
                            // alien17.
                            var alien9 = Helpers.GetChild(alien6, 1, out var alien10);
                            c.newBones.Add(alien9);
                            var alien11 = Helpers.GetChild(alien10, 0, out var alien12);
                            c.newBones.Add(alien11);
                            var alien13 = Helpers.GetChild(alien12, 0, out var alien14);
                            c.newBones.Add(alien13);
                            var hat1 = Helpers.GetChild(head, 0, out var hat2);
                            c.newBones.Add(hat1);
                            var hat3 = Helpers.GetChild(hat2, 0, out var hat4);
                            c.newBones.Add(hat3);
                            var hat5 = Helpers.GetChild(hat4, 0, out var hat6);
                            c.newBones.Add(hat5);
                            var hat7 = Helpers.GetChild(hat6, 0, out var hat8);
                            c.newBones.Add(hat7);
                            var hat19 = Helpers.GetChild(hat8, 0, out var hat20);
                            c.newBones.Add(hat19);
                            var hat21 = Helpers.GetChild(hat20, 0, out var hat22);
                            c.newBones.Add(hat21);
                            // hat6 is revisited at index 1 after its child-0 chain reaches hat21.
                            var hat9 = Helpers.GetChild(hat6, 1, out var hat10);
                            c.newBones.Add(hat9);
                            var hat11 = Helpers.GetChild(hat10, 0, out var hat12);
                            c.newBones.Add(hat11);
                            var hat13 = Helpers.GetChild(hat12, 0, out var hat14);
                            c.newBones.Add(hat13);
                            var hat15 = Helpers.GetChild(head, 3, out var hat16);
                            c.newBones.Add(hat15);
                            var hat17 = Helpers.GetChild(hat16, 0, out var hat18);
                            c.newBones.Add(hat17);
                            
                        })
                    },
                    new SkinDefParams.GameObjectActivation
                    {
                        gameObject = Helpers.ThrowIfNull(3, $"There is no renderer at path \"FSArmature/Root/Hips/Spine1/Spine2\"", mdl.transform.Find("FSArmature/Root/Hips/Spine1/Spine2")).gameObject,
                        shouldActivate = false,
                        spawnPrefabOnModelObject = true,
                        localPosition = new Vector3(0.001053825f, 0.2266419f, 0.04684859f),
                        localRotation = new Vector3(359.7101f, 5.768427E-08f, -8.107894E-07f),
                        localScale = new Vector3(1f, 1f, 1f),
                        prefab = Helpers.WithComponent(Helpers.WithComponent(Helpers.ClonePrefab(assetBundle.LoadAsset<GameObject>($"Assets/SkinAssets/ZaniFalseSon/Prefabs/StomachAdditions.prefab")), (InsertBones c) =>
                        {
                            // Same renderer path list as the other three entries.
                            c.rendererPaths.AddRange(skinnedRendererPaths);
                            // afterPath runs through a ChestAdditions node under Spine3, the bone
                            // that the chest entry at index 1 attaches its prefab to.
                            c.afterPath = "FSArmature/Root/Hips/Spine1/Spine2/Spine3/ChestAdditions/Rope_A_1/Rope_A_2/Rope_A_3/Rope_A_4/Rope_A_4_end";
                            // Stomach root children 0 to 3 are each followed through child 0.
                            // Counting the root, 19 entries go into newBones.
                            var stomach = c.transform;
                            c.newBones.Add(stomach);
                            var rope0 = Helpers.GetChild(stomach, 0, out var rope1);
                            c.newBones.Add(rope0);
                            var rope2 = Helpers.GetChild(rope1, 0, out var rope3);
                            c.newBones.Add(rope2);
                            var rope4 = Helpers.GetChild(stomach, 1, out var rope5);
                            c.newBones.Add(rope4);
                            var rope6 = Helpers.GetChild(rope5, 0, out var rope7);
                            c.newBones.Add(rope6);
                            var rope8 = Helpers.GetChild(stomach, 2, out var rope9);
                            c.newBones.Add(rope8);
                            var rope10 = Helpers.GetChild(rope9, 0, out var rope11);
                            c.newBones.Add(rope10);
                            var rope12 = Helpers.GetChild(rope11, 0, out var rope13);
                            c.newBones.Add(rope12);
                            var rope14 = Helpers.GetChild(rope13, 0, out var rope15);
                            c.newBones.Add(rope14);
                            var rope16 = Helpers.GetChild(rope15, 0, out var rope17);
                            c.newBones.Add(rope16);
                            var rope18 = Helpers.GetChild(rope17, 0, out var rope19);
                            c.newBones.Add(rope18);
                            var rope20 = Helpers.GetChild(rope19, 0, out var rope21);
                            c.newBones.Add(rope20);
                            var rope34 = Helpers.GetChild(rope21, 0, out var rope35);
                            c.newBones.Add(rope34);
                            var rope22 = Helpers.GetChild(stomach, 3, out var rope23);
                            c.newBones.Add(rope22);
                            var rope24 = Helpers.GetChild(rope23, 0, out var rope25);
                            c.newBones.Add(rope24);
                            var rope26 = Helpers.GetChild(rope25, 0, out var rope27);
                            c.newBones.Add(rope26);
                            var rope28 = Helpers.GetChild(rope27, 0, out var rope29);
                            c.newBones.Add(rope28);
                            var rope30 = Helpers.GetChild(rope29, 0, out var rope31);
                            c.newBones.Add(rope30);
                            var rope32 = Helpers.GetChild(rope31, 0, out var rope33);
                            c.newBones.Add(rope32);
                        }), (AddDynamicColliders c) =>
                        {
                            // The outer WithComponent sets up an AddDynamicColliders component on
                            // the same cloned prefab. It pairs the path Dress_1 with the
                            // PelvisAdditions path under Hips, the bone the pelvis entry at index
                            // 0 attaches to.
                            c.pathPairs.Add(new PathPair
                            {
                                path1 = "Dress_1",
                                path2 = "FSArmature/Root/Hips/PelvisAdditions"
                            });
                        })
                    }
                ];
            });

            _ = Helpers.TryCatchThrow("Light Infos", () =>
            {
                // Set to an empty array, so this skin carries no light replacements.
                skinParams.lightReplacements = [];
            });

            _ = Helpers.TryCatchThrow("Minion Skin Replacements", () =>
            {
                // Empty array: this skin swaps no minion skins.
                skinParams.minionSkinReplacements = [];
            });

            _ = Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
            {
                // Empty array: this skin replaces no projectile ghosts.
                skinParams.projectileGhostReplacements = [];
            });

            // Returns the skin without attaching it. The caller appends it to the controller's
            // skins array.
            return skin;
        }

        //Called when added
        static void FalseSonBodyDefZaniFalseSonLobbySkinAdded(SkinDef skinDef, GameObject displayPrefab)
        {
            // Records the lobby skin in slot 1 of skins, which AfterBodyCatalogInit later passes
            // to eventSub.
            skins[1] = skinDef;
        }

        static void AddFalseSonBodyDefZaniFalseSonSkin()
        {
            // Adds the skin twice: first to the body's in-game model, then to its lobby display
            // model, each inside its own try so that an exception in the first does not stop the
            // second. The early returns inside the first try leave the whole method, so a missing
            // prefab, ModelLocator or ModelSkinController also skips the lobby skin.
            string bodyName = "FalseSonBody";
            string defName = "DefZaniFalseSon";
            // FindBodyPrefab looks the body up by name, which is why this only runs from the
            // catalog-available callback.
            GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);

            // Unity's bool operator treats a destroyed object the same as null.
            if (!bodyPrefab)
            {
                InstanceLogger.LogWarning($"Failed to add \"{defName}\" skin because \"{bodyName}\" doesn't exist");
                return;
            }

            try
            {
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                if (!modelLocator)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{defName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                    return;
                }

                // modelTransform is read without a check. If it is null, reading .gameObject
                // throws, and the general catch below logs it.
                var mdl = modelLocator.modelTransform.gameObject;

                // The check uses Unity's bool operator, so a destroyed model counts as missing just
                // as null does.
                var skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;

                if (!skinController)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{defName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }

                // The skin is built before the array is touched, so an exception while building
                // leaves the controller's skins unchanged.
                var skin = CreateFalseSonBodyDefZaniFalseSonSkin(mdl, skinController);

                // Grows the array by one and writes the new skin into the last slot. A controller
                // with 3 skins ends with 4, and the new skin sits at index 3. The builder read
                // index 0 before this, so the base skin is the original first skin.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                // Reached only if building and appending both succeed, so skins[0] stays null
                // after any failure.
                FalseSonBodyDefZaniFalseSonSkinAdded(skin, bodyPrefab);
            }
            catch (FieldException e)
            {
                // FieldException is caught before the general Exception. Its Message is logged as
                // the failing field. When its inner exception is an ElementException, that
                // exception's Index and Message are logged as well.
                if (e.InnerException is ElementException elementException)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{defName}\" skin to \"{bodyName}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {elementException.Index}");
                    InstanceLogger.LogWarning(elementException.Message);
                    InstanceLogger.LogError(e.InnerException);
                }
                else
                {
                    // Without an ElementException inner exception, only the field and the inner
                    // exception are logged.
                    InstanceLogger.LogWarning($"Failed to add \"{defName}\" skin to \"{bodyName}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                    InstanceLogger.LogError(e.InnerException);
                }
            }
            catch (Exception e)
            {
                // Any other exception, for example from a null modelTransform, is logged in full,
                // and control moves on to the lobby attempt.
                InstanceLogger.LogWarning($"Failed to add \"{defName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogError(e);
            }

            // Runs whether or not the first try threw, but not after one of its early returns.
            try
            {
                // Matches the SurvivorDef whose bodyPrefab is the very prefab found above.
                // FirstOrDefault gives null when none matches.
                var survivorDef = ContentManager.survivorDefs.FirstOrDefault(d => d.bodyPrefab == bodyPrefab);

                if (!survivorDef)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{defName}\" lobby skin to \"{bodyName}\" because SurvivorDef doesn't exist");
                    return;
                }

                GameObject displayPrefab = survivorDef.displayPrefab;

                // GetComponentInChildren without an includeInactive argument skips inactive
                // objects. A null displayPrefab would throw here, and the general catch below
                // would log it.
                var controller = displayPrefab.GetComponentInChildren<ModelSkinController>();

                if (!controller)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{defName}\" lobby skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }

                // Builds a second, separate SkinDef with the controller's own GameObject as the
                // model root. Renderer names and bone paths are therefore resolved from there, and
                // the base skin is element 0 of this controller's skins.
                var skin = CreateFalseSonBodyDefZaniFalseSonSkin(controller.gameObject, controller);

                // Same append as for the game model: the array grows by one and the lobby skin
                // takes the last index.
                Array.Resize(ref controller.skins, controller.skins.Length + 1);
                controller.skins[controller.skins.Length - 1] = skin;

                // Reached only if the lobby build and append succeed, so skins[1] stays null
                // otherwise.
                FalseSonBodyDefZaniFalseSonLobbySkinAdded(skin, displayPrefab);
            }
            catch (FieldException e)
            {
                // Same logging as the first block, marked as the lobby skin.
                if (e.InnerException is ElementException elementException)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{defName}\" lobby skin to \"{bodyName}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {elementException.Index}");
                    InstanceLogger.LogWarning(elementException.Message);
                    InstanceLogger.LogError(e.InnerException);
                }
                else
                {
                    InstanceLogger.LogWarning($"Failed to add \"{defName}\" lobby skin to \"{bodyName}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                    InstanceLogger.LogError(e.InnerException);
                }
            }
            catch (Exception e)
            {
                // Any other exception in the lobby attempt is logged in full. The method then
                // ends.
                InstanceLogger.LogWarning($"Failed to add \"{defName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogError(e);
            }
        }
    }
}
