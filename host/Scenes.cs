// The scene builders: in place of the engine's scene files, each creates in code the objects,
// names and references that the game's code looks up.
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        public const string Boot = "Boot";

        public static void Register()
        {
            Engine.RegisterScene(Boot, () => { });
        }
    }
}
