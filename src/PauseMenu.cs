/*
 * Shows a pause overlay with resume and quit buttons. Start lays out both buttons, centred
 * horizontally at 65% and 80% of the screen height, with sizes scaled from a 1920x1080 layout.
 * Each frame, the mouse picks the highlighted button, and a click either unpauses the game or
 * loads the "MainMenu" scene.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	[SerializeField] private Texture BackgroundTex = null;
	[SerializeField] private Texture ResumeBtnSelectedTex = null;
	[SerializeField] private Texture ResumeBtnUnselectedTex = null;
	[SerializeField] private Texture QuitBtnSelectedTex = null;
	[SerializeField] private Texture QuitBtnUnselectedTex = null;

	private Rect CanvasSize;
	private Rect startBtnLocation, quitBtnLocation;
	private int selectedID;

	void Start()
	{
		// Ratios against 1920x1080 scale the texture sizes to the current screen.
		float xRatio = Screen.width / 1920f;
		float yRatio = Screen.height / 1080f;

		startBtnLocation = new Rect(Screen.width * 0.5f - ResumeBtnSelectedTex.width * 0.5f * xRatio, 
			Screen.height * 0.65f - ResumeBtnSelectedTex.height * 0.5f * yRatio, 
			ResumeBtnSelectedTex.width * xRatio, ResumeBtnSelectedTex.height * yRatio);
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
			// The mouse y is flipped before this test because GUI rectangles measure from the top.
			selectedID = 0;
		}
		else if (quitBtnLocation.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			selectedID = 1;
		}
		else
		{
			// With nothing under the mouse, resume stays selected, so a click anywhere outside the
			// quit button resumes.
			selectedID = 0;
		}
		if (Input.GetKeyDown(KeyCode.Mouse0))
		{
			if (selectedID == 0)
			{
				// Unpausing goes through Game.Instance rather than disabling this object directly.
				Game.Instance.SetPause(false);
			}
			else 
			{
				Application.LoadLevel("MainMenu");
			}
		}
	}

	void OnGUI()
	{
		GUI.DrawTexture(CanvasSize, BackgroundTex, ScaleMode.ScaleAndCrop);

		// Exactly one button is highlighted at any time, because selectedID is only ever 0 or 1.
		if (selectedID == 0)
		{
			GUI.DrawTexture(startBtnLocation, ResumeBtnSelectedTex, ScaleMode.ScaleToFit);
			GUI.DrawTexture(quitBtnLocation, QuitBtnUnselectedTex, ScaleMode.ScaleToFit);
		}
		else
		{
			GUI.DrawTexture(startBtnLocation, ResumeBtnUnselectedTex, ScaleMode.ScaleToFit);
			GUI.DrawTexture(quitBtnLocation, QuitBtnSelectedTex, ScaleMode.ScaleToFit);
		}
	}
}
