using UnityEngine;
using static Build;

// Level 6: the end menu, where the last fade lands.
static class EndMenuLevel
{
	public static void Build()
	{
		Prefabs.Managers();
		Make("Main Camera", null, new Vector3(0, 1, -10), typeof(Camera)).tag = "MainCamera";
	}
}
