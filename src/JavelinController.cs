/*
 * Measures a javelin throw. During each physics step of the flight, it casts a ray straight down
 * from the separate tip object and reports the ground point as the current length once that point
 * lies past the throw mark. When the javelin touches an object tagged "Ground", it marks the throw
 * as landed and plays the hit sound and the active power-up effects. It then turns off gravity and
 * particles, submits the final length and shows the result.
 */
using UnityEngine;

public class JavelinController : MonoBehaviour {

	/*****
	* External object to force where the bottom tip of the javelin is.
	* Because the actual weapon mesh is not the same object that is
	* Thrown.
	*/
	public GameObject actualTipGO;
	
	private Vector3 delta;
	private Vector3 pos;
	private Vector3 colliderHitPos;
	
	private bool canCheck;
	private bool validResult;
	
	// Use this for initialization
	void Start () 
	{
	    if(actualTipGO == null)
		{
			Debug.Log("Javelin tip not specified. Can't calculate length.");
		}
	}

	void FixedUpdate () 
	{
	    RaycastHit hit;
		// The collision handler sets onGround, which stops this measuring.
		if(GameHandler.instance.thrown && !GameHandler.instance.onGround)
		{
			if(Physics.Raycast(actualTipGO.transform.position, new Vector3(0, -1, 0), out hit))
			{
				pos = hit.point;
				delta = pos - actualTipGO.transform.position;
			
				// Only points beyond the throw mark along z count; validResult remembers that at
				// least one did.
				if(pos.z > GameHandler.instance.throwMark.transform.position.z)
				{
				
					GameHandler.instance.UpdateLength(pos);
					validResult = true;
				}
			}
		}
	}
	
	void LateUpdate()
	{
	}

	// Collision detection.
	public void OnCollisionEnter(Collision collision)
	{
		if(collision.collider.tag == "Ground")
		{
			Debug.Log("Hit ground!");
			GameHandler.instance.onGround = true;
			
			if(GameHandler.instance.useSound == 1)
			{
				GameHandler.instance.PlayJavelinHitSound();
			}
			
            // The first contact point places any power-up hit effects.
            ContactPoint contact = collision.contacts[0];
            
            colliderHitPos = contact.point;
            
            if(GameHandler.instance.HotRodActive)
            {
                Instantiate(GameHandler.instance.hitEffectFirePrefab, colliderHitPos, Quaternion.Euler(90, 0, 0));
            }
            
            if(GameHandler.instance.ZeusTouchActive)
            {
                Instantiate(GameHandler.instance.hitEffectLightningPrefab, colliderHitPos, Quaternion.Euler(90, 0, 0));
            }
                
            
			
			GameHandler.instance.SetGravityOff();
			GameHandler.instance.SetParticleSystemOff();
			
			// The final length uses the tip's position at impact. If no ground point ever passed
			// the mark, the throw is scored at the throw mark's position.
			if(validResult)
			{
				GameHandler.instance.UpdateLength(actualTipGO.transform.position);
			}else 
			{
				GameHandler.instance.UpdateLength(GameHandler.instance.throwMark.transform.position);
			}
			GameHandler.instance.ShowResult();
			canCheck = false;
		}
	}
	
}
