/*
 * Keeps debug log messages and can draw the game's scores on screen. Register creates the shared
 * message list, fetches the Game instance and hands Log to it as its logger, so Register has to
 * run before Log is called or scores are shown. After ShowScores sets the static flag, OnGUI draws
 * one label per score on every GUI pass.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;

public class Debugging : MonoBehaviour
{

    #region fields

    private bool showLog = true;
    private static bool showScores;
    private static Game game;
    private static List<String> log;

    private static float playerSpeed;
    private static float lastPlayerSpeed;
    private string pauseText;

    #endregion fields

    #region methods

    public void Register()
    {
        log = new List<String>();
        game = Game.GetInstance();
        game.RegisterLogger(Log);
        Debugging.playerSpeed = -1.0f;
        this.pauseText = "Pause";
    }

    public static void SetPlayerSpeed()
    {
    }

    public static void Log(object message)
    {
        log.Add(message.ToString());
        Debug.Log(message);
    }
    
    private void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height), new GUIContent());

        if (showScores)
        {
            int height = 20;
            int offset = 0;
            
            foreach (Score score in game.GetScores())
            {
                // Rows are 20 pixels apart from y=75, so the third score (offset 2) is drawn at
                // y=115.
                GUI.Label(new Rect(250, 75 + offset * height, 200, Screen.height - 50), score.LevelId + " - " + score.TotalScore);
                offset++;
            }
        }

        GUILayout.EndArea();
    }

    public static void ShowScores()
    {
        showScores = true;
    }

    #endregion methods
}
