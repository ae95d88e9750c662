/*
 * Wires a complete flight level out of objects made in code, then drives it from the console.
 * BuildLevel fills every reference PlayerCtrl uses and returns it. Command maps one text line to
 * input state or a direct game call. The run command advances 60 fps frames through Engine.Frame
 * and then reports HUD text and scene state. Main keeps the same player for all lines and prints a
 * message for a failing line instead of stopping.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The start: builds the level in code and runs the commands read from standard input.
public class Program {

	/// <summary>
	/// The parent is set before AddComponent because, when T is Transform, the added transform
	/// replaces the object's own and keeps only the parent already set.
	/// </summary>
	static T Make<T> (Transform parent) where T : Component, new() {
		GameObject gameObject = new GameObject(typeof(T).Name);
		gameObject.transform.parent = parent;
		return gameObject.AddComponent<T>();
	}

	static Transform Part<T> (Transform parent) where T : Component, new() => Make<T>(parent).transform;

	// The plane 100 high over the carrier, three bots ahead.
	public static PlayerCtrl BuildLevel () {
		Transform canvas = Part<Canvas>(null);
		PlayerCtrl player = Make<PlayerCtrl>(null);
		Transform plane = player.transform;
		plane.position = new Vector3(0, 100, 0);
		player.planeModel = Part<Transform>(plane);
		player.cameraJiggler = Part<Transform>(plane);
		player.chaseCamera = Part<Camera>(player.cameraJiggler);
		player.chaseCamera.localPosition = new Vector3(0, 3, -15);
		player.afterburnerSound = Part<AudioSource>(plane);
		player.flyingSound = Part<AudioSource>(plane);
		player.missileSelectBeep = Part<AudioSource>(plane);
		player.gunSound = Part<AudioSource>(plane);
		player.scoreSound = Part<AudioSource>(plane);
		player.dryClickSound = Part<AudioSource>(plane);
		player.deathSound = Part<AudioSource>(plane);
		// One particle system serves both sides, so left and right always show the same contrail
		// or exhaust state.
		player.rightContrail = player.leftContrail = Part<ParticleSystem>(plane);
		player.rightExhaust = player.leftExhaust = Part<ParticleSystem>(plane);
		player.gunMuzzleEmitter = Part<ParticleSystem>(plane);
		player.exhaustLight = Part<Light>(plane);
		player.missleHardPoints = new Transform[] { Part<Transform>(plane), Part<Transform>(plane) };
		player.missleHardPoints[0].localPosition = new Vector3(-3, -1, 0);
		player.missleHardPoints[1].localPosition = new Vector3(3, -1, 0);
		// A prefab, out of the running scene.
		player.misslePrefab = Part<MissleCtrl>(null);
		// Once taken out of Engine.scene, it is never found, started or updated, yet Instantiate
		// can still copy its components.
		Engine.scene.Remove(player.misslePrefab.gameObject);

		player.controlsCanvas = canvas;
		player.missileCooldownSlider = Part<Slider>(canvas);
		// The Text goes on first, then a RectTransform that replaces the default transform; the
		// field keeps that RectTransform, and Shown reads the Text beside it.
		player.scoreText = Make<Text>(canvas).gameObject.AddComponent<RectTransform>();
		player.missileLockWarningText = Part<Text>(canvas);
		player.airspeedText = Part<Text>(canvas);
		player.altitudeText = Part<Text>(canvas);
		player.reticleInner = Make<Image>(canvas).gameObject.AddComponent<RectTransform>();
		player.horizonIndicator = Part<RectTransform>(canvas);
		Make<RadarRenderer>(canvas).centerTransform = plane;

		Make<CarrierCtrl>(null);
		for(int i = 0; i < 3; i++) {
			BotCtrl bot = Make<BotCtrl>(null);
			bot.gameObject.name = "Bot" + (i + 1);
			// Bot1 sits at x 0, z 400; Bot2 at x -80, z 600; Bot3 at x 100, z 800; all are at
			// height 100.
			bot.transform.position = new Vector3(new float[] { 0, -80, 100 }[i], 100, 400 + 200*i);
			bot.gameObject.AddComponent<SphereCollider>().radius = 10;
		}
		Make<LevelManager>(null);
		Part<Camera>(Part<DestructionCameraCtrl>(null));
		Make<Turntable>(null);
		Make<TutorialCtrl>(null);
		return player;
	}

	/// <summary>
	/// A malformed number throws here, and Main prints it as an error line.
	/// </summary>
	static float Number (string text) => float.Parse(text, CultureInfo.InvariantCulture);

	static string Shown (Transform text) => text.GetComponent<Text>().text;

	// Runs one command; "run" returns what the game shows.
	public static string Command (PlayerCtrl player, string line) {
		// An empty line leaves no words, so words[0] throws and is reported like any bad command.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		KeyCode Key () => Enum.Parse<KeyCode>(words[1]);
		switch(words[0]) {
		case "tilt": Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), Number(words[3])); break;
		case "calibrate": player.SetOrientation(); break;
		// The press lasts one frame, because Engine.Frame clears pressed keys at its end; the
		// mouse position stays.
		case "tap": Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0); Input.pressed.Add(KeyCode.Mouse0); break;
		// A hold also counts as a press, so GetKeyDown fires on its first frame; release drops
		// only the held mark.
		case "hold": Input.held.Add(Key()); goto case "press";
		case "press": Input.pressed.Add(Key()); break;
		case "release": Input.held.Remove(Key()); break;
		case "mouse": Input.axes["Mouse X"] = Number(words[1]); Input.axes["Mouse Y"] = Number(words[2]); break;
		case "fire": player.TryToFireMissile(); break;
		case "okay": Object.FindObjectOfType<TutorialCtrl>().OnClickOkay(); break;
		case "run":
			// Seconds become whole frames at 60 per second; for example, 0.5 gives 30 frames and
			// 0.1 gives 6.
			for(int frames = (int)Math.Round(Number(words[1])*60); frames > 0; frames--) {
				Engine.Frame(1/60f);
			}
			Transform rig = Object.FindObjectOfType<DestructionCameraCtrl>().transform;
			return string.Format(CultureInfo.InvariantCulture,
				"t={0:0.00} {1} {2} score={3} hud={4} warning={5} cooldown={6:0.00} lock={7} blips={8} alive={9} camera={10} {11:0} turntable={12:0} level={13}\n",
				Time.time, Shown(player.airspeedText), Shown(player.altitudeText), Shown(player.scoreText),
				Object.FindObjectOfType<Canvas>().enabled, player.missileLockWarningText.GetComponent<Text>().enabled, Object.FindObjectOfType<Slider>().value, player.radarTarget ? player.radarTarget.gameObject.name : "none",
				Object.FindObjectsOfType<RadarBlip>().Length, player.alive, rig.gameObject.GetComponentInChildren<Camera>().enabled,
				rig.rotation.eulerAngles.y, Object.FindObjectOfType<Turntable>().transform.rotation.eulerAngles.y, Application.loadedLevelName);
		default: throw new ArgumentException("unknown command");
		}
		// Writing null prints nothing, so only run produces output.
		return null;
	}

	public static void Main () {
		PlayerCtrl player = BuildLevel();
		string line;
		while((line = Console.ReadLine()) != null) {
			try {
				Console.Write(Command(player, line));
			} catch(Exception e) {
				// Game methods are called through reflection, which wraps their exceptions, so the
				// inner message is shown when there is one.
				Console.WriteLine("error: " + line + ": " + (e.InnerException ?? e).Message);
			}
		}
	}
}
