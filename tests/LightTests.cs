using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LightTests
{
	[Fact]
	public void S1_ShadowsFollowThePrefOnTheFirstFrameOnly()
	{
		foreach (int pref in new[] { 1, 2 })
		{
			File.Delete("PlayerPrefs.txt");
			PlayerPrefs.SetInt("ligaSombra", pref);
			Light light = null;
			Engine.Load(() =>
			{
				GameObject luz = new GameObject("Luz");
				light = luz.AddComponent<Light>();
				light.shadows = pref == 1 ? LightShadows.None : LightShadows.Hard;
				luz.AddComponent<LigaSombra>();
			});
			Engine.Frame();
			LightShadows first = pref == 1 ? LightShadows.Hard : LightShadows.None;
			Assert.Equal(first, light.shadows);
			PlayerPrefs.SetInt("ligaSombra", pref == 1 ? 0 : 1);
			Engine.Frame();
			Assert.Equal(first, light.shadows);
		}
	}
}
