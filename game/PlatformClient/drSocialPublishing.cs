/*
 * Passes social publishing and invite requests from the game to functions on the hosting web page
 * through Application.ExternalCall, without receiving any result.
 */
using UnityEngine;
using System.Collections;

/** 
 * drSocialPublishing
 * */
public class drSocialPublishing : MonoBehaviour
{

/** ---------------------------------------------------------------------------
 * Public Functions
 * ---------------------------------------------------------------------------- */
	
	public void Publish( string title, 
							string description, 
							string titleLink, 
							System.Collections.ArrayList icons, 
							System.Collections.ArrayList iconLinks, 
							string userMessage)
	{
		// The page function receives its arguments by position, so it must take them in this exact
		// order.
		Application.ExternalCall(	"jsAPI_SocialPublish",
									title,
									description,
									titleLink,
									icons,
									iconLinks,
									userMessage );
	}

	
	public void Invite( string action,
							string content,
							string choiceLabel )
	{
		// The arguments are likewise positional: action, content, then choice label.
		Application.ExternalCall(	"jsAPI_SendInvite",
									action,
									content,
									choiceLabel );
	}
}
