/*
 * Draws the title menu with immediate-mode GUI on a 1920 by 1080 virtual canvas, which GUI.matrix
 * scales to the real screen on each pass. The static string mainMenuName picks which page is
 * drawn, and buttons change it; every click plays buttonSound. The level page lists the Game's
 * unlocked levels as numbered buttons. Choosing one loads that level into the Game, switches to
 * scene 2 and destroys the menu object. Because the page name is static, it keeps its value across
 * menu instances.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core;

public class MenuMain : MonoBehaviour
{
	
	#region fields

	public AudioClip buttonSound;
	public GUIStyle style;
	public GUIStyle style2;
	public Texture bgTexture;
	public Texture logoTexture;
	public Texture creditTexture;

	private string	Array;
	private string log;
	/// <summary>
	/// Current page; it must equal one of the case labels in OnGUI, otherwise only the background
	/// and logo are drawn.
	/// </summary>
	private static string mainMenuName = "Main";
	private static string creditText = "Game Design: \n Alex Brandt, Jonas Fischer, \n Paul Weber \n \n" +
										"Programming: \n Alex Brandt \n \n" +
										"Game Art: \n Jonas Fischer, Paul Weber\n \n" +
										"Projektleitung: \n Jonas Fischer \n \n" +
										"Sound: \n Paul Weber";			

	/// <summary>
	/// Virtual canvas size; every Rect below is given in these coordinates.
	/// </summary>
	private float sHeight = 1080;
	private float sWidth = 1920; // Your virtual width

	private Vector3 scale; // Scale for correct font size on aspect ratio
		
	private Matrix4x4 svMat; // normal Matrix from input.
	
	/// <summary>
	/// Shown in the Normal Mode and Dark Mode labels and raised by one on each click of either.
	/// </summary>
	private int count = 0;
	private Game game;
	

	#endregion fields
	#region methods

	private void Log (object message)
	{
		Debugging.Log(message);
	}

	void Start()
	{
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		// The Game singleton supplies the level list and loads the chosen level.
		game = Game.GetInstance();
	}

	void OnGUI ()
	{
		// Per-axis factors map virtual pixels to screen pixels; a 1280x720 screen gives 0.667 on
		// both axes, so a 16:9 layout keeps its shape while other ratios stretch it.
		scale.x = Screen.width / sWidth; // calculate hor scale
		scale.y = Screen.height / sHeight; // calculate vert scale
		scale.z = 1;
		// Kept so the end of OnGUI can put it back, leaving later GUI code unscaled.
		svMat = GUI.matrix; // save current matrix
		// substitute matrix - only scale is altered from standard
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, scale);
		
		//BackgroundSprite
		GUI.DrawTexture (new Rect (0, 0, sWidth, sHeight), bgTexture);

		//TitleSprite
		GUI.DrawTexture(new Rect(598,30,724,362), logoTexture);

		// Each case draws one page; a page change made by a click shows on the next GUI pass. The
		// logo above, at x 598 and 724 wide, is centred on 960.
		switch(mainMenuName){
				
				case "Main":

						// Three 194-wide columns at centre offsets -331, -97 and +137 leave
						// 40-pixel gaps and span 662 pixels centred on the canvas; rows sit at 50%
						// and 70% of the height.
						if(GUI.Button (new Rect ( (sWidth / 2) - 331, sHeight * 0.5f, 194, 61 ), "Normal Mode " + count, style))
						{
							this.audio.PlayOneShot(this.buttonSound);
							mainMenuName = "Normal Mode";
						    count++;
						}

						// Dark Mode only plays the sound and raises count; the page stays Main.
						if (GUI.Button (new Rect ( (sWidth / 2) - 97, sHeight * 0.5f, 194, 61 ), new GUIContent("Dark Mode " + count,"playHoverSound"), style)) {
							this.audio.PlayOneShot(this.buttonSound);
						    count++;
						}

						if (GUI.Button (new Rect ( (sWidth / 2) + 137 , sHeight * 0.5f, 194, 61 ), new GUIContent("Endless Mode","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
						}

						if (GUI.Button (new Rect ( (sWidth / 2) - 331 , sHeight * 0.7f, 194, 61 ), new GUIContent("Shop","playHoverSound"), style)) {
							this.audio.PlayOneShot(this.buttonSound);
						}
						
						if (GUI.Button (new Rect ( (sWidth / 2) - 97 , sHeight * 0.7f, 194, 61 ), new GUIContent("Highscore","playHoverSound"), style)) {
							this.audio.PlayOneShot(this.buttonSound);
						}
						
						if (GUI.Button (new Rect ( (sWidth / 2) + 137 , sHeight * 0.7f, 194, 61 ), new GUIContent("Options","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
						}

						if (GUI.Button (new Rect ( sWidth * 0.1f , sHeight * 0.9f, 194, 61 ), new GUIContent("Credits","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
						}

						if (GUI.Button (new Rect ( sWidth * 0.8f, sHeight * 0.9f, 194, 61 ), new GUIContent("Exit","playHoverSound"), style)) {
							this.audio.PlayOneShot(this.buttonSound);
						  	// Application.Quit has no effect inside the editor.
						  	Application.Quit();
						}
						break;
				
				case "Normal Mode":
						if (GUI.Button (new Rect ( (sWidth / 2) - 97, sHeight * 0.5f, 194, 61 ), new GUIContent("Select Level","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
								mainMenuName ="Select Level";
						}
						
						if (GUI.Button (new Rect ( (sWidth / 2) - 97, sHeight * 0.7f, 194, 61 ), new GUIContent("Blabla","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
						}
						
						if (GUI.Button (new Rect ( sWidth * 0.8f, sHeight * 0.9f, 194, 61 ), new GUIContent("Back","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
								mainMenuName = "Main";
						}

						break;
		
				case "Dark Mode":
						if (GUI.Button (new Rect ( (sWidth / 2) - 97, sHeight * 0.5f, 194, 61 ), new GUIContent("Select Level","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
						}
						
						if (GUI.Button (new Rect ( (sWidth / 2) - 97, sHeight * 0.7f, 194, 61 ), new GUIContent("Blabla","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
						}
						
						if (GUI.Button (new Rect ( sWidth * 0.8f, sHeight * 0.9f, 194, 61 ), new GUIContent("Back","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
								mainMenuName = "Main";
						}
						break;
				
				case "Endless Mode":
						if (GUI.Button (new Rect ( (sWidth / 2) - 97, sHeight * 0.5f, 194, 61 ), new GUIContent("Select Level","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
						}
						
						if (GUI.Button (new Rect ( (sWidth / 2) - 97, sHeight * 0.7f, 194, 61 ), new GUIContent("Blabla","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
						}
						
						if (GUI.Button (new Rect ( sWidth * 0.8f, sHeight * 0.9f, 194, 61 ), new GUIContent("Back","playHoverSound"), style)) {
								this.audio.PlayOneShot(this.buttonSound);
								mainMenuName = "Main";
						}
						break;

				case "Credit":
						// Credits panel: a 562-wide group centred horizontally, with the text
						// drawn over the texture in style2.
						GUI.BeginGroup(new Rect(sWidth/2 - 281, sHeight * 0.4f + 50, 562, 462 ));
						GUI.DrawTexture(new Rect(0,0,562,400), creditTexture);
						GUI.Label (new Rect(0,0,562,400), creditText, style2);
						GUI.EndGroup();

						if (GUI.Button (new Rect ( sWidth * 0.8f, sHeight * 0.9f, 194, 61 ), new GUIContent("Back","playHoverSound"), style)) {
							this.audio.PlayOneShot(this.buttonSound);
							mainMenuName = "Main";
						}
						break;

				case "Select Level":
						//"Button"-Array-Variablen
						List<Level> levels = new List<Level>(game.GetAllLevels().Where(l => l.Unlocked));
						int Y = 0;
						int X = 0;
						int SIZE = 50;
						int OFFSET = 15;

						for (int i = 0; i < levels.Count; i++)
						{
							// A new row starts once 30 + 65 * X reaches the canvas width; with
							// 1920 that first happens at X = 30, so each row holds 30 buttons.
							if ((OFFSET * 2) + (SIZE * X) + (OFFSET * X) >= sWidth)
							{
								Y++;
								X = 0;
							}

							// Button i sits 15 + 65 * X across and 15 + 65 * Y down, 50 pixels
							// square, labelled with the level Id.
							if (GUI.Button(new Rect(OFFSET + (SIZE * X) + (OFFSET * X), OFFSET + (SIZE * Y) + (OFFSET * Y), SIZE, SIZE), levels[i].Id.ToString(), style))
							{
								game.LoadLevel(levels[i].Id);

								// Because the field is static, a menu created later opens on
								// Normal Mode rather than the level list.
								mainMenuName = "Normal Mode";
								Application.LoadLevel(2);

								Destroy(this.transform.gameObject);
							}
							X++;
						}
						break;
		}

		GUI.matrix = svMat; // restore matrix

	}
	#endregion methods

}
