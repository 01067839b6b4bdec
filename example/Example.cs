// The start: does Unity's part for the quick-race and championship menus. Builds the scene in code,
// runs its frames, takes a user's key releases and button presses from standard input and prints
// what the screen shows after each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands in for the Unity host: Open builds one of two scenes, Act feeds one user action and then
/// a frame, and Show and NextScene read the result, all through the static fields below, which each
/// Open replaces.
/// </summary>
public static class Example
{
	/// <summary>
	/// The race-settings object the menus fill; NextScene prints it, and it reads as false once a
	/// menu destroys it.
	/// </summary>
	public static IRDSLevelLoadVariables settings;
	public static EscolheCarroNovo carMenu;
	public static MenuCampeonato championship;
	public static Light light;
	/// <summary>
	/// Every panel Open creates, in creation order; Show lists the active ones in this order, so
	/// the tests' "panels:" strings depend on the order of the Panel calls.
	/// </summary>
	static List<GameObject> panels = new List<GameObject>();
	/// <summary>
	/// The behaviours Act offers a button name to, in this order: the first one that has a public
	/// method of that name and accepts the given number of arguments handles it.
	/// </summary>
	static MonoBehaviour[] buttonTargets;
	/// <summary>
	/// One shader instance shared by the settings' carShader and every car body's first material;
	/// each body's second material gets its own Glass shader, which the colour tests expect to stay
	/// untinted.
	/// </summary>
	static Shader carShader = new Shader { name = "CarPaint" };
	static string[] trackNames = { "Track_Oval", "Track_Road", "Track_Speedway" };
	static string[] difficulties = { "Easy", "Medium", "Hard" };

	public static void Main(string[] args)
	{
		// Only a single argument naming one of the two scenes is accepted; anything else prints
		// the usage and exits.
		if (args.Length != 1 || (args[0] != "quick" && args[0] != "championship"))
		{
			Console.WriteLine("usage: dotnet run --project example -- quick|championship");
			return;
		}
		Open(args[0]);
		Console.Write(Show());
		string line;
		// Reads one action per line until a script asks for another scene or input ends; the
		// screen is printed again only after an accepted action, and the asked scene with its
		// settings once at the end.
		while (Engine.sceneAsked == null && (line = Console.ReadLine()) != null)
			if (Act(line)) Console.Write(Show());
		if (Engine.sceneAsked != null) Console.Write(NextScene());
	}

	/// <summary>Loads the scene "quick" or "championship" as Unity would and runs its first frame.</summary>
	public static void Open(string scene)
	{
		// Engine.Load empties the scene and Resources first and holds back Awake while this
		// builds, so every script sees the whole scene, prefabs included, when it wakes.
		Engine.Load(() =>
		{
			panels.Clear();
			settings = new GameObject("LevelLoadVariables").AddComponent<IRDSLevelLoadVariables>();
			// One-slot arrays for folder, colour property and colour that the menu scripts fill;
			// NextScene reads slot 0 of each.
			settings.carsFolders = new string[1];
			// Nine colours, one for each button Cor01 to Cor09, all with alpha 0; the tests expect
			// the buttons to show them with alpha 255 and the preview body with 0.
			settings.carAiColors = new[] { new Color32(200, 30, 30, 0), new Color32(30, 60, 200, 0), new Color32(30, 160, 60, 0),
				new Color32(230, 200, 30, 0), new Color32(240, 240, 240, 0), new Color32(20, 20, 20, 0),
				new Color32(240, 120, 20, 0), new Color32(120, 40, 160, 0), new Color32(160, 160, 170, 0) };
			settings.shaderColorPropertyName = new string[1];
			settings.selectedCarColor = new Color32[1];
			settings.carShader = new[] { carShader };
			settings.driverSettings = new[] { new IRDSLevelLoadVariables.DriverSettings() };
			settings.trackToRace = trackNames[0];
			// Stands for the menu music; the tests check that starting a race or leaving removes
			// it.
			new GameObject("Musica");
			GameObject luz = new GameObject("Directional Light");
			light = luz.AddComponent<Light>();
			// LigaSombra sets the light's shadows from the ligaSombra pref; LightTests expect this
			// on the first frame only.
			luz.AddComponent<LigaSombra>();
			// Two cars each in 0_Class_B and RSE_Muscle and three in RSE_Touring, named like
			// RSE_Touring_Car3; they become Resources prefabs, not scene objects.
			foreach (string folder in new[] { "0_Class_B", "RSE_Touring", "RSE_Muscle" })
				for (int i = 1; i <= (folder == "RSE_Touring" ? 3 : 2); i++) Prefab(folder, folder + "_Car" + i);
			// The quick-race scene is the car menu alone at the root, so its panels show at once
			// and it is the only button target.
			if (scene == "quick")
			{
				carMenu = CarMenu(null);
				championship = null;
				buttonTargets = new MonoBehaviour[] { carMenu };
				return;
			}
			GameObject sou = new GameObject("souCampeonato");
			championship = sou.AddComponent<MenuCampeonato>();
			championship.menuTodosCamp = Panel("TodosCamp", null);
			championship.menuClasse = Panel("Classe", championship.menuTodosCamp);
			championship.menuNovo = Panel("NovoContinue", championship.menuTodosCamp);
			championship.menuTabelaTouring = Panel("TabelaTouring", championship.menuTodosCamp);
			championship.menuTabelaMuscle = Panel("TabelaMuscle", championship.menuTodosCamp);
			championship.menuTabelaSuper = Panel("TabelaSuper", championship.menuTodosCamp);
			championship.menuTabelaExotic = Panel("TabelaExotic", championship.menuTodosCamp);
			championship.menuTabelaStock = Panel("TabelaStock", championship.menuTodosCamp);
			championship.menuTabelaTruck = Panel("TabelaTruck", championship.menuTodosCamp);
			championship.menuOptions = Panel("Options", championship.menuTodosCamp);
			championship.telaCampeao = Panel("Campeao", championship.menuTodosCamp);
			championship.telaPerdaCampeonato = Panel("PerdaCampeonato", championship.menuTodosCamp);
			championship.menuEscolheCarro = Panel("EscolheCarro", null);
			// Seven slots each, one per championship class, which the championship script fills
			// from the rseChampAnd_ and rseChampAb_ prefs.
			championship.champEmAndamento = new int[7];
			championship.champAberto = new int[7];
			championship.textNumLaps = TextObject("OptionsLaps", championship.menuOptions);
			championship.textNumOpp = TextObject("OptionsRivals", championship.menuOptions);
			championship.textDiff = TextObject("OptionsDifficulty", championship.menuOptions);
			championship.diffAtual = difficulties;
			championship.sizeAtual = new[] { "Short", "Medium", "Long" };
			carMenu = CarMenu(championship.menuEscolheCarro);
			// Together with the next line this leaves the car menu inactive before the first
			// frame, so it gets neither Awake nor Start until the championship shows
			// menuEscolheCarro; SetActive then wakes it and the next frame starts it.
			carMenu.menuPistas.SetActive(false);
			championship.menuEscolheCarro.SetActive(false);
			buttonTargets = new MonoBehaviour[] { championship, carMenu };
		});
		// The first frame calls Start on each behaviour in an active hierarchy, then Update and
		// LateUpdate once.
		Engine.Frame();
	}

	static EscolheCarroNovo CarMenu(GameObject parent)
	{
		GameObject menu = Child("CarMenu", parent);
		EscolheCarroNovo script = menu.AddComponent<EscolheCarroNovo>();
		script.menuCarros = Panel("MenuCarros", menu);
		script.menuPistas = Panel("MenuPistas", menu);
		script.botoesCores = Panel("BotoesCores", script.menuCarros);
		// Nine Image buttons named Cor01 to Cor09 under BotoesCores; Act finds them by name to
		// tell a hidden button from an unknown action.
		script.botaoCor = Enumerable.Range(1, 9).Select(i => Child("Cor0" + i, script.botoesCores).AddComponent<Image>()).ToArray();
		script.pistas = trackNames.Select(name => Child(name, script.menuPistas)).ToArray();
		// Only the first track shows at first; the menu script moves between these three by
		// switching them.
		script.pistas[1].SetActive(false);
		script.pistas[2].SetActive(false);
		script.trackNames = trackNames;
		// Parallel to trackNames and difficulties: Track_Speedway races three-wide, and Hard gives
		// a cornering factor of 1.1, as QuickRaceTests expect.
		script.isThreeWide = new[] { false, false, true };
		script.dificuldade = new[] { 0.9f, 1f, 1.1f };
		script.diffAtual = difficulties;
		script.textNumLaps = TextObject("Laps", menu);
		script.textNumOpp = TextObject("Rivals", menu);
		script.textDiff = TextObject("Difficulty", menu);
		return script;
	}

	static void Prefab(string folder, string name)
	{
		GameObject car = new GameObject(name);
		car.AddComponent<IRDSCarControllerAI>();
		car.AddComponent<IRDSNavigateTWaypoints>();
		car.AddComponent<SoundController>();
		car.AddComponent<IRDSCarControllInput>();
		car.AddComponent<Rigidbody>();
		// The first material uses the shared car shader and is the one tinted; the second is glass
		// and keeps no colour.
		Child("Body", car).AddComponent<MeshRenderer>().materials = new[] { new Material(carShader), new Material(new Shader { name = "Glass" }) };
		// Marked as an asset, so it stays out of the scene and only a clone can appear in the
		// menu.
		Engine.AddPrefab(folder, car);
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject child = new GameObject(name);
		// A null parent leaves the object at the root.
		child.transform.parent = parent?.transform;
		return child;
	}

	static GameObject Panel(string name, GameObject parent)
	{
		GameObject panel = Child(name, parent);
		panels.Add(panel);
		return panel;
	}

	static Text TextObject(string name, GameObject parent) { return Child(name, parent).AddComponent<Text>(); }

	/// <summary>
	/// Runs one user action, a key release or a button press with its argument, then a frame.
	/// False when the action is unknown or its button is hidden.
	/// </summary>
	public static bool Act(string line)
	{
		// At most two parts: the action name, and everything after it as one argument, so
		// "VaiCampeao rseX_" calls VaiCampeao("rseX_"); an empty line gives the action "", which
		// matches nothing.
		string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string action = words.Length > 0 ? words[0] : "";
		// A colour button counts as hidden when any ancestor is inactive, such as BotoesCores when
		// the colour property is not the one the buttons tint; such a press is refused like a
		// click on an invisible button.
		bool hidden = carMenu.botaoCor.Any(b => b.name == action && !b.gameObject.activeInHierarchy);
		// Key names such as Escape or RightArrow are queued as releases, which GetKeyUp reports
		// during the frame below only.
		if (Enum.GetNames(typeof(KeyCode)).Contains(action))
			Engine.Release(Enum.Parse<KeyCode>(action));
		else if (hidden || !buttonTargets.Any(t => t.GetType().GetMethod(action) != null && Engine.Call(t, action, words.Skip(1).ToArray())))
		{
			Console.WriteLine((hidden ? "hidden button: " : "unknown action: ") + line);
			return false;
		}
		// Every accepted action is followed by one frame, so Update code reacts to a key and the
		// shown texts catch up.
		Engine.Frame();
		return true;
	}

	/// <summary>The previewed car, or null.</summary>
	public static GameObject Preview()
	{
		// Searches only the active hierarchy under the car menu, so it finds the instantiated
		// preview clone and gives null while the car menu is hidden or holds no car.
		IRDSCarControllerAI car = carMenu.transform.GetComponentInChildren<IRDSCarControllerAI>();
		return car ? car.gameObject : null;
	}

	/// <summary>What the screen shows.</summary>
	public static string Show()
	{
		// The p check drops destroyed panels; a panel counts as shown only if it and all its
		// ancestors are active.
		string screen = "panels: " + string.Join(" ", panels.Where(p => p && p.activeInHierarchy).Select(p => p.name)) + "\n";
		foreach (Text text in FindTexts())
			screen += text.name + ": " + text.text + "\n";
		GameObject car = Preview();
		if (car)
			screen += "car: " + car.name + ", body " + Bytes(car.GetComponentsInChildren<MeshRenderer>()[0].materials[0].GetColor(carMenu.mShader)) + "\n";
		foreach (GameObject track in carMenu.pistas.Where(p => p.activeInHierarchy)) screen += "track: " + track.name + "\n";
		screen += "shadows: " + light.shadows + "\n";
		if (Engine.label != null) screen += "label: " + Engine.label + "\n";
		// A label is printed once and then cleared, so each screen shows only labels drawn since
		// the last one.
		Engine.label = null;
		return screen + "\n";
	}

	static IEnumerable<Text> FindTexts()
	{
		// Laps, rivals and difficulty texts of the car menu, then of the championship when there
		// is one, keeping only active ones whose script has set a text.
		return new[] { carMenu.textNumLaps, carMenu.textNumOpp, carMenu.textDiff }
			.Concat(championship ? new[] { championship.textNumLaps, championship.textNumOpp, championship.textDiff } : new Text[0])
			.Where(t => t.gameObject.activeInHierarchy && t.text != null);
	}

	static string Bytes(Color c)
	{
		// Scales each channel back to 0..255 and rounds, so a Color made from Color32(200, 30, 30,
		// 0) prints as 200,30,30,0.
		return string.Join(",", new[] { c.r, c.g, c.b, c.a }.Select(f => Math.Round(f * 255)));
	}

	/// <summary>The scene asked for and the level settings that it would receive.</summary>
	public static string NextScene()
	{
		string next = "scene asked: " + Engine.sceneAsked + "\n";
		// The menus destroy the settings on leaving, so their absence prints none instead of
		// failing on the fields.
		if (!settings) return next + "level settings: none\n";
		return next + "level settings: player " + settings.playerName + ", folders " + string.Join(",", settings.carsFolders)
			+ ", car " + settings.selectedCar + ", colour " + Bytes(settings.selectedCarColor[0]) + ", colour property "
			+ settings.shaderColorPropertyName[0] + ", laps " + settings.laps + ", AI cars " + settings.numberOfAiCars
			+ ", track " + settings.trackToRace + ", three-wide " + settings.threeWideStyle + ", cornering "
			+ settings.driverSettings[0].CorneringSpeedFactorMin + "-" + settings.driverSettings[0].CorneringSpeedFactorMax
			+ ", camera " + settings.preferredCameraView + "\n";
	}
}
