// The start: plays the host's part for the plug-in. It builds the game content the plug-in looks for, loads the
// plug-in as BepInEx does, makes the body catalog available, loads the strings and applies the new skin as the game
// does, and prints what came of it.
using MwSkinAdditions;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using ZaniFalseSon;

var (body, display) = Game.BuildContent();
var forearm = body.transform.Find(Game.LeftArm + "/L_Forearm");

new GameObject("BepInEx_Manager").AddComponent<ZaniFalseSonPlugin>();
BodyCatalog.availability.MakeAvailable();
var language = new Language();
language.LoadStrings();
body.ApplySkin(body.skins.Length - 1);

foreach (var controller in new[] { body, display })
{
    Console.WriteLine($"{controller.transform.parent.name} skins: {string.Join(", ", controller.skins.Select(s => language.GetLocalizedStringByToken(s.nameToken)))}");
}
var skinParams = body.skins[^1].skinDefParams;
foreach (var material in skinParams.rendererInfos.Select(i => i.defaultMaterial).Where(m => m != null))
{
    Console.WriteLine($"{material.name}: {material.shader.name}");
}
foreach (var activation in skinParams.gameObjectActivations)
{
    Console.WriteLine($"{activation.prefab.name} on {activation.gameObject.name}: {activation.prefab.GetComponent<InsertBones>().newBones.Count} bones");
}
Console.WriteLine($"{forearm.name} scale: {forearm.localScale}");

public static class Game
{
    public const string LeftArm = "FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/L_Clav/L_Upperarm";

    /// <summary>
    /// The FalseSon body prefab, whose ModelLocator points at its model, a display prefab with a model of its own,
    /// and the SurvivorDef joining them, put in the body catalog and the content manager. Gives back the two models'
    /// skin controllers.
    /// </summary>
    public static (ModelSkinController body, ModelSkinController display) BuildContent()
    {
        var body = new GameObject("FalseSonBody");
        var bodyModel = BuildModel(body.transform);
        body.AddComponent<ModelLocator>().modelTransform = bodyModel.transform;
        var display = new GameObject("FalseSonDisplay");
        var displayModel = BuildModel(display.transform);

        var survivor = ScriptableObject.CreateInstance<SurvivorDef>();
        survivor.bodyPrefab = body;
        survivor.displayPrefab = display;
        BodyCatalog.SetBodyPrefabs([body]);
        ContentManager.survivorDefs = [survivor];
        return (bodyModel, displayModel);
    }

    /// <summary>A model with the FSArmature bones the plug-in names, its three renderers and one default skin.</summary>
    private static ModelSkinController BuildModel(Transform parent)
    {
        var model = Child(parent, "mdlFalseSon");
        string[] bonePaths =
        [
            "FSArmature/Root/Hips/ButtCloth01/ButtCloth02/ButtCloth03",
            "FSArmature/Root/Hips/L_Thigh/L_Shin",
            "FSArmature/Root/Hips/R_Thigh/R_Shin",
            "FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/Neck/Head",
            "FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/Cape01/Cape02/Cape03/R_Cape01/R_Cape04",
            .. from side in new[] { "L", "R" }
               from finger in new[] { "Thumb", "Index", "Middle", "Ring", "Pinky" }
               select $"FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/{side}_Clav/{side}_Upperarm/{side}_Forearm/{side}_Hand/{side}_{finger}_01",
        ];
        foreach (var path in bonePaths)
        {
            var bone = model;
            foreach (var boneName in path.Split('/'))
            {
                bone = bone.Find(boneName) ?? Child(bone, boneName);
            }
        }
        Child(model, "FalseSon_Body").gameObject.AddComponent<SkinnedMeshRenderer>();
        Child(model, "FalseSon_Cloth").gameObject.AddComponent<SkinnedMeshRenderer>();
        Child(model, "L_FalseSon_Weapon").gameObject.AddComponent<MeshRenderer>();

        var defaultSkin = ScriptableObject.CreateInstance<SkinDef>();
        defaultSkin.name = "skinFalseSonDefault";
        defaultSkin.nameToken = "FALSESON_SKIN_DEFAULT_NAME";
        var controller = model.gameObject.AddComponent<ModelSkinController>();
        controller.skins = [defaultSkin];
        return controller;
    }

    private static Transform Child(Transform parent, string name)
    {
        var child = new GameObject(name).transform;
        child.SetParent(parent);
        return child;
    }
}
