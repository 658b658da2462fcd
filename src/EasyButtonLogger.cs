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

	/// <summary>
	/// Stops printing once disabled or destroyed, so a reloaded scene does not print each name twice.
	/// </summary>
	void OnDisable() {
		EasyButton.On_ButtonUp -= HandleEasyButtonOn_ButtonUp;
	}
	
	void HandleEasyButtonOn_ButtonUp (string buttonName)
	{
		Debug.Log(buttonName);
	}
}
