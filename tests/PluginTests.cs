using MwSkinAdditions;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;
using ZaniFalseSon;

// The plug-in and the stand-ins keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PluginTests
{
    /// <summary>
    /// Loads the plug-in and makes the body catalog available, as the example does, on the content that the test
    /// built; gives back what it logged.
    /// </summary>
    private static string StartPlugin()
    {
        // A fresh instance is needed because the previous test left the flag true, and then the
        // plug-in's callbacks would run during Start instead of at MakeAvailable.
        BodyCatalog.availability = new ResourceAvailability();
        var console = Console.Out;
        var log = new StringWriter();
        // The warnings checked in FailureIsLoggedAndLeavesThatControllerAsItWas are read from this
        // captured console text.
        Console.SetOut(log);
        try
        {
            new GameObject("BepInEx_Manager").AddComponent<ZaniFalseSonPlugin>();
            BodyCatalog.availability.MakeAvailable();
        }
        finally
        {
            // The finally block restores the console even when the plug-in throws, so later output
            // is not swallowed.
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void StartGivesTheSkinMaterialsTheGameShader()
    {
        var (body, _) = Game.BuildContent();
        StartPlugin();

        var shader = Addressables.LoadAssetAsync<Shader>("RoR2/Base/Shaders/HGStandard.shader").WaitForCompletion();
        // skins[^1] is the appended skin; entries without a material are dropped, which leaves
        // two.
        var materials = body.skins[^1].skinDefParams.rendererInfos.Select(i => i.defaultMaterial).Where(m => m != null).ToArray();
        Assert.Equal(["matZaniBody", "matArkveldLongsword"], materials.Select(m => m.name));
        // Assert.Same requires the plug-in to assign the very shader object loaded from this key.
        Assert.All(materials, m => Assert.Same(shader, m.shader));
    }

    [Fact]
    public void InGameSkinIsAppendedToTheBodyModel()
    {
        var (body, _) = Game.BuildContent();
        var defaultSkin = body.skins[0];
        StartPlugin();

        // Skip(1) with Assert.Single proves that exactly one skin was appended after the default.
        var skin = Assert.Single(body.skins.Skip(1));
        Assert.Equal("DefZaniFalseSon", skin.name);
        Assert.Equal([defaultSkin], skin.baseSkins);
        var skinParams = skin.skinDefParams;
        // The renderer infos follow GetComponentsInChildren order: the root object first, then the
        // children depth first.
        Assert.Equal(body.gameObject.GetComponentsInChildren<Renderer>(true), skinParams.rendererInfos.Select(i => i.renderer));
        Assert.Equal(skinParams.rendererInfos.Select(i => i.renderer), skinParams.meshReplacements.Select(m => m.renderer));
        // The second renderer's replacement has no mesh, so its name reads as null through ?.
        // here.
        Assert.Equal(["Body", null, "Group_2_Sub_0__it0300_0024_0_Mat__P_E_Weapon"], skinParams.meshReplacements.Select(m => m.mesh?.name));

        var activations = skinParams.gameObjectActivations;
        Assert.Equal(["Hips", "Spine3", "Head", "Spine2"], activations.Select(a => a.gameObject.name));
        // The activations target the body's own bones, not copies of them.
        Assert.Same(body.transform.Find("FSArmature/Root/Hips"), activations[0].gameObject.transform);
        var insertBones = activations.Select(a => a.prefab.GetComponent<InsertBones>()).ToArray();
        Assert.Equal([14, 98, 65, 19], insertBones.Select(c => c.newBones.Count));
        Assert.All(insertBones, c =>
        {
            Assert.Equal(["FalseSon_Body", "FalseSon_Cloth"], c.rendererPaths);
            // GetComponentsInChildren includes the prefab's own transform, so the prefab root
            // counts as a new bone too.
            Assert.True(c.newBones.ToHashSet().SetEquals(c.gameObject.GetComponentsInChildren<Transform>(true)));
        });
        // The new bones are not in child order: the second new bone is the prefab's fifth child.
        Assert.Same(insertBones[1].transform.GetChild(4), insertBones[1].newBones[1]);
        Assert.Equal("FSArmature/Root/Hips/Spine1/Spine2/Spine3/ChestAdditions/Rope_A_1/Rope_A_2/Rope_A_3/Rope_A_4/Rope_A_4_end", insertBones[3].afterPath);
        // Only the fourth activation carries AddDynamicColliders, and it has a single path pair.
        Assert.Equal([null, null, null, "Dress_1"], activations.Select(a => a.prefab.GetComponent<AddDynamicColliders>()?.pathPairs.Single().path1));
    }

    [Fact]
    public void LobbySkinIsBuiltOnTheDisplayModel()
    {
        var (body, display) = Game.BuildContent();
        StartPlugin();

        var skin = Assert.Single(display.skins.Skip(1));
        // The lobby gets its own SkinDef, rooted at the display object rather than shared with the
        // body.
        Assert.NotSame(body.skins[^1], skin);
        Assert.Same(display.gameObject, skin.rootObject);
        Assert.Equal([display.skins[0]], skin.baseSkins);
        Assert.Equal(display.gameObject.GetComponentsInChildren<Renderer>(true), skin.skinDefParams.rendererInfos.Select(i => i.renderer));
        // The fourth activation resolves to the display's own Spine2, so bone paths are looked up
        // again for each model.
        Assert.Same(display.transform.Find("FSArmature/Root/Hips/Spine1/Spine2"), skin.skinDefParams.gameObjectActivations[3].gameObject.transform);
    }

    [Theory]
    [InlineData("no body", "Failed to add \"DefZaniFalseSon\" skin because \"FalseSonBody\" doesn't exist", false, false)]
    [InlineData("no ModelLocator", "Failed to add \"DefZaniFalseSon\" skin to \"FalseSonBody\" because it doesn't have \"ModelLocator\" component", false, false)]
    [InlineData("no ModelSkinController", "Failed to add \"DefZaniFalseSon\" skin to \"FalseSonBody\" because it doesn't have \"ModelSkinController\" component", false, false)]
    [InlineData("no cloth renderer", "Field causing issue: Renderer Infos, element: 1", false, true)]
    [InlineData("no skins", "Field causing issue: Base Skins, element: 0", false, true)]
    [InlineData("no SurvivorDef", "Failed to add \"DefZaniFalseSon\" lobby skin to \"FalseSonBody\" because SurvivorDef doesn't exist", true, false)]
    public void FailureIsLoggedAndLeavesThatControllerAsItWas(string failure, string warning, bool bodySkinAdded, bool lobbySkinAdded)
    {
        // Each case breaks one input; the two flags say which controllers should still get the
        // skin. For example, "no cloth renderer" breaks only the body, so only the lobby skin is
        // added.
        var (body, display) = Game.BuildContent();
        switch (failure)
        {
            case "no body":
                // body is the model's controller, so its parent is the prefab that the catalog
                // finds by name; renaming it makes the lookup for FalseSonBody fail.
                body.transform.parent.name = "OtherBody";
                break;
            case "no ModelLocator":
                // This replaces the whole catalog with a bare prefab under the expected name.
                BodyCatalog.SetBodyPrefabs([new GameObject("FalseSonBody")]);
                break;
            case "no ModelSkinController":
                var bodyWithoutController = new GameObject("FalseSonBody");
                bodyWithoutController.AddComponent<ModelLocator>().modelTransform = new GameObject("mdlFalseSon").transform;
                BodyCatalog.SetBodyPrefabs([bodyWithoutController]);
                break;
            case "no cloth renderer":
                body.transform.Find("FalseSon_Cloth").name = "Cloth";
                break;
            case "no skins":
                body.skins = [];
                break;
            case "no SurvivorDef":
                ContentManager.survivorDefs = [];
                break;
        }
        // The arrays are captured first, so Assert.Same below proves that a failed controller's
        // array was never replaced, not just left with equal contents.
        var (bodySkins, displaySkins) = (body.skins, display.skins);

        var log = StartPlugin();

        Assert.Contains($"[Warning:ZaniFalseSon] {warning}", log);
        AssertSkinAdded(bodySkinAdded, bodySkins, body);
        AssertSkinAdded(lobbySkinAdded, displaySkins, display);

        static void AssertSkinAdded(bool added, SkinDef[] skinsBefore, ModelSkinController controller)
        {
            if (added)
            {
                // Success appends exactly one skin and keeps the earlier skins in their order.
                Assert.Equal([.. skinsBefore, controller.skins[^1]], controller.skins);
                Assert.Equal("DefZaniFalseSon", controller.skins[^1].name);
            }
            else
            {
                Assert.Same(skinsBefore, controller.skins);
            }
        }
    }

    [Fact]
    public void SkinIsNamedAfterTheGameLoadsItsStrings()
    {
        Game.BuildContent();
        StartPlugin();

        var language = new Language();
        language.LoadStrings();
        Assert.Equal("Zani", language.GetLocalizedStringByToken("JALLANOR_SKIN_DEFZANIFALSESON_NAME"));
    }

    [Fact]
    public void ApplyingTheSkinAdjustsTheSkeleton()
    {
        var (body, display) = Game.BuildContent();
        var bodyForearm = body.transform.Find(Game.LeftArm + "/L_Forearm");
        var displayForearm = display.transform.Find(Game.LeftArm + "/L_Forearm");
        StartPlugin();

        // Applying the default skin leaves the forearm at its original scale.
        body.ApplySkin(0);
        Assert.Equal(Vector3.one, bodyForearm.localScale);

        body.ApplySkin(1);
        display.ApplySkin(1);
        Assert.Equal(new Vector3(1, 0.704f, 1), bodyForearm.localScale);
        Assert.Equal(new Vector3(1, 0.704f, 1), displayForearm.localScale);
        // The upper arm has been reparented under SpineEnd.
        Assert.Same(body.transform.Find("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd"), bodyForearm.parent.parent);
        var left = bodyForearm.parent.localPosition;
        // The right upper arm mirrors the left one: x and z are negated and y is kept.
        Assert.Equal(new Vector3(-left.x, left.y, -left.z), body.transform.Find("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/R_Upperarm").localPosition);
    }
}
