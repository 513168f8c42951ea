/*
 * Shows the end-of-game screen with a restart button and a quit button. It uses the same layout as
 * the pause menu: buttons centred at 65% and 80% of the screen height, scaled from a 1920x1080
 * layout. Each frame, the mouse picks the highlighted button, and a click reloads the "Game" scene
 * or loads "MainMenu".
 */
using UnityEngine;

public class WinMenu : MonoBehaviour
{
	[SerializeField] private Texture TransparentTex = null;
	[SerializeField] private Texture BackgroundTex = null;
	[SerializeField] private Texture RestartBtnSelectedTex = null;
	[SerializeField] private Texture RestartBtnUnselectedTex = null;
	[SerializeField] private Texture QuitBtnSelectedTex = null;
	[SerializeField] private Texture QuitBtnUnselectedTex = null;

	private Rect CanvasSize;
	private Rect startBtnLocation, quitBtnLocation;
	private int selectedID;

	void Start()
	{
		float xRatio = Screen.width / 1920f;
		float yRatio = Screen.height / 1080f;

		// Worked example at 1920x1080: both ratios are 1, so a 400x100 texture gets a rectangle at
		// (760, 652).
		startBtnLocation = new Rect(Screen.width * 0.5f - RestartBtnSelectedTex.width * 0.5f * xRatio, 
			Screen.height * 0.65f - RestartBtnSelectedTex.height * 0.5f * yRatio, 
			RestartBtnSelectedTex.width * xRatio, RestartBtnSelectedTex.height * yRatio);
		quitBtnLocation = new Rect(Screen.width * 0.5f - QuitBtnSelectedTex.width * 0.5f * xRatio,
			Screen.height * 0.8f - QuitBtnSelectedTex.height * 0.5f * yRatio, QuitBtnSelectedTex.width * xRatio, QuitBtnSelectedTex.height * yRatio);

		CanvasSize = new Rect(0, 0, Screen.width, Screen.height);
		selectedID = 0;
	}

	void Update()
	{
		UpdateInput();
	}

	private void UpdateInput()
	{
		// Mouse
		if (startBtnLocation.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			selectedID = 0;
		}
		else if (quitBtnLocation.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			selectedID = 1;
		}
		else
		{
			// -1 leaves both buttons unhighlighted in OnGUI.
			selectedID = -1;
		}
		// Any id other than 0 goes to the main menu, including -1. A click away from both buttons
		// therefore also leaves this screen.
		if (Input.GetKeyDown(KeyCode.Mouse0))
		{
			if (selectedID == 0)
			{
				Application.LoadLevel("Game");
			}
			else 
			{
				Application.LoadLevel("MainMenu");
			}
		}
	}

	void OnGUI()
	{
		// The transparent texture is stretched across the whole screen first. The background is
		// then scaled to fit inside it, so any letterbox area shows the transparent layer.
		GUI.DrawTexture(CanvasSize, TransparentTex, ScaleMode.StretchToFill);
		GUI.DrawTexture(CanvasSize, BackgroundTex, ScaleMode.ScaleToFit);
		
		if (selectedID == 0)
		{
			GUI.DrawTexture(startBtnLocation, RestartBtnSelectedTex, ScaleMode.ScaleToFit);
			GUI.DrawTexture(quitBtnLocation, QuitBtnUnselectedTex, ScaleMode.ScaleToFit);
		}
		else if (selectedID == 1)
		{
			GUI.DrawTexture(startBtnLocation, RestartBtnUnselectedTex, ScaleMode.ScaleToFit);
			GUI.DrawTexture(quitBtnLocation, QuitBtnSelectedTex, ScaleMode.ScaleToFit);
		}
		else
		{
			GUI.DrawTexture(startBtnLocation, RestartBtnUnselectedTex, ScaleMode.ScaleToFit);
			GUI.DrawTexture(quitBtnLocation, QuitBtnUnselectedTex, ScaleMode.ScaleToFit);
		}
	}
}
