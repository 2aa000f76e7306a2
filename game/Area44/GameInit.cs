using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class GameInit : MonoBehaviour
{
    /// <summary>
    /// 13x13 grid indexed [row, column]. After Start, 9 marks a cell off the board, 1 a board
    /// position and 0 the centre cell.
    /// </summary>
    public static int[,] position_matrix = MultiDim.IntArray(13, 13);

    public static object source_board;

    public static object source_marble;

    public static bool START_GAME;

    public static bool release_mouse;

    /// <summary>
    /// Statics outlive a scene reload, so the selection and flags are reset here on every start.
    /// </summary>
    public virtual void Start()
    {
        object obj = null;
        source_marble = obj;
        source_board = obj;
        START_GAME = false;
        release_mouse = false;
        GameObject.Find("ViewLoading").renderer.enabled = false;
        GameObject.Find("ViewHighScore").renderer.material.color = Color.yellow;
        GameObject.Find("ViewLoading").renderer.material.color = Color.yellow;
        GameObject.Find("ViewPlayAgain").renderer.material.color = Color.yellow;
        GameObject.Find("ViewMainMenu").renderer.material.color = Color.yellow;
        GameObject gameObject = GameObject.Find("bg_music");
        if (!welcomeStart.bgmusic)
        {
            gameObject.audio.Stop();
        }
        else
        {
            gameObject.audio.Play();
        }
        position_matrix.SetValue(1, new[] { 0, 0 });
        // The fill must run before the board pieces are marked, or it would overwrite their 1s
        // with 9.
        populate_matrix();
        populate_boardMatrix();
    }

    /// <summary>
    /// Sets every one of the 169 cells to 9, the off-board value.
    /// </summary>
    public virtual void populate_matrix()
    {
        int num = default(int);
        for (num = 0; num < 13; num++)
        {
            int num2 = default(int);
            for (num2 = 0; num2 < 13; num2++)
            {
                position_matrix.SetValue(9, new[] { num, num2 });
            }
        }
    }

    /// <summary>
    /// Marks one cell per named board piece. Each of the 45 objects, from "bottom1" to "top9", must
    /// exist and carry a position_variable whose X and Y lie in 0..12. Otherwise Find or SetValue
    /// throws.
    /// </summary>
    public virtual void populate_boardMatrix()
    {
        position_matrix.SetValue(1, new[] { 2, 5 });
        position_matrix.SetValue(1, new[] { 2, 6 });
        position_matrix.SetValue(1, new[] { 2, 7 });
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        array.Push("bottom");
        array.Push("center");
        array.Push("left");
        array.Push("right");
        array.Push("top");
        int num = 0;
        int num2 = 0;
        for (num = 0; num < 5; num++)
        {
            for (num2 = 0; num2 < 9; num2++)
            {
                // Joins the prefix and the 1-based index into an object name, e.g. "left" and 2
                // give "left2".
                object obj = RuntimeServices.InvokeBinaryOperator("op_Addition", array[num], num2 + 1);
                GameObject gameObject = GameObject.Find((string)RuntimeServices.Coerce(obj, typeof(string)));
                object component = gameObject.GetComponent("position_variable");
                position_matrix.SetValue(1, new[] { RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(component, "X")), RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(component, "Y")) });
            }
        }
        // Runs after the loop so the centre ends as 0 even when a piece maps to (6, 6).
        position_matrix.SetValue(0, new[] { 6, 6 });
    }

    /// <summary>
    /// Logs one line per row with the 13 values joined by colons, e.g. "9:9:1:...".
    /// </summary>
    public virtual void print_matrix()
    {
        int num = default(int);
        for (num = 0; num < 13; num++)
        {
            Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((object)RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 0)), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 1))), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 2))), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 3))), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 4))), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 5))), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 6))), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 7))), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 8))), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 9))), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 10))), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 11))), ":"), RuntimeServices.UnboxInt32(position_matrix.GetValue(num, 12))));
        }
    }

    public virtual void Main()
    {
    }
}
