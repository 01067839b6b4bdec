using UnityEngine;

/// <summary>
/// Applies the saved shadow setting to this light once. The status flag stops it from running
/// again.
/// </summary>
public class LigaSombra : MonoBehaviour {

	public Light luz;
	public int status;
	
	// Use this for initialization
	void Start () {
		luz = GetComponent<Light>();
	}
	
	// Update is called once per frame
	void Update () {
		// The check runs in the first Update rather than in Start, and only once while status is
		// 0. A value of 1 gives hard shadows and any other value gives none.
		if(status == 0)
		{
			if(PlayerPrefs.GetInt("ligaSombra") == 1)
			{
				luz.shadows = LightShadows.Hard;
			}
			else
			{
				luz.shadows = LightShadows.None;
			}
			status = 1;
		}
	}
}
