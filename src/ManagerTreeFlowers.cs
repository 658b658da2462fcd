/*
 * Copies flower and petal materials assigned in the inspector into static fields during Awake, so
 * any script can read them through the class without holding a reference to this component. There
 * are 14 tree-flower and 14 petal materials, each a high-res and low-res pair for one of seven
 * colour variants, and each public instance field has a matching static field with a Global
 * suffix. The statics hold null until an instance's Awake has run. If a later instance wakes, it
 * overwrites all 28 statics with its own inspector values, including any empty slots, which become
 * null.
 */
using UnityEngine;

public class ManagerTreeFlowers : MonoBehaviour {

	// set these from the inspector
	public Material matTreeFlowers01pinkAtlasHighRes;
	/// <summary>
	/// Each colour has a HighRes and a LowRes entry, and both must be filled in on the component
	/// for the matching static to be non-null.
	/// </summary>
	public Material matTreeFlowers01pinkAtlasLowRes;
	public Material matTreeFlowers01purpleAtlasHighRes;
	public Material matTreeFlowers01purpleAtlasLowRes;
	public Material matTreeFlowers01redAtlasHighRes;
	public Material matTreeFlowers01redAtlasLowRes;
	public Material matTreeFlowers02blueAtlasHighRes;
	public Material matTreeFlowers02blueAtlasLowRes;
	public Material matTreeFlowers02pinkAtlasHighRes;
	public Material matTreeFlowers02pinkAtlasLowRes;
	public Material matTreeFlowers02purpleAtlasHighRes;
	public Material matTreeFlowers02purpleAtlasLowRes;
	public Material matTreeFlowers02redAtlasHighRes;
	public Material matTreeFlowers02redAtlasLowRes;
	
	// set these in Awake() and do not change them after that
	public static Material matTreeFlowers01pinkAtlasHighResGlobal;
	/// <summary>
	/// These are static, so they belong to the class rather than to one component. They keep their
	/// values across scene loads until some other code reassigns them.
	/// </summary>
	public static Material matTreeFlowers01pinkAtlasLowResGlobal;
	public static Material matTreeFlowers01purpleAtlasHighResGlobal;
	public static Material matTreeFlowers01purpleAtlasLowResGlobal;
	public static Material matTreeFlowers01redAtlasHighResGlobal;
	public static Material matTreeFlowers01redAtlasLowResGlobal;
	public static Material matTreeFlowers02blueAtlasHighResGlobal;
	public static Material matTreeFlowers02blueAtlasLowResGlobal;
	public static Material matTreeFlowers02pinkAtlasHighResGlobal;
	public static Material matTreeFlowers02pinkAtlasLowResGlobal;
	public static Material matTreeFlowers02purpleAtlasHighResGlobal;
	public static Material matTreeFlowers02purpleAtlasLowResGlobal;
	public static Material matTreeFlowers02redAtlasHighResGlobal;
	public static Material matTreeFlowers02redAtlasLowResGlobal;

	public Space _;

	// set these from the inspector
	public Material matPetals01pinkAtlasHighRes;
	public Material matPetals01pinkAtlasLowRes;
	public Material matPetals01purpleAtlasHighRes;
	public Material matPetals01purpleAtlasLowRes;
	public Material matPetals01redAtlasHighRes;
	public Material matPetals01redAtlasLowRes;
	public Material matPetals02blueAtlasHighRes;
	public Material matPetals02blueAtlasLowRes;
	public Material matPetals02pinkAtlasHighRes;
	public Material matPetals02pinkAtlasLowRes;
	public Material matPetals02purpleAtlasHighRes;
	public Material matPetals02purpleAtlasLowRes;
	public Material matPetals02redAtlasHighRes;
	public Material matPetals02redAtlasLowRes;

	// set these in Awake() and do not change them after that
	public static Material matPetals01pinkAtlasHighResGlobal;
	/// <summary>
	/// Static petal counterparts, filled from the instance fields above in Awake.
	/// </summary>
	public static Material matPetals01pinkAtlasLowResGlobal;
	public static Material matPetals01purpleAtlasHighResGlobal;
	public static Material matPetals01purpleAtlasLowResGlobal;
	public static Material matPetals01redAtlasHighResGlobal;
	public static Material matPetals01redAtlasLowResGlobal;
	public static Material matPetals02blueAtlasHighResGlobal;
	public static Material matPetals02blueAtlasLowResGlobal;
	public static Material matPetals02pinkAtlasHighResGlobal;
	public static Material matPetals02pinkAtlasLowResGlobal;
	public static Material matPetals02purpleAtlasHighResGlobal;
	public static Material matPetals02purpleAtlasLowResGlobal;
	public static Material matPetals02redAtlasHighResGlobal;
	public static Material matPetals02redAtlasLowResGlobal;


/// <summary>
/// Unity runs Awake on the objects in a loaded scene before any of their Start methods. Code that
/// reads the statics from Start therefore sees them set, provided this object is active in the same
/// scene. Code that reads them in its own Awake may run before this one.
/// </summary>
void Awake () {
		matTreeFlowers01pinkAtlasHighResGlobal = matTreeFlowers01pinkAtlasHighRes;
		matTreeFlowers01pinkAtlasLowResGlobal = matTreeFlowers01pinkAtlasLowRes;
		matTreeFlowers01purpleAtlasHighResGlobal = matTreeFlowers01purpleAtlasHighRes;
		matTreeFlowers01purpleAtlasLowResGlobal = matTreeFlowers01purpleAtlasLowRes;
		matTreeFlowers01redAtlasHighResGlobal = matTreeFlowers01redAtlasHighRes;
		matTreeFlowers01redAtlasLowResGlobal = matTreeFlowers01redAtlasLowRes;
		matTreeFlowers02blueAtlasHighResGlobal = matTreeFlowers02blueAtlasHighRes;
		matTreeFlowers02blueAtlasLowResGlobal = matTreeFlowers02blueAtlasLowRes;
		matTreeFlowers02pinkAtlasHighResGlobal = matTreeFlowers02pinkAtlasHighRes;
		matTreeFlowers02pinkAtlasLowResGlobal = matTreeFlowers02pinkAtlasLowRes;
		matTreeFlowers02purpleAtlasHighResGlobal = matTreeFlowers02purpleAtlasHighRes;
		matTreeFlowers02purpleAtlasLowResGlobal = matTreeFlowers02purpleAtlasLowRes;
		matTreeFlowers02redAtlasHighResGlobal = matTreeFlowers02redAtlasHighRes;
		matTreeFlowers02redAtlasLowResGlobal = matTreeFlowers02redAtlasLowRes;

		// Same one-to-one copy for the petal materials. Adding a colour means adding the instance
		// field, the static field and the assignment line here.
		matPetals01pinkAtlasHighResGlobal = matPetals01pinkAtlasHighRes;
		matPetals01pinkAtlasLowResGlobal = matPetals01pinkAtlasLowRes;
		matPetals01purpleAtlasHighResGlobal = matPetals01purpleAtlasHighRes;
		matPetals01purpleAtlasLowResGlobal = matPetals01purpleAtlasLowRes;
		matPetals01redAtlasHighResGlobal = matPetals01redAtlasHighRes;
		matPetals01redAtlasLowResGlobal = matPetals01redAtlasLowRes;
		matPetals02blueAtlasHighResGlobal = matPetals02blueAtlasHighRes;
		matPetals02blueAtlasLowResGlobal = matPetals02blueAtlasLowRes;
		matPetals02pinkAtlasHighResGlobal = matPetals02pinkAtlasHighRes;
		matPetals02pinkAtlasLowResGlobal = matPetals02pinkAtlasLowRes;
		matPetals02purpleAtlasHighResGlobal = matPetals02purpleAtlasHighRes;
		matPetals02purpleAtlasLowResGlobal = matPetals02purpleAtlasLowRes;
		matPetals02redAtlasHighResGlobal = matPetals02redAtlasHighRes;
		matPetals02redAtlasLowResGlobal = matPetals02redAtlasLowRes;
	}
}
