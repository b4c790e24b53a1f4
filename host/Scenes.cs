// The scenes, built in code: no scene files exist, so each scene's root objects are made here and
// registered under the scene's name.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		// The game's scenes come in with the classes that fill them; until then the first scene is empty.
		Engine.RegisterScene(Program.FirstScene, () => { });
	}
}
