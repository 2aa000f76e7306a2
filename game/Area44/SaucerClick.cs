using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class SaucerClick : MonoBehaviour
{
    /// <summary>
    /// Written by Moves_exhausted each time it runs.
    /// </summary>
    public static int aliens_left;

    public Transform alien_vanish;

    private RaycastHit hit_below;

    public object myalien;

    private object prev_alien;

    private Color prev_alienColor;

    private object clickedBoard;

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
                ((Transform)prev_alien).animation.CrossFade("idle");
                ((Transform)prev_alien).transform.Find("alien_body").renderer.material.SetColor("_Color", prev_alienColor);
            }
            RaycastHit[] hits, alien_hits = null;
            if (Physics.Raycast(this.transform.position, new Vector3(0, -1, 0), out hit_below))
            {
                //* Process when "NEW_GAME" is selected from HUD menu
                if (!GameInit.START_GAME)
                {
                    hits = Physics.RaycastAll(this.transform.position, new Vector3(0, -1, 0), 100);

                    if (hits.Length != 0 && !(hits.Length < 1))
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
                                    Transform marble_alien = ((Rigidbody)GameInit.source_marble).transform.Find("alien6");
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
    public void RayCastByBoard(object clickedBoard)
    {
        RaycastHit[] hits_forward = Physics.RaycastAll(((Rigidbody)clickedBoard).position, new Vector3(0, 0, 1), 1000, layerMask);
        hits_backward = Physics.RaycastAll(((Rigidbody)clickedBoard).position, new Vector3(0, 0, -1), 1000, layerMask);
        hits_leftside = Physics.RaycastAll(((Rigidbody)clickedBoard).position, new Vector3(-1, 0, 0), 1000, layerMask);
        hits_rightside = Physics.RaycastAll(((Rigidbody)clickedBoard).position, new Vector3(1, 0, 0), 1000, layerMask);

        object forward_board = null;
        object rightside_board = null;
        object backward_board = null;
        object leftside_board = null;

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
		    ((Rigidbody)clickedBoard).name != "alien_start")
        {
            playWrongMoveAudio();
            if (GameInit.source_marble != null)
            {
                myalien = ((Rigidbody)GameInit.source_marble).transform.Find("alien6");
                ((Transform)myalien).animation.Play("wrong_move", PlayMode.StopAll);
            }
        }
    }

    //* Bubble sort of the raycast hits (in a straight line)
    //! Sorted by increasing distance from the clicked board
    public void sortList(object inputRayList)
    {
        // Sorts in place, so the caller's array comes back ordered by increasing distance.
        // RaycastAll returns hits in no set order.
        RaycastHit[] rayList = (RaycastHit[])inputRayList;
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

    public object searchMatch(object inputRayList)
    {
        RaycastHit[] rayList = (RaycastHit[])inputRayList;
        RaycastHit[] destinationBoard = null;
        object source_marble = null;
        for (int i = 0; (i < rayList.Length); i++)
        {
            if (GameInit.source_board != null)
            {
                if ((rayList[i].rigidbody.name == ((Rigidbody)GameInit.source_board).name))
                {
                    //! CRUCIAL: To make the moves only between alternate marbles not immediatly next available board
                    if ((i == 1))
                        source_marble = rayList[(i - 1)].rigidbody;
                    else
                    {
                        playWrongMoveAudio();
                        myalien = ((Rigidbody)GameInit.source_marble).transform.Find("alien6");
                        ((Transform)myalien).animation.Play("wrong_move", PlayMode.StopAll);
                    }
                }
            }
            else
                playWrongMoveAudio();
        }

        RaycastHit alien_hit = new RaycastHit();
        LayerMask alien_layer = new LayerMask();
        // Only objects on the marble layer count as the alien to remove.
        alien_layer = 1 << LayerMask.NameToLayer("marble");
        if (source_marble != null)
        {
            GameObject objsrc = GameObject.Find(((Rigidbody)source_marble).name);
            position_variable position_script_src = (position_variable)objsrc.GetComponent("position_variable");

            GameObject objdest = GameObject.Find(((Rigidbody)clickedBoard).name);
            position_variable position_script_dest = (position_variable)objdest.GetComponent("position_variable");

            GameObject objboard = GameObject.Find(((Rigidbody)GameInit.source_board).name);
            position_variable position_script_board = (position_variable)objboard.GetComponent("position_variable");

            // Looks above the jumped-over cell. If no marble is found there the cell was empty and
            // the move is refused.
            if (Physics.Raycast(((Rigidbody)source_marble).position, new Vector3(0, 1, 0), out alien_hit))
            {
                destinationBoard = Physics.RaycastAll(((Rigidbody)source_marble).position, new Vector3(0, 1, 0), 1000, alien_layer);
                if ((destinationBoard.Length > 0))
                {
                    // Writes 0 for the jumped-over cell, 1 for the destination and 0 for the source
                    // board, in the values Moves_exhausted reads, once the jump goes ahead.
                    GameInit.position_matrix.SetValue(0, (int)position_script_src.X, (int)position_script_src.Y);
                    GameInit.position_matrix.SetValue(1, (int)position_script_dest.X, (int)position_script_dest.Y);
                    GameInit.position_matrix.SetValue(0, (int)position_script_board.X, (int)position_script_board.Y);

                    // The nearest marble above the jumped-over cell is the one the red beam
                    // removes.
                    GameObject obj = GameObject.Find(destinationBoard[0].rigidbody.name);
                    object s_pos = ((Rigidbody)GameInit.source_marble).position;
                    object d_pos = ((Rigidbody)clickedBoard).position;
                    StartCoroutine(InvokeBeam(obj, s_pos, d_pos, clickedBoard));
                    // The matrix was already updated above, so this checks the board after the
                    // move. The timer flag is cleared only when no jump is left.
                    if (!Moves_exhausted()) 
                        elapsedTime.timer_flag = false;
                }
            }
            else {
                playWrongMoveAudio();
                myalien = ((Rigidbody)GameInit.source_marble).transform.Find("alien6");
                ((Transform)myalien).animation.Play("wrong_move", PlayMode.StopAll);
            }
        }

        return source_marble;
    }

    public IEnumerator InvokeBeam(object marble_to_delete, object sourcePosition, object destinationPosition, object clickedBoard)
    {
        // Kept so the carried marble can be put back at its own height after the beam lifts it by
        // 10 units, and so a choice made while the beam runs does not take its place.
        Rigidbody source_marble = (Rigidbody)GameInit.source_marble;
        float sourceJumpPosition = source_marble.position.y;
        object vanisher = null;
        float t;
        GameObject marble = (GameObject)marble_to_delete;

        //! Find the blue beam
        GameObject vanish = GameObject.Find("blueBeam");

        //! Remember its default position
        Transform parent = vanish.transform;
        // Kept so the beam can return to its resting place at the end of the move.
        vanisher = vanish.transform.position;


        //! Lerp it towards the source position
        t = 4;
        // Lerp clamps its factor at 1, so once Time.time reaches t the beam lands exactly on the
        // target. At Time.time 2 with t 4 it would move only halfway.
        vanish.transform.position = Vector3.Lerp(vanish.transform.position, (Vector3)sourcePosition, (Time.time - 0) / t);

        //! After the beam has arrived to the sourceMarble position
        //! Make the source_marble a child of the beam
        source_marble.transform.parent = parent;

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
        Vector3 pos = vanish.transform.position;
        pos.y += 10;
        vanish.transform.position = pos;
        vanish.transform.position = Vector3.Lerp(vanish.transform.position, pos, (Time.time - 0) / 20);

        //! WaitforSeconds
        yield return new WaitForSeconds(0.2F);

        //! Lerp Beam towards destinationPosition
        Vector3 pos_1 = vanish.transform.position;
        pos_1.x = ((Vector3)destinationPosition).x;
        pos_1.z = ((Vector3)destinationPosition).z;
        vanish.transform.position = Vector3.Lerp(vanish.transform.position, pos_1, (Time.time - 0) / 20);

        //! WaitforSeconds
        yield return new WaitForSeconds(0.2F);

        //! Final position of the beam
        Vector3 pos_2 = vanish.transform.position;
        // Replaces the whole vector, so the beam also drops to the destination height.
        pos_2 = (Vector3)destinationPosition;
        vanish.transform.position = Vector3.Lerp(vanish.transform.position, pos_2, (Time.time - 0) / 20);

        //! Lerp beam towards final destination position
        vanish.transform.position = Vector3.Lerp(vanish.transform.position, (Vector3)destinationPosition, (Time.time - 0) / t);

        //! Detach the source_marble from the beam and restore its height
        source_marble.transform.parent = null;
        Vector3 marble_pos = source_marble.position;
        marble_pos.y = sourceJumpPosition;
        source_marble.position = marble_pos;

        //! WaitforSeconds
        yield return new WaitForSeconds(0.2F);

        //! Restore back the position of the beam
        vanish.transform.position = (Vector3)vanisher;

        //! Move the red beam to the marble_to_delete, spawn the vanish effect there
        //! and destroy the marble_to_delete
        GameObject newvanish = GameObject.Find("redBeam");
        // Kept so the red beam can return to its resting place after the removal.
        object vanisher1 = newvanish.transform.position;
        //! Lerp it towards the marble_to_delete position
        t = 4;
        newvanish.transform.position = Vector3.Lerp(newvanish.transform.position, marble.transform.position, (Time.time - 0) / t);

        audio.Stop();
        audio.clip = redBeamClip;
        audio.Play();
        Instantiate(alien_vanish, marble.transform.position, marble.transform.rotation);
        // Spawned before the destroy, since the effect uses the marble's transform.
        UnityEngine.Object.Destroy(marble);

        //! WaitforSeconds
        yield return new WaitForSeconds(0.2F);

        //! Restore back the position of the beam
        newvanish.transform.position = (Vector3)vanisher1;

        //! Make the sourceBoard and sourceMarble back to NULL for next iterations
        clickedBoard = null;
        // Both are set again by the next alien selection. Until then a destination click finds no
        // source board. A selection made while the beam ran is kept.
        if (GameInit.source_marble == (object)source_marble)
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
    public bool Moves_exhausted()
    {
        aliens_left = 0;
        for (int i = 2; i <= 10; i++)
        {
            for (int j = 2; j <= 10; j++)
            {
                if (((int)GameInit.position_matrix.GetValue(i, j)) == 1)
                {
                    aliens_left++;
                    if (((((int)GameInit.position_matrix.GetValue(i - 1, j)) == 1) && ((((int)GameInit.position_matrix.GetValue(i - 2, j)) == 0))))
                        return true;
                    if (((((int)GameInit.position_matrix.GetValue(i, j - 1)) == 1) && ((((int)GameInit.position_matrix.GetValue(i, j - 2)) == 0))))
                        return true;
                    if (((((int)GameInit.position_matrix.GetValue(i, j + 1)) == 1) && ((((int)GameInit.position_matrix.GetValue(i, j + 2)) == 0))))
                        return true;
                    if (((((int)GameInit.position_matrix.GetValue(i + 1, j)) == 1) && ((((int)GameInit.position_matrix.GetValue(i + 2, j)) == 0))))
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
