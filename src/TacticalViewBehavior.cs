/*
 * Runs a toggleable view rendered by a second camera. While the local player is viewing the
 * submarine, pressing Fire outside chat flips tacticalViewOn. Update then starts or stops a
 * coroutine that renders myCamera with a replacement shader into a RenderTexture every renderRate
 * seconds. Static events announce enabling and disabling and are cleared at game end. The object
 * also follows the submarine vertically.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TacticalViewBehavior : MonoBehaviour
{
	[Header ("Rig in inspector")]
	public Camera myCamera;

	public RenderTexture textureToRenderTo;
	public Shader shader;

	[Header ("Adjustable Settings")]
	public bool tacticalViewOn;
	Coroutine RenderTacticalViewRoutine;

	[Range(0.02f, 5)]
	public float renderRate = 1;
	
	public delegate void TacticalViewBehaviorEvents();
	public static event TacticalViewBehaviorEvents OnEnabledTacticalView;
	public static event TacticalViewBehaviorEvents OnDisabledTacticalView;

	/// <summary>
	/// The end-of-game handler unsubscribes itself and clears both static events, so listeners from
	/// this game are not called in a later one.
	/// </summary>
	void Start() {
		GameControllerBehavior.tacticalView = this;
		NetworkManagerBehavior.OnGameEndLate += AllEventsNull;
	}
	// Called at game end.
	void AllEventsNull () {
		NetworkManagerBehavior.OnGameEndLate -= AllEventsNull;
		OnEnabledTacticalView = null;
		OnDisabledTacticalView = null;
	}
	
    void Update()
    {
        if (GameControllerBehavior.submarine != null)
        {
			transform.position = new Vector3( transform.position.x, GameControllerBehavior.submarine.transform.position.y, transform.position.z );
		}
        
		if (tacticalViewOn)
		{
			if (RenderTacticalViewRoutine == null)
			{
				RenderTacticalViewRoutine = StartCoroutine(RenderTacticalView());
				if (OnEnabledTacticalView != null)
				{
					OnEnabledTacticalView();
				}
			}
			
			// && binds tighter than ||, so the view turns off when Fire is pressed while viewing
			// the sub and not chatting, or whenever the player stops viewing the sub.
			if (MoveCharacter.viewingSub && hardInput.GetKeyDown("Fire") && !ChatBoxSwitch.isChatting || !MoveCharacter.viewingSub)
			{
				tacticalViewOn = false;
			}
		}
		else
		{
			if (RenderTacticalViewRoutine != null)
			{
				StopCoroutine(RenderTacticalViewRoutine);
				RenderTacticalViewRoutine = null;
				
				if (OnDisabledTacticalView != null)
				{
					OnDisabledTacticalView();
				}
			}
			
			if (MoveCharacter.viewingSub && hardInput.GetKeyDown("Fire") && !ChatBoxSwitch.isChatting)
			{
				tacticalViewOn = true;
			}
		}
    }
	
	/// <summary>
	/// The camera is enabled only around this manual render, so it does not also render on its own
	/// every frame. The loop ends by itself when it wakes and finds tacticalViewOn false, and
	/// Update also stops it directly.
	/// </summary>
	IEnumerator RenderTacticalView()
	{
		while (tacticalViewOn)
		{
			myCamera.enabled = true;
			
			RenderTexture.active = textureToRenderTo;
			myCamera.targetTexture = RenderTexture.active;
			myCamera.RenderWithShader(shader, null);
			myCamera.targetTexture = null;
			RenderTexture.active = null;
			
			myCamera.enabled = false;

			yield return new WaitForSeconds(renderRate);
		}
	}
}
