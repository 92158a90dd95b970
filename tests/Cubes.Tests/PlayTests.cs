/*
 * End-to-end play tests on the Game scene. This class's StartGame hides the base one: it starts
 * the game, waits, and completes the tutorial through the debug panel's button. Icon opens an
 * element's category and returns its panel icon. DragIcon and Tap turn world or UI positions into
 * screen points and hand them to Play.Program's finger helpers. Restart ends the run, starts again
 * on the same DataPath and hooks the log again. Every Unity log line is kept in _log, so tests
 * check sounds, analytics events and haptic ticks by looking for their logged lines.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.DebugConsole;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.UI;
using DRARITEC.MoveObject;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cubes.Tests
{
    /// <summary>
    /// Play from the start: the Game scene started through GameStart on a fresh data folder, the tutorial completed as the
    /// debug panel does, then driven with touches and EventSystem events as a player would.
    /// </summary>
    public class PlayTests : GameTest
    {
        /// <summary>
        /// Each entry is the log type followed by the message, for example "Log MasterAudio: play
        /// X". This is why expected lines carry a "Log " prefix.
        /// </summary>
        private readonly List<string> _log = new List<string>();

        public PlayTests()
        {
            // Subscribed once per test instance. Restart has to subscribe again because Host.Reset
            // drops the handlers.
            Application.logMessageReceived += Log;
        }

        private void Log(string condition, string stack, LogType type) => _log.Add(type + " " + condition);

        [Fact]
        public void IconDraggedOntoTheBoardLandsAsAPieceWithItsShadowCountedOnItsIconAndSaved()
        {
            StartGame();
            var icon = Icon("CUB001_RED");

            DragIcon(icon, Cell);
            var shadow = Pieces("CUB001_RED").Single().transform.Find("Shadow").gameObject;
            // Right after the drop the piece exists but is still carried, with its shadow hidden.
            // Five seconds later it has landed and the shadow shows.
            Assert.False(shadow.activeSelf); // carried
            Host.RunSeconds(5f);

            Assert.Single(Pieces("CUB001_RED"));
            Assert.True(shadow.activeSelf);
            // Counts the icon's counter elements whose "Full" child is inactive. One placed piece
            // leaves exactly one such element.
            Assert.Equal(1, icon.GetComponentsInChildren<UI.GameHud.CounterElement>().Count(e => !e.transform.Find("Full").gameObject.activeSelf));
            // After the restart the piece must come back from the save, and the tutorial must
            // still count as complete.
            Restart();
            Assert.Single(Pieces("CUB001_RED"));
            Assert.True(Object.FindObjectOfType<DRARITEC.Save.PlayerProgress>().IsTutorialComplete());
        }

        [Fact]
        public void GoingToTheBackgroundSavesTheBoardForAStartAfterTheGameIsEndedThere()
        {
            StartGame();
            DragIcon(Icon("CUB001_RED"), Cell);
            Host.RunSeconds(5f);
            System.IO.File.Delete(System.IO.Path.Combine(DataPath, "prefs.json")); // only the background's save can bring the piece back

            // Pausing sends the game to the background, where it saves. Restart(false) then skips
            // Host.Quit, so no quit-time save happens.
            Host.Pause(true);
            Restart(false); // ended in the background: no quit

            Assert.Single(Pieces("CUB001_RED"));
        }

        [Fact]
        public void ElementDroppedOnItsRecipePartnerCraftsTheResultUnlocksItAndOpensThePopUp()
        {
            StartGame();
            var owned = Object.FindObjectOfType<DRARITEC.Save.PlayerProgress>();
            foreach (var recipe in Object.FindObjectOfType<Craft.RecipiesContainer>().Recipes.Where(r => r.Result != "CUB002_BLUE"))
                owned.AddNewAvalibleElement(recipe.Result); // the last result missing: this craft owns them all
            DragIcon(Icon("CUB001_RED"), Cell);
            // The first red cube lands. The second red cube, dropped on the same cell, lands on
            // it, and eight seconds give the craft time to finish.
            Host.RunSeconds(5f);

            DragIcon(Icon("CUB001_RED"), Cell);
            Host.RunSeconds(8f);

            Assert.Empty(Pieces("CUB001_RED"));
            Assert.True(Pieces("CUB002_BLUE").Single().HasCells); // the marker lands the result
            Assert.True(Object.FindObjectOfType<DRARITEC.Save.PlayerProgress>().IsObjectAvailable("CUB002_BLUE"));
            // Closing the new-object pop-up is followed within five seconds by the all-objects
            // pop-up, which is closed in turn.
            Assert.True(EventSystem.current.Click(GameObject.Find("NewObjectPopUp/ButtonClose")));
            Host.RunSeconds(5f);
            Assert.True(EventSystem.current.Click(GameObject.Find("AllObjectsPopUp/ButtonClose")));
            Restart();
            Assert.Single(Pieces("CUB002_BLUE"));
            Assert.True(Object.FindObjectOfType<DRARITEC.Save.PlayerProgress>().IsObjectAvailable("CUB002_BLUE"));
            // After the restart the Trees category is open as well as the crafted blue cube.
            Assert.True(Object.FindObjectOfType<DRARITEC.Save.PlayerProgress>().IsCategoryAvailable(DRARITEC.UI.Panel.ElementTypes.Trees));
        }

        [Fact]
        public void ATreeDroppedNextToACubeRestoredFromTheSaveMakesItReactWithItsSoundAndABubbleFacingTheCamera()
        {
            var cube = RedCubeRestoredFromTheSave(out var sound);

            DragIcon(Icon("TRE001_PINE"), Elsewhere);
            Host.RunSeconds(3f);

            // The reaction sound chosen by RedCubeRestoredFromTheSave must appear as a MasterAudio
            // play line.
            Assert.Contains("Log MasterAudio: play " + sound, _log);
            Assert.NotNull(cube.Bubble);
            // The bubble's forward axis must lie within one degree of the camera's forward axis.
            Assert.True(Vector3.Angle(cube.Bubble.transform.forward, Camera.main.transform.forward) < 1f);
        }

        [Fact]
        public void ATreeDroppedWhileItsReactionSoundPlaysLeavesNoBubbleOnTheCube()
        {
            var cube = RedCubeRestoredFromTheSave(out var sound);
            var pine = Icon("TRE001_PINE");

            DragIcon(pine, Elsewhere);
            DRARITEC.Audio.SoundExtensions.Play(sound); // as the pine is let go
            Host.RunSeconds(5f);

            // Unity's overloaded == also treats a destroyed object as null, so this catches a
            // bubble that was created and then destroyed, which Assert.Null would not.
            Assert.True(cube.Bubble == null);
        }

        [Fact]
        public void APieceCarriedOntoAnotherAndTakenAgainLetsTheOtherGoBackWithoutAnError()
        {
            StartGame();
            DragIcon(Icon("CUB001_RED"), Cell);
            Host.RunSeconds(5f);
            DragIcon(Icon("CUB001_RED"), Elsewhere);
            Host.RunSeconds(5f);

            Play.Program.Finger(Screen(Elsewhere), Screen(Cell), 0.5f, 0.5f); // the marker waits over the first piece
            Host.RunSeconds(0.5f);
            Play.Program.Finger(Screen(Cell), Screen(Elsewhere), 0.5f); // taken again before the craft
            Host.RunSeconds(5f);

            // No logged line may mention "tween callback" after the piece underneath is freed.
            Assert.DoesNotContain(_log, line => line.Contains("tween callback"));
        }

        [Fact]
        public void ThreeCraftsOfTheSameResultBringADream()
        {
            StartGame();
            // Three different cells. On each, two red cubes are stacked to craft one blue cube,
            // and the pop-up that the craft opens is closed before the next round.
            foreach (var cell in new[] { Cell, Elsewhere, new Vector3(-2f, 0f, 0f) })
            {
                DragIcon(Icon("CUB001_RED"), cell);
                Host.RunSeconds(5f);
                DragIcon(Icon("CUB001_RED"), cell);
                Host.RunSeconds(8f);
                EventSystem.current.Click(GameObject.Find("NewObjectPopUp/ButtonClose"));
                Host.RunSeconds(1f);
            }

            // Each round leaves one blue cube, so three rounds leave three.
            Assert.Equal(3, Pieces("CUB002_BLUE").Length);
            string dreamShown = "Log MasterAudio: play " + Resources.Load<ConfigSounds>("Config/ConfigSounds").DreamOpened;
            Assert.Single(_log, dreamShown); // on the third craft (the landing blue cube then clears a corner dream)
        }

        [Fact]
        public void ADreamOverACubeExpiresUnclicked()
        {
            StartGame();
            DragIcon(Icon("CUB001_RED"), Cell);
            // A single cube and 65 seconds of play bring up a dream map.
            Host.RunSeconds(65f);
            var dream = Object.FindObjectOfType<DRARITEC.Cubes.UI.Dreams.DreamMap>();
            Assert.NotNull(dream);

            // The configured DurationDreams seconds then pass without a click. The Unity == null
            // check sees the destroyed dream.
            Host.RunSeconds(Resources.Load<ConfigDreams>("Config/ConfigDreams").DurationDreams);
            Assert.True(dream == null);
        }

        [Fact]
        public void TapOnTheUfoOrReleaseOverTheBinDeletesTheCarriedPieceUnsaved()
        {
            StartGame();
            DragIcon(Icon("CUB001_RED"), Cell);
            var ufo = Object.FindObjectOfType<DRARITEC.Cubes.Marker.MarkerController>().transform.Find("Ufo").gameObject;
            Assert.True(Screen(ufo.transform.position).y < UnityEngine.Screen.height && EventSystem.current.ObjectAt(Screen(ufo.transform.position)) == null); // on the screen, under no HUD
            Tap(ufo);
            Host.RunSeconds(5f);
            Assert.Empty(Pieces("CUB001_RED"));

            // The second drag ends at the screen point of the HUD's RecycleBin object instead of a
            // board cell.
            DragIcon(Icon("CUB001_RED"), GameObject.Find("GameHud/RecycleBin"));
            Host.RunSeconds(5f);
            Assert.Empty(Pieces("CUB001_RED"));
            // The restart checks that neither deleted piece was saved.
            Restart();
            Assert.Empty(Pieces("CUB001_RED"));
        }

        [Fact]
        public void BorderLevelGrowsTheGrassAreaAndAfterTheTutorialTheExtensionMarkerOffersThePurchase()
        {
            StartGame();
            var border = Object.FindObjectOfType<GroundBorderManager>();

            Assert.Equal(5, border.CurrentExpanseValue); // the debug panel's completion gives a level
            // Raising the border by one level moves CurrentExpanseValue from 5 to 8. The grass
            // count is then checked against 18 + 64 - 9 = 73 tiles.
            border.IncreaseBorderLevel(1);
            Host.RunSeconds(3f);
            Assert.Equal(8, border.CurrentExpanseValue);
            Assert.Equal(18 + 64 - 9, Object.FindObjectsOfType<BaseDragObject>().Count(b => b.Id == "TER001_GRASS"));

            Restart(); // the marker shows again at the next start (the debug panel's completion skips the tutorial step that shows it)
            border = Object.FindObjectOfType<GroundBorderManager>();
            Assert.Equal(8, border.CurrentExpanseValue);
            // The extension marker is a child of the border manager named "ExtentionMarker", and
            // it is tapped in world space.
            Tap(border.transform.Find("ExtentionMarker").gameObject);
            Host.RunSeconds(1f);
            Assert.NotNull(GameObject.Find("PurchaseOfferWindow"));
        }

        [Fact]
        public void APairWithoutRecipeFailsAndADropOutsideTheBorderIsDeleted()
        {
            StartGame();
            // The pine is placed first. A red cube dropped on it forms a pair that has no recipe.
            DragIcon(Icon("TRE001_PINE"), Cell);
            Host.RunSeconds(5f);
            // Built without the "Log " prefix, which is added where it is checked.
            string failSound = "MasterAudio: play " + Resources.Load<DRARITEC.Cubes.Config.ConfigSounds>("Config/ConfigSounds").OnCraftFailed;

            DragIcon(Icon("CUB001_RED"), Cell);
            Host.RunSeconds(5f);
            // The failed craft removes the red cube and leaves the pine in place.
            Assert.Empty(Pieces("CUB001_RED"));
            Assert.Single(Pieces("TRE001_PINE"));
            Assert.Contains("Log " + failSound, _log);

            // The point (-6, 0, -6) is outside the border, so the dropped piece is deleted.
            DragIcon(Icon("CUB001_RED"), new Vector3(-6f, 0f, -6f));
            Host.RunSeconds(5f);
            Assert.Empty(Pieces("CUB001_RED"));
        }

        [Fact]
        public void ShortTapPlaysThePieceTapAndALongPressCarriesItElsewhere()
        {
            StartGame();
            DragIcon(Icon("CUB001_RED"), Cell);
            Host.RunSeconds(5f);
            var piece = Pieces("CUB001_RED").Single();
            string tapSound = "MasterAudio: play " + Resources.Load<DRARITEC.Cubes.Config.ConfigSounds>("Config/ConfigSounds").OnTap;

            // Clearing the log ensures that the tap sound found next comes from this tap alone.
            _log.Clear();
            // Start and end at the same point with a zero third argument make a tap.
            Play.Program.Finger(Screen(Cell), Screen(Cell), 0f);
            Host.RunSeconds(1f);
            Assert.Contains("Log " + tapSound, _log);
            // Assert.Same checks that the tap left the very same piece object, not a replacement.
            Assert.Same(piece, Pieces("CUB001_RED").Single());

            Play.Program.Finger(Screen(Cell), Screen(Elsewhere), 0.5f, 0.5f);
            Host.RunSeconds(5f);
            piece = Pieces("CUB001_RED").Single();
            // Only X is compared. Cell has x = -1 and Elsewhere has x = 0, so a matching X shows
            // the piece moved.
            Assert.Equal(Object.FindObjectOfType<CellsContainer>().GetCellIndex(Elsewhere).X, piece.Cells[0].Index.X);
        }

        [Fact]
        public void AnIconFlickedOffThePanelBringsNoPieceAlongWithTheNextOneCarriedFromTheBoard()
        {
            StartGame();
            DragIcon(Icon("CUB001_RED"), Cell);
            Host.RunSeconds(5f);
            var pine = Icon("TRE001_PINE").gameObject;
            Vector2 off = Screen(Elsewhere);
            // The flick is fed by hand one frame at a time: EventSystem drag events alongside raw
            // touches that go Began on the icon, Moved off the panel, then Ended. SetTouches with
            // no arguments clears the touches.
            EventSystem.current.BeginDrag(pine);
            Input.SetTouches(new Touch { position = EventSystem.ScreenPointOf(pine), phase = TouchPhase.Began });
            Host.Frame();
            EventSystem.current.Drag(off); // off the panel for one frame, and the finger is up
            Input.SetTouches(new Touch { position = off, phase = TouchPhase.Moved });
            Host.Frame();
            EventSystem.current.EndDrag(off);
            Input.SetTouches(new Touch { position = off, phase = TouchPhase.Ended });
            Host.Frame();
            Input.SetTouches();
            Host.RunSeconds(1f);

            // The red cube placed earlier is then carried from Cell to Elsewhere. It must land
            // alone, with no pine brought along and no marker left behind.
            Play.Program.Finger(Screen(Cell), Screen(Elsewhere), 0.5f, 0.5f);
            Host.RunSeconds(5f);

            Assert.Empty(Pieces("TRE001_PINE"));
            Assert.True(Pieces("CUB001_RED").Single().HasCells);
            Assert.Null(Object.FindObjectOfType<DRARITEC.Cubes.Marker.MarkerController>());
        }

        [Fact]
        public void TerrainComesBackToTheMarkerStacksUpTheColumnSwapsKindOnIconTapAndSkinsFollowDepth()
        {
            StartGame();
            Object.FindObjectOfType<DRARITEC.Save.PlayerProgress>().AddNewAvalibleElement("TER002_SAND"); // as a craft or purchase does
            // Refreshes the panels' locks so that the sand icon just made available can be
            // clicked.
            Panels.UpdateLockElements();
            var grass = Icon("TER001_GRASS");
            DragIcon(grass, Cell);
            Host.RunSeconds(1f);
            // The marker's first floor target. Each tap on it stacks one more terrain tile in the
            // column.
            var floor = Object.FindObjectOfType<DRARITEC.Cubes.Marker.MarkerController>().transform.Find("FloorMarker0/Target1x1").gameObject;

            Tap(floor);
            Host.RunSeconds(1f);
            Tap(floor);
            Host.RunSeconds(1f);
            // Clicking the sand icon while terrain is being placed switches the kind of tile the
            // next tap adds.
            Assert.True(EventSystem.current.Click(Icon("TER002_SAND").gameObject));
            Host.RunSeconds(1f);
            Tap(floor);
            Host.RunSeconds(1f);

            // The only sand tile on the board marks the column's X and Z.
            var top = Object.FindObjectsOfType<TerrainEntity>().Single(t => t.Id == "TER002_SAND" && t.HasCells).Cells[0].Index;
            // Every terrain tile in that column, ordered bottom to top by Y. The top three must be
            // grass, grass, sand.
            var column = Object.FindObjectsOfType<TerrainEntity>().Where(t => t.HasCells && t.Cells[0].Index.X == top.X && t.Cells[0].Index.Z == top.Z)
                .OrderBy(t => t.Cells[0].Index.Y).ToArray();
            Assert.Equal(new[] { "TER001_GRASS", "TER001_GRASS", "TER002_SAND" }, column.Skip(column.Length - 3).Select(t => t.Id));
            // The bottom tile shows the Deep skin, and the top tile shows one of the two Default
            // skins.
            Assert.True(column[0].transform.Find("Graph/Deep").gameObject.activeSelf);
            Assert.True(column.Last().transform.Find("Graph/Default0").gameObject.activeSelf || column.Last().transform.Find("Graph/Default1").gameObject.activeSelf);
            Assert.NotNull(Object.FindObjectOfType<DRARITEC.Cubes.Marker.MarkerController>());
            // Placing sand also logs an AppMetrica "Tile" event counting one use of sand.
            Assert.Contains("Log AppMetrica: event Tile {\"used_sand\": 1}", _log);
        }

        [Fact]
        public void ClearAllObjectsTakesThePiecesAwayAndTheGroundStaysOnTheBoardsList()
        {
            StartGame();
            DragIcon(Icon("CUB001_RED"), Cell);
            Host.RunSeconds(5f);
            Object.FindObjectOfType<DebugPanel>().ShowPanel();

            Assert.True(EventSystem.current.Click(GameObject.Find("DebugPanel/Panel/ButtonClearAllObjects")));
            // One frame is enough for the clear button to take effect.
            Host.Frame();

            Assert.Empty(Pieces("CUB001_RED"));
            var ground = Object.FindObjectsOfType<TerrainEntity>();
            Assert.NotEmpty(ground);
            // Every terrain tile left on the board must still be in GameController.DragObjects.
            Assert.All(ground, t => Assert.Contains(t, Object.FindObjectOfType<GameController>().DragObjects));
        }

        [Fact]
        public void CategoryWheelShowsLockedCategoriesSnapsAfterADragAndAClickFocusesAndOpensItsPanel()
        {
            StartGame();
            var progress = Object.FindObjectOfType<DRARITEC.Save.PlayerProgress>();
            // Counts the configured categories that the player has not unlocked. Each of them must
            // appear as a locked icon on the wheel.
            int locked = Object.FindObjectOfType<GlobalConfig>().CategoryDatas.Count(c => !progress.IsCategoryAvailable(c.Type));
            Assert.True(locked > 0);
            Assert.Equal(locked, Object.FindObjectsOfType<CategoryIconViewLocked>().Length);

            var wheel = GameObject.Find("GameHud/CategoryScroll");
            // Drags upward six pixels per frame for ten frames, 60 pixels in all, and ends the
            // drag at the same offset.
            Vector2 start = EventSystem.ScreenPointOf(wheel);
            EventSystem.current.BeginDrag(wheel);
            for (int i = 1; i <= 10; i++)
            {
                EventSystem.current.Drag(start + new Vector2(0f, 6f * i)); // one icon up
                Host.Frame();
            }
            EventSystem.current.EndDrag(start + new Vector2(0f, 60f));
            Host.RunSeconds(3f);
            Assert.Equal(DRARITEC.UI.Panel.ElementTypes.Trees, Panels.CurrentCategory.Value); // snapped onto the next category
            Assert.Contains(_log, line => line.StartsWith("Log Android: performHapticFeedback")); // a tick as an icon passes the focus

            // Clicking the Cubes icon must make Cubes the current category and open its panel.
            var cubes = Object.FindObjectsOfType<CategoryIconView>().Single(v => v.Type == DRARITEC.UI.Panel.ElementTypes.Cubes);
            Assert.True(EventSystem.current.Click(cubes.gameObject));
            Host.RunSeconds(2f);

            Assert.Equal(DRARITEC.UI.Panel.ElementTypes.Cubes, Panels.CurrentCategory.Value);
            Assert.True(Panels.panelsContent[DRARITEC.UI.Panel.ElementTypes.Cubes].gameObject.activeSelf);
        }

        /// <summary>A red cube placed from the panel and restored by a new start; sound: its reaction to trees.</summary>
        private CubeEntity RedCubeRestoredFromTheSave(out DRARITEC.Audio.Sound sound)
        {
            StartGame();
            DragIcon(Icon("CUB001_RED"), Cell);
            Host.RunSeconds(5f);
            Restart();
            var cube = (CubeEntity)Pieces("CUB001_RED").Single();
            // The expected sound is the configured reaction to Trees for this cube's Temper.
            sound = Resources.Load<ConfigReactions>("Config/ConfigReactions").GetReactionSound(DRARITEC.UI.Panel.ElementTypes.Trees, cube.Data.Temper);
            return cube;
        }

        /// <summary>
        /// Cell is (-1, 0, -1) and Elsewhere is one step over on x and one back on z. Tests use
        /// them as two board cells.
        /// </summary>
        private static readonly Vector3 Cell = new Vector3(-1f, 0f, -1f);
        private static readonly Vector3 Elsewhere = new Vector3(0f, 0f, -2f);

        /// <summary>
        /// Projects a world point through Camera.main. The conversion to Vector2 drops the depth.
        /// </summary>
        private static Vector2 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

        /// <summary>
        /// Searches only GameController.DragObjects, so a piece missing from that list does not
        /// count. The result is an empty array when there is none.
        /// </summary>
        private static BaseDragObject[] Pieces(string id)
        {
            return Object.FindObjectOfType<GameController>().DragObjects.Where(d => d.Id == id).ToArray();
        }

        /// <summary>The application quits (the game saves), or else is ended with no message, and starts again on the same data folder.</summary>
        private void Restart(bool quit = true)
        {
            // Host.Quit lets the game run its quit-time save before the host is reset.
            if (quit)
                Host.Quit();
            Host.Reset();
            // Starts again on the same DataPath, so the data saved by the earlier run is loaded.
            Host.Init(null, DataPath);
            Application.logMessageReceived += Log; // Host.Reset lets go of the handlers
            // Calls the base StartGame, not this class's, so the debug panel is not used again and
            // the tutorial state comes from the save alone.
            GameTest.StartGame();
            Host.RunSeconds(6f);
        }

        /// <summary>Starts the game as the start command does, on the fresh data folder, and completes the tutorial as the debug panel does.</summary>
        private new void StartGame()
        {
            GameTest.StartGame();
            Host.RunSeconds(6f);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            // The debug panel must be shown for its CompleteTutorial button to be found and
            // clicked.
            Object.FindObjectOfType<DebugPanel>().ShowPanel();
            Assert.True(EventSystem.current.Click(GameObject.Find("DebugPanel/Panel/ButtonCompleteTutorial")));
            Object.FindObjectOfType<DebugPanel>().ShowPanel();
            Host.RunSeconds(1f);
        }

        private static PanelsController Panels => Object.FindObjectOfType<PanelsController>();

        /// <summary>The element's icon, its category's panel opened.</summary>
        private static IconController Icon(string id)
        {
            var config = Object.FindObjectOfType<GlobalConfig>();
            var data = config.GetDragElementDataByPrefabName(id);
            // Opens the element's category so its icon is on screen, then waits a second before
            // looking the icon up.
            Panels.OpenCategory(config.GetCategoryByDragData(data).Type);
            Host.RunSeconds(1f);
            return Panels.GetIconControllerByPanelElement(data);
        }

        private static void Tap(GameObject target)
        {
            // A tap is a finger that starts and ends at the object's screen point with a zero
            // third argument.
            Play.Program.Finger(Screen(target.transform.position), Screen(target.transform.position), 0f);
        }

        private static void DragIcon(Component icon, GameObject target)
        {
            // A UI target, such as the recycle bin, is reached through its EventSystem screen
            // point. The overload below projects a world point through the camera instead.
            Play.Program.IconDrag(icon.gameObject, EventSystem.ScreenPointOf(target));
        }

        private static void DragIcon(Component icon, Vector3 world)
        {
            Play.Program.IconDrag(icon.gameObject, Camera.main.WorldToScreenPoint(world));
        }
    }
}
