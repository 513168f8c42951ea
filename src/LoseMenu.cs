/*
 * Shows the lose screen with a restart button and a quit button. Each frame the button under the
 * mouse becomes the selected one, and a left click loads the Game scene for restart or MainMenu
 * for quit. OnGUI draws the selected button with its highlighted texture.
 */
using UnityEngine;

public class LoseMenu : MonoBehaviour
{
    [SerializeField]
    Texture TransparentTex, BackgroundTex, StartBtnSelectedTex, StartBtnUnselectedTex, QuitBtnSelectedTex, QuitBtnUnselectedTex;

    Rect CanvasSize, startBtnLocation, quitBtnLocation;
    // -1 = no selected, 0 = startBtn, 1 = quitBtn
    int selectedID;

    void Start()
    {
        float scaleWidth = Screen.width / 1920f;
        float scaleHeight = Screen.height / 1080f;

        // Buttons are centred horizontally, with their centres at 65% and 80% of screen height.
        // Both rects take their size from the selected textures. Example at 1920x1080 with a
        // 400x100 texture: x is 760 and y is 652.
        startBtnLocation = new Rect(Screen.width * 0.5f - StartBtnSelectedTex.width * 0.5f * scaleWidth,
                                    Screen.height * 0.65f - StartBtnSelectedTex.height * 0.5f * scaleHeight,
                                    StartBtnSelectedTex.width * scaleWidth, StartBtnSelectedTex.height * scaleHeight);
        quitBtnLocation = new Rect(Screen.width * 0.5f - QuitBtnSelectedTex.width * 0.5f * scaleWidth,
									Screen.height * 0.8f - QuitBtnSelectedTex.height * 0.5f * scaleHeight,
									QuitBtnSelectedTex.width * scaleWidth, QuitBtnSelectedTex.height * scaleHeight);

		CanvasSize = new Rect(0, 0, Screen.width, Screen.height);
        // This initial selection lasts only until the first Update sets it from the mouse
        // position.
        selectedID = 0;
    }

    void Update()
    {
        UpdateInput();
    }

    void UpdateInput()
    {
        // Input.mousePosition counts y from the bottom while GUI rects count from the top, so y is
        // flipped before the test.
        if (startBtnLocation.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
            selectedID = 0;
        else if (quitBtnLocation.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
            selectedID = 1;
        else
            selectedID = -1;

        // when start is taken
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            if (selectedID == 0)
            {
                // LoadLevel needs the named scene to be included in the build settings.
                Application.LoadLevel("Game");
            }
            // when quit is taken
            else if (selectedID == 1)
            {
                Application.LoadLevel("MainMenu");
            }
        }
    }

    void OnGUI()
    {
        // The transparent texture is stretched over the whole screen, and the background is then
        // fitted on top without distortion.
        GUI.DrawTexture(CanvasSize, TransparentTex, ScaleMode.StretchToFill);
        GUI.DrawTexture(CanvasSize, BackgroundTex, ScaleMode.ScaleToFit);

        if (selectedID == 0)
        {
            GUI.DrawTexture(startBtnLocation, StartBtnSelectedTex, ScaleMode.ScaleToFit);
            GUI.DrawTexture(quitBtnLocation, QuitBtnUnselectedTex, ScaleMode.ScaleToFit);
        }
        else if (selectedID == 1)
        {
            GUI.DrawTexture(startBtnLocation, StartBtnUnselectedTex, ScaleMode.ScaleToFit);
            GUI.DrawTexture(quitBtnLocation, QuitBtnSelectedTex, ScaleMode.ScaleToFit);
        }
        else
        {
            // When the mouse is over neither button, both are drawn unselected.
            GUI.DrawTexture(startBtnLocation, StartBtnUnselectedTex, ScaleMode.ScaleToFit);
            GUI.DrawTexture(quitBtnLocation, QuitBtnUnselectedTex, ScaleMode.ScaleToFit);
        }

	}
}
