/*
 * Drives the player car kinematically along checkpoint transforms taken from
 * GameManager.ins.carPos, reacting to checkpoints named Home, Load, Station, Goal and Stop and
 * reporting loads, goals, crashes and idle time to GameManager. InitForGame can arrive before
 * Start, so the isStart and isInit flags let whichever runs second finish setup. Gas, Break and
 * NitroMode switch currentSpeed among speeds derived in Start. Update moves the car, eases the
 * engine sound and picks a shadow by heading.
 */
using UnityEngine;

public class CarController : MonoBehaviour {
	public string name;
	public int price;
	public string product;
	public CarTypes carType;
	public InGameCarTypes ingameCarType;
	public float speed;
	public int capacity;
	public bool locked = true;
	[HideInInspector]
	public bool avaiable;
	[HideInInspector]
	public Transform carTransform;
	[HideInInspector]
	public bool driving;
	[HideInInspector]
	public bool caught;
	[HideInInspector]
	public Transform hookPos;
	[HideInInspector]
	public Transform lookPos;
	[HideInInspector]
	public int currentLane = 0;
	
	Transform carRigidbody;
	public Material defaultMat;
	ParticleSystem fire;
	ParticleSystem egsoz;
	ParticleSystem nitro;
	ParticleSystem crashExplosion;
	GameObject shadowLeft;
	GameObject shadowRight;
	
	Transform[] positions; //checkpoints
	
	CarStates state;
	int currentPos;	
	
	float currentSpeed;	
	float nitroSpeed;	
	bool nitroMode;	
	bool gasMode;
	bool breakMode;
	
	AudioSource engineSound;
	float enginePitch = 1f;
	float breakSpeed;	
	/// <summary>
	/// -1 means no idle countdown; otherwise it holds the time the car last went idle, used for the
	/// tow call.
	/// </summary>
	float timer = -1f;
	/// <summary>
	/// Cleared when gas is released; if it is still true at Goal, GameManager.NonStop is called.
	/// </summary>
	bool nonStop = true;
	
	bool isInit = false;
	bool isStart = false;
	
	static CarController _ins;
	
	public static CarController ins
	{
		get {
			if (_ins == null)
				_ins = FindObjectOfType(typeof(CarController)) as CarController;
			return _ins;
		}
	}
	
	void Awake () {
	}
	
	void Start () {
		GetComponent<Rigidbody>().centerOfMass = Vector3.zero;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;
		
		state = CarStates.Ready;		
		 
		carTransform = transform;
		carRigidbody = carTransform;
		
		hookPos = transform.Find("hookPos");
		lookPos = transform.Find("lookPos");
		shadowLeft = transform.Find("shadow_left").gameObject;
		shadowRight = transform.Find("shadow_right").gameObject;		
		fire = carTransform.Find("fire").GetComponent<ParticleSystem>();
		egsoz = carTransform.Find("egsoz").GetComponent<ParticleSystem>();
		nitro = carTransform.Find("nitro").GetComponent<ParticleSystem>();
		
		engineSound = GetComponent<AudioSource>();
		
		currentSpeed = speed;
		breakSpeed = speed / 3f;
		// Example: speed 12 gives a brake speed of 4 and a nitro speed of 18.
		nitroSpeed = speed * 1.5f;
		
		
		shadowLeft.SetActive(true);
		shadowRight.SetActive(false);
		
		
		isStart = true;
		
		// InitForGame was requested before Start ran, so it is replayed now that references are
		// cached.
		if (isInit) {
			InitForGame();
		}	
	}
	
	public void InitForGame () {
		if (!isStart) {
			isInit = true;
			return;
		}
		
		crashExplosion = GameObject.Find("Explosion").GetComponent<ParticleSystem>();		
		
		positions = new Transform[GameManager.ins.carPos.transform.childCount];
		for (int i = 0; i < positions.Length; i++) 
		{	
			positions[i] = GameManager.ins.carPos.transform.GetChild(i).transform;
		}
		
		// Places the car on the first checkpoint, following the hierarchy order of carPos's
		// children.
		carRigidbody.position = positions[0].position;
		carRigidbody.rotation = positions[0].rotation;
		
		if (positions[0].GetComponent<StopScript>()) {
			currentLane = positions[0].GetComponent<StopScript>().laneNo;
		}		
		
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Rigidbody>().isKinematic = false;

		egsoz.enableEmission = true;		
		
		// Starts the idle countdown, so a car that never moves gets a tow call after three
		// seconds.
		timer = Time.time;
		
		if (SoundManager.ins.sounds) {
			engineSound.enabled = true;
		}
		
		isInit = true;
	}
	
	void SetVisible (bool state) {
		// Shadow meshes keep their material; every other mesh gets defaultMat or the invisible
		// material.
		if (state) {
			foreach (MeshRenderer m in transform.GetComponentsInChildren<MeshRenderer>()) {
				if(!m.gameObject.name.Contains("shadow")){
					m.material = defaultMat;
				}
				
			}
		} else {
			foreach (MeshRenderer m in transform.GetComponentsInChildren<MeshRenderer>()) {
				if(!m.gameObject.name.Contains("shadow")){
					m.material = MenuManager.ins.invisibleMat;
				}
					
			}			
		}
	}
	
	public void UnlockCar () {
		avaiable = true;
		UserPrefs.SetBool (name + "_Avaiable", true);
		SetVisible(true);
	}	
	
	void Update () {
		if (isInit) {
			if (driving) {
				// MoveTowards advances at most deltaTime × currentSpeed per frame and never passes
				// the checkpoint.
				carRigidbody.position = Vector3.MoveTowards(carRigidbody.position, positions[currentPos].position, Time.deltaTime * currentSpeed);			
				// Blends from the previous checkpoint's rotation (index wrapped, so index 0 of 10
				// uses 9) to the current one by the share of the leg covered: 4 units along a
				// 10-unit leg gives 0.4.
				carRigidbody.rotation = Quaternion.Lerp(positions[(currentPos - 1 + positions.Length) % positions.Length].rotation, positions[currentPos].rotation, Vector3.Distance (carRigidbody.position, positions[(currentPos - 1 + positions.Length) % positions.Length].position) / Vector3.Distance (positions[currentPos].position, positions[(currentPos - 1 + positions.Length) % positions.Length].position));
				if (Vector3.Distance(carRigidbody.position, positions[currentPos].position) < 0.1f)
				{
					// Home, Station and Stop call Stop and keep currentPos, so a later GoNext
					// moves past them; Load, Goal and other names advance at once. Holding gas at
					// Home re-arms the non-stop bonus.
					if (positions[currentPos].name == "Home") {
						if(gasMode){
							nonStop=true;
						}
						Stop();
					} else if (positions[currentPos].name == "Load") {
						GameManager.ins.Load(capacity);
						currentPos++;
					} else if (positions[currentPos].name == "Station") {
						Stop();
					} else if (positions[currentPos].name == "Goal") {
						GameManager.ins.Goal();
						currentPos++;
						if(nonStop){
							GameManager.ins.NonStop();
						}
					} else if (positions[currentPos].name == "Stop") {
						Stop();
					} else {
						currentPos++;
					}
					
					if (currentPos >= positions.Length) {
						currentPos = 0;
					} 
				}
			}
			else if(carType!=CarTypes.Emergency&&timer>-1f&&Time.time - timer>3f){
				GameManager.ins.CallTow();
				timer = -1f;
			}
			
			engineSound.pitch = Mathf.Lerp(engineSound.pitch, enginePitch, Time.deltaTime * 15f);
			// Volume trails pitch by 0.3, so an idle pitch of 1 gives volume 0.7.
			engineSound.volume = engineSound.pitch - 0.3f;
			
			// Shows one shadow by yaw: 315–45 mirrored right, 45–135 right, 135–225 mirrored left,
			// 225–315 left.
			if((carRigidbody.rotation.eulerAngles.y > 315f && carRigidbody.rotation.eulerAngles.y <= 360f)||(carRigidbody.rotation.eulerAngles.y >= 0 && carRigidbody.rotation.eulerAngles.y <= 45f)){
				shadowRight.transform.localScale=new Vector3(-1,1,1);
               shadowRight.SetActive(true);
				shadowLeft.SetActive(false);
			}
			else if(carRigidbody.rotation.eulerAngles.y > 45f&&carRigidbody.rotation.eulerAngles.y <= 135f){
				shadowRight.transform.localScale=new Vector3(1,1,1);
                shadowRight.SetActive(true);
				shadowLeft.SetActive(false);
			}
			else if(carRigidbody.rotation.eulerAngles.y > 135f&&carRigidbody.rotation.eulerAngles.y <= 225f){
				shadowLeft.transform.localScale=new Vector3(-1,1,1);
				shadowRight.SetActive(false);
				shadowLeft.SetActive(true);
			}
			else if(carRigidbody.rotation.eulerAngles.y > 225f&&carRigidbody.rotation.eulerAngles.y <= 315f){
				shadowLeft.transform.localScale=new Vector3(1,1,1);
				shadowRight.SetActive(false);
				shadowLeft.SetActive(true);
			}
			
		}
	}
	
	public void GoNext () {
		// Ignored while already driving or caught; otherwise steps to the next checkpoint index.
		if (driving == false && caught == false){
			currentPos++;
			driving = true;
			egsoz.enableEmission = false;
			enginePitch = currentSpeed / 30f;
		}
	}
	
	void Stop () {
		driving = false;
		
		// With gas held, the car does not stay stopped and continues at once.
		if(gasMode){
			GoNext();
			return;
		}
		else{
			egsoz.enableEmission = true;
			enginePitch = 1f;
			timer = Time.time;
			// Stop checkpoints must carry a StopScript, whose laneNo becomes the current lane.
			currentLane = positions[currentPos].GetComponent<StopScript>().laneNo;
		}
	}
	
	public void Gas (bool state) {
		gasMode = state;
		
		// Pressing gas starts an idle car; releasing it loses the non-stop bonus until Home
		// re-arms it.
		if (gasMode && !driving)
		{
			GoNext();
		}
		if(!gasMode){
			nonStop = false;
		}
	}
	
	public void Break (bool state) {
		breakMode = state;
		
		// Braking takes precedence; on release, speed returns to nitro or normal depending on
		// nitroMode.
		if (state) {
			currentSpeed = breakSpeed;
		} else {
			currentSpeed = nitroMode ? nitroSpeed : speed;		
		}
	}		
	
	public void NitroMode () {
		currentSpeed = breakMode ? breakSpeed : nitroSpeed;		
		nitroMode = true;
		if (SoundManager.ins.sounds) nitro.gameObject.GetComponent<AudioSource>().Play();
		nitro.enableEmission = true;
		egsoz.gameObject.SetActive(false);
		// Triggering nitro again restarts the five-second window instead of keeping the earlier
		// end time.
		CancelInvoke("NitroEnd");
		Invoke("NitroEnd", 5f);
	}
	
	void NitroEnd () {
		currentSpeed = breakMode ? breakSpeed : speed;
		nitroMode = false;
		nitro.enableEmission = false;
		nitro.gameObject.GetComponent<AudioSource>().Stop();
		egsoz.gameObject.SetActive(true);
	}
	
	void OnEnable () {
		// Reads saved availability under name + "_Avaiable", the same key UnlockCar writes,
		// defaulting to available when locked is false.
		avaiable = UserPrefs.GetBool (name + "_Avaiable", !locked);
		SetVisible (avaiable);
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (caught == true) {
			return;
		}
		
		//crash management
		if( collision.gameObject.GetComponent<Rigidbody>() != null )
		{			
			bool isCrashed = false;
			//crashes in traffic or weapon mode
			if(collision.gameObject.tag == "TrafficCar" || collision.gameObject.tag == "SpeedyCar"){
				isCrashed = true;
			}
			else if(collision.gameObject.tag == "WeaponBullet"){
				if(carType != CarTypes.Apc && carType != CarTypes.Tank){
					isCrashed = true;
				}
			}
			else if(collision.gameObject.tag == "WeaponMissile"){
				if(carType != CarTypes.Tank){
					isCrashed = true;
				}
			}
			//end
			
			//if crashed as a reason of traffic or weapon blow up, start crash operations 
			if (isCrashed){				
				driving = false;
				fire.enableEmission = true;
				// The shared explosion is moved to the contact point's x and z at height 1;
				// Simulate(0) followed by Play restarts it.
				crashExplosion.transform.position = new Vector3(collision.contacts[0].point.x, 1, collision.contacts[0].point.z);
				
				crashExplosion.Simulate(0);
				crashExplosion.Play();
				
				enginePitch = 0.7f;
				
				NitroEnd();
				egsoz.enableEmission = false;
				
				bool isEmergency = false;
				// A hit from an Emergency or Tow traffic vehicle is flagged to GameManager.Crash
				// through isEmergency.
				if (collision.gameObject.GetComponent<TrafficCar>()) isEmergency = collision.gameObject.GetComponent<TrafficCar>().vehicleType == VehicleTypes.Emergency || collision.gameObject.GetComponent<TrafficCar>().vehicleType == VehicleTypes.Tow;
				GameManager.ins.Crash(isEmergency);
			}
			//end crash events
		}
		//end management of physical crashes			
	}	
	
	void OnTriggerEnter(Collider other){
		if(caught){
			return;
		}
		
		// Entry and Exit triggers tagged TicketCover notify TicketCover.
		if (other.tag == "TicketCover") {
			if (other.name == "Entry"){
				TicketCover.ins.Entering();
			} else if (other.name == "Exit") {
				TicketCover.ins.Exiting();
			} 
		}
	}
}
