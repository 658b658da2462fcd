/*
 * Draws a custom cursor texture through OnGUI while ManagerValues.aPlantDied is set. It fades the
 * cursor out once a retry fade or the level-select-from-dead event begins, and reaching zero alpha
 * clears aPlantDied. Awake sets useMobile to true and so deactivates the object; sizing, drawing
 * and fading run only when useMobile is false.
 */
using UnityEngine;

public class MouseControl : MonoBehaviour
{

	public Texture2D cursorImage;
	
	float cursorWidth;
	float cursorHeight;
	float offsetX;
	float offsetY;

	float originalScreenHeight;
	float fadeTimer;
	float fadeWait;
	bool fadingToLevels;

	bool useMobile;
	
	string build;



	void OnEnable()
	{
		ManagerEvents.onLevelSelectFromDead += StartFading;
	}

	
	void OnDisable()
	{
		ManagerEvents.onLevelSelectFromDead -= StartFading;
	}


	void OnDestroy()
	{
		ManagerEvents.onLevelSelectFromDead -= StartFading;
	}


		
	public void StartFading()
	{
		fadingToLevels = true;
	}

	

	void Awake()
	{
		cursorWidth = 164f;
		cursorHeight = 164f;
		offsetX = 66f;
		offsetY = 48f;
		originalScreenHeight = 600f;

		useMobile = true;

		if(useMobile)
		{
			gameObject.SetActive(false);
		}
		else
		{
			// Sizes scale with screen height against a 600 px base, so at 900 px the 164 px cursor
			// becomes 246 px.
			float scale = Screen.height / originalScreenHeight;
			
			cursorWidth  *= scale;
			cursorHeight *= scale;
			
			offsetX *= scale;
			offsetY *= scale;


			fadeWait = ManagerValues.sceneChangeDelay;

		}
	}



	void OnGUI()
	{
		if(!useMobile && ManagerValues.aPlantDied)
		{
			if(ManagerValues.deadPlantRetryFade || fadingToLevels)
			{
				// Each call adds 0.6 × deltaTime. With fadeWait 2, the alpha falls from 1 to 0
				// after about 3.3 s of accumulated time, and clearing aPlantDied then stops the
				// drawing.
				fadeTimer += Time.deltaTime * 0.6f;
				float percentageFloat = fadeTimer / fadeWait;
				float newAlpha = 1f - percentageFloat;
				GUI.color = new Color(1, 1, 1, newAlpha);

				if(newAlpha <= 0)
				{
					ManagerValues.aPlantDied = false;
				}
			}


			// Input.mousePosition counts y from the bottom and GUI rects count from the top, hence
			// Screen.height minus y. The offsets move the texture left of and above the pointer.
			GUI.DrawTexture(new Rect(Input.mousePosition.x - offsetX, Screen.height - (Input.mousePosition.y) - offsetY, cursorWidth, cursorHeight), cursorImage);
			
			GUI.color = new Color(1, 1, 1, 1);
		}
	}

}
