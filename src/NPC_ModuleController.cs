/*
 * Gives the AI modules on one NPC a shared blackboard and a set of typed publish/subscribe
 * channels, one private event per message kind. Modules add handlers through the Subscribe
 * overloads; the right overload is chosen by the delegate type. A Publish call then runs every
 * handler on that channel at once, before it returns. Each message is a small struct that
 * implements ModuleMessage. Nothing here is sent over the network, because serialization writes no
 * data.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Class that allows for inter module communcation
/// </summary>
public partial class NPC_ModuleController : NetworkBehaviour {

	/// <summary>
	/// One blackboard is made per controller. Each NPC_Module on the same GameObject copies this
	/// reference in its Awake, so a value set by one module can be read by the others.
	/// </summary>
	public NPC_Module.BlackBoard blackboard = new NPC_Module.BlackBoard();

    #region Publisher Methods


    /// <summary>
    /// Subscribing the same method twice puts it in the event's invocation list twice, so it then
    /// runs twice for each publish.
    /// </summary>
    public void Subscribe(ReviveSubscription method) {
        ReviveSubscriptions += method;
    }

    public void Subscribe(ChatSubscription method) {
		ChatSubscriptions += method;
	}

	public void Subscribe(MoveSubscription method) {
		MoveSubscriptions += method;
	}

	public void Subscribe(SelfPreservationSubscription method) {
		SelfPreservationSubscriptions += method;
	}
	
	public void Subscribe(PowerCommandSubscription method) {
		PowerSubscription += method;
	}
	
	public void Subscribe(HealthSubscription method) {
		HealthSubscriptions += method;
	}
	
	public void Subscribe(ArmSubscription method) {
		ArmSubscriptions += method;
	}
	
	public void Subscribe(AmmoSubscription method) {
		AmmoSubscriptions += method;
	}

    /// <summary>
    /// Handlers run one after another, in the order they subscribed. If nothing has subscribed, the
    /// event is null and the message is dropped, so anything published before the modules' Awake
    /// calls reaches no one. An exception in one handler stops the handlers after it.
    /// </summary>
    public void Publish(ReviveMessage message) {
        if (ReviveSubscriptions != null) {
            ReviveSubscriptions(message);
        }
    }

    public void Publish(ChatMessage message) {
		if (ChatSubscriptions != null) {
			ChatSubscriptions(message);
		}
	}

	public void Publish(MoveMessage message) {
		if (MoveSubscriptions != null) {
			MoveSubscriptions(message);
		}
	}

	public void Publish(SelfPreservation message) {
		if (SelfPreservationSubscriptions != null) {
			SelfPreservationSubscriptions(message);
		}
	}

	/// <summary>
	/// Power messages go to the event named PowerSubscription; the other channels use plural names.
	/// </summary>
	public void Publish(PowerMessage message) {
		if (PowerSubscription != null) {
			PowerSubscription(message);
		}
	}
	
	public void Publish(HealthMessage message) {
		if (HealthSubscriptions != null) {
			HealthSubscriptions(message);
		}
	}
	
	public void Publish(ArmMessage message) {
		if (ArmSubscriptions != null) {
			ArmSubscriptions(message);
		}
	}
	
	public void Publish(AmmoMessage message) {
		if (AmmoSubscriptions != null) {
			AmmoSubscriptions(message);
		}
	}

    #endregion

    #region Message Structures
    //Delegates that will be contained in the publisher subscription methodology
    public delegate void ChatSubscription(ChatMessage input);
    public delegate void SelfPreservationSubscription(SelfPreservation input);
    public delegate void PowerCommandSubscription(PowerMessage input);
    public delegate void HealthSubscription(HealthMessage input);
    public delegate void ArmSubscription(ArmMessage input);
    public delegate void AmmoSubscription(AmmoMessage input);

    //Subscriptions controlled by above delegates these are what make the pub/sub model work
    private event ReviveSubscription ReviveSubscriptions;
    private event ChatSubscription ChatSubscriptions;
	private event MoveSubscription MoveSubscriptions;
	private event SelfPreservationSubscription SelfPreservationSubscriptions;
	private event PowerCommandSubscription PowerSubscription;
	private event HealthSubscription HealthSubscriptions;
	private event ArmSubscription ArmSubscriptions;
	private event AmmoSubscription AmmoSubscriptions;
	
	
	//Messeage structures containing data to be sent to modules that have subcribed
    #region ChatMessage
    public struct ChatMessage : ModuleMessage {
		/// <summary>
		/// The field is readonly, so the text can be set only through the constructor.
		/// </summary>
		public readonly string text;

		public ChatMessage(string text) {
			this.text = text;
		}
	}
    #endregion


	#region SelfPreservation
	public struct SelfPreservation : ModuleMessage {

		public bool needSelfPreservation;
		public bool finishedSelfPreservationTask;
		
		
		/// <summary>
		/// Both flags are set together. For example, (true, false) asks for self-preservation, and
		/// (false, true) reports that the task is done.
		/// </summary>
		public SelfPreservation(bool needSelfPres, bool finishedSelfPres) {
			needSelfPreservation = needSelfPres;
			finishedSelfPreservationTask = finishedSelfPres;
		}
	}
	#endregion

	#region PowerMessage
	public struct PowerMessage : ModuleMessage {
		public NPC_Module_PowerManagement.PowerCommands command;
		
		// Get FINISHED from modules
		public bool finished;
		
		/// <summary>
		/// This form sends a command. It clears finished, so receivers can tell an order apart from
		/// a report.
		/// </summary>
		public PowerMessage(NPC_Module_PowerManagement.PowerCommands command) {
			this.finished = false;
			this.command = command;
		}
		
		/// <summary>
		/// This form sends a report. Its command is set to NoCommand, so new PowerMessage(true) has
		/// command NoCommand and finished true.
		/// </summary>
		public PowerMessage(bool finished) {
			this.command = NPC_Module_PowerManagement.PowerCommands.NoCommand;
			this.finished = finished;
		}
		
	}
	#endregion

	#region HealthMessage
	public struct HealthMessage : ModuleMessage {
		// set's health to pilot
		public int health;
		// Set and Get Dead from pilot
		public bool dead;
		public bool nearlyDead;
		
		/// <summary>
		/// nearlyDead defaults to false. So new HealthMessage(50, false) gives health 50, dead
		/// false and nearlyDead false.
		/// </summary>
		public HealthMessage(int health, bool dead, bool nearlyDead = false) {
			this.health = health;
			this.dead = dead;
			this.nearlyDead = nearlyDead;
		}
	}
	#endregion

	#region ArmController
	public struct ArmMessage : ModuleMessage {
		public bool swing;
		public bool attacking;
		
		/// <summary>
		/// attacking defaults to false, so new ArmMessage(true) gives swing true and attacking
		/// false.
		/// </summary>
		public ArmMessage(bool swing, bool attacking = false) {
			this.swing = swing;
			this.attacking = attacking;
		}
	}
	#endregion

	#region AmmoController
	public struct AmmoMessage : ModuleMessage {
		// get finished from modules
		public bool finished;
		
		public AmmoMessage(bool finished) {
			this.finished = finished;
		}
	}
    #endregion
    #endregion

    private void UNetVersion() { }

    ///------------------------------------------------------------------------
    /// <summary>
    /// Serializes an instance of the NPC_ModuleController class
    /// </summary>
    /// 
    /// <returns> Returns false always as these variables are never dirty </returns>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
        // Returning false tells UNet that nothing was written. No controller state, the blackboard
        // included, is synced from here, so each peer keeps its own copy.
        return false;
    }

    ///------------------------------------------------------------------------
    /// <summary>
    /// Deserializes an instance of the NPC_ModuleController class
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState) {
        // Dont currently have anything for this class to deserialize
    }
}
