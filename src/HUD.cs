/*
 * Draws three rows, each an icon with a number, for villagers, zombies and graveyards using IMGUI.
 * Start sizes the rows once from the screen size, OnGUI draws them on every GUI event, and the
 * Update methods replace the numbers shown.
 */
using UnityEngine;

public class HUD : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField]
    Texture ZombieTex, VillagerTex, GraveyardTex;

    [SerializeField]
    Font font;

    [SerializeField]
    private float fontSize = 60;

	[SerializeField]
	private float textOffset;

    #endregion
    #region Init

    Rect VillagerTexLocation, ZombieTexLocation, GraveyardTexLocation, VillagerTextLocation, ZombieTextLocation, GraveyardTextLocation;
    float scaleWidth, scaleHeight;

    void Start ()
    {
        // Sizes are designed for 1920x1080. At 1280x720 both factors are about 0.667, so a
        // 96-pixel icon is drawn 64 pixels tall.
        scaleWidth = Screen.width / 1920f;
        scaleHeight = Screen.height / 1080f;

        VillagerTexLocation = new Rect(10, 10, VillagerTex.width * scaleWidth, VillagerTex.height * scaleHeight);
        // Each row starts where the previous icon ends, so the rows stack downward from y = 10.
        ZombieTexLocation = new Rect(10, VillagerTexLocation.y + VillagerTex.height * scaleHeight, ZombieTex.width * scaleWidth, ZombieTex.height* scaleHeight);
        GraveyardTexLocation = new Rect(10, ZombieTexLocation.y + ZombieTex.height * scaleHeight, GraveyardTex.width * scaleWidth, GraveyardTex.height * scaleHeight);

        // The text rects equal the icon rects, so the centred numbers sit on top of their icons.
        VillagerTextLocation = VillagerTexLocation;
        ZombieTextLocation = ZombieTexLocation;
        GraveyardTextLocation = GraveyardTexLocation;
    }

    #endregion
    #region Draw Things

    void OnGUI()
    {
        // These settings change the shared skin's label style, which applies to every label drawn
        // afterwards.
        GUI.skin.label.font = font;
        GUI.skin.label.fontSize = (int)(fontSize * scaleHeight);
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;

        GUI.DrawTexture(VillagerTexLocation, VillagerTex, ScaleMode.ScaleToFit);        
        GUI.Label(VillagerTextLocation, VillagerCountText);

        GUI.DrawTexture(ZombieTexLocation, ZombieTex, ScaleMode.ScaleToFit);
        GUI.Label(ZombieTextLocation, ZombiesCountText);

        GUI.DrawTexture(GraveyardTexLocation, GraveyardTex, ScaleMode.ScaleToFit);
        GUI.Label(GraveyardTextLocation, GraveyardCountText);

	}
        
    private string VillagerCountText = "00";
	private string ZombiesCountText = "00";
	private string GraveyardCountText = "00";

    #endregion
    #region Update Variables

    public void UpdateCountVillagers(int count)
    {
        // Counts are shown without padding, so a count of 5 replaces the initial 00 with 5.
        this.VillagerCountText = count.ToString();
    }

    public void UpdateCountZombies(int count)
    {
        this.ZombiesCountText = count.ToString();
    }

    public void UpdateCountGraveyards(int count)
    {
        this.GraveyardCountText = count.ToString();
    }

    #endregion
}
