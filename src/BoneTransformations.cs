/*
 * Fills a skin's options with a fixed table of per-bone adjustments for a rig rooted at
 * "FSArmature". Init builds the whole table in one assignment, so calling it again replaces the
 * earlier array rather than adding to it. The table holds 23 entries: eight per arm, then the
 * spine, head, legs and finally the root. Each entry pairs a bone path with two Vector3 values and
 * an optional second path.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using MwSkinAdditions;


namespace ZaniFalseSon
{
    /// <summary>
    /// Holds no state of its own; all results go into the EventSub passed to Init.
    /// </summary>
    public static class BoneTransformations
    {
        /// <summary>
        /// Needs a non-null eventSub whose options field is already set; otherwise the assignment
        /// below throws a NullReferenceException before anything is stored.
        /// </summary>
        public static void Init(EventSub eventSub)
        {
            // Each path must match the rig's hierarchy segment by segment. Left and right entries
            // mirror each other by negating the X and Z of the third argument and keeping Y, as
            // with upper arms (-0.25, -0.2, -0.05) and (0.25, -0.2, 0.05), index fingers ∓0.03 Z,
            // and thighs ±0.05 Z. The second vector is Vector3.one for the spine, head, thigh and
            // root entries. Each non-null fourth argument is an ancestor prefix of its own bone
            // path, such as SpineEnd for the upper arms and Neck for Head. Entries with a null
            // fourth argument include the index fingers, thighs and root, even though their third
            // vectors are non-zero.
            eventSub.options.boneTransformations = new BoneTransformation[]
            {
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/L_Clav/L_Upperarm", new Vector3(1, 0.95f, 1), new Vector3(-0.25f, -0.2f, -0.05f), "FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd"),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/L_Clav/L_Upperarm/L_Forearm", new Vector3(1, 0.704f, 1), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/L_Clav/L_Upperarm/L_Forearm/L_Hand", new Vector3(0.67f, 1, 0.67f), new Vector3(0, 0.45f, 0), "FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/L_Clav/L_Upperarm/L_Forearm"),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/L_Clav/L_Upperarm/L_Forearm/L_Hand/L_Thumb_01", new Vector3(1f, 0.8f, 1f), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/L_Clav/L_Upperarm/L_Forearm/L_Hand/L_Index_01", new Vector3(1f, 0.7f, 1f), new Vector3(0f, 0f, -0.03f), null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/L_Clav/L_Upperarm/L_Forearm/L_Hand/L_Middle_01", new Vector3(1f, 0.8f, 1f), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/L_Clav/L_Upperarm/L_Forearm/L_Hand/L_Ring_01", new Vector3(1f, 0.8f, 1f), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/L_Clav/L_Upperarm/L_Forearm/L_Hand/L_Pinky_01", new Vector3(1f, 0.8f, 1f), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/R_Clav/R_Upperarm", new Vector3(1, 0.95f, 1), new Vector3(0.25f, -0.2f, 0.05f), "FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd"),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/R_Clav/R_Upperarm/R_Forearm", new Vector3(1, 0.704f, 1), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/R_Clav/R_Upperarm/R_Forearm/R_Hand", new Vector3(0.67f, 1, 0.67f), new Vector3(0, 0.45f, 0), "FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/R_Clav/R_Upperarm/R_Forearm"),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/R_Clav/R_Upperarm/R_Forearm/R_Hand/R_Thumb_01", new Vector3(1f, 0.8f, 1f), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/R_Clav/R_Upperarm/R_Forearm/R_Hand/R_Index_01", new Vector3(1f, 0.7f, 1f), new Vector3(0f, 0f, 0.03f), null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/R_Clav/R_Upperarm/R_Forearm/R_Hand/R_Middle_01", new Vector3(1f, 0.8f, 1f), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/R_Clav/R_Upperarm/R_Forearm/R_Hand/R_Ring_01", new Vector3(1f, 0.8f, 1f), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/R_Clav/R_Upperarm/R_Forearm/R_Hand/R_Pinky_01", new Vector3(1f, 0.8f, 1f), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root/Hips/Spine1", Vector3.one, new Vector3(0, -0.2f, 0), "FSArmature/Root/Hips"),
                new BoneTransformation("FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/Neck/Head", Vector3.one, new Vector3(0, 0.1f, 0), "FSArmature/Root/Hips/Spine1/Spine2/Spine3/SpineEnd/Neck"),
                new BoneTransformation("FSArmature/Root/Hips/L_Thigh", Vector3.one, new Vector3(0, 0, 0.05f), null),
                new BoneTransformation("FSArmature/Root/Hips/L_Thigh/L_Shin", new Vector3(1f, 1.32f, 1f), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root/Hips/R_Thigh", Vector3.one, new Vector3(0, 0, -0.05f), null),
                new BoneTransformation("FSArmature/Root/Hips/R_Thigh/R_Shin", new Vector3(1f, 1.32f, 1f), Vector3.zero, null),
                new BoneTransformation("FSArmature/Root", Vector3.one, new Vector3(0, 0.2f, 0), null),
            };
        }
    }
}
