/*
 * Tree flower that shows one random cell of a 4 by 4 texture atlas and, after StartPetals, spawns
 * pooled petals at its position. Awake chooses the low-res material from the global colour name,
 * rewrites the mesh UVs to show one cell, rotates the flower randomly and creates the petal pool.
 * StartPetals reapplies the material, arms the petal timer that Update checks, and registers a
 * butterfly perch if the flower is near the screen centre.
 */
using UnityEngine;

public class TreeFlowerAndPetals : MonoBehaviour {
	
	public GameObject treeFlowerVisualAtlas;
	
	public TreeFlowerPetal petalPrefab;
	
	/// <summary>
	/// Atlas grid size; each cell spans 0.25 of the texture in each direction.
	/// </summary>
	int numCellsHor = 4;
	int numCellsVer = 4;
	/// <summary>
	/// Highest usable cell, set to 5 for the 01 colours and 10 for the rest; cells are numbered
	/// from 1, left to right, then downward.
	/// </summary>
	int maxCell;
	int minCell = 1;
	
	int displayCellHor;
	int displayCellVer;

	Material matHighRes;
	Material matLowRes;
	
	bool raisedToHigh;
	bool droppedToLow;
	
	string matName;

	float timer;
	
	float startWaitInitialMin = 5.0f;
	float startWaitInitialMax = 20.0f;
	
	float startWaitMin = 60.0f;
	float startWaitMax = 80.0f;
	float startWait;

	bool releasePetals;
	
	Vector3 startPosition;

	float scaleFactor;
	
	void Awake() {
		
		scaleFactor = ManagerValues.scaleFactor;
		
		matName = ManagerValues.treeFlowersColorGlobal;
		
		SetMaterial();

		InitializeAtlas();
		
		// Integer range, so the rotation is a whole number of degrees from -180 to 179.
		float flowerRotation = Random.Range(-180,180);
		treeFlowerVisualAtlas.transform.Rotate(0,0,flowerRotation);
		
		petalPrefab.CreatePool();
	}
	
	void SetMaterial() {
		
		// Picks the high- and low-res atlas materials for the colour name; an unknown name changes
		// nothing.
		if(matName == "01pink") {
			matHighRes = ManagerTreeFlowers.matTreeFlowers01pinkAtlasHighResGlobal;
			matLowRes = ManagerTreeFlowers.matTreeFlowers01pinkAtlasLowResGlobal;
		}
		else if(matName == "01purple") {
			matHighRes = ManagerTreeFlowers.matTreeFlowers01purpleAtlasHighResGlobal;
			matLowRes = ManagerTreeFlowers.matTreeFlowers01purpleAtlasLowResGlobal;
		}
		else if(matName == "01red") {
			matHighRes = ManagerTreeFlowers.matTreeFlowers01redAtlasHighResGlobal;
			matLowRes = ManagerTreeFlowers.matTreeFlowers01redAtlasLowResGlobal;
		}
		else if(matName == "02blue") {
			matHighRes = ManagerTreeFlowers.matTreeFlowers02blueAtlasHighResGlobal;
			matLowRes = ManagerTreeFlowers.matTreeFlowers02blueAtlasLowResGlobal;
		}
		else if(matName == "02pink") {
			matHighRes = ManagerTreeFlowers.matTreeFlowers02pinkAtlasHighResGlobal;
			matLowRes = ManagerTreeFlowers.matTreeFlowers02pinkAtlasLowResGlobal;
		}
		else if(matName == "02purple") {
			matHighRes = ManagerTreeFlowers.matTreeFlowers02purpleAtlasHighResGlobal;
			matLowRes = ManagerTreeFlowers.matTreeFlowers02purpleAtlasLowResGlobal;
		}
		else if(matName == "02red") {
			matHighRes = ManagerTreeFlowers.matTreeFlowers02redAtlasHighResGlobal;
			matLowRes = ManagerTreeFlowers.matTreeFlowers02redAtlasLowResGlobal;
		}
		
		if(matLowRes) {
			treeFlowerVisualAtlas.renderer.material = matLowRes;	
		}
	}
	
	void InitializeAtlas() {
		
		if(matName == "01pink" || matName == "01purple" || matName == "01red") {
			maxCell = 5;
		}
		else {
			maxCell = 10;
		}
		
		// MeshFilter.mesh gives this object its own copy of the mesh, so the UV edit does not
		// reach other flowers.
		Mesh m = ((MeshFilter)treeFlowerVisualAtlas.transform.GetComponent("MeshFilter")).mesh;
		int arrayLength = m.uv.Length;
		Vector2[] uvs = new Vector2[arrayLength];
		uvs = m.uv;
		
		float cellSizeX = 1.0f/numCellsHor;
		float cellSizeY = 1.0f/numCellsVer;
		
		for(int i=0; i<arrayLength; i++) {
			// First shrinks every UV into one cell at the origin; a corner at (1,1) becomes
			// (0.25,0.25).
			uvs[i].x *= cellSizeX;
			uvs[i].y *= cellSizeY;	
		}
		
		// Integer Random.Range excludes its maximum, so this picks a cell from 1 to maxCell.
		int randomCell = Random.Range(minCell,maxCell+1);
		if(randomCell>maxCell) {
			randomCell = maxCell;
		}
		
		// Column and row both start at 1: cell 6 gives column 2, row 2, and cell 4 gives column 4,
		// row 1.
		displayCellHor = randomCell;
		while(displayCellHor>numCellsHor) {
			displayCellHor -= numCellsHor;
		}
		
		displayCellVer = 1;
		float tempCell = randomCell;
		while(tempCell>numCellsHor) {
			tempCell -= numCellsHor;
			displayCellVer += 1;
		}
		
		float deltaDisplayCellHor = cellSizeX * (displayCellHor-1);
		float deltaDisplayCellVer = cellSizeY * (displayCellVer-1);
		
		for(int a=0;a<arrayLength;a++) {
			uvs[a].x += deltaDisplayCellHor;
			// Rows count from the top: row 1 spans v 0.75 to 1.0, and row 2 (cell 6) spans 0.5 to
			// 0.75.
			uvs[a].y += 1-cellSizeY-deltaDisplayCellVer;
		}
		
		m.uv = uvs;	
	}
	
	void Update() {
		
		if(releasePetals && !ManagerValues.aPlantDied) {
			timer += Time.deltaTime;
			
			if(timer >= startWait) {
				
				// Spawn takes a petal from the pool created in Awake.
				petalPrefab.Spawn(startPosition, Quaternion.identity);
				
				timer = 0.0f;
				// After the first petal, later ones come every 60 to 80 seconds, and the timer
				// stops while a plant is dead.
				startWait = Random.Range(startWaitMin, startWaitMax);
			}
		}
	}
	
	void StartPetals() {
		// Reapplies the material from the global manager fields.
		SetMaterial();
		releasePetals = true;
		startWait = Random.Range(startWaitInitialMin, startWaitInitialMax);
		// The spawn point is the flower position divided by the scale factor, placed on the petal
		// z plus the placement offset.
		startPosition = new Vector3(treeFlowerVisualAtlas.transform.position.x/scaleFactor, 
			                        treeFlowerVisualAtlas.transform.position.y/scaleFactor, 
			                        ManagerValues.petalsZaxis + ManagerValues.placementOffset);
		
		float posX = treeFlowerVisualAtlas.transform.position.x;
		float posY = treeFlowerVisualAtlas.transform.position.y;

		//prevent butterflies from perching off screen
		float screenPosBuffer = 0.45f;
		
		// Only flowers within 45% of the screen width and height of the origin register as
		// perches; on a 1024-wide screen |x| must be below 460.8.
		if(posX < Screen.width*screenPosBuffer && posX > -Screen.width*screenPosBuffer && posY < Screen.height*screenPosBuffer && posY > -Screen.height*screenPosBuffer) {
			ManagerValues.ButterflyPerchAdded(posX, posY);	
		}
	}
}
