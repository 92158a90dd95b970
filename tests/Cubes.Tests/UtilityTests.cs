/*
 * Tests for the game's utility helpers: build metadata and bundle file names, JSON that keeps
 * subclass types, resource and prefab loading, vector math, per-renderer material copies, log
 * capture, and byte-array serialization of AR data. Each fact creates the objects it needs. The
 * only static state any fact changes is the log callback, which that fact restores in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.BuildUtils;
using DRARITEC.Config;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.DebugConsole;
using DRARITEC.Unity;
using DRARITEC.Unity.PrefabUtils;
using Utils;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    public class UtilityTests : GameTest
    {
        [Fact]
        public void BuildInfoAndBundleNamesComeFromResourcesAndPlatform()
        {
            // Load has to run before the BuildInfo properties are read; the values expected below
            // come from the BuildInfo resource, whose first line starts with "BundleIdentifier=".
            BuildInfo.Load();

            Assert.Equal("com.example.cubes", BuildInfo.BundleIdentifier);
            Assert.Equal(1, BuildInfo.BuildNumber);
            Assert.Equal("1.0.0 #1 1-Jan-2024 00:00", BuildInfo.AsString());
            // Name "cubes", version "2" and Android give "cubes.2.android.unity3d". The file id
            // for iPhone has no ".unity3d" suffix, and Linux maps to "pc".
            Assert.Equal("cubes.2.android.unity3d", BundlesUtils.MakeBundleFileName("cubes", "2", RuntimePlatform.Android));
            Assert.Equal("cubes.2.ios", BundlesUtils.MakeBundleFileId("cubes", "2", RuntimePlatform.IPhonePlayer));
            Assert.Equal("pc", BundlesUtils.PlatformString(RuntimePlatform.LinuxPlayer));
            Assert.Equal("x.revision", BundlesUtils.MakeRevisionFileName("x"));
        }

        private class Note
        {
            public string Text;
        }

        /// <summary>
        /// Reminder adds a field to Note, so a List&lt;Note&gt; must carry each element's runtime
        /// type for the Minutes value to survive.
        /// </summary>
        private class Reminder : Note
        {
            public int Minutes;
        }

        [Fact]
        public void JsonKeepsSubclassesThroughARoundTrip()
        {
            var json = JsonUtils.GetJsonString(new List<Note> { new Reminder { Text = "tea", Minutes = 5 } });

            var back = JsonUtils.GetObjectFromJson<List<Note>>(json);

            // IsType checks the exact runtime type, so getting back a plain Note would fail here.
            var reminder = Assert.IsType<Reminder>(back.Single());
            Assert.Equal("tea", reminder.Text);
            Assert.Equal(5, reminder.Minutes);
        }

        [Fact]
        public void ResourcesAreReadAsTextPrefabsAndConfigs()
        {
            var reader = new ResourceReader();
            Assert.StartsWith("BundleIdentifier=", reader.OpenFile("BuildInfo").ReadLine());
            // A missing file gives null from TryOpenFile but an exception from OpenFile.
            // Throws<Exception> matches only that exact type, not a subclass.
            Assert.Null(reader.TryOpenFile("NoSuchFile"));
            Assert.Throws<Exception>(() => reader.OpenFile("NoSuchFile"));

            var locator = new GameObject("Locator").AddComponent<ResourcesPrefabLocator>();
            // The locator is given one resource path and is then asked only for the short name
            // "Marker".
            locator.PrefabPaths.Add("Prefabs/Marker");
            Assert.Equal("Marker", locator.GetPrefab("Marker").name);

            var config = ScriptableObjectUtils.LoadFromResource<ConfigCamera>("Config/ConfigCamera");
            Assert.Equal(HideFlags.HideAndDontSave, config.hideFlags);
            Assert.Null(ScriptableObjectUtils.LoadFromAsset<ConfigCamera>("Assets/ConfigCamera.asset"));
        }

        [Fact]
        public void VectorUtilsInterpolatesAndMeasures()
        {
            // t = 1.5 is halfway between 1 and 2, so 4..6 gives 5. With t = 3, past the end,
            // LinearClamp stops at 6.
            Assert.Equal(new Vector3(5, 0, 0), VectorUtils.Linear(1.5f, 1, 2, new Vector3(4, 0, 0), new Vector3(6, 0, 0)));
            Assert.Equal(new Vector3(6, 0, 0), VectorUtils.LinearClamp(3, 1, 2, new Vector3(4, 0, 0), new Vector3(6, 0, 0)));
            // cos(π/2) in float is not exactly zero, so the check uses VectorUtils.Equals instead
            // of exact equality.
            Assert.True(VectorUtils.Equals(new Vector3(0, 2, 0), VectorUtils.MakeByAngle(Mathf.PI / 2, 2)));
            // The right triangle has legs 4 and 3, so its area is 6, checked to 3 decimal places.
            Assert.Equal(6f, VectorUtils.TriangleArea(new Vector2(0, 0), new Vector2(4, 0), new Vector2(0, 3)), 3);
            Assert.False(VectorUtils.Equals(Vector3.up, Vector3.right));
        }

        [Fact]
        public void SharedMaterialDetacherGivesTheRendererItsOwnCopy()
        {
            var shared = new Material((Shader)null) { color = Color.red };
            var go = new GameObject("Cube");
            var renderer = go.AddComponent<MeshRenderer>();
            renderer.material = shared;

            // The component type is looked up at runtime by its assembly-qualified name.
            var detacher = go.AddComponent(Type.GetType("DRARITEC.Unity.SharedMaterialDetacher, Assembly-CSharp"));

            var copy = renderer.material;
            Assert.NotSame(shared, copy);
            Assert.Equal(Color.red, copy.color);
            // Unity's == reports destroyed objects as null. Destroying the detacher must destroy
            // its copy and leave the shared material alive.
            UnityEngine.Object.DestroyImmediate(detacher);
            Assert.True(copy == null);
            Assert.False(shared == null);
        }

        [Fact]
        public void CubesLogHandlerKeepsEachMessageWithItsTypeAndStack()
        {
            var seen = new List<string>();
            // The callback is static, so it is set before the handler exists and cleared in
            // finally so that later tests do not feed this list.
            CubesLogHandler.OnAddMessage = seen.Add;
            var handler = new CubesLogHandler();
            try
            {
                Debug.LogWarning("careful");

                var line = handler.LogMessage.Single(m => m.Contains("careful"));
                // Expected shape: a bracketed timestamp, [W] for a warning, the text, then a
                // newline before the stack.
                Assert.Matches(@"^\[\d+-\d\d \d\d:\d\d:\d\d\] \[W\] careful\n", line);
                Assert.Contains(line, seen);
            }
            finally
            {
                CubesLogHandler.OnAddMessage = null;
            }
        }

        [Fact]
        public void ArDataSurvivesTheByteArrayRoundTrip()
        {
            var matrix = new Matrix4x4(new Vector4(1, 0, 0, 0), new Vector4(0, 1, 0, 0), new Vector4(0, 0, 1, 0), new Vector4(1, 2, 3, 1));
            // Implicit conversions wrap the Matrix4x4 and the float[] and unwrap them again after
            // deserializing.
            serializableUnityARMatrix4x4 data = matrix;
            serializableSHC shc = new float[] { 0.5f, -2f };

            Matrix4x4 back = data.SerializeToByteArray().Deserialize<serializableUnityARMatrix4x4>();
            float[] shcBack = shc.SerializeToByteArray().Deserialize<serializableSHC>();

            Assert.Equal(matrix, back);
            Assert.Equal(new[] { 0.5f, -2f }, shcBack);
            // A null object serializes to null, not to an empty array.
            Assert.Null(((object)null).SerializeToByteArray());
        }
    }
}
