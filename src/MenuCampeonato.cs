/*
 * Switches the panels of a championship menu and keeps its progress and options in PlayerPrefs.
 * Most navigation methods set every panel's active state, so the result does not depend on which
 * panel was showing. VaiEscolheCarro hands off to EscolheCarroNovo.CarregaLoadSettings. The chosen
 * car comes back through Set_Veiculo or through VoltaParaCampeonato, which fills meuVeiculoAtual
 * and minhaCorAtual and then calls VaiTabela. The "fromContinue" flag, set by VaiClasse and
 * VaiTabelaContinue, decides whether VaiEscolheCarro opens the car chooser or the table.
 */
using UnityEngine;

public class MenuCampeonato : MonoBehaviour {

	public GameObject menuTodosCamp;
	public GameObject menuClasse;
	public GameObject menuNovo;
	
	public GameObject menuTabelaTouring;
	public GameObject menuTabelaMuscle;
	public GameObject menuTabelaSuper;
	public GameObject menuTabelaExotic;
	public GameObject menuTabelaStock;
	public GameObject menuTabelaTruck;

	public GameObject menuEscolheCarro;
	public GameObject menuOptions;
	
	public GameObject telaCampeao;
	public GameObject telaPerdaCampeonato;
	
	public int campeonatoAtual;
	/// <summary>
	/// Loaded per index from "rseChampAnd_i" and "rseChampAb_i" in Start, so champAberto needs at
	/// least as many entries as champEmAndamento.
	/// </summary>
	public int[] champEmAndamento;
	public int[] champAberto;
	public GameObject[] imgProibe;
	public string meuVeiculoAtual;
	public int minhaCorAtual;
	
	/// <summary>
	/// Here this is an index from 0 to 2 into sizeAtual, not a lap count, and it is saved as such
	/// under "rse_nNumLap".
	/// </summary>
	public int raceLaps = 1;
	/// <summary>
	/// Held between 3 and 11 in steps of 2, as in EscolheCarroNovo.
	/// </summary>
	public int numCars = 5;
	
	public UnityEngine.UI.Text textNumLaps;
	public UnityEngine.UI.Text textNumOpp;
	public UnityEngine.UI.Text textDiff;
	public int contDiff = 0;
	public string[] diffAtual;
	public string[] sizeAtual;
	
	public GameObject mMusica;
   
	// Use this for initialization
	void Start () {
	
		// Initial state: the championship list and new-game panel are visible, and every table,
		// option and result screen is hidden.
		menuTodosCamp.SetActive(true);
		menuClasse.SetActive(false);
		
		menuTabelaTouring.SetActive(false);
		menuTabelaMuscle.SetActive(false);
		menuTabelaSuper.SetActive(false);
		menuTabelaExotic.SetActive(false);
		menuTabelaStock.SetActive(false);
		menuTabelaTruck.SetActive(false);

		menuOptions.SetActive(false);
		
		telaCampeao.SetActive(false);
		telaPerdaCampeonato.SetActive(false);
		
		menuNovo.SetActive(true);
		
		campeonatoAtual = PlayerPrefs.GetInt("rseChampAtual");
 
		for(int i = 0; i < champEmAndamento.Length; i++)
		{
			champEmAndamento[i] = PlayerPrefs.GetInt("rseChampAnd_"+i);
			champAberto[i] = PlayerPrefs.GetInt("rseChampAb_"+i);
		}
		
		mMusica = GameObject.Find("Musica");
		
		// Set after the load loop, so the first championship is open whatever PlayerPrefs holds.
		champAberto[0] = 1;
	}
	
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape)){
			ExitChamp ();
		}	
	}
	/// <summary>
	/// Same exit as EscolheCarroNovo.Volta and also reached from Escape in Update. The settings
	/// component and music object are destroyed before the main menu loads.
	/// </summary>
	public void ExitChamp()
	{
		IRDSLevelLoadVariables nLev = FindObjectOfType(typeof(IRDSLevelLoadVariables)) as IRDSLevelLoadVariables;
		
		Destroy(nLev);
		
		if(mMusica)
		{
			Destroy(mMusica);
		}
		
		Application.LoadLevel("00_02_Menu");
	}
	
	public void VaiClasse(){
		// A value of 0 here makes a later VaiEscolheCarro open the car chooser instead of going
		// straight to the table.
		PlayerPrefs.SetInt("fromContinue",0);
		
		menuTodosCamp.SetActive(true);
		menuClasse.SetActive(true);
		
		menuTabelaTouring.SetActive(false);
		menuTabelaMuscle.SetActive(false);
		menuTabelaSuper.SetActive(false);
		menuTabelaExotic.SetActive(false);
		menuTabelaStock.SetActive(false);
		menuTabelaTruck.SetActive(false);
		
		menuNovo.SetActive(false);
		menuOptions.SetActive(false);
		menuEscolheCarro.SetActive(false);
		
		telaCampeao.SetActive(false);
		telaPerdaCampeonato.SetActive(false);
	}
	
	/// <summary>
	/// Receiver for the SendMessage in EscolheCarroNovo.Botao_Done.
	/// </summary>
	public void Set_Veiculo(string veiculo){
		meuVeiculoAtual = veiculo;
	}
	
	public void MostraTelaOptions(){
		menuOptions.SetActive(true);
	}
	public void GravaPrefsOptions(){
		PlayerPrefs.SetInt("rse_nNumLap",raceLaps);
		PlayerPrefs.SetInt("rse_nNumOpp",numCars);
		PlayerPrefs.SetInt("rse_nDif",contDiff);
	}
	
	public void DesceLaps(){
		// Worked example: from 1, Desce gives 0 and Sobe gives 2. At either end the index stays
		// and only the label is rewritten, so sizeAtual needs three entries.
		if(raceLaps > 0)
		{
			raceLaps--;
		}
		else
		{
			raceLaps = 0;
		}
		textNumLaps.text = ""+sizeAtual[raceLaps];
	}

	public void SobeLaps(){
		if(raceLaps < 2)
		{
			raceLaps++;
		}
		else
		{
			raceLaps = 2;
		}
		textNumLaps.text = ""+sizeAtual[raceLaps];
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
	
	

	
	public void VaiNovo(){
		menuTodosCamp.SetActive(true);
		menuClasse.SetActive(false);
		
		menuTabelaTouring.SetActive(false);
		menuTabelaMuscle.SetActive(false);
		menuTabelaSuper.SetActive(false);
		menuTabelaExotic.SetActive(false);
		menuTabelaStock.SetActive(false);
		menuTabelaTruck.SetActive(false);
		
		menuNovo.SetActive(true);
		menuOptions.SetActive(false);
		menuEscolheCarro.SetActive(false);
		
		
		telaCampeao.SetActive(false);
		telaPerdaCampeonato.SetActive(false);
	}
	
	
	public void VaiTabela(){
		menuTodosCamp.SetActive(true);
		menuClasse.SetActive(false);
		
		menuTabelaTouring.SetActive(false);
		menuTabelaMuscle.SetActive(false);
		menuTabelaSuper.SetActive(false);
		menuTabelaExotic.SetActive(false);
		menuTabelaStock.SetActive(false);
		menuTabelaTruck.SetActive(false);
		
		menuNovo.SetActive(false);
		menuEscolheCarro.SetActive(false);
		menuOptions.SetActive(false);
		
		telaCampeao.SetActive(false);
		telaPerdaCampeonato.SetActive(false);
		// The class saved under "fld" picks one table. "RSE_Nascar" maps to the Stock table, and a
		// missing or unknown value falls back to Touring.
		string chsd = PlayerPrefs.GetString("fld");
		if(chsd == "RSE_Touring")
		{
			menuTabelaTouring.SetActive(true);
		}
		else if(chsd == "RSE_Muscle")
		{
			menuTabelaMuscle.SetActive(true);
		}
		else if(chsd == "RSE_Super")
		{
			menuTabelaSuper.SetActive(true);
		}
		else if(chsd == "RSE_Exotic")
		{
			menuTabelaExotic.SetActive(true);
		}
		else if(chsd == "RSE_Nascar")
		{
			menuTabelaStock.SetActive(true);
		}
		else if(chsd == "RSE_TruckNascar")
		{
			menuTabelaTruck.SetActive(true);
		}
		else
		{
			menuTabelaTouring.SetActive(true);
		}
	}
	
	
	public void VaiTabelaContinue(){
		// Marks the continue path, so VaiEscolheCarro will skip the car chooser;
		// "rse_verificaClasse" is also set to 1.
		PlayerPrefs.SetInt("fromContinue",1);
		
		menuTodosCamp.SetActive(true);
		
		PlayerPrefs.SetInt("rse_verificaClasse",1);
		menuClasse.SetActive(true);
		
		menuTabelaTouring.SetActive(false);
		menuTabelaMuscle.SetActive(false);
		menuTabelaSuper.SetActive(false);
		menuTabelaExotic.SetActive(false);
		menuTabelaStock.SetActive(false);
		menuTabelaTruck.SetActive(false);
		
		menuNovo.SetActive(false);
		menuEscolheCarro.SetActive(false);
		menuOptions.SetActive(false);
		
		telaCampeao.SetActive(false);
		telaPerdaCampeonato.SetActive(false);
	}
	
	public void VaiEscolheCarro()
	{
		
		// Needs an active EscolheCarroNovo in the scene, since FindObjectOfType skips inactive
		// objects. CarregaLoadSettings then builds its car list and shows a car.
		if(PlayerPrefs.GetInt("fromContinue") != 1)
		{
			menuClasse.SetActive(false);
			
			menuTabelaTouring.SetActive(false);
			menuTabelaMuscle.SetActive(false);
			menuTabelaSuper.SetActive(false);
			menuTabelaExotic.SetActive(false);
			menuTabelaStock.SetActive(false);
			menuTabelaTruck.SetActive(false);
			
			menuNovo.SetActive(false);
			
			menuTodosCamp.SetActive(false);
			menuEscolheCarro.SetActive(true);
			menuOptions.SetActive(false);
			
			telaCampeao.SetActive(false);
			telaPerdaCampeonato.SetActive(false);
			
			EscolheCarroNovo nSel = FindObjectOfType(typeof(EscolheCarroNovo)) as EscolheCarroNovo;
	
			nSel.CarregaLoadSettings();
		}
		else
		{
			VaiTabela();
		}
	}
	
	public void VaiCampeao(string curCamp)
	{
		// The prefix of the finished championship unlocks the next one: "rset_" opens index 1 and
		// "rseTR_" opens index 6. An unknown prefix unlocks nothing, but the champion screen still
		// shows.
		if(curCamp == "rset_")
			PlayerPrefs.SetInt("rseChampAb_1",1);	
		else if(curCamp == "rseM_")
			PlayerPrefs.SetInt("rseChampAb_2",1);
		else if(curCamp == "rseS_")
			PlayerPrefs.SetInt("rseChampAb_3",1);
		else if(curCamp == "rseE_")
			PlayerPrefs.SetInt("rseChampAb_4",1);
		else if(curCamp == "rseN_")
			PlayerPrefs.SetInt("rseChampAb_5",1);	
		else if(curCamp == "rseTR_")
			PlayerPrefs.SetInt("rseChampAb_6",1);		
		
		menuTodosCamp.SetActive(true);
		menuClasse.SetActive(false);
		
		menuTabelaTouring.SetActive(false);
		menuTabelaMuscle.SetActive(false);
		menuTabelaSuper.SetActive(false);
		menuTabelaExotic.SetActive(false);
		menuTabelaStock.SetActive(false);
		menuTabelaTruck.SetActive(false);
		
		menuNovo.SetActive(false);
		menuOptions.SetActive(false);
		menuEscolheCarro.SetActive(false);
		telaCampeao.SetActive(true);
		
		telaPerdaCampeonato.SetActive(false);
	}
	
	/// <summary>
	/// Shows the lost-championship screen with every other panel hidden.
	/// </summary>
	public void FimCampeonato(){
		menuTodosCamp.SetActive(true);
		menuClasse.SetActive(false);
		
		menuTabelaTouring.SetActive(false);
		menuTabelaMuscle.SetActive(false);
		menuTabelaSuper.SetActive(false);
		menuTabelaExotic.SetActive(false);
		menuTabelaStock.SetActive(false);
		menuTabelaTruck.SetActive(false);
		menuNovo.SetActive(false);
		menuOptions.SetActive(false);
		menuEscolheCarro.SetActive(false);
		telaCampeao.SetActive(false);
		telaPerdaCampeonato.SetActive(true);
	}
}
