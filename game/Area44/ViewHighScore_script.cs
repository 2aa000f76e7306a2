/*
 * A clickable menu item that, after a round ends, highlights on hover, shows a loading marker,
 * computes the round's score and posts it to drClient.Leaderboard, then draws the leaderboard in a
 * GUI window. OnMouseUp starts the callDRCode coroutine, and its setting of isReady both lets
 * OnGUI draw and keeps later clicks from posting again. The score is built from the static
 * counters SaucerClick.aliens_left and elapsedTime.elapsed_time.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ViewHighScore_script : MonoBehaviour
{
	public int leaderboardId;

	public int pageSize;

	private bool isReady;

	public int columnWidth;

	private int scorey;

	public UnityScript.Lang.Array leaderboardArray;

	private Rect LBwindowRect;

	private string medal;

	public GUISkin myGUISkin_Big;

	private bool show_leaderboard_window;

 	private Vector3 oldPosition;
 	private Vector3 oldScale;
 	private object mytext;
 	
 	public string[] vals;
 	
	public string[] storyTitle;
	
	public string[] storyDescription;

	private object myLoadText;

	public ViewHighScore_script()
	{
		isReady = false;
		leaderboardArray = new UnityScript.Lang.Array();
		LBwindowRect = new Rect(50, 50, 550, 400);
		show_leaderboard_window = true;
	}

	public void OnMouseEnter()
	{
		// Position and scale are saved so OnMouseExit can restore them, and the item is shifted 5
		// units along -Z while hovered.
		oldPosition = transform.position;
		oldScale = transform.localScale;
		renderer.material.color = Color.red;
		transform.position = transform.position - new Vector3(0, 0, 5);
	}
	
	public void  OnMouseExit()
	{
		renderer.material.color = Color.yellow;
		transform.localScale = oldScale;
		transform.position = oldPosition;
	}
	
	/// <summary>
	/// The leaderboard is only fetched and posted when the round is over and the mouse is released,
	/// and the score only once a round; a later click shows the window again.
	/// </summary>
	public void OnMouseUp()
	{
		if ( GameInit.release_mouse == true )
		{
			GameObject.Find("ViewLoading").renderer.enabled = true;
			if ( !isReady )
				StartCoroutine_Auto(callDRCode());
			show_leaderboard_window = true;
		}
	}

	public void  OnGUI()
	{
		if ( isReady )
		{
			GUI.skin = myGUISkin_Big;
			
			if ( show_leaderboard_window )
			LBwindowRect = GUI.Window(1, new Rect( 20, 50, Screen.width - 30,  Screen.height - 150 ), LeaderBoardGUI, "Leaderboard");
			GameObject.Find("ViewLoading").renderer.enabled = false;
		}
	}

	public void  LeaderBoardGUI(int windowID)
	{
		drClient.Leaderboard.Embed( leaderboardId, columnWidth );
		
		if ( GUI.Button( new Rect( LBwindowRect.width - 60, LBwindowRect.height / 26, 40, 40 ), "X" ) )
			show_leaderboard_window = false;	 
	}

	public IEnumerator callDRCode()
	{
		// Yields on each pass until the client reports ready; isReady is raised before the fetch
		// and post, so OnGUI may show the window while entries are still loading.
		while ( !drClient.isReady)
		{
			yield return new WaitForSeconds(0);
		}
		isReady = true;
		yield return drClient.Leaderboard.StartCoroutine(drClient.Leaderboard.FetchEntries(leaderboardId, pageSize));
		// Worked example: 2 aliens left after 45.5 s gives 4400 - (200 + 45.5) = 4154.5, truncated
		// to 4154; vals needs at least three slots for the values written below.
		scorey = (int)(4400 - (( SaucerClick.aliens_left * 100 ) + elapsedTime.elapsed_time ));
		vals[0] = ( 44 - SaucerClick.aliens_left ).ToString();
		vals[1] = ( elapsedTime.elapsed_time.ToString() );
		
		// Each band runs down to the next, so every score gets a medal.
		if ( scorey > 4300 )
			medal = "ALMIGHTY";
		else if ( scorey > 3800 )
			medal = "PUNY GOD";
		else if ( scorey > 3000 )
			medal = "PUNY HUMAN";
		else
			medal = "HIRE BRAINS";
		
		vals[2]= medal;
		yield return drClient.Leaderboard.StartCoroutine(drClient.Leaderboard.PostScore(leaderboardId, scorey, vals));
		yield return drClient.Leaderboard.StartCoroutine(drClient.Leaderboard.FetchEntries(leaderboardId, pageSize));
		yield return null;
	}

	public void  PublishScore(int score)
	{
		ArrayList images = new ArrayList();
		images.Add("http://media.example/area44highscore.png");
		ArrayList links = new ArrayList();
		links.Add("http://apps.facebook.com/area_fortyfour/");
		drClient.SocialPublishing.Publish("New High Score!", drClient.User.localUser.platformName + " just earned a new high score of " + score + " points!", "http://apps.facebook.com/area_fortyfour/", images, links, string.Empty);
	}

	public void Main()
	{
		mytext = GameObject.Find("ViewHighScore");
	    myLoadText = GameObject.Find("ViewLoading");
	}
}
