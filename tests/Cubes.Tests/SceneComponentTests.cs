/*
 * Exercises single game components (clouds, grid builders, dialogs, pointer helpers, effects, face
 * and panel animators, scene persistence) by building small GameObject trees in code, filling
 * their serialized fields by name with Set, and moving the clock with Host.Frame and
 * Host.RunSeconds. Components whose fields must be filled before they wake are added to objects
 * made by Inactive and only activated afterwards. Each test then checks what a player would see:
 * positions, child counts, texts, logged audio calls, fired events and whether objects were
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.GameHud;
using DRARITEC.Cubes.Animations;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.UI;
using DRARITEC.Effects;
using DRARITEC.MoveObject;
using DRARITEC.UI;
using DRARITEC.UI.Panel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Cubes.Tests
{
    public class SceneComponentTests : GameTest
    {

        /// <summary>
        /// The object starts inactive, so a component added to it doesn't run Awake or OnEnable
        /// until the test has set its fields and calls SetActive(true). SetParent with
        /// worldPositionStays false keeps the new object at the parent's local origin; a null
        /// parent leaves it at the scene root.
        /// </summary>
        private static GameObject Inactive(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// The state name is the trigger name, so a clip is entered by the same string it is named
        /// after; events lists the animation-event names the clip carries.
        /// </summary>
        private static AnimatorClip Clip(string trigger, float length, params string[] events)
        {
            return new AnimatorClip { trigger = trigger, state = trigger, length = length, events = events };
        }

        /// <summary>
        /// A bare transform placed only along z. The cloud test uses these as its Max, Min and
        /// Center markers.
        /// </summary>
        private static Transform At(string name, float z)
        {
            var t = new GameObject(name).transform;
            t.position = new Vector3(0f, 0f, z);
            return t;
        }

        [Fact]
        public void CloudsDriftPlayTheirEndAndThenWrapOrGo()
        {
            var go = new GameObject("Cloud");
            go.transform.position = new Vector3(0f, 5f, 0f);
            go.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            // End lasts 0.5 s and carries the StopAnimation event. Start has zero length, so the
            // cloud is moving again as soon as End finishes.
            go.AddComponent<Animator>().clips = new List<AnimatorClip> { Clip("End", 0.5f, "StopAnimation"), Clip("Start", 0f) };
            var cloud = go.AddComponent<Cloud>();
            cloud.speed = 3f;
            // Markers: Max at z 1, Min at z -5, Center far off at z 100. The cloud starts at z 0,
            // between Min and Max.
            cloud.Init(At("Max", 1f), At("Min", -5f), At("Center", 100f));
            var gone = new List<Cloud>();
            cloud.OnDestroyCloud += gone.Add;

            // At speed 3 for 0.2 s the cloud moves about 3 × 0.2 = 0.6 from z 0, hence the 0.5–0.7
            // range while it is still running.
            Host.RunSeconds(0.2f);
            Assert.InRange(go.transform.position.z, 0.5f, 0.7f);
            Assert.False(cloud.isStop);

            // By 0.4 s it would be near z 1.2, past the Max marker at 1, so it is expected stopped
            // while End plays.
            Host.RunSeconds(0.2f);
            Assert.True(cloud.isStop);
            // After End's 0.5 s the cloud runs again, wrapped back near Min (z between -5 and -4),
            // and on the ground plane at y 0 rather than its starting height of 5.
            Host.RunSeconds(0.5f);
            Assert.False(cloud.isStop);
            Assert.InRange(go.transform.position.z, -5f, -4f);
            Assert.Equal(0f, go.transform.position.y, 3);

            cloud.DestroyThisCloud(true, false);
            // 0.6 s is longer than the 0.5 s End clip. The cloud must then have raised
            // OnDestroyCloud exactly once with itself, and Unity's overloaded == reports the
            // object as destroyed.
            Host.RunSeconds(0.6f);
            Assert.Equal(new[] { cloud }, gone);
            Assert.True(cloud == null);
        }

        [Fact]
        public void UiComponentsAnswerClicksPressesDragsAndSliders()
        {
            // EventSystem.current is used for every simulated click and drag below, so one must
            // exist first.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var log = new List<string>();
            // The captured log is how the tap sound is checked, through the "MasterAudio: play
            // SND_button_push" line.
            Application.logMessageReceived += (text, stack, type) => log.Add(text);
            var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
            // The canvas is 1280×720 and centred at (640, 360), so a child at its local origin
            // sits at that screen point.
            canvas.position = new Vector3(640f, 360f, 0f);
            canvas.sizeDelta = new Vector2(1280f, 720f);

            // A grid of copies at Start, then one sized by the sliders on each click.
            var gridHolder = Inactive("Grid");
            var grid = gridHolder.AddComponent<InstantiateByGrid>();
            var parent = new GameObject("Parent");
            var sliderX = new GameObject("SliderX").AddComponent<Slider>();
            // A Slider's maximum is 1 by default. Raising it to 10 keeps the values 3.8 and 1.2
            // set below from being clamped.
            Set(sliderX, "m_MaxValue", 10f);
            var sliderY = new GameObject("SliderY").AddComponent<Slider>();
            Set(sliderY, "m_MaxValue", 10f);
            var count = new GameObject("Count").AddComponent<Text>();
            var build = new GameObject("Build").AddComponent<Button>();
            Set(grid, "_Obj", new GameObject("Tree"));
            Set(grid, "_ParentObj", parent);
            Set(grid, "_StartX", 2);
            Set(grid, "_StartY", 3);
            Set(grid, "_SliderX", sliderX);
            Set(grid, "_SliderY", sliderY);
            Set(grid, "_TextForCounting", count);
            Set(grid, "_Button", build);
            Set(grid, "_InstantiateAtStart", true);
            gridHolder.SetActive(true);
            // One frame runs Start. With _InstantiateAtStart true, that builds a _StartX × _StartY
            // = 2 × 3 = 6 grid of Tree copies under Parent.
            Host.Frame();
            Assert.Equal(6, parent.transform.childCount);
            // Child 5, the last of the six, sits at (1, 0, 2): x covers 0–1 and z covers 0–2 with
            // unit spacing.
            Assert.Equal(new Vector3(1f, 0f, 2f), parent.transform.GetChild(5).position);

            var shown = new GameObject("Shown").AddComponent<Text>();
            var sliderText = sliderX.gameObject.AddComponent<SetTextToSliderValue>();
            Set(sliderText, "_TextToDisplaySliderValue", shown);
            // A frame lets the new SetTextToSliderValue start before it is used.
            Host.Frame();
            sliderX.value = 3.8f;
            sliderY.value = 1.2f;
            sliderText.SetTextToSliderValueNow();
            // The display shows the slider value as is, 3.8, without rounding.
            Assert.Equal("3.8", shown.text);
            EventSystem.current.Click(build.gameObject);
            Host.Frame();
            // Three children from values 3.8 and 1.2 means the build uses them cut down to 3 × 1,
            // and the six start copies no longer count as children.
            Assert.Equal(3, parent.transform.childCount);
            Assert.Equal("3", count.text);

            // A dialog's OK button calls back; a tap plays its sound.
            var dialogHolder = Inactive("DialogView");
            var view = dialogHolder.AddComponent<DialogView>();
            var message = new GameObject("Message").AddComponent<Text>();
            var ok = new GameObject("Ok").AddComponent<Button>();
            Set(view, "_textMessage", message);
            Set(view, "_buttonOk", ok);
            // The fields are set before activation; Init then gives the message text and the
            // callback the OK button runs.
            dialogHolder.SetActive(true);
            var okClicks = 0;
            view.Init("Hello", () => okClicks++);
            new GameObject("Tap").AddComponent<TapSound>();
            EventSystem.current.Click(ok.gameObject);
            // A click on the object holding TapSound must log the MasterAudio play line asserted
            // below.
            EventSystem.current.Click(GameObject.Find("Tap"));
            Assert.Equal("Hello", message.text);
            Assert.Equal(1, okClicks);
            Assert.Contains("MasterAudio: play SND_button_push", log);

            // Pointer events pass on; a held button scales up and reports each frame until release.
            var pad = new GameObject("Pad");
            // The pad sits under the canvas at its local origin, at screen (640, 360). The drag
            // ends at (660, 370), 20 and 10 px off centre, so the drop lands on the pad itself.
            pad.AddComponent<RectTransform>().SetParent(canvas, false);
            pad.AddComponent<Image>();
            var action = pad.AddComponent<EventSystemsAction>();
            var events = new List<string>();
            action.PointerDown += e => events.Add("PointerDown");
            action.PointerUp += e => events.Add("PointerUp");
            action.BeginDrag += e => events.Add("BeginDrag");
            action.Drag += e => events.Add("Drag");
            action.Drop += e => events.Add("Drop");
            action.EndDrag += e => events.Add("EndDrag");
            EventSystem.current.BeginDrag(pad);
            EventSystem.current.Drag(new Vector2(660f, 370f));
            EventSystem.current.EndDrag(new Vector2(660f, 370f));
            // Distinct and alphabetical OrderBy compare only which event kinds were forwarded,
            // ignoring their order and how often Drag repeats.
            Assert.Equal(new[] { "BeginDrag", "Drag", "Drop", "EndDrag", "PointerDown", "PointerUp" }, events.Distinct().OrderBy(e => e));

            // The static reset comes before the new listener is created.
            ButtonListener.ResetButtonListener();
            var listener = new GameObject("Hold").AddComponent<ButtonListener>();
            Set(listener, "_maxScale", 1.5f);
            int downs = 0, ups = 0;
            listener.BtnDown += e => downs++;
            listener.BtnUp += e => ups++;
            EventSystem.current.PointerDown(listener.gameObject);
            // While the press is held for 0.3 s the listener must reach _maxScale 1.5 on every
            // axis and raise BtnDown on more than five frames, once per frame held.
            Host.RunSeconds(0.3f);
            Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), listener.transform.localScale);
            Assert.True(downs > 5);
            EventSystem.current.PointerUp();
            // After release and another 0.3 s the scale is back to one, and BtnUp has fired
            // exactly once.
            Host.RunSeconds(0.3f);
            Assert.Equal(Vector3.one, listener.transform.localScale);
            Assert.Equal(1, ups);
        }

        [Fact]
        public void EffectsShadowsFacesAndAnimatorHelpersRunInTheirScene()
        {
            // Fog fades to its target.
            var fogHolder = Inactive("Fog");
            // Everything below is created first; the checks come after the shared 30-frame loop,
            // so the fog, rain, shadow, face and animators all run over the same frames.
            var fog = fogHolder.AddComponent<FogController>();
            Set(fog, "_FogColor", Color.red);
            // _ChangeFog turns the fade on. The colour, linear mode and end distance reached are
            // asserted after the frame loop.
            Set(fog, "_ChangeFog", true);
            fogHolder.SetActive(true);

            // Rain plays its particle systems, shows itself, and stops them.
            var rainHolder = Inactive("Rain");
            var rain = rainHolder.AddComponent<RainEffect>();
            var drops = new[] { new GameObject("A").AddComponent<ParticleSystem>(), new GameObject("B").AddComponent<ParticleSystem>() };
            // The particle systems are stopped first, so isPlaying later can only come from
            // PlayEffect(true).
            drops.ToList().ForEach(p => p.Stop());
            Set(rain, "_rains", drops);
            // The Rain object is never activated by the test, so its activeSelf assertion shows
            // that PlayEffect(true) activates it.
            rain.PlayEffect(true);

            // The shadow follows the animated root across the ground.
            var shadowed = new GameObject("Piece").AddComponent<DragObjectsShadowController>();
            var shadow = new GameObject("Shadow").transform;
            shadow.position = new Vector3(0f, 0.1f, 0f);
            var root = new GameObject("Root").transform;
            root.position = new Vector3(3f, 2f, 4f);
            Set(shadowed, "_shadowTransform", shadow);
            // The shadow keeps its own height of 0.1 but takes the root's x and z, giving (3, 0.1,
            // 4) in the later assertion.
            Set(shadowed, "_animationRootTransform", root);

            // The face shows the object whose step the anchor's x matches.
            var face = Inactive("Face");
            var anchor = new GameObject("MouthAnchor").transform;
            anchor.SetParent(face.transform, false);
            var smile = new GameObject("MouthSmile");
            smile.transform.SetParent(face.transform, false);
            var open = new GameObject("MouthOpen");
            open.transform.SetParent(face.transform, false);
            // The config is the shipped ConfigFaceAnimations resource. With it, an anchor x of 2
            // must show MouthOpen and hide MouthSmile.
            Set(face.AddComponent<FaceElementsAnimator>(), "_config", Resources.Load<ConfigFaceAnimations>("Config/ConfigFaceAnimations"));
            face.SetActive(true);
            // The anchor is moved only after activation, so the face must follow a change made
            // while it is running.
            anchor.localPosition = new Vector3(2f, 0f, 0f);

            // The idle state picks a random index; the panel turn ends with its animation events.
            var creature = new GameObject("Creature").AddComponent<Animator>();
            // The empty trigger and next = "Idle" make Idle loop into itself every 0.1 s. The
            // SetRandomInt behaviour on Idle writes the "IdleIndex" integer read in the loop
            // below.
            creature.clips = new List<AnimatorClip> { new AnimatorClip { trigger = "", state = "Idle", length = 0.1f, next = "Idle" } };
            creature.behaviours = new List<AnimatorStateBehaviour> { new AnimatorStateBehaviour { type = "SetRandomInt", states = new[] { "Idle" } } };
            var panelGo = new GameObject("Panels");
            // The 0.2 s Rotate clip carries two events. PanelAnimator turns one into
            // OnCompleteAnimation and EventAnimationProxy turns the other into OnAnimationEvent;
            // each must fire once.
            panelGo.AddComponent<Animator>().clips = new List<AnimatorClip> { Clip("Rotate", 0.2f, "OnCompleteRotate", "OnAnimationEventFire") };
            var panels = panelGo.AddComponent<PanelAnimator>();
            var proxy = panelGo.AddComponent<EventAnimationProxy>();
            var container = new GameObject("FakeContainer").transform;
            container.SetParent(panelGo.transform, false);
            Set(panels, "_fakePanelContainer", container);
            var content = new GameObject("CubesContent").AddComponent<RectTransform>();
            int completed = 0, proxied = 0;
            panels.OnCompleteAnimation += () => completed++;
            proxy.OnAnimationEvent += () => proxied++;
            // Selecting the Cubes panel at once creates a "CubesFakePanels" child, which must be
            // gone after the rotation completes.
            panels.SelectNewPanel(ElementTypes.Cubes, new Dictionary<ElementTypes, RectTransform> { { ElementTypes.Cubes, content } });
            Assert.NotNull(panelGo.transform.Find("CubesFakePanels"));

            var kept = new GameObject("Kept");
            // Only Kept carries the DontDestroyOnLoad component, so after the scene load it
            // survives and Dropped is destroyed.
            kept.AddComponent<DontDestroyOnLoad>();
            var dropped = new GameObject("Dropped");

            var indexes = new HashSet<int>();
            // Thirty frames cover several 0.1 s Idle loops; more than three distinct indices, all
            // in 0–9, show that the value is re-picked.
            for (int i = 0; i < 30; i++)
            {
                Host.Frame();
                indexes.Add(creature.GetInteger("IdleIndex"));
            }

            Assert.Equal(Color.red, RenderSettings.fogColor);
            Assert.Equal(FogMode.Linear, RenderSettings.fogMode);
            Assert.Equal(42.4f, RenderSettings.fogEndDistance, 3);
            Assert.True(rainHolder.activeSelf);
            Assert.All(drops, p => Assert.True(p.isPlaying));
            rain.PlayEffect(false);
            // Stopping is checked only after 1.1 s, not right after PlayEffect(false).
            Host.RunSeconds(1.1f);
            Assert.All(drops, p => Assert.False(p.isPlaying));
            Assert.Equal(new Vector3(3f, 0.1f, 4f), shadow.position);
            // Turning shadows off hides the shadow object immediately, with no frame in between.
            shadowed.ShadowsEnabled = false;
            Assert.False(shadow.gameObject.activeSelf);
            Assert.True(open.activeSelf);
            Assert.False(smile.activeSelf);
            Assert.True(indexes.Count > 3 && indexes.All(i => i >= 0 && i < 10));
            Assert.Equal(1, completed);
            Assert.Equal(1, proxied);
            Assert.Null(panelGo.transform.Find("CubesFakePanels"));

            SceneManager.LoadScene("Other");
            // LoadScene takes effect on the next frame, so one frame runs before checking which
            // objects survived.
            Host.Frame();
            Assert.False(kept == null);
            Assert.True(dropped == null);
        }

        [Fact]
        public void DialogAndMessageBoxReportTheButtonThatClosedThem()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var ui = new GameObject("UIController").AddComponent<UIController>();
            // OpenWindow returns a base window, cast here to the MessageBox the tutorial-border
            // window is. OpenMessageWindow's Dialog is fetched by type instead.
            var messageBox = (MessageBox)ui.OpenWindow("TutorialBorderExpanseWindow");
            var oks = 0;
            messageBox.Init("Bigger board", "OK", () => oks++);
            ui.OpenMessageWindow("Title", "Text");
            var message = (Dialog)ui.GetWindow(typeof(Dialog));
            var closings = new List<string>();
            message.DialogClosing += closings.Add;
            // A frame lets both windows fill their Message and Caption texts before they are read.
            Host.Frame();
            Assert.Equal("Bigger board", messageBox.transform.Find("Message").GetComponent<Text>().text);
            Assert.Equal("Title", message.transform.Find("Caption").GetComponent<Text>().text);

            EventSystem.current.Click(messageBox.transform.Find("ButtonOk").gameObject);
            EventSystem.current.Click(message.transform.Find("ButtonOk").gameObject);
            Host.Frame();
            Assert.Equal(1, oks);
            // The Dialog's OK button reports its closing with an empty button name, and it does so
            // only once.
            Assert.Equal(new[] { "" }, closings);
            // Both windows are destroyed after their OK click and one frame.
            Assert.True(messageBox == null && message == null);

            // A dialog with several answers copies its text button for each and reports the one pressed.
            var holder = Inactive("Question", ui.transform);
            var question = holder.AddComponent<Dialog>();
            var buttonsParent = new GameObject("Buttons").transform;
            buttonsParent.SetParent(holder.transform, false);
            var textButton = new GameObject("TextButton").AddComponent<Button>();
            textButton.transform.SetParent(buttonsParent, false);
            new GameObject("Label").AddComponent<Text>().transform.SetParent(textButton.transform, false);
            Set(question, "_caption", new GameObject("Caption").AddComponent<Text>());
            Set(question, "_message", new GameObject("Message").AddComponent<Text>());
            Set(question, "_textButton", textButton);
            Set(question, "_iconButton", new GameObject("Icon").AddComponent<Button>());
            Set(question, "_buttonsClose", new Button[0]);
            holder.SetActive(true);
            question.Init("Save?", "Keep the board?", "Yes", "No");
            Host.Frame();
            // Two buttons, one per answer. GetComponentsInChildren skips inactive objects, so this
            // counts only the buttons that are shown.
            Assert.Equal(2, buttonsParent.GetComponentsInChildren<Button>().Length);
            var no = buttonsParent.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == "No");

            EventSystem.current.Click(no.gameObject);
            Host.Frame();
            // Result is still read from the managed object in the same step that Unity's ==
            // reports the dialog destroyed.
            Assert.Equal("No", question.Result.PressedButtonName);
            Assert.True(question == null);
        }
    }
}
