/*
 * Runs a car and track selection screen: it gathers car prefabs from Resources folders and shows
 * one at a time as a braked, physics-frozen child of this object. Buttons or arrow keys cycle
 * cars, colours, laps, opponents, difficulty and tracks, and the choices go into an
 * IRDSLevelLoadVariables component and PlayerPrefs before a scene load. A GameObject named
 * "souCampeonato" switches modes: without it Start does the loading itself; with it that work
 * waits for CarregaLoadSettings, which MenuCampeonato calls. In that mode the choice goes back
 * through Botao_Done or VoltaParaCampeonato. carSelection must run before any colour call, since
 * ChangeCarColor recolours tempObj.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Text;
using UnityEngine.UI;

public class EscolheCarroNovo : MonoBehaviour {

	/// <summary>
	/// Found by name in Awake. Its presence alone puts the screen in championship mode, which skips
	/// the loading in Start and makes Botao_Done report the car to it.
	/// </summary>
	GameObject campeonato;
	int souCampeonato;
	public int numVoltas = 3;
	/// <summary>
	/// Opponent count. Start resets it to 5 outside championship mode, and DesceOpp and SobeOpp
	/// keep it between 3 and 11 in steps of 2.
	/// </summary>
	public int numCars = 15;
	/// <summary>
	/// Lap count. It starts at 5 outside championship mode and then moves in steps of 5 within 5 to
	/// 100.
	/// </summary>
	public int raceLaps = 10;
	public Font fonts;
	
	/// <summary>
	/// Car prefabs in the order the player cycles them. carSelected indexes this array, and
	/// "idVeicSel" stores an index into it, so a saved index only names the same car if the folders
	/// load the same way.
	/// </summary>
	UnityEngine.Object[] tempCars;
	GameObject tempObj;
	int carSelected;
	IRDSLevelLoadVariables loadedSettings;
	Texture2D texture;
	public string[] trackNamesForUI;
	/// <summary>
	/// Read with pistaAtual in Inicia_Corrida, as is isThreeWide, so both need at least as many
	/// entries as pistas.
	/// </summary>
	public string[] trackNames;
	public Texture2D[] trackImages;
	public bool[] isThreeWide;
	public bool[] desligaArcade;
	
	int trackIndex;
	bool carChoosen = false;
	bool loadingGame = false;
	public GameObject cameraNormal;
	public GameObject loadingCamera;
	
	GameObject objMeio;
	GameObject objEsquerda;
	GameObject objDireita;
	
	/// <summary>
	/// Cornering speed factor per difficulty, indexed by contDiff. It and diffAtual therefore need
	/// three entries, for indexes 0 to 2.
	/// </summary>
	public float[] dificuldade;
	public string[] diffAtual;
	
	GameObject isBundle;
	public bool isTest = true;
	public GameObject botoesCores;
	public UnityEngine.UI.Image[] botaoCor;
	/// <summary>
	/// Index into carAiColors of the colour now shown. It is reset to 0 on every car change.
	/// </summary>
	public int corAtual;
	public GameObject[] pistas;
	public int pistaAtual;

	public GameObject menuCarros;
	public GameObject menuPistas;
	
	public Text textNumLaps;
	public Text textNumOpp;
	public Text textDiff;
	public int difAtual;
	public string veiculo;
	
	public GameObject mMusica;
	
	int contDiff = 1;

	public bool mudaCores = true;
	public bool digitalControl = true;
	
	public string classToLoad = "0_Class_B";
	public string mShader = "_Color";
	void Awake ()
	{
		// Time.timeScale outlives scene loads in Unity, so it is reset here to keep the preview
		// car's physics at normal speed.
		Time.timeScale=1;
		
		isBundle = GameObject.Find("isBundle");
		
		if(isBundle)
		{
			if(!isTest)
			{
				classToLoad = PlayerPrefs.GetString("fld");
			}
		}
		else
		{
			if(!isTest)
			{
				classToLoad = PlayerPrefs.GetString("fld");
			}
		}
		
		campeonato = GameObject.Find("souCampeonato");
		if(!campeonato)
		{
			menuCarros.SetActive(true);
			menuPistas.SetActive(false);
		}
		mShader = PlayerPrefs.GetString("mSh");
		// Only the exact name "_Color" shows the colour buttons; any other value, including a
		// missing key, hides them.
		if(mShader == "_Color")
		{
			mudaCores = true;
			botoesCores.SetActive(true);
		}
		else
		{
			mudaCores = false;
			botoesCores.SetActive(false);
		}
			
	}
	void Start ()
	{
		mMusica = GameObject.Find("Musica");
		// Free-race defaults are 5 opponents, 5 laps and the middle difficulty, and the labels are
		// updated to match.
		if(!campeonato)
		{
			numCars = 5;
			textNumOpp.text = "" + numCars;

			raceLaps = 5;
			textNumLaps.text = "" + raceLaps;

			contDiff = 1;
			textDiff.text = "" + diffAtual[contDiff];
		}
	
		if(campeonato){
			PlayerPrefs.SetInt("souCh",1);
			souCampeonato = 1;
		}
		else
		{
			PlayerPrefs.SetInt("souCh",0);
			souCampeonato = 0;
		}
		objMeio = GameObject.Find("zobj1");
		objEsquerda = GameObject.Find("zobj0");
		objDireita = GameObject.Find("zobj2");
	
		texture = new Texture2D(1, 1);
		
		if(!campeonato)
		{
			loadedSettings = FindObjectOfType(typeof(IRDSLevelLoadVariables)) as IRDSLevelLoadVariables;
			if (PlayerPrefs.GetString("pilotName") == string.Empty)
			{
				PlayerPrefs.SetString("pilotName", "Player");
			}
			loadedSettings.playerName = PlayerPrefs.GetString("pilotName");
			loadedSettings.carsFolders[0] = string.Empty;
			// Slot 0 of carsFolders takes the saved class folder and falls back to classToLoad
			// when the key is missing.
			loadedSettings.carsFolders[0] = PlayerPrefs.GetString("fld");

			if (loadedSettings.carsFolders[0] == string.Empty)
			{
				loadedSettings.carsFolders[0] = classToLoad;
			}
			// The list starts with classToLoad's cars, and then every other entry in carsFolders is
			// appended, so each car is listed once.
			tempCars = Resources.LoadAll(classToLoad, typeof(GameObject));
			if (loadedSettings.carsFolders.Length > 0)
			{
				foreach (string folder in loadedSettings.carsFolders)
				{
					if (folder == classToLoad) continue;
					UnityEngine.Object[] tmpArray = Resources.LoadAll(folder, typeof(GameObject));
					int tmpResizeIndex = tempCars.Length;
					// Worked example: 4 cars already listed and 3 in this folder give a 7-slot
					// array, with the new cars at indexes 4 to 6.
					Array.Resize(ref tempCars, tempCars.Length + tmpArray.Length);
					Array.Copy(tmpArray, 0, tempCars, tmpResizeIndex, tmpArray.Length);
				}
			}
			
			// Shows the car at carSelected, which is 0 the first time. This also records colour 0
			// as the selected colour.
			carSelection(carSelected, transform.localRotation);
			
			for(int i = 0; i < botaoCor.Length; i++)
			{
				// Alpha is forced to 255 so both the swatch and the car colour are opaque.
				// carAiColors needs at least as many entries as botaoCor, and at least nine for
				// Cor09.
				loadedSettings.carAiColors[i].a = 255;
				botaoCor[i].color = loadedSettings.carAiColors[i];
			}
			
			mShader = PlayerPrefs.GetString("mSh");
			// Same check as in Awake, but the property name is also copied into
			// shaderColorPropertyName[0] for the race settings.
			if(mShader == "_Color")
			{
				mudaCores = true;
				botoesCores.SetActive(true);
				loadedSettings.shaderColorPropertyName[0] = mShader;
			}
			else
			{
				mudaCores = false;
				botoesCores.SetActive(false);
				loadedSettings.shaderColorPropertyName[0] = mShader;
			}
		}
		
	}
	
	/// <summary>
	/// Does Start's free-mode loading for championship mode, where Start skips it. carSelected is
	/// kept between calls, so reopening the chooser shows the last car viewed.
	/// </summary>
	public void CarregaLoadSettings()
	{
		loadedSettings = FindObjectOfType(typeof(IRDSLevelLoadVariables)) as IRDSLevelLoadVariables;
		
		if (PlayerPrefs.GetString("pilotName") == string.Empty)
		{
			PlayerPrefs.SetString("pilotName", "Player");
		}
		loadedSettings.playerName = PlayerPrefs.GetString("pilotName");
		loadedSettings.carsFolders[0] = string.Empty;
		loadedSettings.carsFolders[0] = PlayerPrefs.GetString("fld");

		if (loadedSettings.carsFolders[0] == string.Empty)
		{
			loadedSettings.carsFolders[0] = classToLoad;
		}

		tempCars = Resources.LoadAll(classToLoad, typeof(GameObject));
		if (loadedSettings.carsFolders.Length > 0)
		{
			foreach (string folder in loadedSettings.carsFolders)
			{
				if (folder == classToLoad) continue;
				UnityEngine.Object[] tmpArray = Resources.LoadAll(folder, typeof(GameObject));
				int tmpResizeIndex = tempCars.Length;
				Array.Resize(ref tempCars, tempCars.Length + tmpArray.Length);
				Array.Copy(tmpArray, 0, tempCars, tmpResizeIndex, tmpArray.Length);
			}
		}
		carSelection(carSelected, transform.localRotation);
		
		for(int i = 0; i < botaoCor.Length; i++)
		{
			loadedSettings.carAiColors[i].a = 255;
			botaoCor[i].color = loadedSettings.carAiColors[i];
		}
		
		mShader = PlayerPrefs.GetString("mSh");
		if(mShader == "_Color")
		{
			mudaCores = true;
			botoesCores.SetActive(true);
			loadedSettings.shaderColorPropertyName[0] = mShader;
		}
		else
		{
			mudaCores = false;
			botoesCores.SetActive(false);
			loadedSettings.shaderColorPropertyName[0] = mShader;
		}
		
	}
	
	public void MudaPistaCima()
	{
		// Steps to the next track and wraps: with 4 tracks, index 3 goes back to 0. Every track
		// object is hidden before the chosen one is shown, so exactly one stays active.
		if(pistaAtual < pistas.Length-1)
			pistaAtual++;
		else
			pistaAtual = 0;
		
		for(int i = 0; i < pistas.Length; i++)
		{
			pistas[i].SetActive(false);
		}
		pistas[pistaAtual].SetActive(true);
	}
	public void LigaPistas()
	{
		menuCarros.SetActive(false);
		menuPistas.SetActive(true);
	}
	public void LigaCarros()
	{
		menuCarros.SetActive(true);
		menuPistas.SetActive(false);
	}
	
	
	public void DesceLaps(){
		// Worked example: 10 becomes 5, and at 5 or below the count stays at 5.
		if(raceLaps > 5)
		{
			raceLaps = raceLaps-5;
		}
		else
		{
			raceLaps = 5;
		}
		textNumLaps.text = ""+raceLaps;
	}

	public void SobeLaps(){
		// Worked example: 95 becomes 100, and at 100 or above the count is held at 100.
		if(raceLaps < 100)
		{
			raceLaps = raceLaps+5;
		}
		else
		{
			raceLaps = 100;
		}
		textNumLaps.text = ""+raceLaps;
	}
	
	
	public void DesceOpp(){
		if(numCars > 3)
		{
			numCars = numCars-2;
		}
		else
		{
			numCars = 3;
		}
		textNumOpp.text = ""+numCars;
	}

	public void SobeOpp(){
		if(numCars < 11)
		{
			numCars = numCars+2;
		}
		else
		{
			numCars = 11;
		}
		textNumOpp.text = ""+numCars;
	}
	
	
	
	
	public void SobeDiff(){
		if(contDiff < 2)
		{
			contDiff++;
		}
		else
		{
			contDiff = 2;
		}
		textDiff.text = ""+diffAtual[contDiff];
	}
	
	public void DesceDiff(){
		if(contDiff > 0)
		{
			contDiff--;
		}
		else
		{
			contDiff = 0;
		}
		textDiff.text = ""+diffAtual[contDiff];
	}
	

	
	public void MudaPistaBaixo()
	{
		if(pistaAtual > 0)
			pistaAtual--;
		else
			pistaAtual = pistas.Length-1;
		
		for(int i = 0; i < pistas.Length; i++)
		{
			pistas[i].SetActive(false);
		}
		pistas[pistaAtual].SetActive(true);
	}
	
	
	void LateUpdate ()
	{
	}
	
	public void Volta()
	{
		Destroy(loadedSettings);
		
		if(mMusica)
		{
			Destroy(mMusica);
		}
		Application.LoadLevel("00_02_Menu");
		
	}
	void Update ()
	{
		// Keyboard input only works until Botao_Done sets carChoosen. The arrows wrap the same way
		// as Botao_Next and Botao_Previous, and Escape loads scene 0.
		if(!carChoosen){
			if (Input.GetKeyUp(KeyCode.Escape)){
				Application.LoadLevel(0);
			}
			if (Input.GetKeyUp(KeyCode.LeftArrow)){
				if(carSelected > 0)
				{
					carSelected = carSelected-1;
				}
				else
				{
					carSelected = tempCars.Length-1;
				}
				carSelection(carSelected,transform.localRotation);
			}
			if (Input.GetKeyUp(KeyCode.RightArrow)){
				if(carSelected < tempCars.Length-1)
				{
					carSelected = carSelected+1;
				}
				else
				{
					carSelected = 0;
				}
				carSelection(carSelected,transform.localRotation);
			}
		}
		// Full brake every frame keeps the preview car from rolling.
		if(tempObj){tempObj.GetComponent<IRDSCarControllInput>().setBrakeInput(1);}
		
	}
	
	
	void carSelection (int i, Quaternion rotation)
	{
		// DestroyImmediate removes the old car now instead of at frame end, so
		// GetComponentInChildren on this object finds only the new clone.
		DestroyImmediate(tempObj);
		// The clone is parented to this object and lifted 0.7 units. Its AI, waypoint and sound
		// components are switched off so it only displays.
		tempObj = Instantiate(tempCars[i], Vector3.zero, rotation) as GameObject;
		((IRDSCarControllerAI)tempObj.GetComponent(typeof(IRDSCarControllerAI))).enabled = false;
		((IRDSNavigateTWaypoints)tempObj.GetComponent(typeof(IRDSNavigateTWaypoints))).enabled = false;
		tempObj.transform.parent = transform;
		tempObj.transform.localPosition = new Vector3(0,0.7f,0);
		// Freezing X and Z lets the car settle vertically without drifting. The tenfold inertia
		// tensor makes it slow to tip or spin.
		tempObj.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		tempObj.rigidbody.inertiaTensor *= 10;
		((SoundController)tempObj.GetComponent(typeof(SoundController))).enabled = false;
		
		// Each newly shown car starts in colour 0, and corAtual with it, so the colour saved is the one shown.
		ChangeCarColor(loadedSettings.carAiColors[0]);
		corAtual = 0;
		loadedSettings.selectedCarColor[0] = loadedSettings.carAiColors[0];
		
	}
	
	/// <summary>
	/// Each colour button shows one carAiColors entry and stores its index in corAtual, which
	/// Inicia_Corrida and VoltaParaCampeonato save.
	/// </summary>
	public void Cor01()
	{
		ChangeCarColor(loadedSettings.carAiColors[0]);
		corAtual = 0;
	}
	public void Cor02()
	{
		ChangeCarColor(loadedSettings.carAiColors[1]);
		corAtual = 1;
	}
	public void Cor03()
	{
		ChangeCarColor(loadedSettings.carAiColors[2]);
		corAtual = 2;
	}
	public void Cor04()
	{
		ChangeCarColor(loadedSettings.carAiColors[3]);
		corAtual = 3;
	}
	public void Cor05()
	{
		ChangeCarColor(loadedSettings.carAiColors[4]);
		corAtual = 4;
	}
	public void Cor06()
	{
		ChangeCarColor(loadedSettings.carAiColors[5]);
		corAtual = 5;
	}
	public void Cor07()
	{
		ChangeCarColor(loadedSettings.carAiColors[6]);
		corAtual = 6;
	}
	public void Cor08()
	{
		ChangeCarColor(loadedSettings.carAiColors[7]);
		corAtual = 7;
	}
	public void Cor09()
	{
		ChangeCarColor(loadedSettings.carAiColors[8]);
		corAtual = 8;
	}
	
	public void ChangeCarColor(Color32 carColor)
	{
		// Only materials whose shader name matches a shader in carShader are recoloured.
		// Renderer.materials returns per-renderer instances, so the prefab's own materials keep
		// their colour.
		MeshRenderer[] meshR = tempObj.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer aMesh in meshR) {
			foreach (Material iMaterial in aMesh.materials) {
				foreach (Shader aShader in loadedSettings.carShader) {
					if (iMaterial.shader.name == aShader.name) {
						iMaterial.SetColor(mShader, carColor);
					}
				}
			}
		}
	}
	
	public void Inicia_Corrida(){
		// isThreeWide for the chosen track sets both threeWideStyle and "isArcade", with
		// "isArcade" inverted: a three-wide track saves 0 and any other track saves 1.
		loadedSettings.threeWideStyle = isThreeWide[pistaAtual];
		
		PlayerPrefs.SetInt("voltcar",numCars);
		PlayerPrefs.SetInt("numLapsRSE",raceLaps);
		
		PlayerPrefs.SetInt("cDif",contDiff);
		
		// Min and max are set to the same value, so the AI corners at one fixed factor per
		// difficulty.
		loadedSettings.driverSettings[0].CorneringSpeedFactorMin = dificuldade[contDiff];
		loadedSettings.driverSettings[0].CorneringSpeedFactorMax = dificuldade[contDiff];

		// Unity names a clone as the prefab name plus "(Clone)". Stripping that suffix stores the
		// prefab name as the selected car.
		loadedSettings.selectedCar = transform.GetComponentInChildren<IRDSCarControllerAI>().name.Replace("(Clone)",string.Empty);
		loadedSettings.selectedCarColor[0] = loadedSettings.carAiColors[corAtual];
			
		loadedSettings.laps = raceLaps;
		loadedSettings.numberOfAiCars = numCars;
		
		loadedSettings.trackToRace = trackNames[pistaAtual];
		
		loadedSettings.preferredCameraView = PlayerPrefs.GetString("rse_camPrefName");
		
		loadingGame = true;
		PlayerPrefs.SetString("sctlRSE",trackNames[pistaAtual]);
		
		Time.timeScale = 1;
			
		if(isThreeWide[pistaAtual])
		{
			PlayerPrefs.SetInt("isArcade",0);	
		}
		else
		{
			PlayerPrefs.SetInt("isArcade",1);
		}
		
		if(mMusica)
		{
			Destroy(mMusica);
		}
		
		Application.LoadLevelAsync("00_00_Loading");
	
	}
	
	public void VoltaParaCampeonato(){
		
		// Needs a MenuCampeonato in the scene. It receives the car name and colour, and the same
		// pair is saved under keys picked by the class in carsFolders[0]. A folder not listed
		// saves nothing to PlayerPrefs, and VaiTabela then shows the table panel.
		MenuCampeonato nSel = FindObjectOfType(typeof(MenuCampeonato)) as MenuCampeonato;
		
		nSel.meuVeiculoAtual = transform.GetComponentInChildren<IRDSCarControllerAI>().name.Replace("(Clone)",string.Empty);
		nSel.minhaCorAtual = corAtual;
		
		if(loadedSettings.carsFolders[0] == "RSE_Touring"){
			PlayerPrefs.SetString("RSE_Car_T",transform.GetComponentInChildren<IRDSCarControllerAI>().name.Replace("(Clone)",string.Empty));
			PlayerPrefs.SetInt("RSE_Car_Tc",corAtual);
		}
		else if(loadedSettings.carsFolders[0] == "RSE_Muscle"){
			PlayerPrefs.SetString("RSE_Car_M",transform.GetComponentInChildren<IRDSCarControllerAI>().name.Replace("(Clone)",string.Empty));
			PlayerPrefs.SetInt("RSE_Car_Mc",corAtual);		
		}
		else if(loadedSettings.carsFolders[0] == "RSE_Super"){
			PlayerPrefs.SetString("RSE_Car_S",transform.GetComponentInChildren<IRDSCarControllerAI>().name.Replace("(Clone)",string.Empty));
			PlayerPrefs.SetInt("RSE_Car_Sc",corAtual);		
		}
		else if(loadedSettings.carsFolders[0] == "RSE_Exotic"){
			PlayerPrefs.SetString("RSE_Car_E",transform.GetComponentInChildren<IRDSCarControllerAI>().name.Replace("(Clone)",string.Empty));
			PlayerPrefs.SetInt("RSE_Car_Ec",corAtual);		
		}
		else if(loadedSettings.carsFolders[0] == "RSE_Nascar"){
			PlayerPrefs.SetString("RSE_Car_N",transform.GetComponentInChildren<IRDSCarControllerAI>().name.Replace("(Clone)",string.Empty));
			PlayerPrefs.SetInt("RSE_Car_Nc",corAtual);		
		}
		else if(loadedSettings.carsFolders[0] == "RSE_TruckNascar"){
			PlayerPrefs.SetString("RSE_Car_TR",transform.GetComponentInChildren<IRDSCarControllerAI>().name.Replace("(Clone)",string.Empty));
			PlayerPrefs.SetInt("RSE_Car_TRc",corAtual);		
		}
		
		
		nSel.VaiTabela();
	}
	
	
	public void Inicia_Corrida_Campeonato()
	{
		// The opponent count comes from "voltcar", which Inicia_Corrida writes, and the track
		// scene named in trackToRace is loaded directly.
		numCars = PlayerPrefs.GetInt ("voltcar");
		loadedSettings.numberOfAiCars = numCars;

		GUI.Label(new Rect((Screen.width - 200), (Screen.height - 100), 180, 50), "Loading...");
		
		loadingGame = true;
		
		Application.LoadLevelAsync(loadedSettings.trackToRace);
	}
	
	public void Botao_Next()
	{
		// Worked example with 7 cars: index 6 wraps to 0, and Botao_Previous wraps 0 to 6.
		if(carSelected < tempCars.Length-1)
		{
			carSelected = carSelected+1;
		}
		else
		{
			carSelected = 0;
		}
		carSelection(carSelected,transform.localRotation);
	}
	
	public void Botao_Previous()
	{
		if(carSelected > 0)
		{
			carSelected = carSelected-1;
		}
		else
		{
			carSelected = tempCars.Length-1;
		}
		carSelection(carSelected,transform.localRotation);	
	}
	
	public void Botao_Done()
	{
		// Records the shown car. In championship mode it also sends the name by SendMessage to the
		// "souCampeonato" object and saves carSelected under "idVeicSel" for Continue_Game.
		// carChoosen then stops the keyboard controls in Update.
		loadedSettings.selectedCar = transform.GetComponentInChildren<IRDSCarControllerAI>().name.Replace("(Clone)",string.Empty);
		
		if(campeonato){
			campeonato.SendMessage("Set_Veiculo",transform.GetComponentInChildren<IRDSCarControllerAI>().name.Replace("(Clone)",string.Empty));
			PlayerPrefs.SetInt("idVeicSel",carSelected);
		}
		carChoosen = true;
	}
	
	/// <summary>
	/// Shows the car saved under "idVeicSel"; the next Next or Previous press starts from it.
	/// </summary>
	public void Continue_Game(){
		carSelected = PlayerPrefs.GetInt("idVeicSel");
		carSelection(carSelected, transform.localRotation);	
	}
}
