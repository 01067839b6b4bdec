/*
 * Drives the quick-race scene through Play and checks the car preview, colour buttons, track list
 * and option bounds, the settings and prefs a race start writes, and leaving.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QuickRaceTests
{
	[Fact]
	public void OpenShowsTheCarPanelTheDefaultsAndTheFirstCar()
	{
		// Opening resets souCh to 0, saves Player as the default pilot name, and shows laps 5,
		// rivals 5 and Medium.
		Play.Open("quick", "mSh=_Color", "fld=RSE_Touring", "souCh=1");
		Assert.Equal("panels: MenuCarros BotoesCores", Play.Panels);
		Assert.Contains("Laps: 5\nRivals: 5\nDifficulty: Medium\ncar: 0_Class_B_Car1(Clone), body 200,30,30,0\n", Example.Show());
		Assert.Equal(0, PlayerPrefs.GetInt("souCh"));
		Assert.Equal("Player", PlayerPrefs.GetString("pilotName"));
		IRDSLevelLoadVariables settings = Example.settings;
		Assert.Equal(new[] { "Player", "RSE_Touring", "_Color" }, new[] { settings.playerName, settings.carsFolders[0], settings.shaderColorPropertyName[0] });
		GameObject car = Example.Preview();
		// The preview clone is only a display model: its AI, waypoint and sound scripts are
		// disabled.
		Assert.False(car.GetComponent<IRDSCarControllerAI>().enabled || car.GetComponent<IRDSNavigateTWaypoints>().enabled || car.GetComponent<SoundController>().enabled);
		for (int i = 0; i < 9; i++) Assert.Equal((Color)new Color32(settings.carAiColors[i].r, settings.carAiColors[i].g, settings.carAiColors[i].b, 255), Example.carMenu.botaoCor[i].color);
	}

	[Fact]
	public void SavedPilotNameIsKeptAnEmptyFolderFallsBackAndAnotherShaderPropertyHidesTheColours()
	{
		// A colour property other than _Color hides the colour buttons, and with no folder pref
		// the folder falls back to 0_Class_B.
		Play.Open("quick", "mSh=_Tint", "pilotName=Ana");
		Assert.Equal(new[] { "Ana", "0_Class_B", "_Tint" }, new[] { Example.settings.playerName, Example.settings.carsFolders[0], Example.settings.shaderColorPropertyName[0] });
		Assert.Equal("panels: MenuCarros", Play.Panels);
	}

	[Fact]
	public void ButtonsAndArrowsCycleTheCarsWithWraparoundUntilDone()
	{
		Play.Open("quick", "fld=RSE_Muscle");
		// With RSE_Muscle the list is 0_Class_B_Car1, 0_Class_B_Car2, RSE_Muscle_Car1,
		// RSE_Muscle_Car2, so Previous from the first wraps to the last and Next from the last
		// back to the first; the arrow keys do the same.
		string[] actions = { "Botao_Previous", "Botao_Previous", "Botao_Next", "Botao_Next", "LeftArrow", "LeftArrow", "RightArrow", "RightArrow" };
		string[] shown = actions.Select(action => { Play.Act(action); return Play.Car; }).ToArray();
		Assert.Equal(new[] { "RSE_Muscle_Car2", "RSE_Muscle_Car1", "RSE_Muscle_Car2", "0_Class_B_Car1", "RSE_Muscle_Car2", "RSE_Muscle_Car1", "RSE_Muscle_Car2", "0_Class_B_Car1" }, shown);
		// After Done the arrow keys no longer change the car.
		Play.Act("Botao_Done", "RightArrow");
		Assert.Equal("0_Class_B_Car1", Play.Car);
	}

	[Fact]
	public void ColoursTintOnlyTheCarShaderMaterials()
	{
		Play.Open("quick", "mSh=_Color");
		Material[] materials = Example.Preview().GetComponentsInChildren<MeshRenderer>()[0].materials;
		for (int i = 0; i < 9; i++)
		{
			Play.Act("Cor0" + (i + 1));
			Assert.Equal((Color)Example.settings.carAiColors[i], materials[0].GetColor("_Color"));
			Assert.Equal(i, Example.carMenu.corAtual);
		}
		// The glass material never gets a colour.
		Assert.Equal(new Color(), materials[1].GetColor("_Color"));
	}

	[Fact]
	public void TracksWrapAndThePanelsSwitch()
	{
		Play.Open("quick");
		// Going down from Track_Oval wraps to Track_Speedway; going up from there wraps to
		// Track_Oval, then Track_Road.
		Play.Act("LigaPistas", "MudaPistaBaixo");
		Assert.Equal("panels: MenuPistas", Play.Panels);
		Assert.Equal("track: Track_Speedway", Play.Tracks);
		Play.Act("MudaPistaCima", "MudaPistaCima");
		Assert.Equal("track: Track_Road", Play.Tracks);
		Play.Act("LigaCarros");
		Assert.Equal("panels: MenuCarros", Play.Panels);
	}

	[Fact]
	public void LapsStepByFiveWithinFiveAndAHundred()
	{
		Play.Open("quick");
		// Going down from 5 stays at 5; 19 steps up reach 100 and the twentieth stays there.
		Play.Act("DesceLaps");
		Assert.Equal("5", Example.carMenu.textNumLaps.text);
		Play.Repeat(20, "SobeLaps");
		Assert.Equal("100", Example.carMenu.textNumLaps.text);
		Play.Act("DesceLaps");
		Assert.Equal("95", Example.carMenu.textNumLaps.text);
	}

	[Fact]
	public void RivalsStepByTwoWithinThreeAndEleven()
	{
		Play.Open("quick");
		// From 5 two steps down give 3, then 3 again; five steps up give 5, 7, 9 and 11, and the
		// fifth stays at 11.
		Play.Repeat(2, "DesceOpp");
		Assert.Equal("3", Example.carMenu.textNumOpp.text);
		Play.Repeat(5, "SobeOpp");
		Assert.Equal("11", Example.carMenu.textNumOpp.text);
	}

	[Fact]
	public void DifficultyStaysWithinItsThreeNames()
	{
		Play.Open("quick");
		Play.Repeat(2, "DesceDiff");
		Assert.Equal("Easy", Example.carMenu.textDiff.text);
		Play.Repeat(3, "SobeDiff");
		Assert.Equal("Hard", Example.carMenu.textDiff.text);
	}

	[Fact]
	public void StartingTheRaceWritesTheSettingsAndTheShownColour()
	{
		Play.Open("quick", "mSh=_Color", "fld=RSE_Muscle", "rse_camPrefName=Chase", "isArcade=1");
		// Next gives 0_Class_B_Car2 and Cor03 tints it, then Next gives RSE_Muscle_Car1, whose
		// colour is back at index 0; laps go from 5 to 10, rivals from 5 to 7 and difficulty from
		// Medium to Hard, and Track_Speedway is the three-wide track.
		Play.Act("Botao_Next", "Cor03", "Botao_Next", "SobeLaps", "SobeOpp", "SobeDiff", "LigaPistas", "MudaPistaBaixo", "Inicia_Corrida");
		IRDSLevelLoadVariables settings = Example.settings;
		Assert.True(settings.threeWideStyle);
		Assert.Equal(new[] { 1.1f, 1.1f }, new[] { settings.driverSettings[0].CorneringSpeedFactorMin, settings.driverSettings[0].CorneringSpeedFactorMax });
		Assert.Equal(new[] { "RSE_Muscle_Car1", "Track_Speedway", "Chase" }, new[] { settings.selectedCar, settings.trackToRace, settings.preferredCameraView });
		Assert.Equal(settings.carAiColors[0], settings.selectedCarColor[0]);
		Assert.Equal(new[] { 10, 7 }, new[] { settings.laps, settings.numberOfAiCars });
		Assert.Equal(new[] { 7, 10, 2, 0 }, new[] { PlayerPrefs.GetInt("voltcar"), PlayerPrefs.GetInt("numLapsRSE"), PlayerPrefs.GetInt("cDif"), PlayerPrefs.GetInt("isArcade") });
		Assert.Equal("Track_Speedway", PlayerPrefs.GetString("sctlRSE"));
		Assert.Null(GameObject.Find("Musica"));
		Assert.Equal("00_00_Loading", Engine.sceneAsked);
		// Back on Track_Oval after Cor02, the start saves isArcade 1, where Track_Speedway saved
		// 0, and takes colour index 1.
		Play.Act("MudaPistaCima", "LigaCarros", "Cor02", "Inicia_Corrida");
		Assert.Equal(1, PlayerPrefs.GetInt("isArcade"));
		Assert.Equal(settings.carAiColors[1], settings.selectedCarColor[0]);
	}

	[Fact]
	public void LeavingRemovesTheSettingsAndMusicAndEscapeLoadsSceneZero()
	{
		Play.Open("quick");
		// Volta asks for the main menu, while Escape in this scene asks for scene index 0.
		Play.Act("Volta");
		Assert.False(Example.settings);
		Assert.Null(GameObject.Find("Musica"));
		Assert.Equal("00_02_Menu", Engine.sceneAsked);
		Play.Open("quick");
		Play.Act("Escape");
		Assert.Equal("0", Engine.sceneAsked);
	}

	[Fact]
	public void ThePreviewIsHeldByItsBrake()
	{
		Play.Open("quick");
		Play.Act("Botao_Next");
		// The preview's brake input is held at 1.
		Assert.Equal(1, Example.Preview().GetComponent<IRDSCarControllInput>().brakeInput);
	}

	[Fact]
	public void DoneWritesTheSelectedCar()
	{
		Play.Open("quick");
		Play.Act("Botao_Next", "Botao_Done");
		Assert.Equal("0_Class_B_Car2", Example.settings.selectedCar);
	}
}
