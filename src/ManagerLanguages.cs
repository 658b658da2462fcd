/*
 * Stores the system language's enum name as a static string during Awake.
 */
using UnityEngine;

public class ManagerLanguages : MonoBehaviour {

	static public string language;

	void Awake(){
		language = Application.systemLanguage.ToString();
	}
}
