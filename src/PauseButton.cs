/*
 * Toggles the pause overlay from its own touch or the Escape key, keeping the pause controller,
 * the global paused flag and the overlay's visibility in step. Touches are refused while
 * zoomInDoor is set, and after a plant dies they are refused unless the tree is being viewed.
 */
using UnityEngine;

public class PauseButton : GenericIcon {
	public GameObject pauseDisplay;
	public GameObject helpGroup;
	public GameObject iconGroup;
	public GameObject settingsGroup;
	public EleckTek.PauseController pauseController;
	public Texture upTexture;
	public Texture hoverTexture;
	
	protected override void Start () {
		pauseDisplay.SetActive(false);
		base.Start();
		if(useMobile)
			pauseDisplay.transform.localScale *= 1.42f;
	}
	
	void Update()
	{
		// Escape skips the touch checks and toggles in any state.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			ButtonTouched();
		}
	}
	
	void OnMouseEnter()
	{
		if(!useMobile && !ManagerValues.branchSelected)
			renderer.material.mainTexture = hoverTexture;
	}
	
	void OnMouseExit()
	{
		if(!useMobile && !ManagerValues.branchSelected)
			renderer.material.mainTexture = upTexture;
	}
	
	protected override void On_TouchStart(Gesture gesture)
	{
		if(gesture.pickObject == gameObject)
		{
			if(!ManagerValues.zoomInDoor)
			{
				bool canPause = true;
				if(ManagerValues.aPlantDied == true)
				{
					canPause = false;
					if(ManagerValues.viewingTree == true)
					{
						canPause = true;
					}
				}
				
				if(canPause == true)
				{
					ButtonTouched();
				}
			}
		}
	}
	
	void ButtonTouched()
	{
		// Each of the three states is flipped rather than set, so they must start out agreeing or
		// they stay out of step.
		pauseController.activatePause = !(pauseController.activatePause);
		ManagerValues.gamePaused = !ManagerValues.gamePaused;
		pauseDisplay.SetActive(!pauseDisplay.activeSelf);
		// The icon group is restored only when the overlay opens; help and settings are closed
		// both ways.
		if(pauseDisplay.activeSelf)
			iconGroup.SetActive(true);
		helpGroup.SetActive(false);
		settingsGroup.SetActive(false);
	}
}
