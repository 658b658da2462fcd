using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

// Keeps track of which levels were completed and writes that state to disc
// with the BinaryFormatter, so it is available the next time the game runs
public class ManagerLevels : MonoBehaviour {

    /// <summary>
    /// Index 0 is never a level; slots 1 to 34 hold the levels, so the array needs 35 entries and
    /// loops start at 1.
    /// </summary>
    public static bool[] completedLevels = new bool[35];
	// This variable is accessible from any script because it is a static variable
	// Static means that it is not tied it any Instance of the ManagerLevels Class 
	// it is a variable which is shared by all instances of your class.Instead it's
	// shared between all instances of ManagerLevels Class and it exists even if there
	// are no ManagerLevels Instances, effectively it becomes a global varible tied to 
	// the Class concept
	public static ManagerLevels levelControl;

    /// <summary>
    /// Subscribing here and removing in both OnDisable and OnDestroy keeps a destroyed duplicate
    /// from still receiving tree-finished events.
    /// </summary>
    private void OnEnable() {
        ManagerEvents.onTreeFinished += TreeFinished;
    }

    private void OnDisable() {
        ManagerEvents.onTreeFinished -= TreeFinished;
    }

    private void OnDestroy() {
        ManagerEvents.onTreeFinished -= TreeFinished;
    }

	private void Awake() {
        // if this is the first instance in the level - let's create it
        // and load the saved info into it
		if (levelControl == null) {
			//if not, set instance to this
            DontDestroyOnLoad(gameObject);
			// Only the first instance becomes the shared one and survives scene loads, so Load
			// runs once per game session.
			levelControl = this;
            Load (); // let's load it
		} else if (levelControl != this) { // if this is not THE instace
            // Later copies placed in other scenes remove themselves, which keeps a single handler
            // subscribed to onTreeFinished.
            Destroy(gameObject); // we destroy it
		}
	}

	// Binary Formatter is a class which we can use to serialize data, to write it out into file in your own data dir
	// to save the confugration of your data class in something which is known as 
	// persistent state that is available the next time you run

	// To use binarfomatter we need to suplpy peristentdatapath which is the path the current 
	// persistent data to which we want to save 

	public static void Save() {
		// instance of the bindfromatter, using to serialize and files of type .dat not to be confused witj .data - .data is
		// where unity put is assets in app bundle

		// IMPORTANT: we have to write down to files like data.dat in persistentdata path not dataPath, because
		// dataPath may be read-only once the game is published.

		BinaryFormatter bf = new BinaryFormatter();

		// path to where we are going to write the file
		FileStream file = File.Create (Application.persistentDataPath + "/levelInfo.dat");
		// The static array is handed over by reference, so the file always reflects the current
		// in-memory state.
		LevelData data = new LevelData (); 
		data.completedLevels = completedLevels;
		// A failing write leaves the stream open because Close is only reached after Serialize
		// returns.
		bf.Serialize (file, data);  // this two operations are going to write out the data variable into the file using formatter
		file.Close ();    // a) we close file
	}

	// Read data from the disk to set up the scene after the scene has loaded up
	public static void Load() {
        // this method will check to see if we already have file on file system
        if (File.Exists (Application.persistentDataPath + "/levelInfo.dat")) {
			BinaryFormatter bf = new BinaryFormatter ();
			// The binder rejects any type other than LevelData and bool[], so a tampered or
			// foreign file throws instead of building other objects.
			bf.Binder = new LevelDataBinder ();
            FileStream file = File.Open(Application.persistentDataPath + "/levelInfo.dat", FileMode.Open);
			// A corrupt or unexpected file throws here and the array keeps its previous contents;
			// the file is closed either way.
			LevelData data;
			try {
				data  = (LevelData) bf.Deserialize(file); // at this point bf reads the file and deserializes it back into its original data representation
			
										// which in out case is a class of type LevelData
			} finally {
				file.Close();
			}
            // The loaded array replaces the static one outright, so its length is whatever was
            // saved rather than always 35.
            completedLevels = data.completedLevels;
        } else {
            // Starts at 1 because slot 0 does not stand for a level.
            for (int i=1; i< completedLevels.Length; i++) {
                completedLevels[i] = false;
            }
        }
	}
    public void TreeFinished() {
		string currentScene = ManagerValues.currentLevel;
		int index = 0;
		// Scene names that match none of these leave index at 0, so finishing a non-level scene
		// marks slot 0 and still saves.
		switch (currentScene) {
		case "GameLevel01":
			index = 1;
			break;
		case "GameLevel02":
			index = 2;
			break;
		case "GameLevel03":
			index = 3;
			break;
		case "GameLevel04":
			index = 4;
			break;
		case "GameLevel05":
			index = 5;
			break;
		case "GameLevel06":
			index = 6;
			break;
		case "GameLevel07":
			index = 7;
			break;
		case "GameLevel08":
			index = 8;
			break;
		case "GameLevel09":
			index = 9;
			break;
		case "GameLevel10":
			index = 10;
			break;
		case "GameLevel11":
			index = 11;
			break;
		case "GameLevel12":
			index = 12;
			break;
		case "GameLevel13":
			index = 13;
			break;
		case "GameLevel14":
			index = 14;
			break;
		case "GameLevel15":
			index = 15;
			break;
		case "GameLevel16":
			index = 16;
			break;
		case "GameLevel17":
			index = 17;
			break;
		case "GameLevel18":
			index = 18;
			break;
		case "GameLevel19":
			index = 19;
			break;
		case "GameLevel20":
			index = 20;
			break;
		case "GameLevel21":
			index = 21;
			break;
		case "GameLevel22":
			index = 22;
			break;
		case "GameLevel23":
			index = 23;
			break;
		case "GameLevel24":
			index = 24;
			break;
		case "GameLevel25":
			index = 25;
			break;
		case "GameLevel26":
			index = 26;
			break;
		case "GameLevel27":
			index = 27;
			break;
		case "GameLevel28":
			index = 28;
			break;
		case "GameLevel29":
			index = 29;
			break;
		case "GameLevel30":
			index = 30;
			break;
		case "GameLevel31":
			index = 31;
			break;
		case "GameLevel32":
			index = 32;
			break;
		case "GameLevel33":
			index = 33;
			break;
		case "GameLevel34":
			index = 34;
			break;
		default:
			break;
		}
        completedLevels [index] = true;
        // Saving on every finish means progress survives even if the game is killed afterwards.
        Save();
    }

	/// <summary>
	/// Debug helper that logs every completed level from 1 to 34.
	/// </summary>
	void TestLevelRetrieval() {
		for (int i=1;  i < 35; i++) {
			if (completedLevels[i] == true) {
				Debug.Log ("completed level = "  + i);
			}
		}
	}
}

// This will serialze a class so that it can be ready by the BinaryFormatter 
[Serializable]
class LevelData {
    public bool[] completedLevels;
}

// Only lets the save file resolve to the types it is supposed to contain
sealed class LevelDataBinder : SerializationBinder {
    public override Type BindToType(string assemblyName, string typeName) {
        // Matches on the full type name only; the assembly name is ignored.
        if (typeName == typeof(LevelData).FullName) return typeof(LevelData);
        if (typeName == typeof(bool[]).FullName) return typeof(bool[]);
        throw new SerializationException("Unexpected type in level data: " + typeName);
    }
}
