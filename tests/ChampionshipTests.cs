/*
 * Drives the championship scene through Play: each test seeds the prefs file, presses buttons by
 * name, and checks which panels show, what the championship script and race settings hold, and
 * what was saved to PlayerPrefs. Each Play.Open rewrites the prefs file, so no prefs carry over
 * between tests.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ChampionshipTests
{
	[Fact]
	public void OpenShowsTheNewContinuePanelAndReadsTheClasses()
	{
		// The keys end in the class number, so rseChampAnd_2 marks slot 2; slot 0 of champAberto
		// is open without any pref.
		Play.Open("championship", "rseChampAnd_2=1", "rseChampAb_3=1");
		Assert.Equal("panels: TodosCamp NovoContinue", Play.Panels);
		Assert.Equal(new[] { 0, 0, 1, 0, 0, 0, 0 }, Example.championship.champEmAndamento);
		Assert.Equal(new[] { 1, 0, 0, 1, 0, 0, 0 }, Example.championship.champAberto);
	}

	[Fact]
	public void NewContinueAndBackSwitchThePanels()
	{
		// VaiClasse clears fromContinue; VaiTabelaContinue sets it along with rse_verificaClasse
		// and shows Classe again.
		Play.Open("championship", "fromContinue=1");
		Play.Act("VaiClasse");
		Assert.Equal("panels: TodosCamp Classe", Play.Panels);
		Assert.Equal(0, PlayerPrefs.GetInt("fromContinue"));
		Play.Act("VaiNovo");
		Assert.Equal("panels: TodosCamp NovoContinue", Play.Panels);
		Play.Act("VaiTabelaContinue");
		Assert.Equal("panels: TodosCamp Classe", Play.Panels);
		Assert.Equal(new[] { 1, 1 }, new[] { PlayerPrefs.GetInt("fromContinue"), PlayerPrefs.GetInt("rse_verificaClasse") });
	}

	[Fact]
	public void ChoosingACarShowsOnlyTheCarPanelWithItsPreview()
	{
		Play.Open("championship", "mSh=_Color", "fld=RSE_Touring");
		Play.Act("VaiClasse", "VaiEscolheCarro");
		Assert.Equal("panels: EscolheCarro MenuCarros BotoesCores", Play.Panels);
		Assert.Equal("0_Class_B_Car1", Play.Car);
		// The buttons take the colour with alpha 255, though carAiColors holds alpha 0.
		Assert.Equal((Color)new Color32(200, 30, 30, 255), Example.carMenu.botaoCor[0].color);
		Assert.Equal(new[] { "Player", "RSE_Touring", "_Color" }, new[] { Example.settings.playerName, Example.settings.carsFolders[0], Example.settings.shaderColorPropertyName[0] });
		Assert.Equal(1, PlayerPrefs.GetInt("souCh"));
	}

	[Fact]
	public void ContinueAndAnUnknownFolderShowTheTouringTable()
	{
		Play.Open("championship", "fld=RSE_Other");
		// With a folder outside the known classes, Continue shows the Touring table, and
		// VaiEscolheCarro then leaves that table up with no car previewed.
		Play.Act("VaiTabelaContinue", "VaiEscolheCarro");
		Assert.Equal("panels: TodosCamp TabelaTouring", Play.Panels);
		Assert.Null(Example.Preview());
	}

	[Fact]
	public void DoneTellsTheMenuTheCarAndSavesItsPlaceInAListOfEachCarOnce()
	{
		Play.Open("championship");
		// Previous from the first of the two 0_Class_B cars wraps to the second, saved as index 1;
		// with no folder pref the folder falls back to 0_Class_B and the colour property to an
		// empty string.
		Play.Act("VaiClasse", "VaiEscolheCarro", "Botao_Previous", "Botao_Done");
		Assert.Equal("0_Class_B_Car2", Example.championship.meuVeiculoAtual);
		Assert.Equal("0_Class_B_Car2", Example.settings.selectedCar);
		Assert.Equal(1, PlayerPrefs.GetInt("idVeicSel"));
		Assert.Equal(new[] { "0_Class_B", "" }, new[] { Example.settings.carsFolders[0], Example.settings.shaderColorPropertyName[0] });
	}

	[Fact]
	public void BackToTheTableSavesTheCarUnderItsClassAndShowsItsTable()
	{
		// Each folder with its PlayerPrefs key letter and the table it returns to.
		string[,] classes = { { "RSE_Touring", "T", "Touring" }, { "RSE_Muscle", "M", "Muscle" }, { "RSE_Super", "S", "Super" },
			{ "RSE_Exotic", "E", "Exotic" }, { "RSE_Nascar", "N", "Stock" }, { "RSE_TruckNascar", "TR", "Truck" } };
		for (int i = 0; i < 6; i++)
		{
			Play.Open("championship", "mSh=_Color", "fld=" + classes[i, 0]);
			// Next moves to 0_Class_B_Car2 and Cor04 picks colour index 3; both are saved under
			// RSE_Car_ plus the class letter.
			Play.Act("VaiClasse", "VaiEscolheCarro", "Botao_Next", "Cor04", "VoltaParaCampeonato");
			Assert.Equal(new[] { "0_Class_B_Car2", "0_Class_B_Car2" }, new[] { Example.championship.meuVeiculoAtual, PlayerPrefs.GetString("RSE_Car_" + classes[i, 1]) });
			Assert.Equal(new[] { 3, 3 }, new[] { Example.championship.minhaCorAtual, PlayerPrefs.GetInt("RSE_Car_" + classes[i, 1] + "c") });
			Assert.Equal("panels: TodosCamp Tabela" + classes[i, 2], Play.Panels);
		}
	}

	[Fact]
	public void ContinueShowsTheSavedCarAndCyclingGoesOnFromIt()
	{
		// The list holds the two 0_Class_B cars and then the folder's cars, so index 3 is
		// RSE_Touring_Car2 and Next goes on to RSE_Touring_Car3.
		Play.Open("championship", "fld=RSE_Touring", "idVeicSel=3");
		Play.Act("VaiClasse", "VaiEscolheCarro", "Continue_Game");
		Assert.Equal("RSE_Touring_Car2", Play.Car);
		Play.Act("Botao_Next");
		Assert.Equal("RSE_Touring_Car3", Play.Car);
	}

	[Fact]
	public void StartingAChampionshipRaceLoadsTheTrack()
	{
		// The voltcar pref gives the AI car count, and the track load shows a Loading... label.
		Play.Open("championship", "voltcar=9");
		Play.Act("VaiClasse", "VaiEscolheCarro", "Inicia_Corrida_Campeonato");
		Assert.Equal(9, Example.settings.numberOfAiCars);
		Assert.Contains("label: Loading...", Example.Show());
		Assert.Equal("Track_Oval", Engine.sceneAsked);
	}

	[Fact]
	public void OptionsStayInTheirBoundsAndAreSaved()
	{
		Play.Open("championship");
		Play.Act("MostraTelaOptions", "DesceLaps");
		Assert.Equal("panels: TodosCamp NovoContinue Options", Play.Panels);
		Assert.Equal("Short", Example.championship.textNumLaps.text);
		// Laps start at Short, stay there going down and stop at Long; rivals stay within 3 and 11
		// and difficulty within Easy and Hard; the saved values are laps index 2, rival count 11
		// and difficulty index 1.
		Play.Repeat(3, "SobeLaps");
		Assert.Equal("Long", Example.championship.textNumLaps.text);
		Play.Repeat(2, "DesceOpp");
		Assert.Equal("3", Example.championship.textNumOpp.text);
		Play.Repeat(5, "SobeOpp");
		Assert.Equal("11", Example.championship.textNumOpp.text);
		Play.Repeat(3, "SobeDiff");
		Assert.Equal("Hard", Example.championship.textDiff.text);
		Play.Repeat(3, "DesceDiff");
		Assert.Equal("Easy", Example.championship.textDiff.text);
		Play.Act("SobeDiff", "GravaPrefsOptions");
		Assert.Equal(new[] { 2, 11, 1 }, new[] { PlayerPrefs.GetInt("rse_nNumLap"), PlayerPrefs.GetInt("rse_nNumOpp"), PlayerPrefs.GetInt("rse_nDif") });
	}

	[Fact]
	public void AChampionOpensTheNextClass()
	{
		Play.Open("championship");
		// An unknown prefix shows the champion screen but opens no class.
		Play.Act("VaiCampeao rseX_");
		Assert.DoesNotContain("rseChampAb", File.ReadAllText("PlayerPrefs.txt"));
		Assert.Equal("panels: TodosCamp Campeao", Play.Panels);
		string[] prefixes = { "rset_", "rseM_", "rseS_", "rseE_", "rseN_", "rseTR_" };
		// Each known prefix in turn opens the class after its own, and only that one.
		for (int i = 0; i < prefixes.Length; i++)
		{
			Play.Act("VaiCampeao " + prefixes[i]);
			Assert.Equal(new[] { 1, 0 }, new[] { PlayerPrefs.GetInt("rseChampAb_" + (i + 1)), PlayerPrefs.GetInt("rseChampAb_" + (i + 2)) });
		}
	}

	[Fact]
	public void ALostChampionshipShowsItsScreen()
	{
		Play.Open("championship");
		Play.Act("FimCampeonato");
		Assert.Equal("panels: TodosCamp PerdaCampeonato", Play.Panels);
	}

	[Fact]
	public void LeavingByButtonOrEscapeRemovesTheSettingsAndMusic()
	{
		// Leaving by button and by Escape both destroy the settings and the music and ask for the
		// main menu scene.
		foreach (string action in new[] { "ExitChamp", "Escape" })
		{
			Play.Open("championship");
			Play.Act(action);
			Assert.False(Example.settings);
			Assert.Null(GameObject.Find("Musica"));
			Assert.Equal("00_02_Menu", Engine.sceneAsked);
		}
	}
}
