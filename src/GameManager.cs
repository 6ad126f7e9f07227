using UnityEngine;

public class GameManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Escape is the Android back key; progress is saved before quitting.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			DataManager.dm.Save();
			Application.Quit();
		}
	}
}
