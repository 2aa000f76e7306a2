/*
 * Resets shared static state and builds a 13 by 13 grid of board cells when the scene starts.
 * Start clears the marble and board references and both flags, hides the loading view, colours
 * four menu views yellow, and plays or stops the background music depending on
 * welcomeStart.bgmusic. It then fills every cell with 9, sets three fixed cells and each named
 * piece's cell to 1, and finally sets cell [6,6] to 0. print_matrix logs the grid one row per
 * line.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GameInit : MonoBehaviour
{
    /// <summary>
    /// Cell values written here are 9 by default, 1 at fixed and piece cells, and 0 at [6,6].
    /// </summary>
    public static int[,] position_matrix = MultiDim.IntArray(13, 13);

    public static Rigidbody source_board;

    public static Rigidbody source_marble;

    public static bool START_GAME;

    public static bool release_mouse;

    public virtual void Start()
    {
        source_marble = null;
        source_board = null;
        START_GAME = false;
        release_mouse = false;
        GameObject.Find("ViewLoading").renderer.enabled = false;
        GameObject.Find("ViewHighScore").renderer.material.color = Color.yellow;
        GameObject.Find("ViewLoading").renderer.material.color = Color.yellow;
        GameObject.Find("ViewPlayAgain").renderer.material.color = Color.yellow;
        GameObject.Find("ViewMainMenu").renderer.material.color = Color.yellow;
        GameObject bgMusic = GameObject.Find("bg_music");
        if (!welcomeStart.bgmusic)
        {
            bgMusic.audio.Stop();
        }
        else
        {
            bgMusic.audio.Play();
        }
        position_matrix[0, 0] = 1;
        // Order matters: populate_matrix resets every cell to 9, so it must run before
        // populate_boardMatrix writes its 1s and 0.
        populate_matrix();
        populate_boardMatrix();
    }

    public virtual void populate_matrix()
    {
        for (int row = 0; row < 13; row++)
        {
            for (int column = 0; column < 13; column++)
            {
                position_matrix[row, column] = 9;
            }
        }
    }

    /// <summary>
    /// Marks one cell per named board piece. Each of the 45 objects, from "bottom1" to "top9", must
    /// exist and carry a position_variable whose X and Y lie in 0..12. Otherwise Find or the write
    /// throws.
    /// </summary>
    public virtual void populate_boardMatrix()
    {
        position_matrix[2, 5] = 1;
        position_matrix[2, 6] = 1;
        position_matrix[2, 7] = 1;
        UnityScript.Lang.Array prefixes = new UnityScript.Lang.Array();
        prefixes.Push("bottom");
        prefixes.Push("center");
        prefixes.Push("left");
        prefixes.Push("right");
        prefixes.Push("top");
        for (int prefix = 0; prefix < 5; prefix++)
        {
            for (int index = 0; index < 9; index++)
            {
                // Builds names as prefix plus 1 to 9; for example, prefix 2 and index 0 give
                // "left1".
                GameObject piece = GameObject.Find((string)prefixes[prefix] + (index + 1));
                position_variable position = (position_variable)piece.GetComponent("position_variable");
                position_matrix[position.X, position.Y] = 1;
            }
        }
        // Runs after the piece loop, so [6,6] ends as 0 even when a piece's position maps to that
        // cell.
        position_matrix[6, 6] = 0;
    }

    public virtual void print_matrix()
    {
        for (int row = 0; row < 13; row++)
        {
            Debug.Log(position_matrix[row, 0] + ":" + position_matrix[row, 1] + ":" + position_matrix[row, 2] + ":" + position_matrix[row, 3] + ":" + position_matrix[row, 4] + ":" + position_matrix[row, 5] + ":" + position_matrix[row, 6] + ":" + position_matrix[row, 7] + ":" + position_matrix[row, 8] + ":" + position_matrix[row, 9] + ":" + position_matrix[row, 10] + ":" + position_matrix[row, 11] + ":" + position_matrix[row, 12]);
        }
    }

    public virtual void Main()
    {
    }
}
