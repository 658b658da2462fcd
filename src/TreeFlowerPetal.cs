/*
 * Animates one falling flower petal: on spawn it takes its current position as a root, builds a
 * random downward path of seven points from it, and each frame places itself along that path by
 * elapsed time while spinning about z. Distances are tuned for a 600-pixel-high screen and
 * multiplied by the real screen height over that. It fades in on its first frame, stops moving
 * once below a randomized ground height, and after its lifetime fades out and returns to the pool,
 * where OnEnable rebuilds the path for the next spawn. Its texture is one of the first five cells
 * of a 4-by-4 atlas on a shared material chosen by a global color name, switched between low- and
 * high-res versions by global game flags.
 */
using UnityEngine;

public class TreeFlowerPetal : MonoBehaviour {

    public GameObject visual;

    /// <summary>
    /// 1-based column and row of the atlas cell this petal shows, set by InitializeAtlas.
    /// </summary>
    private int displayCellHor;
    private int displayCellVer;
	/// <summary>
	/// Atlas grid size; minCell and maxCell bound the cell number that is picked.
	/// </summary>
	private int numCellsHor = 4;
	private int numCellsVer = 4;
	private int minCell = 1;
	private int maxCell = 5;

    /// <summary>
    /// Shared materials picked by color name in SetMaterial and swapped by CheckResolution.
    /// </summary>
    private Material matHighRes;
    private Material matLowRes;
    private bool raisedToHigh = false;
    private bool droppedToLow = false;
    private string matName;

	/// <summary>
	/// Seconds since spawn or the last recycle; drives both the path position and the lifetime.
	/// </summary>
	private float timer = 0;
    /// <summary>
    /// Number of random points placed between the root and the end of the path.
    /// </summary>
    private int pointCount = 5;
	private float pathLength = 800;
    private float pointDeviation = 100;
	/// <summary>
	/// Seconds to travel the whole path, since position along it is timer / pathTime.
	/// </summary>
	private float pathTime = 19;
	/// <summary>
	/// Degrees about z for the path direction; -90 points straight down, spread by
	/// pathRotationDeviation either way.
	/// </summary>
	private float pathRotation = -90;
	private float pathRotationDeviation = 45;
    private float petalRotation = 30;
    private float petalRotationDeviation = 15;
    /// <summary>
    /// Seconds from spawn before the fade-out may start, and only once the petal has landed.
    /// </summary>
    private float lifetime = 100;
    private float fadeInTime = 0.25f;
    private float fadeOutTime = 2;
    /// <summary>
    /// Height at which falling stops, in 600-high reference units before scaling.
    /// </summary>
    private float groundY = -275;
    private float groundDeviation = 8;
	private Vector3[] path;
	private Vector3 rootPosition;
    private bool floating = false;
    private bool fadingOut = false;
    private bool fadingIn = true;
    /// <summary>
    /// Reference screen height that the distances above are tuned for.
    /// </summary>
    private float originalScreenHeight = 600;
    
    void Awake()
    {
        // When both tiers of tree flowers show, each petal lingers about two thirds as long: 100
        // becomes 66 seconds.
        if (ManagerValues.showTreeFlowersTier1 && ManagerValues.showTreeFlowersTier2)
        {
            lifetime *= 0.66f;
        }



        // adjusting scale **************************************************
        
        float screenRatio = Screen.height / this.originalScreenHeight;
		// Screen.height is an int, but dividing by the float field keeps the fraction: on a
		// 1200-pixel screen the ratio is 2, so the path becomes 1600 long and the ground sits at
		// -550.
		pathLength *= screenRatio;
		pointDeviation *= screenRatio;
        groundY *= screenRatio;
        groundDeviation *= screenRatio;
        // The spawn offset from the parent is scaled too, so the petal starts at the same relative
        // place on any screen height; z is left alone.
        transform.localPosition = new Vector3(screenRatio * transform.localPosition.x, screenRatio * transform.localPosition.y, transform.localPosition.z);

        // slightly delay all petals from being visible
        visual.renderer.enabled = false;
    }
    
    /// <summary>
    /// A petal spawned again from the pool, by this flower or another one sharing the prefab,
    /// falls from where it was spawned, scaled as in Awake; the first spawn is set up in Start.
    /// </summary>
    void OnEnable()
    {
        // Awake and OnEnable run before Start, so on the first enable path is still null and Start
        // does the setup; only a later enable rescales the new local position, takes it as the
        // root and builds a fresh path.
        if (this.path != null)
        {
            float screenRatio = Screen.height / this.originalScreenHeight;
            transform.localPosition = new Vector3(screenRatio * transform.localPosition.x, screenRatio * transform.localPosition.y, transform.localPosition.z);
            this.rootPosition = transform.position;
            GenerateRandomPath();
        }
    }

	void Start ()
    {
        this.floating = true;

		this.rootPosition = transform.position;

        this.matName = ManagerValues.treeFlowersColorGlobal;
        // Spin is 30 plus or minus 15 degrees a second with an even chance of turning the other
        // way; for example 30 + 7 = 37, and a draw above 0.5 makes it -37.
        this.petalRotation += Random.Range(-this.petalRotationDeviation, this.petalRotationDeviation);
        float randomSign = Random.value;
        if (randomSign > 0.5f) this.petalRotation *= -1;

        transform.localScale *= ManagerValues.scaleFactor;
        
        // Each petal lands at its own height within groundDeviation of groundY, so resting petals
        // don't form a line.
        this.groundY += Random.Range(-this.groundDeviation, this.groundDeviation);


        // rootPosition must be set before the path is built, and matName before SetMaterial reads
        // it.
        GenerateRandomPath();
        SetMaterial();
        InitializeAtlas();
	}
    
    void SetMaterial()
    {
        // Maps the global color name to the shared high- and low-res atlas materials; a name
        // matching none of these leaves both fields as they were, null on first use. Also runs
        // again as the completion callback of the fade-in.
        if (matName == "01pink")
        {
            matHighRes = ManagerTreeFlowers.matPetals01pinkAtlasHighResGlobal;
            matLowRes = ManagerTreeFlowers.matPetals01pinkAtlasLowResGlobal;
        }
        else if (matName == "01purple")
        {
            matHighRes = ManagerTreeFlowers.matPetals01purpleAtlasHighResGlobal;
            matLowRes = ManagerTreeFlowers.matPetals01purpleAtlasLowResGlobal;
        }
        else if (matName == "01red")
        {
            matHighRes = ManagerTreeFlowers.matPetals01redAtlasHighResGlobal;
            matLowRes = ManagerTreeFlowers.matPetals01redAtlasLowResGlobal;
        }

        else if (matName == "02blue")
        {
            matHighRes = ManagerTreeFlowers.matPetals02blueAtlasHighResGlobal;
            matLowRes = ManagerTreeFlowers.matPetals02blueAtlasLowResGlobal;
        }
        else if (matName == "02pink")
        {
            matHighRes = ManagerTreeFlowers.matPetals02pinkAtlasHighResGlobal;
            matLowRes = ManagerTreeFlowers.matPetals02pinkAtlasLowResGlobal;
        }
        else if (matName == "02purple")
        {
            matHighRes = ManagerTreeFlowers.matPetals02purpleAtlasHighResGlobal;
            matLowRes = ManagerTreeFlowers.matPetals02purpleAtlasLowResGlobal;
        }
        else if (matName == "02red")
        {
            matHighRes = ManagerTreeFlowers.matPetals02redAtlasHighResGlobal;
            matLowRes = ManagerTreeFlowers.matPetals02redAtlasLowResGlobal;
        }

        // The Unity null check skips a missing material, leaving the renderer's current one.
        if (matLowRes)
        {
            this.visual.renderer.material = matLowRes;
        }
    }

    /// <summary>
    /// Crops the petal mesh's UVs to one cell of the atlas: UVs are first shrunk to one cell's
    /// size, then shifted to the chosen cell, with rows counted from the top of the texture since
    /// UV y grows upward.
    /// </summary>
    void InitializeAtlas()
    {
		// identify number of cells

        Mesh mesh = this.visual.transform.GetComponent<MeshFilter>().mesh;
        int meshUVLength = mesh.uv.Length;
        Vector2[] newUV = new Vector2[meshUVLength];
        newUV = mesh.uv;

        float sizeHor = 1f / this.numCellsHor;
        float sizeVer = 1f / this.numCellsVer;

        // If the mesh UVs span 0 to 1, each now spans one cell: the corner (1, 1) becomes (0.25,
        // 0.25).
        for (int i = 0; i < meshUVLength; i++)
        {
            newUV[i].x *= sizeHor;
            newUV[i].y *= sizeVer;
        }

        // Integer Random.Range excludes its upper bound, so this picks a cell from 1 to 5
        // inclusive, counted left to right, then down.
        int displayCell = Random.Range(this.minCell, this.maxCell + 1);
        if (displayCell > this.maxCell) displayCell = this.maxCell;

        // Column is the cell number wrapped into 1 to 4; cell 5 gives column 1.
        this.displayCellHor = displayCell;
        while (displayCellHor > this.numCellsHor)
        {
            this.displayCellHor -= this.numCellsHor;
        }

        // Row counts how many full rows the cell number passes: cells 1 to 4 give row 1, cell 5
        // row 2.
        this.displayCellVer = 1;
        float initialCell = displayCell;
        while(initialCell > this.numCellsHor)
        {
            initialCell -= this.numCellsHor;
            this.displayCellVer++;
        }

        // For cell 5, x shifts by 0 and y by 1 - 0.25 - 0.25 = 0.5, so the quad samples v from 0.5
        // to 0.75, the second row from the top; cell 1 samples 0.75 to 1.
        float deltaDisplayCellHor = sizeHor * (displayCellHor - 1);
        float deltaDisplayCellVer = sizeVer * (displayCellVer - 1);
        for (int i = 0; i < meshUVLength; i++)
        {
            newUV[i].x += deltaDisplayCellHor;
            newUV[i].y += 1f - sizeVer - deltaDisplayCellVer;
        }
        
        // The edited array only takes effect once it is assigned back to the mesh.
        mesh.uv = newUV;
    }

    void Update ()
    {
		timer += Time.deltaTime;

        if (this.floating)
        {
            if (this.fadingIn)
            {
                // Runs once per fall: alpha goes from 0 to 0.5 over 0.25 seconds, then SetMaterial
                // reassigns the low-res material; enabling the renderer here ends the hiding done
                // in Awake or BackToPool.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", this.fadeInTime, "onupdate", "Fading", "onComplete", "SetMaterial", "onCompleteTarget", gameObject));
                this.visual.renderer.enabled = true;

                this.fadingIn = false;
            }

            // Once on the ground the petal no longer calls FloatPetal, so it rests where it landed
            // until its lifetime is up.
            if (transform.position.y <= this.groundY)
            {
                this.floating = false;
            }
            else
            {
                FloatPetal();
            }
        }
        else if (!this.fadingOut && timer >= lifetime)
        {
            // The flag keeps the 2-second fade-out from being restarted every frame while it runs;
            // BackToPool clears it when the tween completes.
            this.fadingOut = true;

            iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", this.fadeOutTime, "onupdate", "Fading", "onComplete", "BackToPool", "onCompleteTarget", gameObject));
        }

        // Checked every frame, whether floating, resting or fading.
        CheckResolution();
	}

    /// <summary>
    /// iTween onupdate target: writes the tweened value into the alpha of the material's
    /// _TintColor, keeping its RGB.
    /// </summary>
    void Fading(float AlphaLevel)
    {
        Color petalColor = this.visual.renderer.material.GetColor("_TintColor");
        petalColor.a = AlphaLevel;
        this.visual.renderer.material.SetColor("_TintColor", petalColor);
    }

	void FloatPetal()
    {
		// After 9.5 of the 19 seconds, the petal sits halfway along the path.
		float pathProportion = timer / pathTime; // between 0 and 1

        // Spins about z at petalRotation degrees a second, independent of the path's direction.
        transform.Rotate(0, 0, this.petalRotation * Time.deltaTime);
		iTween.PutOnPath( gameObject, path, pathProportion );
	}

    void CheckResolution()
    {
        // While aPlantDied is set, the petal switches to high-res once, and on a later frame, once
        // viewTreeAgain is also set, back to low-res once; BackToPool does not reset these flags,
        // so each switch happens at most once per petal object.
        if (ManagerValues.aPlantDied)
        {
            if (!this.raisedToHigh)
            {
                this.visual.renderer.material = this.matHighRes;
                raisedToHigh = true;
            }
            else if (!this.droppedToLow && ManagerValues.viewTreeAgain)
            {
                this.visual.renderer.material = this.matLowRes;
                droppedToLow = true;
            }
        }
    }

	/// <summary>
	/// Resets state to the start of a fall and waits in the pool; OnEnable takes the new root when
	/// the petal is spawned again. The scaled ground height is kept.
	/// </summary>
	void BackToPool()
    {
        this.timer = 0;
        this.floating = true;
        this.fadingOut = false;
        this.fadingIn = true;

        // Returns to the root of the finished fall while hidden.
        transform.position = this.rootPosition;
        this.visual.renderer.enabled = false;

        // Adds another random offset to the current spin and may flip its sign, so the rate
        // carries over from fall to fall rather than restarting at 30.
        this.petalRotation += Random.Range(-this.petalRotationDeviation, this.petalRotationDeviation);
        float randomSign = Random.value;
        if (randomSign > 0.5f) this.petalRotation *= -1;

        // The path is rebuilt from the old root here; a later respawn builds it again from the new
        // one.
        GenerateRandomPath();
	
        this.Recycle<TreeFlowerPetal>();
    }
    
    /// <summary>
    /// Builds pointCount + 2 points: the root, pointCount wobbling middle points and an end point
    /// pathLength away. Points are laid out along +x, then rotated together by one random angle
    /// about z and offset by the root. At -90 degrees, (800, 0) turns to (0, -800), straight down,
    /// and a middle point (400, d) turns to (d, -400), so the up/down wobble becomes sideways sway.
    /// </summary>
    private void GenerateRandomPath()
    {
		// root is point 0
		this.path = new Vector3[this.pointCount + 2];
		
		// set root to this root's position
        this.path[0] = this.rootPosition;
		
		// Six equal steps by default: 800 / 6 is about 133.3 between points along the line.
		float pathFragmentLength = this.pathLength / (this.pointCount + 1);
		
		// randomize the final angle of the line
        float randomRotation = this.pathRotation + Random.Range(-this.pathRotationDeviation, this.pathRotationDeviation);
		Quaternion pathRotationQuat = Quaternion.Euler(0, 0, randomRotation);
		
		// calculate the last point on the x axis
        this.path[this.pointCount + 1] = new Vector3(this.pathLength, 0, 0);
		
		// apply the rotation
        this.path[this.pointCount + 1] = pathRotationQuat * this.path[this.pointCount + 1];
		
		// move from root's position
        this.path[this.pointCount + 1] = this.path[this.pointCount + 1] + this.rootPosition;
		
		// points between root and ending point
		// i = 0 the rootPosition	
        for (int i = 1; i < (this.pointCount + 1); i++)
        {
			// up/down deflection
            float deviationUp = Random.Range(-this.pointDeviation, this.pointDeviation);
			
			// position of point on x axis
			float xPosition = pathFragmentLength * i;
			
			// apply deflection to the points in the middle
            this.path[i] = new Vector3(xPosition, deviationUp, 0);
			
			// rotation creates the random ending point and alters middle points
            this.path[i] = pathRotationQuat * this.path[i];
			
			// move from root's position
            this.path[i] = this.path[i] + this.rootPosition;
		}
    }
}
