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
			File.WriteAllText("PlayerPrefs.txt", "ligaSombra=" + pref);
			Example.Open("quick");
			LightShadows first = pref == 1 ? LightShadows.Hard : LightShadows.None;
			Assert.Equal(first, Example.light.shadows);
			PlayerPrefs.SetInt("ligaSombra", 3 - pref);
			Example.Act("Botao_Next");
			Assert.Equal(first, Example.light.shadows);
		}
	}
}
