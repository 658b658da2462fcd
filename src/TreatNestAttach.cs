/*
 * Extends a treat that attaches to the tree so it shows a nest whose three babies pop up, chirp
 * and bob when the player interacts, then sink back. Start records the babies' resting scales, and
 * Attach records their resting positions and the deltas to the raised pose. BabiesMove then
 * interpolates along those deltas with a 0–1 value from iTween. Hovering on desktop, a touch
 * inside the collider radius on mobile, or BirdFlyingBy starts a cycle, and ChirpingAnim, run from
 * Update, times its end. The chirping sound follows the game's pause and mute state each frame.
 */
using UnityEngine;
using System.Collections;

public class TreatNestAttach : TreatAttach {
	public GameObject holderBabyCenter;
	public GameObject holderBabyLeft;
	public GameObject holderBabyRight;
	public GameObject visualBabyCenter;
	public GameObject visualBabyLeft;
	public GameObject visualBabyRight;
	public GameObject visualBack;
	/// <summary>
	/// Created once on the first trigger while sound is unmuted and then reused. It is null until
	/// then, so every use is guarded.
	/// </summary>
	private AudioObject chirpingSound;
	
	private Vector3 downPositionBabyCenter;
	private Vector3 downPositionBabyLeft;
	private Vector3 downPositionBabyRight;
	/// <summary>
	/// Raised local positions. Their z is replaced in Attach with each holder's current z.
	/// </summary>
	private Vector3 upPositionBabyCenter=new Vector3(0, 31.9f, 1);
	private Vector3 upPositionBabyLeft=new Vector3(-21.3f, 28.6f, 1);
	private Vector3 upPositionBabyRight=new Vector3(21.6f, 30.5f, 1);
	private Vector3 downScaleBabyCenter;
	private Vector3 downScaleBabyLeft;
	private Vector3 downScaleBabyRight;
	/// <summary>
	/// Raised scales; each one has equal x, y and z.
	/// </summary>
	private Vector3 upScaleBabyCenter=new Vector3(1.23f, 1.23f, 1.23f);
	private Vector3 upScaleBabyLeft=new Vector3(1.16f, 1.16f, 1.16f);
	private Vector3 upScaleBabyRight=new Vector3(1.19f, 1.19f, 1.19f);
	private Vector3 deltaPositionBabyCenter;
	private Vector3 deltaPositionBabyLeft;
	private Vector3 deltaPositionBabyRight;
	private Vector3 deltaScaleBabyCenter;
	private Vector3 deltaScaleBabyLeft;
	private Vector3 deltaScaleBabyRight;
	private float babiesTravelDistance=20f;
	private float babiesTravelTimeUp=.23f;
	private float babiesTravelTimeDown=.4f;
	private float chirpingTimer;
	/// <summary>
	/// Length in seconds of one chirp cycle: the babies start sinking after wait minus 1 and are
	/// reset after the full wait.
	/// </summary>
	private float chirpingWait=4f;
	private float mouseTimer;
	/// <summary>
	/// Delay after the treat is done before hover or touch can trigger the babies.
	/// </summary>
	private float mouseWait=.5f;
	private bool babiesAnimating=false;
	private bool moving=false;
	private bool audioClipPlaying=false;
	private bool mouseReady=false;
	/// <summary>
	/// Set once the sinking phase begins, so renewed hovering can no longer hold the timer back.
	/// </summary>
	private bool ignoreMouseOver=false;
	
	/// <summary>
	/// The touch handler is subscribed here and removed through the overridden UnsubscribeEvent,
	/// which also runs the base class's removal.
	/// </summary>
	protected override void OnEnable() {
		base.OnEnable();
		EasyTouch.On_TouchDown += On_TouchDown;
	}
	
	protected override void UnsubscribeEvent () {
		base.UnsubscribeEvent();
		EasyTouch.On_TouchDown -= On_TouchDown;
	}
	
	/// <summary>
	/// The babies stay invisible until Attach. Resting scales are read from the holders here, but
	/// resting positions only in Attach.
	/// </summary>
	public override void Start() {
		base.Start();
		babiesTravelDistance*=scaleFactor;
		visualBabyCenter.renderer.enabled=false;
		visualBabyLeft.renderer.enabled=false;
		visualBabyRight.renderer.enabled=false;
		downScaleBabyCenter=new Vector3(holderBabyCenter.transform.localScale.x, holderBabyCenter.transform.localScale.y, holderBabyCenter.transform.localScale.z);
		downScaleBabyLeft=new Vector3(holderBabyLeft.transform.localScale.x, holderBabyLeft.transform.localScale.y, holderBabyLeft.transform.localScale.z);
		downScaleBabyRight=new Vector3(holderBabyRight.transform.localScale.x, holderBabyRight.transform.localScale.y, holderBabyRight.transform.localScale.z);
		// The z delta reads the up scale's x. This equals its z only because each up scale is
		// uniform.
		deltaScaleBabyCenter=new Vector3(upScaleBabyCenter.x-downScaleBabyCenter.x, upScaleBabyCenter.y-downScaleBabyCenter.y, upScaleBabyCenter.x-downScaleBabyCenter.z);
		deltaScaleBabyLeft=new Vector3(upScaleBabyLeft.x-downScaleBabyLeft.x, upScaleBabyLeft.y-downScaleBabyLeft.y, upScaleBabyLeft.x-downScaleBabyLeft.z);
		deltaScaleBabyRight=new Vector3(upScaleBabyRight.x-downScaleBabyRight.x, upScaleBabyRight.y-downScaleBabyRight.y, upScaleBabyRight.x-downScaleBabyRight.z);
	}
	
	/// <summary>
	/// Overridden with an empty body, so the nest is never flipped manually.
	/// </summary>
	public override void FlipManually () {}
	
	public override void Update() {
		base.Update();
		// All of the logic below runs only once the base class reports the treat as done.
		if (done) {
			if (!ManagerValues.gamePaused) {
				// Resumes the sound whenever the game is unpaused and the sound is not playing;
				// the else branch pauses it while the game is paused.
				if (chirpingSound) {
					if (!chirpingSound.IsPlaying()) {
						chirpingSound.Unpause();
					}
				}
				// Counts up to mouseWait, 0.5 s, once after the treat is done. Until then no hover
				// or touch starts the babies.
				if (!mouseReady) {
					mouseTimer+=Time.deltaTime;
					if (mouseTimer>=mouseWait) {
						mouseReady=true;
					}
				}
				if (babiesAnimating) ChirpingAnim();
			} else {
				if (chirpingSound) {
					if (chirpingSound.IsPlaying()) {
						chirpingSound.Pause();
					}
				}
			}
			// Muting is applied every frame by setting the volume to 0, and unmuting restores it
			// to .9, without stopping the sound.
			if (chirpingSound) {
				if (ManagerValues.soundsMuted) chirpingSound.volume=0;
				else chirpingSound.volume=.9f;					
			}
		}
	}
	
	/// <summary>
	/// Always stores the level. Once the tree is finished, the stored level is all that changes,
	/// and no material alpha is set.
	/// </summary>
	public override void SetGroupAlpha (float AlphaLevel) {
		alphaLevel=AlphaLevel;
		
		if (!ManagerValues.treeFinished) {
			Color col=visual.renderer.material.GetColor ("_TintColor");		
			col.a=AlphaLevel;
			visual.renderer.material.SetColor ("_TintColor", col);
			
			col=visualBabyCenter.renderer.material.GetColor ("_TintColor");		
			col.a=AlphaLevel;
			visualBabyCenter.renderer.material.SetColor ("_TintColor", col);
			
			col=visualBabyLeft.renderer.material.GetColor ("_TintColor");		
			col.a=AlphaLevel;
			visualBabyLeft.renderer.material.SetColor ("_TintColor", col);
			
			col=visualBabyRight.renderer.material.GetColor ("_TintColor");		
			col.a=AlphaLevel;
			visualBabyRight.renderer.material.SetColor ("_TintColor", col);
			
			col=visualBack.renderer.material.GetColor ("_TintColor");		
			col.a=AlphaLevel;
			visualBack.renderer.material.SetColor ("_TintColor", col);
			
			col=outline.renderer.material.GetColor ("_TintColor");		
			col.a=AlphaLevel;
			outline.renderer.material.SetColor ("_TintColor", col);
		}
	}
	
	/// <summary>
	/// Resting positions are captured here rather than in Start, presumably after the holders are
	/// placed. The deltas must be computed before any BabiesMove call.
	/// </summary>
	public override void Attach () {
		visualBabyCenter.renderer.enabled=true;
		visualBabyLeft.renderer.enabled=true;
		visualBabyRight.renderer.enabled=true;
		downPositionBabyCenter=new Vector3(holderBabyCenter.transform.localPosition.x, holderBabyCenter.transform.localPosition.y, holderBabyCenter.transform.localPosition.z);
		downPositionBabyLeft=new Vector3(holderBabyLeft.transform.localPosition.x, holderBabyLeft.transform.localPosition.y, holderBabyLeft.transform.localPosition.z);
		downPositionBabyRight=new Vector3(holderBabyRight.transform.localPosition.x, holderBabyRight.transform.localPosition.y, holderBabyRight.transform.localPosition.z);
		// Each raised position keeps its x and y but uses the holder's current z, so the z delta
		// below is 0.
		upPositionBabyCenter=new Vector3(upPositionBabyCenter.x, upPositionBabyCenter.y, holderBabyCenter.transform.localPosition.z);
		upPositionBabyLeft=new Vector3(upPositionBabyLeft.x, upPositionBabyLeft.y, holderBabyLeft.transform.localPosition.z);
		upPositionBabyRight=new Vector3(upPositionBabyRight.x, upPositionBabyRight.y, holderBabyRight.transform.localPosition.z);
		deltaPositionBabyCenter=new Vector3(upPositionBabyCenter.x-downPositionBabyCenter.x, upPositionBabyCenter.y-downPositionBabyCenter.y, upPositionBabyCenter.z-downPositionBabyCenter.z);
		deltaPositionBabyLeft=new Vector3(upPositionBabyLeft.x-downPositionBabyLeft.x, upPositionBabyLeft.y-downPositionBabyLeft.y, upPositionBabyLeft.z-downPositionBabyLeft.z);
		deltaPositionBabyRight=new Vector3(upPositionBabyRight.x-downPositionBabyRight.x, upPositionBabyRight.y-downPositionBabyRight.y, upPositionBabyRight.z-downPositionBabyRight.z);
		// The base Attach runs last, after the babies' data is ready.
		base.Attach();
	}
	
	/// <summary>
	/// The timer advances freely without hover. With hover it advances only up to 2 s (chirpingWait
	/// minus 2) and is held there, so babies stay up while the pointer lingers. With no hover, they
	/// begin sinking at 3 s and reset after 4 s.
	/// </summary>
	private void ChirpingAnim () {
		
		if (!mouseIsOver) chirpingTimer+=Time.deltaTime;
		else if (chirpingTimer<chirpingWait-2f) chirpingTimer+=Time.deltaTime;
		else if (!ignoreMouseOver) chirpingTimer=chirpingWait-2f;
		// The window is (3, 4) s. The sinking tween, 1 to 0 over .4 s, starts only once because
		// moving is set, and stopping the bobbing also stops the sound.
		if (chirpingTimer<chirpingWait && chirpingTimer>chirpingWait-1f) {
			ignoreMouseOver=true;
			if (!moving) {
				moving=true;
				BabiesStopBobbing ();
				iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", babiesTravelTimeDown, "easeType", "linear", "onupdate", "BabiesMove"));
			}
		} else if (chirpingTimer>chirpingWait) {
			moving=false;
			ignoreMouseOver=false;
			BabiesChirping(false);
			babiesAnimating=false;
			chirpingTimer=0;
			audioClipPlaying=false;
			holderBabyCenter.transform.localPosition=downPositionBabyCenter;
			holderBabyLeft.transform.localPosition=downPositionBabyLeft;
			holderBabyRight.transform.localPosition=downPositionBabyRight;
		}
	}

	/// <summary>
	/// This is the mobile counterpart of OnMouseOver. A touch counts when its world point lies
	/// within sphereCol.radius of the nest's x and y, ignoring depth.
	/// </summary>
	private void On_TouchDown (Gesture gesture) {
		if (useMobile && mouseReady && !moving && !ManagerValues.aPlantDied && !ManagerValues.gamePaused) {			
			Vector2 nestPosition=new Vector2(transform.position.x, transform.position.y);
			Vector3 thisTouched=gesture.GetTouchToWordlPoint (0);
			Vector2 gestPos=new Vector2(thisTouched.x, thisTouched.y);
			float distance=Mathf.Abs(Vector2.Distance(nestPosition, gestPos));
			if (distance<=sphereCol.radius) {
				if (!babiesAnimating && !ManagerValues.aPlantDied) {
					babiesAnimating=true;		
					mouseIsOver=true;							
					BabiesChirping(true);
					chirpingTimer=0;
					moving=true;
					// Rises from 0 to 1 with easeOutQuad. BabiesStartBobbing clears moving when
					// the rise ends.
					iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", babiesTravelTimeUp, "easeType", "easeOutQuad", "onupdate", "BabiesMove", "oncomplete", "BabiesStartBobbing"));
					if (!audioClipPlaying && !chirpingSound && !ManagerValues.soundsMuted) {
						chirpingSound=AudioController.Play("BabiesChirping");
						audioClipPlaying=true;
					}
				}
				// A touch inside the radius also refreshes the hover flag during a running cycle,
				// which holds the timer as in ChirpingAnim.
				StartCoroutine("ResetMouseover");
			}			
		} else mouseIsOver=false;
	}
	
	/// <summary>
	/// Keeps mouseIsOver true for 0.2 s after each hover frame or touch. Because OnMouseOver
	/// restarts it every frame, the flag drops only shortly after the pointer leaves.
	/// </summary>
	private IEnumerator ResetMouseover () {
		mouseIsOver=true;
		yield return new WaitForSeconds(.2f);
		mouseIsOver=false;
	}
	
	/// <summary>
	/// On desktop, entering the collider tries BabyContact first; OnMouseOver then repeats the
	/// attempt every frame with its own checks.
	/// </summary>
	private void OnMouseEnter() {
		if (!useMobile) {
			BabyContact ();
		}
	}
	
	private void OnMouseOver () {
		if (!useMobile && mouseReady && !moving) {
			if (!babiesAnimating && !ManagerValues.gamePaused && !ManagerValues.aPlantDied && !ManagerValues.branchSelected) {
				babiesAnimating=true;		
				mouseIsOver=true;
				BabiesChirping(true);
				chirpingTimer=0;
				moving=true;
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", babiesTravelTimeUp, "easeType", "easeOutQuad", "onupdate", "BabiesMove", "oncomplete", "BabiesStartBobbing"));
				if (!audioClipPlaying && !chirpingSound && !ManagerValues.soundsMuted) {
					chirpingSound=AudioController.Play("BabiesChirping");
					audioClipPlaying=true;
				}
			}
			StartCoroutine ("ResetMouseover");
		} else mouseIsOver=false;
	}
	
	/// <summary>
	/// The parameter runs from 0 at rest to 1 raised. For example, with a resting center y of 0 and
	/// a resting scale of 1, a value of .5 gives y 15.95 and scale 1.115. The z position always
	/// stays at its resting value.
	/// </summary>
	private void BabiesMove (float percentage) {
		holderBabyCenter.transform.localPosition=new Vector3(downPositionBabyCenter.x+deltaPositionBabyCenter.x*percentage, downPositionBabyCenter.y+deltaPositionBabyCenter.y*percentage, downPositionBabyCenter.z);
		holderBabyCenter.transform.localScale=new Vector3(downScaleBabyCenter.x+deltaScaleBabyCenter.x*percentage, downScaleBabyCenter.y+deltaScaleBabyCenter.y*percentage, downScaleBabyCenter.z+deltaScaleBabyCenter.z*percentage);
		holderBabyLeft.transform.localPosition=new Vector3(downPositionBabyLeft.x+deltaPositionBabyLeft.x*percentage, downPositionBabyLeft.y+deltaPositionBabyLeft.y*percentage, downPositionBabyLeft.z);	
		holderBabyLeft.transform.localScale=new Vector3(downScaleBabyLeft.x+deltaScaleBabyLeft.x*percentage, downScaleBabyLeft.y+deltaScaleBabyLeft.y*percentage, downScaleBabyLeft.z+deltaScaleBabyLeft.z*percentage);
		holderBabyRight.transform.localPosition=new Vector3(downPositionBabyRight.x+deltaPositionBabyRight.x*percentage, downPositionBabyRight.y+deltaPositionBabyRight.y*percentage, downPositionBabyRight.z);
		holderBabyRight.transform.localScale=new Vector3(downScaleBabyRight.x+deltaScaleBabyRight.x*percentage, downScaleBabyRight.y+deltaScaleBabyRight.y*percentage, downScaleBabyRight.z+deltaScaleBabyRight.z*percentage);
	}
	
	/// <summary>
	/// Sends "StartChirping" or "StopChirping" by name to each baby visual.
	/// </summary>
	private void BabiesChirping(bool startChirping) {
		if (startChirping) {
			visualBabyCenter.SendMessage ("StartChirping");
			visualBabyLeft.SendMessage ("StartChirping");
			visualBabyRight.SendMessage ("StartChirping");
		} else {
			visualBabyCenter.SendMessage ("StopChirping");
			visualBabyLeft.SendMessage ("StopChirping");
			visualBabyRight.SendMessage ("StopChirping");
		}
	}
	
	/// <summary>
	/// Runs as the oncomplete of the rising tween. Clearing moving here lets the sinking phase in
	/// ChirpingAnim start.
	/// </summary>
	private void BabiesStartBobbing () {
		moving=false;
		visualBabyCenter.SendMessage("StartBobbing");
		visualBabyLeft.SendMessage("StartBobbing");
		visualBabyRight.SendMessage("StartBobbing");
	}
	
	/// <summary>
	/// Also stops the chirping sound, so the audio ends as the babies start to sink.
	/// </summary>
	private void BabiesStopBobbing () {
		if (chirpingSound) chirpingSound.Stop ();
		visualBabyCenter.SendMessage("StopBobbing");
		visualBabyLeft.SendMessage("StopBobbing");
		visualBabyRight.SendMessage("StopBobbing");
	}

	/// <summary>
	/// A shared trigger that starts a rise like OnMouseOver does, but without setting moving or
	/// mouseIsOver. Once the sound object exists it is not replayed.
	/// </summary>
	private void BabyContact () {
		if (mouseReady && !babiesAnimating && !ManagerValues.gamePaused && !ManagerValues.aPlantDied && !ManagerValues.branchSelected) {
			babiesAnimating=true;		
			BabiesChirping(true);
			chirpingTimer=0;
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", babiesTravelTimeUp, "easeType", "easeOutQuad", "onupdate", "BabiesMove", "oncomplete", "BabiesStartBobbing"));
			if (!chirpingSound && !ManagerValues.soundsMuted) {
				chirpingSound=AudioController.Play("BabiesChirping");
				audioClipPlaying=true;
			}
		}
	}
	
	/// <summary>
	/// Lets another object, called by name, make the babies react, subject to the same readiness
	/// and pause checks as BabyContact.
	/// </summary>
	public void BirdFlyingBy () {
		BabyContact ();
	}
}
