using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class SaucerClick : MonoBehaviour
{
    /// <summary>
    /// Written by Moves_left each time it runs.
    /// </summary>
    public static int aliens_left;

    public Transform alien_vanish;

    private RaycastHit hit_below;

    public object myalien;

    private Transform prev_alien;

    private Color prev_alienColor;

    private Rigidbody clickedBoard;

    private RaycastHit[] hits_backward;

    private RaycastHit[] hits_rightside;

    private RaycastHit[] hits_leftside;

    public LayerMask layerMask;

    public AudioClip redBeamClip;

    public AudioClip selectAlienClip;

    public AudioClip wrongMoveClip;

    public AudioClip blueBeamClip;

    public void Update()
    {
        const bool ACTIVE = true;
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            //on left click, reset the color of previously-selected alien, then select the alien below the saucer as current
            if (!GameInit.release_mouse)
                Screen.lockCursor = true;

            // Gives the previous selection back its idle animation and original color before a new
            // one is chosen.
            if (GameInit.START_GAME == ACTIVE && prev_alien != null)
            {
                prev_alien.animation.CrossFade("idle");
                prev_alien.transform.Find("alien_body").renderer.material.SetColor("_Color", prev_alienColor);
            }
            RaycastHit[] hits;
            if (Physics.Raycast(this.transform.position, new Vector3(0, -1, 0), out hit_below))
            {
                //* Process when "NEW_GAME" is selected from HUD menu
                if (!GameInit.START_GAME)
                {
                    hits = Physics.RaycastAll(this.transform.position, new Vector3(0, -1, 0), 100);

                    if (hits.Length != 0)
                    {
                        for (int i = 0; i < hits.Length; i++)
                        {
                            // Every collider under the saucer needs a rigidbody, because its name
                            // is read here.
                            if (hits[i].rigidbody.name.Contains("alien_start"))
                            {
                                Rigidbody alien_hit = hits[i].rigidbody;
                                Transform alienbone = alien_hit.transform.Find("alien6");
                                Transform body = alienbone.transform.Find("alien_body");
                                // Stored before the body turns white, so the next click can
                                // restore it.
                                prev_alienColor = body.renderer.material.GetColor("_Color");
                                body.renderer.material.SetColor("_Color", Color.white);
                                audio.Stop();
                                audio.clip = selectAlienClip;
                                audio.Play();
                                alienbone.animation.Play("2hands_down", PlayMode.StopAll);
                                prev_alien = alienbone;
                                // Setting this lets the started-game block below run within this
                                // same click.
                                GameInit.START_GAME = true;
                            }
                            else if (hits[i].rigidbody.name.Contains("alien_restart"))
                                Application.LoadLevel("area44");
                        }
                    }
                }
				
                //* Process when GAME has already started and player wants to "CHOOSE ALIEN"
                if (GameInit.START_GAME == ACTIVE)
                {
                    hits = Physics.RaycastAll(this.transform.position, new Vector3(0, -1, 0), 100);
						
                    if (hits.Length != 0)
                    {
                        // More than one hit means the saucer is over an alien on a marble and its
                        // board. Names containing "s" are taken as marbles and every other hit
                        // becomes the source board.
                        if (hits.Length > 1)
                        {
                            for (int i = 0; i < hits.Length; i++)
                            {
                                if (hits[i].rigidbody.name.Contains("s"))
                                {
                                    GameInit.source_marble = hits[i].rigidbody;
                                    Transform marble_alien = GameInit.source_marble.transform.Find("alien6");
                                    Transform body = marble_alien.transform.Find("alien_body");
                                    prev_alienColor = body.renderer.material.GetColor("_Color");
                                    body.renderer.material.SetColor("_Color", Color.white);

                                    // Avoids cutting off a beam or wrong-move sound that is still
                                    // playing.
                                    if (!audio.isPlaying)
                                    {
                                        audio.clip = selectAlienClip;
                                        audio.Play();
                                    }
                                    marble_alien.animation.Play("jump", PlayMode.StopAll);

                                    prev_alien = marble_alien;
                                }
                                else
                                    GameInit.source_board = hits[i].rigidbody;
                            }

                        }

                        // A single hit is an empty board, the restart item or the menu item. An
                        // empty board is treated as the destination of a jump.
                        if (hits.Length == 1)
                        {
                            if (hits[0].rigidbody.name.Contains("alien_restart"))
                                Application.LoadLevel ("area44");
                            else if (hits[0].rigidbody.name.Contains("alien_menu"))
                                Application.LoadLevel ("welcome");
                            else
                            {
                                clickedBoard = hits[0].rigidbody;

                                RayCastByBoard(clickedBoard);
                            }
                        }
                    }

                }

            }
            else if (GameInit.START_GAME == ACTIVE)
            {
                playWrongMoveAudio();
            }
        }


    }

    //* RaycastAll in 4 different directions starting from clicked board position
    public void RayCastByBoard(Rigidbody clickedBoard)
    {
        RaycastHit[] hits_forward = Physics.RaycastAll(clickedBoard.position, new Vector3(0, 0, 1), 1000, layerMask);
        hits_backward = Physics.RaycastAll(clickedBoard.position, new Vector3(0, 0, -1), 1000, layerMask);
        hits_leftside = Physics.RaycastAll(clickedBoard.position, new Vector3(-1, 0, 0), 1000, layerMask);
        hits_rightside = Physics.RaycastAll(clickedBoard.position, new Vector3(1, 0, 0), 1000, layerMask);

        Rigidbody forward_board = null;
        Rigidbody rightside_board = null;
        Rigidbody backward_board = null;
        Rigidbody leftside_board = null;

        //! Processing RayCast result from Forward
        if (hits_forward.Length >= 1)
        {
            sortList(hits_forward);
            forward_board = searchMatch(hits_forward);
        }
		

        //! Processing RayCast result from Rightside
        if (hits_rightside.Length >= 1)
        {
            sortList(hits_rightside);
            rightside_board = searchMatch(hits_rightside);
        }

        //! Processing RayCast result from Backward
        if (hits_backward.Length >= 1)
        {
            sortList(hits_backward);
            backward_board = searchMatch(hits_backward);
        }

        //! Processing RayCast result from Leftside
        if (hits_leftside.Length >= 1)
        {
            sortList(hits_leftside);
            leftside_board = searchMatch(hits_leftside);
        }

        // The start object is also processed as a destination click on the click that starts the
        // game, so it must not trigger the wrong-move sound.
        if (forward_board == null && rightside_board == null && backward_board == null && leftside_board == null && 
		    clickedBoard.name != "alien_start")
        {
            playWrongMoveAudio();
            if (GameInit.source_marble != null)
            {
                myalien = GameInit.source_marble.transform.Find("alien6");
                ((Transform)myalien).animation.Play("wrong_move", PlayMode.StopAll);
            }
        }
    }

    //* Bubble sort of the raycast hits (in a straight line)
    //! Sorted by increasing distance from the clicked board
    public void sortList(RaycastHit[] rayList)
    {
        // Sorts in place, so the caller's array comes back ordered by increasing distance.
        // RaycastAll returns hits in no set order.
        for (int j = 1; (j <= rayList.Length); j++)
        {
            for (int i = 0; (i < (rayList.Length - 1)); i++)
            {
                if ((rayList[(i + 1)].distance < rayList[i].distance))
                {
                    RaycastHit temp = rayList[i];
                    rayList[i] = rayList[(i + 1)];
                    rayList[(i + 1)] = temp;
                }
            }
        }
    }

    public Rigidbody searchMatch(RaycastHit[] rayList)
    {
        RaycastHit[] marblesAbove = null;
        Rigidbody jumpedBoard = null;
        for (int i = 0; (i < rayList.Length); i++)
        {
            if (GameInit.source_board != null)
            {
                if ((rayList[i].rigidbody.name == GameInit.source_board.name))
                {
                    //! CRUCIAL: To make the moves only between alternate marbles not immediatly next available board
                    if ((i == 1))
                        jumpedBoard = rayList[(i - 1)].rigidbody;
                    else
                    {
                        playWrongMoveAudio();
                        myalien = GameInit.source_marble.transform.Find("alien6");
                        ((Transform)myalien).animation.Play("wrong_move", PlayMode.StopAll);
                    }
                }
            }
            else
                playWrongMoveAudio();
        }

        RaycastHit alien_hit = new RaycastHit();
        // Only objects on the marble layer count as the alien to remove.
        LayerMask alien_layer = 1 << LayerMask.NameToLayer("marble");
        if (jumpedBoard != null)
        {
            GameObject objjumped = GameObject.Find(jumpedBoard.name);
            position_variable position_script_jumped = (position_variable)objjumped.GetComponent("position_variable");

            GameObject objdest = GameObject.Find(clickedBoard.name);
            position_variable position_script_dest = (position_variable)objdest.GetComponent("position_variable");

            GameObject objboard = GameObject.Find(GameInit.source_board.name);
            position_variable position_script_board = (position_variable)objboard.GetComponent("position_variable");

            // Looks above the jumped-over cell. If no marble is found there the cell was empty and
            // the move is refused.
            if (Physics.Raycast(jumpedBoard.position, new Vector3(0, 1, 0), out alien_hit))
            {
                marblesAbove = Physics.RaycastAll(jumpedBoard.position, new Vector3(0, 1, 0), 1000, alien_layer);
                if ((marblesAbove.Length > 0))
                {
                    // Writes 0 for the jumped-over cell, 1 for the destination and 0 for the source
                    // board, in the values Moves_left reads, once the jump goes ahead.
                    GameInit.position_matrix[position_script_jumped.X, position_script_jumped.Y] = 0;
                    GameInit.position_matrix[position_script_dest.X, position_script_dest.Y] = 1;
                    GameInit.position_matrix[position_script_board.X, position_script_board.Y] = 0;

                    // The nearest marble above the jumped-over cell is the one the red beam
                    // removes.
                    GameObject marbleToRemove = GameObject.Find(marblesAbove[0].rigidbody.name);
                    StartCoroutine(InvokeBeam(marbleToRemove, GameInit.source_marble.position, clickedBoard.position, clickedBoard));
                    // The matrix was already updated above, so this checks the board after the
                    // move. The timer flag is cleared only when no jump is left.
                    if (!Moves_left()) 
                        elapsedTime.timer_flag = false;
                }
            }
            else {
                playWrongMoveAudio();
                myalien = GameInit.source_marble.transform.Find("alien6");
                ((Transform)myalien).animation.Play("wrong_move", PlayMode.StopAll);
            }
        }

        return jumpedBoard;
    }

    public IEnumerator InvokeBeam(GameObject marble_to_delete, Vector3 sourcePosition, Vector3 destinationPosition, Rigidbody clickedBoard)
    {
        // Kept so the carried marble can be put back at its own height after the beam lifts it by
        // 10 units, and so a choice made while the beam runs does not take its place.
        Rigidbody source_marble = GameInit.source_marble;
        float sourceJumpPosition = source_marble.position.y;
        float t;

        //! Find the blue beam
        GameObject blueBeam = GameObject.Find("blueBeam");

        //! Remember its default position
        // Kept so the beam can return to its resting place at the end of the move.
        Vector3 blueBeamRest = blueBeam.transform.position;


        //! Lerp it towards the source position
        t = 4;
        // Lerp clamps its factor at 1, so once Time.time reaches t the beam lands exactly on the
        // target. At Time.time 2 with t 4 it would move only halfway.
        blueBeam.transform.position = Vector3.Lerp(blueBeam.transform.position, sourcePosition, (Time.time - 0) / t);

        //! After the beam has arrived to the sourceMarble position
        //! Make the source_marble a child of the beam
        source_marble.transform.parent = blueBeam.transform;

        //! Lift the beam
        if (!audio.isPlaying)
        {
            audio.clip = blueBeamClip;
            audio.Play();
        }
        else {
            audio.Stop();
            audio.clip = blueBeamClip;
            audio.Play();
        }
        Vector3 pos = blueBeam.transform.position;
        pos.y += 10;
        blueBeam.transform.position = pos;
        blueBeam.transform.position = Vector3.Lerp(blueBeam.transform.position, pos, (Time.time - 0) / 20);

        //! WaitforSeconds
        yield return new WaitForSeconds(0.2F);

        //! Lerp Beam towards destinationPosition
        Vector3 pos_1 = blueBeam.transform.position;
        pos_1.x = destinationPosition.x;
        pos_1.z = destinationPosition.z;
        blueBeam.transform.position = Vector3.Lerp(blueBeam.transform.position, pos_1, (Time.time - 0) / 20);

        //! WaitforSeconds
        yield return new WaitForSeconds(0.2F);

        //! Final position of the beam
        Vector3 pos_2 = blueBeam.transform.position;
        // Replaces the whole vector, so the beam also drops to the destination height.
        pos_2 = destinationPosition;
        blueBeam.transform.position = Vector3.Lerp(blueBeam.transform.position, pos_2, (Time.time - 0) / 20);

        //! Lerp beam towards final destination position
        blueBeam.transform.position = Vector3.Lerp(blueBeam.transform.position, destinationPosition, (Time.time - 0) / t);

        //! Detach the source_marble from the beam and restore its height
        source_marble.transform.parent = null;
        Vector3 marble_pos = source_marble.position;
        marble_pos.y = sourceJumpPosition;
        source_marble.position = marble_pos;

        //! WaitforSeconds
        yield return new WaitForSeconds(0.2F);

        //! Restore back the position of the beam
        blueBeam.transform.position = blueBeamRest;

        //! Move the red beam to the marble_to_delete, spawn the vanish effect there
        //! and destroy the marble_to_delete
        GameObject redBeam = GameObject.Find("redBeam");
        // Kept so the red beam can return to its resting place after the removal.
        Vector3 redBeamRest = redBeam.transform.position;
        //! Lerp it towards the marble_to_delete position
        t = 4;
        redBeam.transform.position = Vector3.Lerp(redBeam.transform.position, marble_to_delete.transform.position, (Time.time - 0) / t);

        audio.Stop();
        audio.clip = redBeamClip;
        audio.Play();
        Instantiate(alien_vanish, marble_to_delete.transform.position, marble_to_delete.transform.rotation);
        // Spawned before the destroy, since the effect uses the marble's transform.
        UnityEngine.Object.Destroy(marble_to_delete);

        //! WaitforSeconds
        yield return new WaitForSeconds(0.2F);

        //! Restore back the position of the beam
        redBeam.transform.position = redBeamRest;

        //! Make the sourceBoard and sourceMarble back to NULL for next iterations
        clickedBoard = null;
        // Both are set again by the next alien selection. Until then a destination click finds no
        // source board. A selection made while the beam ran is kept.
        if (GameInit.source_marble == source_marble)
        {
            GameInit.source_marble = null;
            GameInit.source_board = null;
        }

        yield return null;
    }

    public void playWrongMoveAudio()
    {
        audio.Stop();
        audio.clip = wrongMoveClip;
        audio.Play();
    }

    /// <summary>
    /// Scans the playable 9 by 9 block, rows and columns 2 to 10, reading up to two cells beyond
    /// it, so position_matrix must cover indices 0 to 12. A cell holding 1 has an alien and 0 is
    /// empty. Returns true as soon as one jump is possible, so aliens_left is a full count only
    /// when false is returned.
    /// </summary>
    public bool Moves_left()
    {
        aliens_left = 0;
        for (int i = 2; i <= 10; i++)
        {
            for (int j = 2; j <= 10; j++)
            {
                if (GameInit.position_matrix[i, j] == 1)
                {
                    aliens_left++;
                    if (GameInit.position_matrix[i - 1, j] == 1 && GameInit.position_matrix[i - 2, j] == 0)
                        return true;
                    if (GameInit.position_matrix[i, j - 1] == 1 && GameInit.position_matrix[i, j - 2] == 0)
                        return true;
                    if (GameInit.position_matrix[i, j + 1] == 1 && GameInit.position_matrix[i, j + 2] == 0)
                        return true;
                    if (GameInit.position_matrix[i + 1, j] == 1 && GameInit.position_matrix[i + 2, j] == 0)
                        return true;
                }
            }
        }
        return false;
    }
    public void Main()
    {
        // Restricts the four rays in RayCastByBoard to the board layer.
        layerMask = 1 << LayerMask.NameToLayer("board");
    }
}
