/*
 * Drives a CharacterController rider from either keyboard axes on web builds or two on-screen
 * joysticks elsewhere. Each FixedUpdate turns the input into movement, jumps, yaw and an animator
 * "Speed" value. Pickup triggers call the PowerUp methods, which set expiry times. FixedUpdate
 * turns those times into the isTurboSpeed, isInvincible and isBigJump flags, which scale speed,
 * jump height and hit handling. A rival stick leaving contact, or a fall below y = -1, reports a
 * debike through the NetworkCharacter on parentGameObj.
 */
using UnityEngine;

[RequireComponent (typeof(CharacterController))]
public class PlayerRelativeControllerCSharp : MonoBehaviour {    
    
    public Joystick moveJoystick;
    public Joystick rotateJoystick;
	public bool isHit;
    
    public float forwardSpeed = 12f;
    public float backwardSpeed = 6f;
    public float jumpSpeed = 8f;
    public float inAirMultiplier = 0.25f;
    private bool isSinglePlayer;
    private bool hasTurboSpeed;
    private bool hasBigGlove;
    
    public Transform cameraPivot;
    public Camera cameraHUD;
    private HUD hud;
    public float sidestepSpeed;
    public Vector2 rotationSpeed;

    private Transform thisTransform;
    private CharacterController character;
    private Vector3 cameraVelocity;
    private Vector3 velocity = Vector3.zero;
    private float timeElapsed = 0;
    
    private Animator animator;
    private float speed = 0;
    private bool jumping = false;
    private bool attacking = false; 

	public GameObject parentGameObj;
	public Collider myStick;
	private bool stickListeningForKills;
	private float turboSpeedFactor = 3.0f;
	private float jumpFactor = 2.0f;
	private bool isWebPlayer;
	/// <summary>
	/// Durations are in seconds, and each PowerUp method adds one to Time.time, so a turbo picked
	/// up at Time.time 30 lasts until 45.
	/// </summary>
	int invincibleDuration = 15;
	int turboDuration = 15;
	int bigJumpDuration = 15;	
	private float invincibleExpire = 0.0f;
	private float turboExpire = 0.0f;
	private float bigJumpExpire = 0.0f;
	public bool isInvincible = false;
	public bool isTurboSpeed = false;
	public bool isBigJump = false;
	
	void Start () {	
		isSinglePlayer = GameManager.Instance.getSinglePlayer();
		hasTurboSpeed = GameManager.Instance.getTurboSpeedAvailable();
		hasBigGlove = GameManager.Instance.getBigGloveAvailable();
		isWebPlayer = GameManager.Instance.getWebPlayer();

		if (isWebPlayer) {
			moveJoystick.Disable();
			rotateJoystick.Disable();
		}
		// This upgrade scales the speed fields themselves, so the turbo pickup's factor multiplies
		// on top: forwardSpeed 12 becomes 36 here and 108 while isTurboSpeed holds.
		if (hasTurboSpeed) {
			//increase the movement and rotation speed by the turbo factor
			forwardSpeed = forwardSpeed * turboSpeedFactor;
			backwardSpeed = backwardSpeed * turboSpeedFactor;
			rotationSpeed = new Vector2(rotationSpeed.x * turboSpeedFactor, rotationSpeed.y * turboSpeedFactor);
		}
		isHit = false;
        hud = cameraHUD.GetComponent<HUD>();
        thisTransform = transform;
        character = GetComponent<CharacterController>();
        animator = GetComponent<Animator>();
        
        myStick.GetComponent<StickKillIncrementor>().listeningForKills = true;
        
        //the next line prevents the playerstick from colliding with the player character
        Physics.IgnoreCollision(myStick, thisTransform.collider);
		
		Debug.Log("fwd speed is " + forwardSpeed);
    }
    
    public void PowerUpTurbo() {
    	// A pickup taken while the effect is still running changes nothing, so it does not extend
    	// the expiry time.
    	if (!isTurboSpeed) {
    		turboExpire = Time.time + turboDuration;
    		GameManager.Instance.setPickedUpSpeed(true);
    	}
    }
    
    public void PowerUpInvincible() {
    	if (!isInvincible) {
    		invincibleExpire = Time.time + invincibleDuration;
    		GameManager.Instance.setPickedUpInvincibility(true);
    	}
    }
    
    public void PowerUpBigJump() {
    	if (!isBigJump) {
    		bigJumpExpire = Time.time + bigJumpDuration;
    		GameManager.Instance.setPickedUpSpring(true);
    	}
    }
    
    /// <summary>
    /// Disabling the component stops FixedUpdate, so the rider no longer moves or reads input after
    /// the game ends.
    /// </summary>
    void OnEndGame() {
    	moveJoystick.Disable();
		rotateJoystick.Disable();
        this.enabled = false;
    }
    
    /// <summary>
    /// Each matching pickup is collected even when its effect is already active, and the PowerUp
    /// call then leaves the timer alone.
    /// </summary>
    void OnTriggerEnter(Collider other) {
    	if (other.tag == "PickupRocket") {
    		other.GetComponent<PickupObject>().CollectMe();
    		PowerUpTurbo();
    	}
    	if (other.tag == "PickupBottle") {
    		other.GetComponent<PickupObject>().CollectMe();
    		PowerUpInvincible();
    	}
    	if (other.tag == "PickupSpring") {
    		other.GetComponent<PickupObject>().CollectMe();
    		PowerUpBigJump();
    	}
    }
    
    void OnCollisionExit(Collision collision) {
    	if (collision.collider.tag == "Stick") {
		   // Comparing root transforms tells the player's own stick, which shares this hierarchy,
		   // from a rival's.
		   if (collision.collider.transform.root != transform.root) {
		   		//The stick belongs to someone else (which may cause a KILL)
		        if (!this.isHit) {
		        	// Only the first rival contact counts, and invincibility blocks even that, so
		        	// overlapping sticks do not debike the player twice.
		        	if (!isInvincible) {
		        		this.isHit = true;
		        		parentGameObj.GetComponent<NetworkCharacter>().debikePlayer(collision.collider.gameObject);
		        	}
		        } else {
		           //player already hit once, the opponent stick is sitting on top of the player stick
		        }//if (!this.isHit)
		    } else {
		    	//the stick belongs to me
		    }//if (collison.collider.transform.root != transform.root)
        } else {
        	//something other than a stick from the player came in contact
      	}//if (collision.collider.tag == "Stick")
    }
    
    void FixedUpdate() {
    	// The flags are recomputed from the stored expiry times every step, so each one switches
    	// off by itself once Time.time reaches its expiry.
    	if (Time.time < invincibleExpire) {
			isInvincible = true;
		} else {
			isInvincible = false;
		}
		
    	if (Time.time < bigJumpExpire) {
			isBigJump = true;
		} else {
			isBigJump = false;
		}
		
		if (Time.time < turboExpire) {
			isTurboSpeed = true;
		} else {
			isTurboSpeed = false;
		}
		
		// A drop below y = -1 counts as a fall: the kill is credited to "gravity" and the player's
		// own stick is passed as the hitting object.
		if (transform.position.y < -1) {
			parentGameObj.GetComponent<NetworkCharacter>().killerOfMeName = "gravity";
			parentGameObj.GetComponent<NetworkCharacter>().debikePlayer(myStick.gameObject);
		}
		
		Vector3 position = Vector3.zero;
		
		if (isWebPlayer) {
			Vector3 movement = thisTransform.TransformDirection(0, 0, Input.GetAxis("Vertical"));
			// Normalizing keeps only the direction, so the speed fields alone set the magnitude; a
			// zero axis leaves a zero vector.
			movement.Normalize();
			if (Input.GetAxis("Vertical")>0)
			{
				if (isTurboSpeed) {
					movement *= forwardSpeed * turboSpeedFactor;
				} else {
					movement *= forwardSpeed;
				}
				animator.SetFloat("Speed",1);
			}
	        if (Input.GetAxis("Vertical")==0)
	        {
	        	animator.SetFloat("Speed",0);
	        }
	        if (Input.GetAxis("Vertical")<0)
			{
				if (isTurboSpeed) {
					movement *= backwardSpeed * turboSpeedFactor;
				} else {
					movement *= backwardSpeed;
				}
				
				animator.SetFloat("Speed",-1);
			}

	        // A jump copies the controller's current velocity and replaces only its vertical part,
	        // so horizontal momentum is kept; big jump doubles the height through jumpFactor.
	        if (character.isGrounded) {
	            jumping = false;
	            if (Input.GetKeyDown("space")) {
	                velocity = character.velocity;
	                if (isBigJump) {
	                	velocity.y = jumpSpeed * jumpFactor;
	                } else {
	                	velocity.y = jumpSpeed;
	                }
	            }
	        } else {
	            // While airborne, gravity builds up in velocity.y each step, and fresh input is
	            // cut to inAirMultiplier, a quarter by default.
	            jumping = true;
	            velocity.y += Physics.gravity.y * Time.deltaTime;	            
	            movement.x *= inAirMultiplier;
	            movement.z *= inAirMultiplier;
	        }
	        
	        // Velocity and a constant gravity term are both in units per second, so they are added
	        // before the deltaTime scaling; Move then takes the per-step displacement.
	        movement += velocity;
	        movement += Physics.gravity;
	        movement *= Time.deltaTime;
	        
	        character.Move(movement);

	        // Clearing velocity on landing ends the jump impulse, so the next step starts from
	        // input alone.
	        if (character.isGrounded) {
	            velocity = Vector3.zero;
	        }
	        
	        float rotateY = Input.GetAxis("Horizontal");
			// Turning happens only on the ground. The position vector is reused as scratch, and
			// only its x, in degrees per second times deltaTime, reaches Rotate.
			if (character.isGrounded) {
				position = new Vector3(rotateY,0,0);
				if (isTurboSpeed) {
					position.x *= rotationSpeed.x * turboSpeedFactor;
					position.y *= rotationSpeed.y * turboSpeedFactor;	
				} else {
					position.x *= rotationSpeed.x;
					position.y *= rotationSpeed.y;	
				}				
				position *= Time.deltaTime;
				thisTransform.Rotate (0, position.x, 0);
			}	        
		} else {
	    	Vector3 movement = thisTransform.TransformDirection(moveJoystick.position.x,0, moveJoystick.position.y);
			movement.Normalize();//next two lines handle slow speed, for walking
			// With forwardSpeed 12 and the stick pulled half-way (y = 0.5), the rider moves at 6
			// units per second.
			Vector2 mouseXY = new Vector2(Mathf.Abs(moveJoystick.position.x),Mathf.Abs(moveJoystick.position.y));
			//Set speed based on how far joystick is pulled
			if (moveJoystick.position.y > 0)
			{
				if (isTurboSpeed) {
					movement *= forwardSpeed * turboSpeedFactor * mouseXY.y; //manually setting y-input only
				} else {
					movement *= forwardSpeed * mouseXY.y; //manually setting y-input only
				}
				animator.SetFloat("Speed",1);
			}
			else
			{
				// This branch also runs at y = 0, where the speed becomes zero and the "Speed"
				// value of -1 is replaced by 0 just below.
				if (isTurboSpeed) {
					movement *= backwardSpeed * turboSpeedFactor * mouseXY.y; //manually setting y-input only
				} else {
					movement *= backwardSpeed * mouseXY.y; //manually setting y-input only
				}
				animator.SetFloat("Speed",-1);			
			}
			if (mouseXY.y==0)
			{//idle
				animator.SetFloat("Speed",0);
			}
	        if (character.isGrounded) {
	            jumping = false;
	            // A double tap on the rotate joystick jumps; this path sets velocity.y to
	            // jumpSpeed alone, with no big-jump factor.
	            if (rotateJoystick.tapCount == 2) {
	                velocity = character.velocity;
	                velocity.y = jumpSpeed;
	            }
	        } else {
	            jumping = true;
	            velocity.y += Physics.gravity.y * Time.deltaTime;
	            movement.x *= inAirMultiplier;
	            movement.z *= inAirMultiplier;
	        }
			//Next 5 lines reposition camera for sidestep
			position = cameraPivot.localPosition;
			Vector3 sideStepPosition = new Vector3(0,0,0);
			// cameraVelocity carries SmoothDamp's running rate between steps, so it must stay a
			// field; x settles in about 0.3 s and z in about 0.5 s.
			position.x = Mathf.SmoothDamp(position.x, sideStepPosition.x, ref cameraVelocity.x, .3f);
			position.z = Mathf.SmoothDamp(position.z, sideStepPosition.z, ref cameraVelocity.z, .5f);	
			cameraPivot.localPosition = position;		
	        movement += velocity;
	        movement += Physics.gravity;
	        movement *= Time.deltaTime;
	        
	        character.Move(movement);
	        
	         if (character.isGrounded) {
	            velocity = Vector3.zero;
	        }
			
			if (character.isGrounded)
			{
				// Only the joystick's x deflection turns the rider, scaled the same way as on the
				// keyboard path.
				position = rotateJoystick.position;
				if (isTurboSpeed) {
					position.x *= rotationSpeed.x * turboSpeedFactor;
					position.y *= rotationSpeed.y * turboSpeedFactor;	
				} else {
					position.x *= rotationSpeed.x;
					position.y *= rotationSpeed.y;	
				}				
				position *= Time.deltaTime;
				thisTransform.Rotate (0, position.x, 0);
			}    
		}     
    }
}
