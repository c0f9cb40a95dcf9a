/*
 * Draws the options window, id 4, centred at 320 by 200: two sliders edit Music and SoundFx
 * between 0 and 1, and a toggle edits FullScreen, above two buttons.
 */
using UnityEngine;

public class OptionsWindow : GuiWindow
{
    public float Music { get; set; }
    public float SoundFx { get; set; }
    public bool FullScreen { get; set; }

    public void OnGUI()
    {
        GUI.Window(4, Centered(320, 200), id =>
        {
            GUI.Label(new Rect(20, 30, 100, 20), GameManager.Music);
            // Each slider's return is written back every frame, so the property keeps the value
            // between draws.
            Music = GUI.HorizontalSlider(new Rect(130, 35, 170, 20), Music, 0, 1);
            GUI.Label(new Rect(20, 60, 100, 20), GameManager.SoundFx);
            SoundFx = GUI.HorizontalSlider(new Rect(130, 65, 170, 20), SoundFx, 0, 1);
            FullScreen = GUI.Toggle(new Rect(20, 95, 280, 20), FullScreen, GameManager.FullScreen);
            Button(new Rect(20, 150, 130, 30), GameManager.BackToGame);
            Button(new Rect(170, 150, 130, 30), GameManager.MainMenu);
        }, GameManager.Options);
    }
}
