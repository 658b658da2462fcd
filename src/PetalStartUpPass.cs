/*
 * Relays a received StartPetals message to the assigned treeFlowerHolder.
 */
using UnityEngine;

public class PetalStartUpPass : MonoBehaviour {
	
	public GameObject treeFlowerHolder;
	
	void StartPetals() {
		treeFlowerHolder.SendMessage("StartPetals");
	}
}
