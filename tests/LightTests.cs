/*
 * Shadows are Hard for ligaSombra 1 and None for 2, set on the first frame; a pref changed
 * afterwards leaves them as they are.
 */
using UnityEngine;
using Xunit;

public class LightTests
{
	[Fact]
	public void ShadowsFollowThePrefOnTheFirstFrameOnly()
	{
		foreach (int pref in new[] { 1, 2 })
		{
			Play.Open("quick", "ligaSombra=" + pref);
			LightShadows first = pref == 1 ? LightShadows.Hard : LightShadows.None;
			Assert.Equal(first, Example.light.shadows);
			PlayerPrefs.SetInt("ligaSombra", 3 - pref);
			Play.Act("Botao_Next");
			Assert.Equal(first, Example.light.shadows);
		}
	}
}
