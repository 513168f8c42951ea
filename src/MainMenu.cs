/*
 * Draws a difficulty menu with the legacy immediate-mode GUI and lets the player pick a difficulty
 * or quit. Start computes each button rectangle once from the current screen size. Every frame,
 * UpdateInput sets selectedID from whichever rectangle holds the mouse, and a left click acts on
 * it. OnGUI reads the same selectedID to decide which button gets its highlighted texture. A
 * difficulty click copies that difficulty's settings into the shared Settings instance before the
 * "Game" scene loads.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Indexed by button id, so it needs at least four entries, ordered easy, medium, hard,
	/// epidemic.
	/// </summary>
	[SerializeField] private DifficultySetting[] difficultySettings;
	[SerializeField] private Texture BackgroundTex = null;
	/// <summary>
	/// Each button's rectangle is sized from its selected texture, so every selected texture must
	/// be assigned before Start runs.
	/// </summary>
	[SerializeField] private Texture DifficultyEasyBtnSelectedTex = null;
	[SerializeField] private Texture DifficultyEasyBtnUnselectedTex = null;
	[SerializeField] private Texture DifficultyMediumBtnSelectedTex = null;
	[SerializeField] private Texture DifficultyMediumBtnUnselectedTex = null;
	[SerializeField] private Texture DifficultyHardBtnSelectedTex = null;
	[SerializeField] private Texture DifficultyHardBtnUnselectedTex = null;
	[SerializeField] private Texture DifficultyEpidemicBtnSelectedTex = null;
	[SerializeField] private Texture DifficultyEpidemicBtnUnselectedTex = null;
	[SerializeField] private Texture QuitBtnSelectedTex = null;
	[SerializeField] private Texture QuitBtnUnselectedTex = null;

	private Rect CanvasSize;
	private Rect easyBtnLocation, mediumBtnLocation, hardBtnLocation, epidemicBtnLocation, quitBtnLocation;
	/// <summary>
	/// 0 to 3 are the difficulty buttons, 4 is quit and -1 means the mouse is over no button.
	/// </summary>
	private int selectedID;

	void Start()
	{
		// Texture pixel sizes assume a 1920x1080 layout and are scaled by these ratios, so the
		// buttons keep their share of the screen at any resolution.
		float xRatio = Screen.width / 1920f;
		float yRatio = Screen.height / 1080f;
		int btnID = 0;

		// Button centres sit at height plus id times interval as fractions of screen height: 0.37,
		// 0.50, 0.63 and 0.76.
		float interval = 0.13f;
		float height = 0.37f;

		// Worked example at 1280x720 with a 300 pixel wide texture: xRatio is 0.667, so the width
		// is 200 and the left edge is 640 - 100 = 540. The centre y is 720 * 0.37 = 266.4.
		easyBtnLocation = new Rect(Screen.width * 0.5f - DifficultyEasyBtnSelectedTex.width * 0.5f * xRatio,
			Screen.height * (height + btnID++ * interval) - DifficultyEasyBtnSelectedTex.height * 0.5f * yRatio,
			DifficultyEasyBtnSelectedTex.width * xRatio, DifficultyEasyBtnSelectedTex.height * yRatio);
		mediumBtnLocation = new Rect(Screen.width * 0.5f - DifficultyMediumBtnSelectedTex.width * 0.5f * xRatio,
			Screen.height * (height + btnID++ * interval) - DifficultyMediumBtnSelectedTex.height * 0.5f * yRatio,
			DifficultyMediumBtnSelectedTex.width * xRatio, DifficultyMediumBtnSelectedTex.height * yRatio);
		hardBtnLocation = new Rect(Screen.width * 0.5f - DifficultyHardBtnSelectedTex.width * 0.5f * xRatio,
			Screen.height * (height + btnID++ * interval) - DifficultyHardBtnSelectedTex.height * 0.5f * yRatio,
			DifficultyHardBtnSelectedTex.width * xRatio, DifficultyHardBtnSelectedTex.height * yRatio);
		epidemicBtnLocation = new Rect(Screen.width * 0.5f - DifficultyEpidemicBtnSelectedTex.width * 0.5f * xRatio,
			Screen.height * (height + btnID++ * interval) - DifficultyEpidemicBtnSelectedTex.height * 0.5f * yRatio,
			DifficultyEpidemicBtnSelectedTex.width * xRatio, DifficultyEpidemicBtnSelectedTex.height * yRatio);

		// Adds a small extra gap before quit, so its centre lands at 0.395 + 4 * 0.13 = 0.915 of
		// the height.
		height += 0.025f;
		quitBtnLocation = new Rect(Screen.width * 0.5f - QuitBtnSelectedTex.width * 0.5f * xRatio,
			Screen.height * (height + btnID++ * interval) - QuitBtnSelectedTex.height * 0.5f * yRatio, 
			QuitBtnSelectedTex.width * xRatio, QuitBtnSelectedTex.height * yRatio);

		CanvasSize = new Rect(0, 0, Screen.width, Screen.height);
		selectedID = 0;
	}

	void Update()
	{
		UpdateInput();
	}
	/// <summary>
	/// Input.mousePosition counts y from the bottom of the screen, while GUI rectangles count from
	/// the top, so each test flips y. The first matching rectangle wins.
	/// </summary>
	private void UpdateInput()
	{
		if (easyBtnLocation.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			selectedID = 0;
		}
		else if (mediumBtnLocation.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			selectedID = 1;
		}
		else if (hardBtnLocation.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			selectedID = 2;
		}
		else if (epidemicBtnLocation.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			selectedID = 3;
		}
		else if (quitBtnLocation.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)) && !Application.isWebPlayer)
		{
			// The quit button can only be selected outside the web player, where it is not drawn.
			selectedID = 4;
		}
		else
		{
			selectedID = -1;
		}

		// Mouse
		if (Input.GetKeyDown(KeyCode.Mouse0))
		{
			// Ids 0 to 3 map straight to difficultySettings indices.
			if (selectedID >= 0 && selectedID < 4)
			{
				LoadGame(selectedID);
			}
			else if (selectedID == 4)
			{
				Application.Quit();
			}
		}

		
	}

	/// <summary>
	/// The settings are applied before the scene load so the next scene can read them from
	/// Settings.Instance.
	/// </summary>
	private void LoadGame(int difficulty)
	{
		var settings = Settings.Instance;
		difficultySettings[difficulty].Set(settings);
		Application.LoadLevel("Game");
	}

	void OnGUI()
	{
		// The background is scaled to fill and cropped, so no bars appear at other aspect ratios.
		GUI.DrawTexture(CanvasSize, BackgroundTex, ScaleMode.ScaleAndCrop);

		GUI.DrawTexture(easyBtnLocation, DifficultyEasyBtnUnselectedTex, ScaleMode.ScaleToFit);
		GUI.DrawTexture(mediumBtnLocation, DifficultyMediumBtnUnselectedTex, ScaleMode.ScaleToFit);
		GUI.DrawTexture(hardBtnLocation, DifficultyHardBtnUnselectedTex, ScaleMode.ScaleToFit);
		GUI.DrawTexture(epidemicBtnLocation, DifficultyEpidemicBtnUnselectedTex, ScaleMode.ScaleToFit);
		if(!Application.isWebPlayer)
			GUI.DrawTexture(quitBtnLocation, QuitBtnUnselectedTex, ScaleMode.ScaleToFit);
		
		// The highlighted texture is drawn on top of the unselected one at the same rectangle.
		// When the id is -1, nothing is highlighted.
		switch (selectedID)
		{
			case 0:
				GUI.DrawTexture(easyBtnLocation, DifficultyEasyBtnSelectedTex, ScaleMode.ScaleToFit);
				break;
			case 1:
				GUI.DrawTexture(mediumBtnLocation, DifficultyMediumBtnSelectedTex, ScaleMode.ScaleToFit);
				break;
			case 2:
				GUI.DrawTexture(hardBtnLocation, DifficultyHardBtnSelectedTex, ScaleMode.ScaleToFit);
				break;
			case 3:
				GUI.DrawTexture(epidemicBtnLocation, DifficultyEpidemicBtnSelectedTex, ScaleMode.ScaleToFit);
				break;
			case 4:
				GUI.DrawTexture(quitBtnLocation, QuitBtnSelectedTex, ScaleMode.ScaleToFit);
				break;
		}
	}
}
