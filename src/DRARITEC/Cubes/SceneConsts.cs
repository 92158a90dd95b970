/*
 * Scene names compared with the active scene's name, for example by SceneController's
 * IsGameSceneLoaded and IsAr.
 */
namespace DRARITEC.Cubes
{
    public class SceneConsts
    {
        public const string SceneGame = "Game";
        public const string SceneIntro = "Intro";
        public const string SceneOutro = "Outro";
        public const string SceneGameAr = "GameAr";
        public const string Start = "Start";
    }
}
