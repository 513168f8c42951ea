/*
 * Saves a PNG of the main camera at a fixed resolution. TakeScreenshot or the configured key sets
 * a flag, and LateUpdate renders the camera off-screen, reads the pixels back and writes the file.
 */
using UnityEngine;

public class ScreenshotUtility : MonoBehaviour
{
    [SerializeField]
    private KeyCode key;
    private bool takeScreenshot;
    [SerializeField]
    private int resWidth = 1920;
    [SerializeField]
    private int resHeight = 1080;

    public void TakeScreenshot() {
      this.takeScreenshot = true;
    }

    void LateUpdate()
    {
        // Using |= keeps a request from TakeScreenshot pending even when the key is not pressed
        // this frame.
        takeScreenshot |= Input.GetKeyDown(key);
        if (takeScreenshot)
        {
            Camera cam = Camera.main;
            RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
            // Redirecting the render to rt gives a resWidth x resHeight image whatever the window
            // size.
            cam.targetTexture = rt;
            Texture2D screenshot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            cam.Render();
            // ReadPixels copies from the active render texture, so rt must be active before the
            // read.
            RenderTexture.active = rt;
            screenshot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
            cam.targetTexture = null;
            RenderTexture.active = null; 
            Destroy(rt);
            byte[] bytes = screenshot.EncodeToPNG();
            Destroy(screenshot);
            string fileName = ScreenShotName(resWidth, resHeight);
            System.IO.File.WriteAllBytes(fileName, bytes);
            Debug.Log(string.Format("Took screenshot to: {0}", fileName));
            takeScreenshot = false;
        }
    }
    private static string ScreenShotName(int width, int height)
    {
        // The timestamp changes once per second, and WriteAllBytes replaces any existing file with
        // the same name.
        return string.Format("{0}/screen_{1}x{2}_{3}.png", 
                             Application.dataPath, 
                             width, height, 
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }
}
