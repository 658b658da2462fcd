/*
 * Spawns copies of a petal prefab near this object once a StartPetals message arrives, and
 * registers this object's position as a butterfly perch. The first petal comes 10 to 30 seconds
 * after that message and later ones every 30 to 60 seconds. Spawning and its timer pause while
 * ManagerValues.aPlantDied is set.
 */
using UnityEngine;

public class PetalsTrigger : MonoBehaviour {
	
	public GameObject petal;
	
	float timer;
	
	float startWait;

	float scaleFactorInverse;
	float originalScreenHeight = 600.0f;
	Vector3 scaleVector;
	
	bool releasePetals;
	
	Vector3 startPosition;
	
	void Start() {
		// Ratio of a 600-pixel reference height to the real screen height; at 1200 pixels high
		// this is 0.5, which halves the spawn position.
		scaleFactorInverse = originalScreenHeight / Screen.height;
		scaleVector = new Vector3(scaleFactorInverse,scaleFactorInverse,scaleFactorInverse);
	}

	void Update() {
		
		if(releasePetals && !ManagerValues.aPlantDied) {
			timer += Time.deltaTime;
			
			if(timer >= startWait) {
				
				GameObject PT = Instantiate(petal,new Vector3(startPosition.x, startPosition.y, -200.0f), Quaternion.identity) as GameObject;
				PT.transform.localScale = new Vector3(PT.transform.localScale.x / ManagerValues.treeFlowerVisualScale, 
				                                      PT.transform.localScale.y / ManagerValues.treeFlowerVisualScale, 
												      PT.transform.localScale.z / ManagerValues.treeFlowerVisualScale);
				timer = 0.0f;
				startWait = Random.Range(30.0f, 60.0f);
			}
		}
	}
	
	void StartPetals() {
		releasePetals = true;
		startWait = Random.Range(10.0f, 30.0f);
		startPosition = Vector3.Scale(transform.position,scaleVector);

		ManagerValues.ButterflyPerchAdded(transform.position.x, transform.position.y);
	}
}
