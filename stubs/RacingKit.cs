// Stand-ins for the racing kit the game ran on: only the members that the scripts in src/ call.
using UnityEngine;

/// <summary>
/// The race settings that the menus fill and the race scene reads.
/// </summary>
public class IRDSLevelLoadVariables : MonoBehaviour
{
	public string playerName;
	public string[] carsFolders;
	public Color32[] carAiColors;
	public string[] shaderColorPropertyName;
	public Color32[] selectedCarColor;
	public Shader[] carShader;
	public bool threeWideStyle;
	public DriverSettings[] driverSettings;
	public string selectedCar;
	public int laps;
	public int numberOfAiCars;
	public string trackToRace;
	public string preferredCameraView;

	public class DriverSettings
	{
		public float CorneringSpeedFactorMin;
		public float CorneringSpeedFactorMax;
	}
}

public class IRDSCarControllInput : MonoBehaviour
{
	public float brakeInput;

	public void setBrakeInput(float value)
	{
		brakeInput = value;
	}
}

public class IRDSCarControllerAI : MonoBehaviour { }

public class IRDSNavigateTWaypoints : MonoBehaviour { }

public class SoundController : MonoBehaviour { }
