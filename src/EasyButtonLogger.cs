using UnityEngine;

public class EasyButtonLogger : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}
	
  /// <summary>
  /// Prints the name of each EasyButton released after this is enabled.
  /// </summary>
  void OnEnable() {
		EasyButton.On_ButtonUp += HandleEasyButtonOn_ButtonUp;
	}
	
	void HandleEasyButtonOn_ButtonUp (string buttonName)
	{
		Debug.Log(buttonName);
	}
}
