/*
 * Flies the player's plane. Each frame Update turns device tilt and mouse movement into pitch and
 * roll, rotates and moves the plane through a SimpleFlyerCtrl, handles tap targeting, and then
 * refreshes particles, sounds, camera shake and the HUD. While isFiringGun is set, FixedUpdate
 * fires the gun. A missile needs a selected radarTarget and a five-second cooldown. Shared
 * timestamps (gunFiredLastAt, lastFiredMissile, missileWarningLast, timeOfLastScore) drive the HUD
 * fades and sound volumes.
 */
using UnityEngine;
using UnityEngine.UI;

/*
<summary>
Contains a list of transforms to various renderable effects attatched to the player plane model GameObject.

Attach to a GameObject representing a player's plane model.
</summary> 
*/
public class PlayerCtrl : BaseEntity {

	public Transform chaseCamera;
	public Transform afterburnerSound;
	public Transform flyingSound;
	public Transform controlsCanvas;
	public Transform misslePrefab;
	public Transform rightContrail;
	public Transform leftContrail;
	public Transform rightExhaust;
	public Transform leftExhaust;
	public Transform exhaustLight;
	public Transform planeModel;
	public Transform bulletPrefab;
	public Transform gunMuzzleEmitter;
	public Transform cameraJiggler;

	public Transform missile;
	public Transform[] missleHardPoints;
	public Transform missileSelectBeep;
	public Transform gunSound;

	public Transform scoreSound;

	public Transform dryClickSound;
	public Transform deathSound;

	public SimpleFlyerCtrl flyingCtrl;

	public MonoBehaviour radarTarget;
	public bool isFiringGun = false;
	public bool isAfterburners = false;

	public int missleIndex = 0;
	public float yaw = 0;
	public float pitch = 0;
	public float roll = 0;

	public float gunFiredLastAt = float.MinValue;
	public float missileWarningLast = float.MinValue;

	public Transform missileCooldownSlider;
	public Transform scoreText;
	public Transform missileLockWarningText;
	public Transform reticleInner;
	public Transform reticleOuter;
	public Transform horizonIndicator;
	public Transform airspeedText;
	public Transform altitudeText;


	void Start () {
		flyingCtrl = new SimpleFlyerCtrl(gameObject);
		flyingCtrl.speed = 60f;
		flyingCtrl.drag = 0.1f;
		flyingCtrl.accel = 10f;

		radar.CreateBlip(transform, Color.white);
		SetOrientation();
	}

	void Update () {
		ApplyUserInput();	
		DetectUserTaps();
		UpdateEffects(); 

		// Dropping below a height of 1 counts as a crash: the CarrierCtrl found in the scene and
		// this plane each take 10000 damage.
		if(1 > transform.position.y) {

			FindObjectOfType<CarrierCtrl>().Damage(10000);
			Damage(10000);
		}
	}


	void ApplyUserInput() {
		// Rotate and control the plane model, move the level
		if(!alive) {
			return;
		}

		ApplyMobileInput();
		ApplyDesktopInput();


		// Input adds to pitch and roll, and this 0.9 decay on every frame pulls them back to zero
		// once input stops; a pitch of 10 falls to about 3.5 after ten frames without input.
		pitch *= 0.9f;
		roll *= 0.9f;

		// The visible model banks 4.5 times the steering amounts, separate from the real rotation
		// applied to the root below.
		planeModel.localRotation = Quaternion.Euler(pitch*4.5f, 0, roll*4.5f);
		// afterburnerLerped runs from 0 to 1, so acceleration ranges from 10 to 30.
		flyingCtrl.accel = 10 + afterburnerLerped*20;
		
		flyingCtrl.MoveForwards();


		// pitch, yaw and roll are rotations per frame applied in local space, not absolute angles.
		Quaternion forces = Quaternion.Euler(pitch, yaw, roll);
		transform.rotation *= forces;

		float straighteningFactor = 0.6f;
		// The dot product is positive when the right wing dips; the next frame yaws by 0.6 of it,
		// so a bank turns the plane.
		float desiredYaw = Vector3.Dot(transform.right, Vector3.down);
		yaw = desiredYaw*straighteningFactor;
	}

	float afterburnerLerped = 0;


	void ApplyMobileInput() {

		Vector3 a = GetAdjustedAccelerationInput();
		float speed = 230f;
		
		// Tilt becomes 0.15*230 = 34.5 degrees per second per unit of acceleration before the
		// decay.
		pitch += 0.15f * -a.z * speed * Time.deltaTime;
		roll += 0.15f * -a.x * speed * Time.deltaTime;
	}

	void ApplyDesktopInput() {
		// Space toggles mouse lock
		if (Input.GetKeyDown (KeyCode.Space)) Screen.lockCursor = !Screen.lockCursor;

		// Fire missles when pressing control key
		if (Input.GetKeyDown (KeyCode.LeftControl)) TryToFireMissile ();

		// Steer in mouse look mode
		if(HasDesktopMouseFocus()) {
			pitch += Input.GetAxis ("Mouse Y") * 0.3f;
			roll += -Input.GetAxis ("Mouse X") * 0.3f;
			isFiringGun = Input.GetMouseButton(1);

			isAfterburners = Input.GetKey(KeyCode.LeftShift);
		}
	}



	public void SetOrientation()
	{
		// Stores the current device tilt as neutral. x is zeroed so that only the forward and back
		// lean is calibrated, and sideways lean still rolls.
		accOrigin = Input.acceleration.normalized;
		accOrigin.x = 0;
	}

	Vector3 accOrigin;
	Vector3 GetAdjustedAccelerationInput() {

		// Rotates readings so that accOrigin maps back onto straight down; holding the device at
		// its calibrated tilt then gives near-zero x and z.
		Quaternion gravity = Quaternion.FromToRotation(Vector3.down, accOrigin);
		Vector3 flat = Quaternion.Inverse(gravity) * Input.acceleration;
		
		return flat;
	}



	void FixedUpdate() {
		// physics
		if(isFiringGun) FireGun();
	}

	void DetectUserTaps() {
		if(Input.GetMouseButtonDown(0)) {
			// Selects a BotCtrl near the click within 100; a miss keeps the current target.
			BotCtrl target = Utils.FindObjectUnderScreenPoint(FindObjectsOfType<BotCtrl>(), Input.mousePosition, 100f) as BotCtrl;
			if(target) {
				radarTarget = target;
				missileSelectBeep.audio.Play();
			}
		}

	}
	public override void Die() {

		// The object is removed after 10 seconds, which leaves time for the death sound.
		Destroy(gameObject, 10);
		deathSound.audio.Play();
	}



	float missileCooldown = 5;
	float lastFiredMissile = float.MinValue;
	bool MissileCooldownReady() {
		// lastFiredMissile starts at float.MinValue, so the first missile is ready at once.
		return (lastFiredMissile + missileCooldown < Time.time);
	}
	bool MissileHasLock() {
		return radarTarget != null;
	}

	public void TryToFireMissile() {
		// Check state and cooldown

		if(!MissileCooldownReady()) {
			dryClickSound.audio.Play();
			return;
		}

		if(!MissileHasLock()) {

			dryClickSound.audio.Play();
			// Setting this time shows the lock warning text for two seconds.
			missileWarningLast = Time.time;
			return;
		}

		lastFiredMissile = Time.time;


		Transform hp = missleHardPoints[missleIndex];
		// Hardpoints are used in turn; with four of them the index runs 0,1,2,3,0.
		missleIndex = (missleIndex + 1) % missleHardPoints.Length;

		Transform missleInstance = Instantiate(misslePrefab, hp.position, transform.rotation) as Transform;

		if(radarTarget) { 
			missleInstance.GetComponent<MissleCtrl>().target = radarTarget.gameObject;
			// The missile inherits the plane's current speed.
			missleInstance.GetComponent<MissleCtrl>().flyerCtrl.speed = flyingCtrl.speed;
		}
	}
	

	public void FireGun() {


		// Each physics step casts 20 rays from 10 units ahead of the nose. Each ray is deflected
		// up to 5 degrees about a random axis, and any BotCtrl it hits takes 10000 damage.
		for(int i = 0; i < 20; i++) {
			Vector3 from = transform.position + transform.forward*10;
			Vector3 dir = transform.forward;
			dir = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 5f), UnityEngine.Random.insideUnitSphere) * dir;

			RaycastHit hit;
			if(Physics.Raycast(from, dir, out hit)){
				BotCtrl bot = hit.collider.gameObject.GetComponent<BotCtrl>();
				if(bot) {
					bot.Damage(10000f);
				}
			}
			gunFiredLastAt = Time.time;
		}
		gunMuzzleEmitter.particleSystem.Emit(20);
	}





	void UpdateEffects() {
		UpdateContrailEffects();
		UpdateExhaustEffects();
		UpdateGunEffects();
		UpdateUiElements();

	}
	


	void UpdateExhaustEffects () {

		if(alive) {

			// Eases toward 1 or 0; at 60 fps each frame closes about 8% of the remaining gap.
			afterburnerLerped = Mathf.Lerp(afterburnerLerped, isAfterburners?1f:0f, Time.deltaTime*5);
			float rate = 1000;
			var white = new Color(1f, 1f, 1f, 0.2f);
			var orange = new Color(1f, 0.8f, 0.5f, 1f);
			Color color = Color.Lerp(white, orange, afterburnerLerped);

			leftExhaust.particleSystem.emissionRate = rightExhaust.particleSystem.emissionRate			= rate;
			leftExhaust.particleSystem.startColor 	= rightExhaust.particleSystem.startColor			= color;

			exhaustLight.light.enabled 	= afterburnerLerped > 0.01;
			exhaustLight.light.intensity = 5*afterburnerLerped;


			float jigIntensity = isFiringGun?2f:0f;

			// Two sines at different frequencies give an irregular shake whose size grows with the
			// afterburner, plus 2 while the gun fires. The afterburner also pushes the camera back
			// by up to 0.5.
			Vector3 jiggleVec = new Vector3(Mathf.Sin(Time.time*73), Mathf.Sin(Time.time*51), 0);
			jiggleVec = jiggleVec * (afterburnerLerped + jigIntensity) * 0.007f;
			Vector3 vibratoVec = Vector3.back * (afterburnerLerped) * 0.5f;
			cameraJiggler.localPosition = jiggleVec + vibratoVec;

			afterburnerSound.audio.volume = afterburnerLerped;
		}
		else {
			afterburnerSound.audio.volume = 0;
			flyingSound.audio.volume = 0;
		}
	}

	void UpdateContrailEffects() {
		var a = Mathf.Abs(pitch) + Mathf.Abs(roll);
		// Contrails stay invisible until |pitch|+|roll| exceeds 1; alpha then reaches its 0.1 cap
		// at 1.2.
		a = Mathf.Clamp(a*0.5f - 0.5f, 0, 0.1f);

		Color color = new Color(1f, 1f, 1f, a);
		rightContrail.particleSystem.startColor = color;
		leftContrail.particleSystem.startColor = color;
	}

	void UpdateGunEffects() {

		// Gun volume fades to zero 0.1 seconds after the last shot.
		gunSound.audio.volume = Mathf.Clamp01(1 - (Time.time - gunFiredLastAt)*10);
	}

	

	bool HasDesktopMouseFocus() {
		return Screen.lockCursor;
	}

	void UpdateUiElements() {

		bool visible = FindObjectOfType<LevelManager>().IsHudVisible();
		controlsCanvas.GetComponent<Canvas>().enabled = visible;

		// Cooldown bar
		float ratio = Mathf.Clamp01((Time.time - lastFiredMissile) / missileCooldown);
		// The bar fills from 0 to 1 across the five-second cooldown.
		missileCooldownSlider.GetComponent<Slider>().value = ratio;


		scoreText.GetComponent<Text>().text = "" + score;

		// Score pulse
		float anim = 0.30f;
		// On scoring, the text jumps to 1.3 scale and shrinks linearly to 1.0 over 0.3 seconds.
		float scoreGrowthScale = 1.30f - anim * Mathf.Clamp01((Time.time - timeOfLastScore) / anim);
		scoreText.GetComponent<RectTransform>().localScale = new Vector3(scoreGrowthScale, scoreGrowthScale, scoreGrowthScale);

		
		// Missile lock warning display
		missileLockWarningText.GetComponent<Text>().enabled = (missileWarningLast + 2 > Time.time);



		// Display reticle on place on screen in accordance with roll and pitch

		Image img = reticleInner.GetComponent<Image>();
		var p = img.rectTransform.localPosition;
		p.x = roll*-15;
		p.y = pitch*-15;
		img.rectTransform.localPosition = p;




		

		Quaternion relativeFlightDirection = transform.rotation;
		Quaternion worldUp = Quaternion.LookRotation(transform.forward, Vector3.up);
		// The z angle of a level rotation with the same heading, seen from the plane's frame, is
		// the bank angle that counter-rotates the horizon.
		float horizonAngle = (Quaternion.Inverse(relativeFlightDirection) * worldUp).eulerAngles.z;
		Quaternion z = Quaternion.AngleAxis(horizonAngle, Vector3.forward);

		horizonIndicator.GetComponent<RectTransform>().localRotation = z;

		// Speed times 7 is shown in knots, switching to Mach at 661.47 or above; speed 60 shows
		// 420KN, and speed 100 shows 1.06M.
		float kn = flyingCtrl.speed*7f;
		float mach = kn / 661.47f;
		if(mach >= 1) {
			airspeedText.GetComponent<Text>().text = mach.ToString("F2") + "M";

		} else {
			airspeedText.GetComponent<Text>().text = "" + Mathf.Round(kn) + "KN";
		}

		altitudeText.GetComponent<Text>().text = "" + Mathf.Round(transform.position.y * 4) + "ft";


	}

	public void AddToScore(int amount) {

		score += amount;

		scoreSound.audio.Play();
		// This timestamp starts the score pulse in UpdateUiElements.
		timeOfLastScore = Time.time;
	}


	public int score = 0;
	public float timeOfLastScore = float.MinValue;
}
