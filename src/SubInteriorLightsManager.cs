/*
 * Drives the submarine's ceiling-light sprites from the sub's health and main-power state. Start
 * captures every object tagged CeilingLight and the color of its first child's SpriteRenderer,
 * filling lightsList and colorList in the same order. Update polls the shared
 * GameControllerBehavior state each frame and starts coroutines that lerp those sprite colors
 * toward red, the saved color, a dimmer alpha or zero alpha. A drop in health also flickers the
 * lights and pushes their Rigidbody2D sideways. No coroutine is stopped here, so overlapping ones
 * each apply their own lerp in the same frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public partial class SubInteriorLightsManager : MonoBehaviour {

	public Color[] origCeilingLightColors;
	public List<GameObject> lightsList;
	public GameObject[] ceilingLights;
	/// <summary>
	/// Target colors that ReturnLightsToNormalColor and FlickerLights restore, read by the same
	/// index as lightsList.
	/// </summary>
	public List<Color> colorList;
	/// <summary>
	/// redLights and lightsOff latch the current state so Update starts each transition coroutine
	/// once rather than every frame.
	/// </summary>
	public bool redLights;
	public bool lightsOff;
	/// <summary>
	/// Health sampled this frame and last frame; their difference sets how hard the lights flicker
	/// and swing.
	/// </summary>
	int subHealth;
	int subHealthPrevious;

	public static SubInteriorLightsManager singleton;

	/// <summary>
	/// The newest instance wins: an existing singleton's GameObject is destroyed and replaced by
	/// this one, and GameControllerBehavior is pointed here in both branches.
	/// </summary>
	void Awake() {

		if(singleton == null) {

			singleton = this;

            GameControllerBehavior.subInteriorLightsManager = this;
		}
		else {

            GameControllerBehavior.subInteriorLightsManager = this;

			Destroy(singleton.gameObject);

			singleton = this;
		}
    }

	void OnDestroy() {

		// The replaced instance's OnDestroy runs after Awake has reassigned singleton, so this
		// check keeps it from clearing the new one.
		if(singleton == this) {

			singleton = null;
		}
	}

	void Start() {

		lightsList = new List<GameObject>();

		colorList = new List<Color>();

		ceilingLights = GameObject.FindGameObjectsWithTag("CeilingLight");

		if(ceilingLights.Length > 0) {

			origCeilingLightColors = new Color[ceilingLights.Length];

			for(int i = 0; i < origCeilingLightColors.Length; i++) {

				// Each tagged light must have a first child with a SpriteRenderer, or GetChild or
				// the color read fails.
				origCeilingLightColors[i] = ceilingLights[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color;

				colorList.Add(origCeilingLightColors[i]);

				lightsList.Add(ceilingLights[i]);
			}
		}
	}

	void Update() {

		// Unity's null comparison treats destroyed objects as null, so lights destroyed since the
		// last frame drop out here.
		lightsList = lightsList.Where(item => item != null).ToList();

		colorList = colorList.Where(item => true).ToList();

		// Nothing happens until both subStats and mainPowerConsole are registered.
		if(GameControllerBehavior.subStats != null && GameControllerBehavior.mainPowerConsole != null) {

			if(GameControllerBehavior.mainPowerConsole.powerOn) {

				if(!lightsOff) {

					subHealth = GameControllerBehavior.subStats.subHealth;

					// Health of 5 or less turns the lights red once; going from 5 back to 6
					// restores the saved colors once.
					if(GameControllerBehavior.subStats.subHealth <= 5 && !redLights) {

						StartCoroutine(TurnLightsRed());

						redLights = true;
					}
					else if(GameControllerBehavior.subStats.subHealth > 5 && redLights) {

						StartCoroutine(ReturnLightsToNormalColor());

						redLights = false;
					}

					// Example: health 20 to 14 is a drop of 6, so a 0.2 s flicker down to alpha
					// 0.05 and a force up to 50; 20 to 18 gives a 0.1 s flicker and force 15.
					if(subHealth < subHealthPrevious) {

						if(subHealthPrevious - subHealth >= 5) {

							StartCoroutine(FlickerLights(0.2f, 0.05f));

							SwingAllLights(50f);
						}
						else {

							StartCoroutine(FlickerLights(0.1f, 0.1f));

							SwingAllLights(15f);
						}
					}

					subHealthPrevious = subHealth;
				}
				else {

					// Power has returned after being off: restore the colors and clear the flag,
					// and health tracking resumes next frame.
					StartCoroutine(ReturnLightsToNormalColor());

					lightsOff = false;
				}
			}
			else {

				if(!lightsOff) {

					StartCoroutine(TurnOffLights(0f));

					lightsOff = true;
				}
				else if(GameControllerBehavior.subStats.subHealth < subHealth) {

					subHealth = GameControllerBehavior.subStats.subHealth;

					subHealthPrevious = subHealth;

					SwingAllLights(50f);

					StartCoroutine(FlickerThenTurnOffLights());
				}
			}
		}
	}

	/// <summary>
	/// For the first half of flickerTime the alpha lerps toward minAlpha, for the second half back
	/// toward the saved alpha; the factor deltaTime*20 is about 0.33 per frame at 60 fps.
	/// </summary>
	public IEnumerator FlickerLights (float flickerTime, float minAlpha) {

		float timer = flickerTime;

		while(timer > 0f) {

			timer -= Time.deltaTime;

			if(timer > flickerTime / 2f) {

				if(lightsList.Count > 0) {

					for(int i = 0; i < lightsList.Count; i++) {

						Color lightsColor = lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color;

						lightsColor.a = Mathf.Lerp(lightsColor.a, minAlpha, Time.deltaTime * 20f);

						lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = lightsColor;
					}
				}
			}
			else {

				if(lightsList.Count > 0) {

					for(int i = 0; i < lightsList.Count; i++) {

						Color lightsColor = lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color;

						lightsColor.a = Mathf.Lerp(lightsColor.a, colorList[i].a, Time.deltaTime * 20f);

						lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = lightsColor;
					}
				}
			}

			yield return null;
		}

		// The lerps only approach their target, so the saved alpha is set exactly once the timer
		// runs out.
		if(lightsList.Count > 0) {

			for(int i = 0; i < lightsList.Count; i++) {

				Color lightsColor = lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color;

				lightsColor.a = colorList[i].a;

				lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = lightsColor;
			}
		}
	}

	/// <summary>
	/// Runs 0.3 s; at 60 fps that is about 18 frames each closing a third of the gap, leaving alpha
	/// near but not exactly minAlpha.
	/// </summary>
	public IEnumerator TurnOffLights (float minAlpha) {

		float idleTime = 0.3f;

		while(idleTime > 0f) {

			idleTime -= Time.deltaTime;

			if(lightsList.Count > 0) {

				for(int i = 0; i < lightsList.Count; i++) {

					Color lightsColor = lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color;

					lightsColor.a = Mathf.Lerp(lightsColor.a, minAlpha, Time.deltaTime * 20f);

					lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = lightsColor;
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// Lerps all four channels toward red at half alpha over 0.3 s.
	/// </summary>
	public IEnumerator TurnLightsRed () {

		float idleTime = 0.3f;

		while(idleTime > 0f) {

			idleTime -= Time.deltaTime;

			if(lightsList.Count > 0) {

				for(int i = 0; i < lightsList.Count; i++) {

					Color lightsColor = lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color;

					Color tempColor = Color.red;

					tempColor.a = 0.5f;

					lightsColor = Color.Lerp(lightsColor, tempColor, Time.deltaTime * 20f);

					lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = lightsColor;
				}
			}

			yield return null;
		}
	}

	public IEnumerator ReturnLightsToNormalColor () {

		float idleTime = 0.3f;

		while(idleTime > 0f) {

			idleTime -= Time.deltaTime;

			if(lightsList.Count > 0) {

				for(int i = 0; i < lightsList.Count; i++) {

					Color lightsColor = lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color;

					lightsColor = Color.Lerp(lightsColor, colorList[i], Time.deltaTime * 20f);

					lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = lightsColor;
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// Moves alpha at one unit per second for 1.5 s toward a target redrawn each frame in 0.7 to
	/// 0.9, so it ends up jittering inside that band.
	/// </summary>
	public IEnumerator MakeLightsBrighter () {

		float timeToBrighten = 1.5f;

		while(timeToBrighten > 0f) {

			timeToBrighten -= Time.deltaTime;

			if(lightsList.Count > 0) {

				for(int i = 0; i < lightsList.Count; i++) {

					Color lightsColor = lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color;

					lightsColor.a = Mathf.MoveTowards(lightsColor.a, Random.Range(0.7f, 0.9f), Time.deltaTime);

					lightsList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = lightsColor;
				}
			}

			yield return null;
		}
	}

	private IEnumerator FlickerThenTurnOffLights () {

		// Yielding on StartCoroutine waits for the flicker to finish before the fade to zero
		// begins.
		yield return StartCoroutine(FlickerLights(0.25f, 0f));

		yield return StartCoroutine(TurnOffLights(0f));
	}

	public void SwingAllLights (float maxForce) {

		if(lightsList.Count > 0) {

			for(int i = 0; i < lightsList.Count; i++) {

				// The range is always leftward: maxForce 50 gives an x force between -50 and -25.
				// Each light needs a Rigidbody2D.
				Vector2 randomForce = new Vector2(Random.Range(-maxForce, -maxForce / 2f), 0);

				Rigidbody2D rb = lightsList[i].GetComponent<Rigidbody2D>();

				rb.AddForce(randomForce);
			}
		}
	}
}
