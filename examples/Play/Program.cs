// The start: does Unity's part for the game's scripts (loads the game, runs frames).
using UnityEngine;

namespace Play
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Init();
            Host.RunFrames(1);
        }
    }
}
