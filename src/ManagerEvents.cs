/*
 * A static event hub: each event has a delegate type, a static event and a static method that
 * raises it. Scripts subscribe in OnEnable and unsubscribe in OnDisable and OnDestroy, as
 * ManagerBranches does for onSlideDown and onSwitchHandedness. Because the events are static, a
 * subscription stays attached to its object until it is removed, whatever scene is loaded. Callers
 * raise events through the static methods, never through the fields.
 */
using UnityEngine;

public class ManagerEvents : MonoBehaviour {

	/// <summary>
	/// Each handler type fixes the arguments that its raiser passes straight through, unchanged, to
	/// every subscriber.
	/// </summary>
	public delegate void SlideDownHandler();
	public static event SlideDownHandler onSlideDown;
	
	public delegate void MushroomActivatedHandler(float MushroomX);
	public static event MushroomActivatedHandler onMushroomActivated;
	
	public delegate void CheckShadowsHandler(float AttachX);
	public static event CheckShadowsHandler onCheckShadows;
	
	public delegate void PlantShakingHandler(float PlantX, float PlantY);
	public static event PlantShakingHandler onPlantShaking;
	
	public delegate void ShooButterfliesHandler(float PlantX, float PlantY);
	public static event ShooButterfliesHandler onShooButterflies;
	
	public delegate void TreeFinishedHandler();
	public static event TreeFinishedHandler onTreeFinished;
	
	public delegate void LevelSelectFromDeadHandler();
	public static event LevelSelectFromDeadHandler onLevelSelectFromDead;
	
	public delegate void GiggleSoundHandler();
	public static event GiggleSoundHandler onGiggleSound;
	
	public delegate void ShiftParticlesHandler(Vector3 DeltaPosition, float yNom);
	public static event ShiftParticlesHandler onShiftParticles;
	
	public delegate void ReturnParticlesHandler();
	public static event ReturnParticlesHandler onReturnParticles;
	
	public delegate void ScrollingStartedHandler();
	public static event ScrollingStartedHandler onScrollingStarted;
	
	public delegate void BirdTouchedHandler();
	public static event BirdTouchedHandler onBirdTouched;
	
	public delegate void SwitchHandednessHandler();
	public static event SwitchHandednessHandler onSwitchHandedness;

	public delegate void SceneChangeInitiatedHandler();
	public static event SceneChangeInitiatedHandler onSceneChangeInitiated;

	public delegate void PostingScreenshotHandler(bool visible);
	public static event PostingScreenshotHandler onPostingScreenshot;

	/// <summary>
	/// Invoking an event with no subscribers would throw a NullReferenceException, so each raiser
	/// checks for null first and does nothing when no one listens.
	/// </summary>
	public static void SlideDown(){
		if (onSlideDown != null){
			onSlideDown();
		}
	}
	
	public static void MushroomActivated(float MushroomX){
		if (onMushroomActivated != null){
			onMushroomActivated(MushroomX);
		}
	}
	
	public static void CheckShadows(float AttachX){
		if (onCheckShadows != null){
			onCheckShadows(AttachX);
		}
	}
	
	public static void PlantShaking(float PlantX, float PlantY){
		if (onPlantShaking != null){
			onPlantShaking(PlantX, PlantY);
		}
	}
	
	public static void ShooButterflies(float PlantX, float PlantY){
		if (onShooButterflies != null){
			onShooButterflies(PlantX, PlantY);
		}
	}
	
	public static void TreeFinished(){
		if (onTreeFinished != null){
			onTreeFinished();
		}
	}
	
	public static void LevelSelectFromDead(){
		if (onLevelSelectFromDead != null){
			onLevelSelectFromDead();
		}
	}
	
	public static void GiggleSound(){
		if (onGiggleSound != null){
			onGiggleSound();
		}
	}
	
	public static void ShiftParticles(Vector3 DeltaPosition, float yNom){
		if (onShiftParticles != null){
			onShiftParticles(DeltaPosition, yNom);
		}
	}
	
	public static void ReturnParticles(){
		if (onReturnParticles != null){
			onReturnParticles();
		}
	}
	
	public static void ScrollingStarted(){
		if (onScrollingStarted != null){
			onScrollingStarted();
		}
	}
	
	public static void BirdTouched(){
		if (onBirdTouched != null){
			onBirdTouched();
		}
	}
	
	public static void SwitchHandedness(){
		if (onSwitchHandedness != null){
			onSwitchHandedness();
		}
	}

	public static void SceneChangeInitiated(){
		if (onSceneChangeInitiated != null){
			onSceneChangeInitiated();
		}
	}

	public static void PostingScreenshot(bool visible){
		if (onPostingScreenshot != null){
			onPostingScreenshot(visible);
		}
	}

}
