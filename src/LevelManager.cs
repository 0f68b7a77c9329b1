using UnityEngine;

public class LevelManager : MonoBehaviour {

	public GameObject levels; // parent object containg all level scenes
	public GameObject[] Level; // Separate Levels Arrays

	public static int level;
	void Start () {
		// current_level is set by LevelSelection before this scene loads.
		level = LevelSelection.current_level;

		Level = new GameObject[levels.transform.childCount];
		// Read the array of levels...
		for (int i = 0; i < Level.Length; i++) {
			Level [i] = levels.transform.GetChild(i).gameObject;
			if(i == level){
				// Activate only the selected Level for the Scene
				Level[i].SetActive(true);
			}else{
				Level[i].SetActive(false);
			}
		}
	}

	void Update () {
		
	}
}
