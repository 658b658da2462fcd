/*
 * Builds and refills a four-slot queue of pieces made from limb, branch, stick, treat and tutorial
 * prefabs, held under a holder object parented to the main camera. Start lays out the four
 * starting slots through StartingPieces, and each slide-down event then adds one piece at slot 4
 * through AddPiece, which takes the next tutorial piece, a treat, or whatever BranchGenerator
 * picks. BranchGenerator routes on maxNumLimbs to a chooser that decides between a limb and a
 * branch or stick using static counts; the create methods instantiate the prefab, send it its
 * attach parent and slot number, flip it when asked, and update the counts. Used limb and treat
 * entries are cut out of their arrays so each entry is placed at most once, while branches and
 * sticks are reused under a per-prefab usage balance. The shared fields random, choice, ratio,
 * flip and currentPosition are set by callers and read by the create methods, so the order of
 * these steps matters.
 */
using UnityEngine;

public class ManagerBranches : MonoBehaviour {

	public GameObject[ ] limbs;
	public GameObject[ ] branches;
	public GameObject[ ] sticks;
	/// <summary>
	/// Clamped to limbs.Length in Initialize; its value picks the chooser in BranchGenerator.
	/// </summary>
	public int maxNumLimbs = 6;
	/// <summary>
	/// Clamped to treats.Length in Initialize; it caps how many treats AddPiece lets in and sets
	/// the treat spacing.
	/// </summary>
	public int maxNumTreats;

	public GameObject[ ] treats;
	
	/// <summary>
	/// Scales the 0.33 branch chance and divides the stick-to-branch bounds in ChooseBranchOrStick;
	/// createBranch multiplies it by 0.95 each time, so after 10 branches it is about 0.60.
	/// </summary>
	public float BranchToStickRatioMultiplier = 1f;
	/// <summary>
	/// Amount that each piece of left/right imbalance shifts ratio by in createBranch and
	/// createStick.
	/// </summary>
	private float probabilityStep = 0.15f;
	
	/// <summary>
	/// If the randomly picked branch prefab has been used this many times more than any other
	/// prefab, the least-used one is taken instead.
	/// </summary>
	private int maxBranchDelta = 3;
	private int maxStickDelta = 3;

	public bool noBranches;

	public GameObject[ ] tutBranches;

	public bool newTreatInQueue;
	
	/// <summary>
	/// Scratch values shared between methods; each caller sets them right before the method that
	/// reads them.
	/// </summary>
	private float random;
	private float ratio;
	private bool useLimb;
	private bool useBranch;
	private int choice;
	private int lLength;
	private int bLength;
	private int sLength;

	/// <summary>
	/// X of every queue slot; it is negative on the left-handed side.
	/// </summary>
	static public float createX;
	static public float createZ = -270f;
	/// <summary>
	/// Reference height for scaling: the gaps and insets are given for a 600-pixel-tall screen.
	/// </summary>
	static float originalScreenHeight = 600f;
	static public float createGap = 110f;
	Vector3 currentPosition;
	static public Vector3 quePosition1;
	static public Vector3 quePosition2;
	static public Vector3 quePosition3;
	static public Vector3 quePosition4;
	
	static public float iconY = 40f;
	static public float iconXinset = 100f;
	
	/// <summary>
	/// The latest left/right decision; true sends FlipManually to the piece and counts it as left.
	/// </summary>
	static public bool flip;

	static public float createGapScaled;
	static public float iconYScaled;
	static	public float iconXinsetScaled;

	/// <summary>
	/// These counts are static, so Initialize must reset them before any piece is placed.
	/// </summary>
	static int limbCount;
	static int branchCount;
	static int stickCount;

	static int limbRightCount;
	static int branchRightCount;
	static int stickRightCount;
	
	static int limbLeftCount;
	static int branchLeftCount;
	static int stickLeftCount;

	/// <summary>
	/// Index of the last branch or stick placed; -1 means none has been placed yet.
	/// </summary>
	static int branchPrev;
	static int stickPrev;

	/// <summary>
	/// Per-prefab use counts that createBranch and createStick compare against maxBranchDelta and
	/// maxStickDelta.
	/// </summary>
	static int[ ] numBranches;
	static int[ ] numSticks;

	/// <summary>
	/// Starts at 4 because tutorial entries 0 to 3 are placed by StartingPieces.
	/// </summary>
	private int tut01memberCounter = 4;
	private int tut02memberCounter = 4;

	bool isTutorialLevel;

	GameObject ParentQue;

	GameObject ParentLimbs;
	GameObject ParentBranches;
	GameObject ParentSticks;
	GameObject ParentTutBranches;

	GameObject ParentTreats;

	/// <summary>
	/// Compared with treatDrop in AddPiece to decide when a treat enters the queue.
	/// </summary>
	static public float queLeafCount;
	static int treatLength;
	/// <summary>
	/// Leaf spacing between treats; treatDrop is the next threshold and moves up by treatStep with
	/// each treat.
	/// </summary>
	static float treatStep;
	static float treatDrop;

	static float treatVariation;

	void OnEnable(){
		ManagerEvents.onSlideDown += OnSlideDown;
		ManagerEvents.onSwitchHandedness += SwitchHandedness;
	}
	
	void OnDisable(){
		ManagerEvents.onSlideDown -= OnSlideDown;
		ManagerEvents.onSwitchHandedness -= SwitchHandedness;
	}
	
	void OnDestroy(){
		ManagerEvents.onSlideDown -= OnSlideDown;
		ManagerEvents.onSwitchHandedness -= SwitchHandedness;
	}


	void Awake(){

		// A 1200-pixel-tall screen gives factor 2, so createGapScaled becomes 220 and iconYScaled
		// becomes 80.
		float factor = Screen.height / originalScreenHeight;

		createGapScaled = createGap * factor;		
		iconYScaled = iconY * factor;
		iconXinsetScaled = iconXinset * factor;

	}
	
	void Start( ){
		Initialize( );
	}
	
	void Initialize( ){

		ParentQue = new GameObject("ParentQue");
		// Queued pieces are children of this holder, so they move with the camera.
		ParentQue.transform.parent = Camera.main.transform;
		

		ParentBranches = new GameObject("ParentBranches");
		ParentSticks = new GameObject("ParentSticks");

		// ParentLimbs exists only when there are limbs; otherwise the attach parent sent to pieces
		// is null.
		if (limbs.Length > 0){
			ParentLimbs = new GameObject("ParentLimbs");	
		}

		if (tutBranches.Length > 0){
			ParentTutBranches = new GameObject("ParentTutBranches");
		}

		if (maxNumTreats > 0 && treats.Length > 0){
			ParentTreats = new GameObject("ParentTreats");
		}

		//scaled for any sized screen	
		createX = ManagerValues.screenWidthHalf - iconXinsetScaled;
		// A left-handed layout mirrors the queue column to the left half of the screen.
		if (!ManagerValues.rightHanded){
			createX *= -1;
		}
		
		//start with max length as real length, if max is less than real, set it as max for array management
		lLength = limbs.Length;
		if (maxNumLimbs > lLength) {
			maxNumLimbs = lLength;
		}
		bLength = branches.Length;
		sLength = sticks.Length;
		
		//starting values to reset
		limbRightCount = limbLeftCount = limbCount = 0;
		branchRightCount = branchLeftCount = branchCount = 0;
		stickRightCount = stickLeftCount = stickCount = 0;
		branchPrev = stickPrev = -1;
		
		//create empty arrays for enforcement of _/- branch spread
		numBranches = new int[bLength];
		numSticks = new int[sLength];
		
		//the y positions for the que icons
		quePosition1 = new Vector3(createX, iconYScaled + createGapScaled * 0, createZ);
		quePosition2 = new Vector3(createX, iconYScaled + createGapScaled * 1, createZ);
		quePosition3 = new Vector3(createX, iconYScaled + createGapScaled * 2, createZ);
		quePosition4 = new Vector3(createX, iconYScaled + createGapScaled * 3, createZ);


		//tutorial stops even out

		if (ManagerValues.currentLevel == "GameLevel01"){
			isTutorialLevel = true;
		} else {
			isTutorialLevel = false;
		}

		//treat initializations
		queLeafCount = 0f;
		treatLength = treats.Length;

		if (maxNumTreats > treatLength) {
			maxNumTreats = treatLength;
		}

		// For example, 60 leaves required and 4 treats gives a step of 10, so treats are due at
		// 10, 20, 30 and 40 leaves.
		treatStep = ManagerValues.leavesRequired/(maxNumTreats + 2);
		treatDrop = treatStep;

		// Has to run last, after the positions, counters, use arrays and treat thresholds are set.
		StartingPieces();

	
	}
		
	void StartingPieces(){

		// Tutorial 1 places four fixed pieces: a limb, a branch, a stick and a flipped limb; it
		// needs at least four tutBranches entries and leaves the counts untouched.
		if (ManagerValues.showTut01){
			
			GameObject newBranch;
			
			newBranch = Instantiate(tutBranches[0], quePosition1, transform.rotation) as GameObject;
			newBranch.transform.parent = ParentQue.transform;
			newBranch.SendMessage("SetAttachParent", ParentLimbs);
			newBranch.SendMessage("SetQuePosition", 1);
			
			newBranch = Instantiate(tutBranches[1], quePosition2, transform.rotation) as GameObject;
			newBranch.transform.parent = ParentQue.transform;
			newBranch.SendMessage("SetAttachParent", ParentBranches);
			newBranch.SendMessage("SetQuePosition", 2);
			
			newBranch = Instantiate(tutBranches[2], quePosition3, transform.rotation) as GameObject;
			newBranch.transform.parent = ParentQue.transform;
			newBranch.SendMessage("SetAttachParent", ParentSticks);
			newBranch.SendMessage("SetQuePosition", 3);
			
			newBranch = Instantiate(tutBranches[3], quePosition4, transform.rotation) as GameObject;
			newBranch.transform.parent = ParentQue.transform;
			newBranch.SendMessage("SetAttachParent", ParentLimbs);
			newBranch.SendMessage("SetQuePosition", 4);
			newBranch.SendMessage("FlipManually");
			flip = true;
			currentPosition = quePosition4;

		} else if (ManagerValues.showTut02){

			GameObject newBranch;
			
			newBranch = Instantiate(tutBranches[0], quePosition1, transform.rotation) as GameObject;
			newBranch.transform.parent = ParentQue.transform;
			newBranch.SendMessage("SetAttachParent", ParentLimbs);
			newBranch.SendMessage("SetQuePosition", 1);

			// Only this tutorial's first piece is counted, as a right-side limb, so later side
			// choices balance against it.
			limbCount++;
			limbRightCount++;
			
			newBranch = Instantiate(tutBranches[1], quePosition2, transform.rotation) as GameObject;
			newBranch.transform.parent = ParentQue.transform;
			newBranch.SendMessage("SetAttachParent", ParentBranches);
			newBranch.SendMessage("SetQuePosition", 2);
			
			newBranch = Instantiate(tutBranches[2], quePosition3, transform.rotation) as GameObject;
			newBranch.transform.parent = ParentQue.transform;
			newBranch.SendMessage("SetAttachParent", ParentBranches);
			newBranch.SendMessage("SetQuePosition", 3);
			
			newBranch = Instantiate(tutBranches[3], quePosition4, transform.rotation) as GameObject;
			newBranch.transform.parent = ParentQue.transform;
			newBranch.SendMessage("SetAttachParent", ParentSticks);
			newBranch.SendMessage("SetQuePosition", 4);
			flip = true;
			currentPosition = quePosition4;

		} else if (ManagerValues.showTut06){
			// Treats in slots 1 and 3 both use index 0; after the first removal, index 0 holds the
			// entry that was second.
			currentPosition = quePosition1;
			TreatGenerator(1,0);
			currentPosition = quePosition2;
			BranchGenerator(2);
			currentPosition = quePosition3;
			TreatGenerator(3,0);
			currentPosition = quePosition4;
			BranchGenerator(4);

		}else{
			currentPosition = quePosition1;
			
			//setup #1
			if( maxNumLimbs > 0 )
			{
				// The first limb goes on either side with even odds.
				random = Random.value;
				flip = random < 0.5f ? true : false;
				random = Random.value;
				// random can be exactly 1, so choice is held within 0..lLength-1.
				choice = Mathf.Min( ( int ) ( random * lLength ), lLength - 1 );
				
				GameObject newLimb;
				newLimb = Instantiate(limbs[choice], currentPosition, transform.rotation) as GameObject;
				newLimb.transform.parent = ParentQue.transform;
				newLimb.SendMessage("SetAttachParent", ParentLimbs);
				newLimb.SendMessage("SetQuePosition", 1);
				
				if (flip){
					newLimb.SendMessage("FlipManually");
				}
				
				// Removes the used limb by shifting the later entries down and shrinking the
				// array; for example, 5 limbs with choice 1 move entries 2 to 4 down into 1 to 3,
				// leaving 4 limbs.
				for( int i = choice + 1; i < lLength; i++ ) {
					limbs[ i - 1 ] = limbs[ i ];
				}
				
				limbs[ lLength - 1 ] = null;
				System.Array.Resize( ref limbs, lLength - 1 );
				lLength--;
				
				limbCount++;
				
				if( flip ){ limbLeftCount++; } else { limbRightCount++; }
			}else{
				BranchGenerator(1);
			}
			
			currentPosition = quePosition2;

			if (isTutorialLevel){
				createBranch(2);
			}else{
				//setup #2
				BranchGenerator(2);
			}

			currentPosition = quePosition3;

			if (isTutorialLevel){
				createStick(3);
			}else{
				//setup #3
				BranchGenerator(3);
			}
			
			currentPosition = quePosition4;
			//setup #4
			BranchGenerator(4);
		}
		
	}
	
	void AddPiece () {

		// Priority order: remaining tutorial 1 pieces, remaining tutorial 2 pieces, a treat once
		// the leaf threshold is reached and treats remain, and otherwise BranchGenerator; every
		// new piece enters at slot 4.
		if (ManagerValues.showTut01 && tut01memberCounter < tutBranches.Length){

			GameObject newBranch = Instantiate(tutBranches[tut01memberCounter], quePosition4, transform.rotation) as GameObject;
			newBranch.transform.parent = ParentQue.transform;
			// Copies the world-space spawn values into localPosition, so the piece sits at that
			// offset from the camera-parented holder.
			newBranch.transform.localPosition = newBranch.transform.position;
			// Extra tutorial pieces attach under ParentTutBranches, which exists only when
			// tutBranches is non-empty.
			newBranch.SendMessage("SetAttachParent", ParentTutBranches);
			newBranch.SendMessage("SetQuePosition", 4);
			newBranch.SendMessage("FlipManually");

			tut01memberCounter++;

		} else if (ManagerValues.showTut02 && tut02memberCounter < tutBranches.Length){
			
			GameObject newBranch = Instantiate(tutBranches[tut02memberCounter], quePosition4, transform.rotation) as GameObject;
			newBranch.transform.parent = ParentQue.transform;
			newBranch.transform.localPosition = newBranch.transform.position;
			newBranch.SendMessage("SetAttachParent", ParentTutBranches);
			newBranch.SendMessage("SetQuePosition", 4);
			newBranch.SendMessage("FlipManually");

			tut02memberCounter++;
			
		}else if (queLeafCount >= treatDrop && maxNumTreats > ManagerValues.numTreatsAdded && treatLength > 0){
			
			TreatGenerator(4,-1);
			
		}else {
			BranchGenerator(4);
		}

	}

	

	/// <summary>
	/// A Choice of 0 or more forces that index; -1 picks uniformly, because Random.Range with ints
	/// excludes its upper bound.
	/// </summary>
	void TreatGenerator(int PositionNumber, int Choice = -1){

		// The threshold advances even for forced treats, so each treat pushes the next one a full
		// treatStep further.
		treatDrop += treatStep;

		if (Choice >= 0){
			choice = Choice;
		}else {

			if (treatLength == 1){
				choice = 0;
			}else{
				random = Random.value;
				choice = Random.Range(0, treatLength);
			}
		}

		GameObject newTreat;
		newTreat = Instantiate(treats[choice], currentPosition, transform.rotation) as GameObject;
		newTreat.transform.parent = ParentQue.transform;
		newTreat.transform.localPosition = newTreat.transform.position;
		newTreat.SendMessage("SetAttachParent", ParentTreats);
		newTreat.SendMessage("SetQuePosition", PositionNumber);
		
		random = Random.value;
		// The side uses whatever ratio the last branch or stick choice left behind.
		flip = random < ratio ? true : false;
		
		if (flip){
			newTreat.SendMessage("FlipManually");
		}


		// Cuts the used treat out of the array so it cannot be picked again, then reloads
		// treatLength from the new size.
		if (treatLength >= 1){
			for( int i = choice + 1; i < treatLength; i++ ) {
				treats[ i - 1 ] = treats[ i ];
			}
			
			treats[ treatLength - 1 ] = null;
			System.Array.Resize( ref treats, treatLength - 1 );
			treatLength = treats.Length; 
		}
	}

	
	
	//set pieces in the que
	void BranchGenerator(int PositionNumber) {

			if (maxNumLimbs >= 5){
				ChooseMaxLimbs5Up(PositionNumber);
			}
			else if ( maxNumLimbs == 4 ){
				ChooseMaxLimbs4(PositionNumber);
			}
			else if ( maxNumLimbs == 3 ){
				ChooseMaxLimbs3( PositionNumber );
			}
			else if ( maxNumLimbs == 2 ){
				ChooseMaxLimbs2( PositionNumber );
			}
			else if ( maxNumLimbs == 1 ){	
				ChooseMaxLimbs1( PositionNumber );
			}
			else{
				ChooseBranchOrStick(PositionNumber);
			}
	}


	/// <summary>
	/// The chance of another limb falls as limbs accumulate: 45% with one, 40% with two, 35% with
	/// three but only after more than 5 branches and 5 sticks, and then 30% while limbs are fewer
	/// than (branches + sticks) / 5.
	/// </summary>
	void ChooseMaxLimbs5Up(int PositionNumber){

		random = Random.value;

		if (limbCount == 1){
			if (random < 0.45f) {
				random = Random.value;
				// The new limb goes to the side with fewer limbs 75% of the time; flip true counts
				// as left, and when the sides are equal it goes left only 25% of the time.
				if (limbRightCount > limbLeftCount){
					flip = random < 0.75f ? true : false; 
				}else {
					flip = random < 0.75f ? false : true;
				}
				createLimb(PositionNumber);
			} else {
				ChooseBranchOrStick(PositionNumber);
			}

		}else if (limbCount == 2){
			if (random < 0.4f){
				random = Random.value;
				// Two limbs on one side force the third onto the other side.
				if (limbRightCount == 2){
					flip = true;
				}else if (limbLeftCount == 2){
					flip = false;
				}else {
					flip = random < 0.5f ? true : false;
				}
				createLimb(PositionNumber);
			}else {
				ChooseBranchOrStick(PositionNumber);
			}
			
		}else if (limbCount == 3){
			if (random < 0.35f && branchCount > 5 && stickCount > 5){
				random = Random.value;
				if (limbRightCount > limbLeftCount){
					flip = random < 0.75f ? true : false;
				}else {
					flip = random < 0.25f ? true : false;
				}
				createLimb(PositionNumber);
			}else {
				ChooseBranchOrStick(PositionNumber);
			}
			
		}else if (limbCount < maxNumLimbs && random < 0.3f && limbCount < ( branchCount + stickCount ) / 5 ){
		
			random = Random.value;
			ratio = 0.5f;
			
			// The side here is fixed rather than random: left if right has more limbs, otherwise
			// right.
			if (limbRightCount > limbLeftCount){
				flip = true;
			}else {
				flip = false;
			}
			createLimb(PositionNumber);
			
		}else {
			ChooseBranchOrStick(PositionNumber);
		}
	}


	/// <summary>
	/// Same scheme as ChooseMaxLimbs5Up, but with no limb yet a limb is forced, the chances drop to
	/// 40%, 35% and 30%, and no limb follows the fourth.
	/// </summary>
	void ChooseMaxLimbs4(int PositionNumber){
		
		random = Random.value;

		if (limbCount == 0){

			createLimb(PositionNumber);

		} else if(limbCount == 1 ){
			
			if( random < 0.4f ) {
				random = Random.value;
				if (limbRightCount > limbLeftCount){
					flip = random < 0.75f ? true : false; 
				}else {
					flip = random < 0.75f ? false : true;
				}
				createLimb(PositionNumber);
			} else {
				ChooseBranchOrStick(PositionNumber);
			}
			
		}else if (limbCount == 2){
			if (random < 0.35f){
				random = Random.value;
				if (limbRightCount == 2){
					flip = true;
				}else if (limbLeftCount == 2){
					flip = false;
				}else {
					flip = random < 0.5f ? true : false;
				}
				createLimb(PositionNumber);
			}else {
				ChooseBranchOrStick(PositionNumber);
			}
		}else if (limbCount == 3){
			if (random < 0.3f && branchCount > 5 && stickCount > 5){
				random = Random.value;
				if (limbRightCount > limbLeftCount){
					flip = random < 0.75f ? true : false;
				}else {
					flip = random < 0.25f ? true : false;
				}
				createLimb(PositionNumber);
			}else {
				ChooseBranchOrStick(PositionNumber);
			}
			
		}else {
			ChooseBranchOrStick(PositionNumber);
		}
		
	}
	
	
	/// <summary>
	/// Forces the first limb, then allows 30% with one limb and 15% with two, and nothing after
	/// three.
	/// </summary>
	void ChooseMaxLimbs3(int PositionNumber){
		
		random = Random.value;
		
		if (limbCount == 0){
			
			createLimb(PositionNumber);
			
		} else if(limbCount == 1 ){
			
			if( random < 0.3f ) {
				random = Random.value;
				if (limbRightCount > limbLeftCount){
					flip = random < 0.75f ? true : false; 
				}else {
					flip = random < 0.75f ? false : true;
				}
				createLimb(PositionNumber);
			} else {
				ChooseBranchOrStick(PositionNumber);
			}
			
		}else if (limbCount == 2){
			if (random < 0.15f){
				random = Random.value;
				if (limbRightCount == 2){
					flip = true;
				}else if (limbLeftCount == 2){
					flip = false;
				}else {
					flip = random < 0.5f ? true : false;
				}
				createLimb(PositionNumber);
			}else {
				ChooseBranchOrStick(PositionNumber);
			}
		}else {
			ChooseBranchOrStick(PositionNumber);
		}
	}
	
	
	/// <summary>
	/// Forces the first limb; a second comes 30% of the time, on the side with fewer limbs.
	/// </summary>
	void ChooseMaxLimbs2(int PositionNumber){
		
		random = Random.value;
		
		if (limbCount == 0){
			
			createLimb(PositionNumber);
			
		} else if(limbCount == 1 ){
			
			if( random < 0.3f ) {
				random = Random.value;

				if (limbRightCount > limbLeftCount){
					flip = true;
				}else {
					flip = false;
				}
				createLimb(PositionNumber);
			} else {
				ChooseBranchOrStick(PositionNumber);
			}
			
		}else {
			ChooseBranchOrStick(PositionNumber);
		}
		
	}
	
	
	void ChooseMaxLimbs1(int PositionNumber){
		
		// Places the single limb at index 0 without recomputing flip, so it takes the side of the
		// previous decision.
		if(limbCount < 1){
			random = Random.value;
			choice = 0;
			
			GameObject newBranch;
			newBranch = Instantiate(limbs[choice], currentPosition, transform.rotation) as GameObject;
			newBranch.transform.parent = ParentQue.transform;
			newBranch.transform.localPosition = newBranch.transform.position;
			newBranch.SendMessage("SetAttachParent", ParentLimbs);
			newBranch.SendMessage("SetQuePosition", PositionNumber);
			if (flip){
				newBranch.SendMessage("FlipManually");
			}
			
			for( int i = choice + 1; i < lLength; i++ ) {
				limbs[ i - 1 ] = limbs[ i ];
			}
			
			limbs[ lLength - 1 ] = null;
			System.Array.Resize( ref limbs, lLength - 1 );
			lLength--;
			limbCount++;
			
			if( flip ){ limbLeftCount++; } else { limbRightCount++; }
		}else {
			ChooseBranchOrStick(PositionNumber);
		}
	}
	
	void ChooseBranchOrStick(int PositionNumber) {

		random = Random.value;

		// Resets ratio to an even split, which createBranch and createStick then shift by
		// imbalance.
		ratio = 0.5f;

		if (noBranches){
			createStick(PositionNumber);
			
		}else if (branchCount == 0 || stickCount == 0){
			
			if (branchCount > 2){
				createStick(PositionNumber);
			}else if (stickCount > 3){
				createBranch(PositionNumber);
			}else if (random < 0.33f * BranchToStickRatioMultiplier) {
				createBranch(PositionNumber);
			}else {
				createStick(PositionNumber);
			}
			
		}else if ((float)stickCount / branchCount > 4f/BranchToStickRatioMultiplier){
			createBranch(PositionNumber);
			
		}else if ((float)stickCount / branchCount < 2f/BranchToStickRatioMultiplier) {
			createStick(PositionNumber);
			
		}else {

			bool useBranch = random < 0.33f * BranchToStickRatioMultiplier ? true : false;
			
			if(useBranch){
				createBranch(PositionNumber);
			}else {
				createStick(PositionNumber);
			}
			
		}
		
	}
	
	void createLimb(int PositionNumber){

		random = Random.value;
		choice = Mathf.Min((int)(random*lLength), lLength - 1);
		
		GameObject newBranch;
		
		newBranch = Instantiate(limbs[choice], currentPosition, transform.rotation) as GameObject;
		newBranch.transform.parent = ParentQue.transform;
		newBranch.transform.localPosition = newBranch.transform.position;
		newBranch.SendMessage("SetAttachParent", ParentLimbs);
		newBranch.SendMessage("SetQuePosition", PositionNumber);
		
		if (flip){
			newBranch.SendMessage("FlipManually");
		}
		
		for( int i = choice + 1; i < lLength; i++ ) {
			limbs[ i - 1 ] = limbs[ i ];
		}
		
		limbs[ lLength - 1 ] = null;
		System.Array.Resize( ref limbs, lLength - 1 );
		lLength--;
		
		limbCount++;
		
		if( flip ){ limbLeftCount++; } else { limbRightCount++; }
	}

	void createBranch(int PositionNumber){

		

		random = Random.value;
		
		if (branchRightCount > branchLeftCount) {
			// Leans toward the weaker side; 3 right and 1 left give 0.5 + 2 * 0.15 = 0.8, so the
			// piece goes left 80% of the time.
			ratio += (branchRightCount - branchLeftCount) * probabilityStep;
		}else if (branchLeftCount > branchRightCount){
			ratio -= (branchLeftCount - branchRightCount) * probabilityStep;
		}
		
		flip = random < ratio ? true : false;
		
		GameObject newBranch;
		
		int deltaCounter = 0;
		
		// Each pass picks a random index, and if that prefab leads any other by maxBranchDelta or
		// more, the least-used one is taken instead. Passes repeat while the pick equals the
		// previous branch, up to 20 times, so with a single prefab the same one is still placed.
		do {// up to 20 times searching for a different choice
			
			deltaCounter++;
			
			random = Random.value;
			choice = Mathf.Min( ( int ) ( random * bLength ), bLength - 1 );
			
			bool deltaOver = false;
			
			for( int i = 0; i < bLength; i++ ) {
				if (numBranches[choice] - numBranches[i] >= maxBranchDelta){
					deltaOver = true;
					break;
				}
			}
			
			if (deltaOver){
				int deltaSmallestIndex = 0;
				
				for( int i = 1; i < bLength; i++ ) {
					if (numBranches[i] <= numBranches[deltaSmallestIndex]){
						// Ties are broken by a coin flip at each equal entry, so later indices
						// among equal counts are favoured.
						if (numBranches[i] == numBranches[deltaSmallestIndex]){
							float deltaRandomTest = UnityEngine.Random.value;
							if (deltaRandomTest < 0.5){
								deltaSmallestIndex = i;
							}
						}else {
							deltaSmallestIndex = i;
						}
					}
				}
				choice = deltaSmallestIndex;
			}
			
		} while (choice == branchPrev && deltaCounter < 20);
		
		branchPrev = choice;
		numBranches[ choice ] ++;
		
		newBranch = Instantiate(branches[choice], currentPosition, transform.rotation) as GameObject;
		newBranch.transform.parent = ParentQue.transform;
		newBranch.transform.localPosition = newBranch.transform.position;
		newBranch.SendMessage("SetAttachParent", ParentBranches);
		newBranch.SendMessage("SetQuePosition", PositionNumber);
		
		if (flip){
			newBranch.SendMessage("FlipManually");
		}
		
		branchCount++;
		
		if( flip ){ branchLeftCount++; } else { branchRightCount++; }
		
		// Each branch makes later branches rarer by scaling the 0.33 chance down and the ratio
		// bounds up.
		BranchToStickRatioMultiplier *= 0.95f;
	}
	
	
	/// <summary>
	/// Mirrors createBranch with the stick arrays and maxStickDelta, but leaves the multiplier
	/// unchanged.
	/// </summary>
	void createStick(int PositionNumber){
		
		random = Random.value;
		
		if (stickRightCount > stickLeftCount) {
			ratio += (stickRightCount - stickLeftCount) * probabilityStep;
		}else if (stickLeftCount > stickRightCount){
			ratio -= (stickLeftCount - stickRightCount) * probabilityStep;
		}
		
		flip = random < ratio ? true : false;
		
		GameObject newBranch;
		
		int deltaCounter = 0;
		
		do {// up to 20 times searching for a different choice
			
			deltaCounter++;
			
			random = Random.value;
			choice = Mathf.Min( ( int ) ( random * sLength ), sLength - 1 );
			
			bool deltaOver = false;
			
			for( int i = 0; i < sLength; i++ ) {
				if (numSticks[choice] - numSticks[i] >= maxStickDelta){
					deltaOver = true;
					break;
				}
			}
			
			if (deltaOver){
				int deltaSmallestIndex = 0;
				
				for( int i = 1; i < sLength; i++ ) {
					if (numSticks[i] <= numSticks[deltaSmallestIndex]){
						if (numSticks[i] == numSticks[deltaSmallestIndex]){
							float deltaRandomTest = UnityEngine.Random.value;
							if (deltaRandomTest < 0.5){
								deltaSmallestIndex = i;
							}
						}else {
							deltaSmallestIndex = i;
						}
					}
				}
				choice = deltaSmallestIndex;
			}
			
		} while (choice == stickPrev && deltaCounter < 20);
		
		stickPrev = choice;
		numSticks[ choice ] ++;
		
		newBranch = Instantiate(sticks[choice], currentPosition, transform.rotation) as GameObject;
		newBranch.transform.parent = ParentQue.transform;
		newBranch.transform.localPosition = newBranch.transform.position;
		newBranch.SendMessage("SetAttachParent", ParentSticks);
		newBranch.SendMessage("SetQuePosition", PositionNumber);
		
		if (flip){
			newBranch.SendMessage("FlipManually");
		}
		
		stickCount++;
		
		if( flip ){ stickLeftCount++; } else { stickRightCount++; }
	}

	void OnSlideDown () {
		
		// No piece is added once a plant has died.
		if (!ManagerValues.aPlantDied){
			AddPiece();
		}
	}

	void SwitchHandedness(){
	
		// Only slot 4 and currentPosition take the new x; slots 1 to 3 keep the x they had.
		if (ManagerValues.rightHanded){
			createX = Mathf.Abs(createX);
		}else if (createX > 0) {
			createX *= -1;
		}

		currentPosition = quePosition4 = new Vector3(createX, quePosition4.y, quePosition4.z);

	}

}
