using UnityEngine;

public static partial class Scenes
{
	static void Story() { }
	static void Battle() { }
	static void Brawl(bool follow) { }
}
