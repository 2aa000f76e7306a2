/*
 * Moves the object it is attached to across the world X–Z plane by mouse movement each frame and
 * clamps it to a square from -75 to 75 on both axes; once GameInit.release_mouse is set, movement
 * stops and the cursor is shown instead.
 */
using System;
using UnityEngine;

[Serializable]
public class SaucerControls : MonoBehaviour
{
 	public float horizontalSpeed;
 	public float verticalSpeed;
 	public SaucerControls()
 	{
 		horizontalSpeed = 200f;
 		verticalSpeed = 200f;
 	}
 	
 	public void  Update()
 	   {
		if ( ! GameInit.release_mouse  )
		{				
			// Axis value times speed times frame time: a Mouse X of 0.5 at speed 200 over a 0.02 s
			// frame moves 2 units.
			float moveX = horizontalSpeed * ( Input.GetAxis("Mouse X")) * Time.deltaTime;
			float moveY = verticalSpeed * ( Input.GetAxis("Mouse Y")) * Time.deltaTime;
			transform.Translate( new Vector3(1, 0, 0) * moveX, Space.World );
			transform.Translate( new Vector3(0, 0, 1) * moveY, Space.World );

//move saucer inside anywhere inside the alien cage
			if ( transform.position.x >= 75 )
			{
				 Vector3 position = transform.position;
				 position.x = 75;
				 transform.position = position;
			}
			else if ( transform.position.x <= -75 )
			{
				 Vector3 position = transform.position;
				 position.x = -75;
				 transform.position = position;
			}

			if ( transform.position.z >= 75 )
			{
				 Vector3 position = transform.position;
				 position.z = 75;
				 transform.position = position;
			}
			else if ( transform.position.z <= -75 )
			{
				 Vector3 position = transform.position;
				 position.z = -75;
				 transform.position = position;
			}
		}
		else
			Screen.showCursor = true;
 	}
 	
 	public void  Main()
 	{
 	}
}
