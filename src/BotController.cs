/*
 * Moves a bot toward a destination that other code sets, and runs its timed power-ups, arena
 * bounds and unsticking. Each FixedUpdate first refreshes the three power-up flags from their
 * expiry times. It then debikes the bot through the parent BotCharacter if it is out of bounds,
 * and glides the bot toward destination, turning it only while grounded. Trigger pickups set the
 * expiry times. Collision exits handle stick hits from other bots and call BotAI.UnstickBot when
 * the bot stalls.
 */
using UnityEngine;

public class BotController : MonoBehaviour {

    Transform thisTransform;
	CharacterController character;

	Vector3 cameraVelocity;
	Vector3 velocity;
	
	float timeElapsed;
	
	Animator animator;
	
	public float forwardSpeed = 12.0f;
	public float backwardSpeed = 6.0f;	
	public float jumpSpeed = 8.0f;
	public float inAirMultiplier = 0.25f;
	public bool isHit;
	
	public float sidestepSpeed;
	public Vector2 rotationSpeed = new Vector2( 45, 90 );
	
	float speed = 0.0f;	
	
	private bool jumping;
	private bool attacking;
	
	public Vector3 destination;
	
	private BotAI botAI;
	
	public GameObject parentGameObj;
	public Collider myStick;
	
	bool stickListeningForKills;
	float distToCast;
	
	/// <summary>
	/// These are absolute Time.time values in seconds. A flag counts as active while Time.time is
	/// below its value.
	/// </summary>
	float invincibleExpire;
	float turboExpire;
	float bigJumpExpire;
	
	public bool isInvincible = false;
	public bool isTurboSpeed = false;
	public bool isBigJump = false;
	
	/// <summary>
	/// Turbo triples forwardSpeed, and big jump doubles the unstick jump force.
	/// </summary>
	float turboSpeedFactor = 3;
	float jumpFactor = 2;
	
	/// <summary>
	/// Durations are in seconds.
	/// </summary>
	int invincibleDuration = 15;
	int turboDuration = 15;
	int bigJumpDuration = 15;

	void Start(){
		
		isHit = false;
		
		thisTransform = transform;
		animator = GetComponent<Animator>();	
		
		botAI = GetComponent<BotAI> ();
		// The ray reaches 0.5 past the collider's half-height. For example, extents.y of 1 gives
		// 1.5.
		distToCast = collider.bounds.extents.y + 0.5f;
	}
	
	void OnEndGame(){
		enabled = false;
	}
	
	/// <summary>
	/// The expiry is set only while the flag is false, so a pickup during an active effect neither
	/// extends nor restarts it. The same holds for the two methods below.
	/// </summary>
	public void PowerUpTurbo(){
		if(!isTurboSpeed){
			turboExpire = Time.time + turboDuration;
		}
	}
	
	public void PowerUpInvincible(){
		if(!isInvincible){
			invincibleExpire = Time.time + invincibleDuration;
		}
	}
	
	public void PowerUpBigJump(){
		if(!isBigJump){
			bigJumpExpire = Time.time + bigJumpDuration;
		}
	}

	/// <summary>
	/// Each tag is checked on its own. A match collects the pickup and starts the matching
	/// power-up.
	/// </summary>
	void OnTriggerEnter(Collider other){
	
		if(other.tag == "PickupRocket"){
			other.GetComponent<PickupObject>().CollectMe();
			PowerUpTurbo();
		}
		
		if(other.tag == "PickupBottle"){
			other.GetComponent<PickupObject>().CollectMe();
			PowerUpInvincible();
		}
		
		if(other.tag == "PickupSpring"){
			other.GetComponent<PickupObject>().CollectMe();
			PowerUpBigJump();
		}
	
	}

	void OnCollisionExit(Collision collision){
		
		if(collision.collider.tag=="Stick"){//Checking the object we collided with
		
			// Comparing roots ignores the bot's own stick. hitPlayer is the hitter's "Player"
			// child, so BotCharacter can credit a kill.
			if(collision.collider.transform.root!=gameObject.transform.root){
				
				GameObject hitPlayer = collision.collider.transform.root.Find("Player").gameObject;
				// isHit is never cleared, so only the first hit counts, and an invincible bot
				// takes no hit.
				if(isHit == false){
					
					if(isInvincible == false){
					
						isHit = true;
			
						parentGameObj.GetComponent<BotCharacter>().debikePlayer(hitPlayer);
					
					} 
				}
			} 
		} 
		
		//Bot has stuck itself on a wall, doesn't bounce back adequately, tries to go that way again and again
		if(rigidbody.velocity.magnitude < 1.0f){
			
			
			//bot get a jump in hopes of getting unstuck if needed
			if(isGrounded()){
				if(isBigJump){
					
					rigidbody.AddForce(Vector3.up * (jumpSpeed*jumpFactor));
					
				}else{
					rigidbody.AddForce(Vector3.up * jumpSpeed);
				}
				
			}
			
			botAI.UnstickBot();
		}
	}
	
	// Update is called once per frame
	void Update () {
				
	}
	
	public bool isGrounded() {
		// This needs distToCast from Start.
		return Physics.Raycast(transform.position, -Vector3.up, distToCast);
	}
	
	
	void FixedUpdate(){
		
		if(Time.time < invincibleExpire){
			isInvincible = true;
		}else{
			isInvincible = false;
		}
		
		if(Time.time < bigJumpExpire){
			isBigJump = true;
		}else{
			isBigJump = false;
		}
		
		if(Time.time < turboExpire){
			isTurboSpeed = true;
		}else{
			isTurboSpeed = false;
		}
		
		// Leaving the box (y below -0.1 or above 100, x or z outside ±65) debikes the bot. Several
		// checks may fire in one step, but debikePlayer ignores repeats.
		if(transform.position.y < -0.1 || transform.position.y > 100){
			GameObject fellPlayer = transform.root.Find("Player").gameObject;
			parentGameObj.GetComponent<BotCharacter>().debikePlayer(fellPlayer);
		}
		
		if(transform.position.x < -65 || transform.position.x > 65){
			GameObject fellPlayer = transform.root.Find("Player").gameObject;
			parentGameObj.GetComponent<BotCharacter>().debikePlayer(fellPlayer);
		}
		
		if(transform.position.z < -65 || transform.position.z > 65){
			GameObject fellPlayer = transform.root.Find("Player").gameObject;
			parentGameObj.GetComponent<BotCharacter>().debikePlayer(fellPlayer);
		}
		
		Vector3 directionVector = destination - transform.position;
		
		float distanceDirectlyBetweenBotAndDestination = Vector3.Distance(transform.position,destination);
		
		// Past 0.5 the distance is never zero, so the division below is safe.
		if(directionVector.magnitude > 0.5){
				
				float adjustedForwardSpeed;
				if(isTurboSpeed){
					adjustedForwardSpeed = forwardSpeed*turboSpeedFactor;
				}else{
					adjustedForwardSpeed = forwardSpeed;
				}
				// With t = dt·speed/distance the bot moves about speed·dt units per step. For
				// example, speed 12, dt 0.02 and distance 24 give t = 0.01, which is 0.24 units. A
				// t above 1 clamps to the destination.
				thisTransform.position = Vector3.Lerp(thisTransform.position, destination, Time.deltaTime * adjustedForwardSpeed / distanceDirectlyBetweenBotAndDestination);
				
				if(isGrounded()){
					// Only yaw is turned toward the target; x and z keep their current angles.
					// Slerp with t = deltaTime turns part of the way each step.
					Vector3 rotationVector = Quaternion.LookRotation(directionVector).eulerAngles;
					rotationVector.z = thisTransform.rotation.eulerAngles.z;
					rotationVector.x = thisTransform.rotation.eulerAngles.x;
					
					thisTransform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.Euler(rotationVector),Time.deltaTime);
				}
				
				// Play walk forward animation
				animator.SetFloat("Speed", 1.0f);
			
		} else{
			
			// Speed -1 marks the bot as within 0.5 of its destination.
			animator.SetFloat("Speed", -1.0f);
		}
	}
}
