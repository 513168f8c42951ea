using UnityEngine;

/// <summary>
/// User interface manager
/// </summary>
public class UIManager : MonoBehaviour
{
	public FirstScreen StartScreen = FirstScreen.FS_MainMenu;
	
	/// <summary>
	/// Enumeration of first screens made available.
	/// </summary>
	public enum FirstScreen
	{
		FS_MainMenu,
		FS_HUD
	}
	
	public HUD HUD { get; private set; }
	
	/// <summary>
	/// Initializes this instance.
	/// </summary>
	private void Start()
	{
		HUD = GetComponentInChildren<HUD>();
		
		if(StartScreen == FirstScreen.FS_MainMenu)
		{
			ShowMainMenu();
		}
		else if(StartScreen == FirstScreen.FS_HUD)
		{
			ShowHUD();
		}
	}
	
	/// <summary>
	/// Shows the main menu.
	/// </summary>
	public void ShowMainMenu()
	{
		Screen.showCursor = true;
	
		// Turn main menu children on
		foreach(Transform child in transform)
		{
			if(child.gameObject.name == "MainMenu")
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Shows the lost menu.
	/// </summary>
	public void ShowLostMenu()
	{
		Screen.showCursor = true;

		SfxManager.FindInstance().PlayGameOver();
		
		// Turn lost menu children on
		foreach(Transform child in transform)
		{
			if(child.gameObject.name == "LostMenu")
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Shows the HUD.
	/// </summary>
	public void ShowHUD()
	{
		// Turn main menu children off
		foreach(Transform child in transform)
		{
			if(child.gameObject.name == "HUD")
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Shows the win menu.
	/// </summary>
	public void ShowWinMenu()
	{
		Screen.showCursor = true;

		SfxManager.FindInstance().PlayGameWin();
		
		// Turn win menu children on
		foreach(Transform child in transform)
		{
			if(child.gameObject.name == "WinMenu")
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	public void SetPause(bool visible)
	{
		Screen.showCursor = visible;

		foreach (Transform child in transform)
		{
			if (child.gameObject.name == "Pause")
			{
				child.gameObject.SetActive(visible);
			}
		}
	}
}
