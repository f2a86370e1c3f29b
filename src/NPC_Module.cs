using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Base Abstract Class for all of the AI modules
///
/// Description: This is an abstract class that all of the AI modules should inerhit from.
///		the most important thing this class does is initialze the blackboard; this is 
///		an important concept and any attempts to change the blackboard should be reviewed first
/// </summary>
public abstract partial class NPC_Module : NetworkBehaviour {

    #region Blackboard Code 

    /// <summary>
    /// An IBBValue is a struct that will allow for dynamic types with null type inside of the blackboard
    /// The structs that inherit from this type should only have one variable
	/// see BBInt as an example for more details
    /// </summary>
	public interface IBBValue { }

    /// <summary>
    /// This class is the actual blackboard where stored values are stored currently our blackboard stores Ints, Floats, Bools, Strings and GameObjects
    /// </summary>
    public class BlackBoard {
		/// <summary>
		/// Holds one value per name, whatever its type; each struct is boxed when stored.
		/// </summary>
		private Dictionary<string, IBBValue> dict = new Dictionary<string, IBBValue>();

		public BlackBoard() {

		}

		/// <summary>
		/// Will set and input int to the dictionary
		/// </summary>
		/// <param name="name">name of the value to set</param>
		/// <param name="val">value to set</param>
		public void SetValue(string name, int val) {
			SetValue(name, new BBInt(val));
		}

		/// <summary>
		/// Will set and input float to the dictionary
		/// </summary>
		/// <param name="name">name of the value to set</param>
		/// <param name="val">value to set</param>
		public void SetValue(string name, float val) {
			SetValue(name, new BBFloat(val));
		}

		/// <summary>
		/// Will set and input bool to the dictionary
		/// </summary>
		/// <param name="name">name of the value to set</param>
		/// <param name="val">value to set</param>
		public void SetValue(string name, bool val) {
			SetValue(name, new BBBool(val));
		}

        public void SetValue(string name, string val) {
            SetValue(name, new BBString(val));
        }

        public void SetValue(string name, GameObject val) {
            SetValue(name, new BBGameObject(val));
        }

        /// <summary>
        /// Overwrites any existing entry under the name, even one of a different type.
        /// </summary>
        public void SetValue(string name, IBBValue val) {
			if (dict.ContainsKey(name)) {
				dict[name] = val;
			}
			else {
				dict.Add(name, val);
			}
		}

		/// <summary>
		/// Returns false and null when the name has never been set.
		/// </summary>
		public bool GetValue(string name, out IBBValue val) {
			if (dict.ContainsKey(name)) {
				val = dict[name];
				return true;
			}
			val = null;
			return false;
		}

		public bool GetValue(string name, out bool val) {
			// The placeholder is replaced by the out call below and is never read.
			IBBValue out_val = new BBBool();

			if (GetValue(name, out out_val)) {
				// The cast throws if the name was last stored with a different type, so every
				// writer and reader of a key must agree on its type. The unboxed struct is a copy,
				// so changes to the stored value need another SetValue.
				val = ((BBBool)out_val).val;
				return true;
			}
			val = false;
			return false;
		}

		public bool GetValue(string name, out int val) {
			IBBValue out_val = new BBInt();

			if (GetValue(name, out out_val)) {
                val = ((BBInt) out_val).val;
				return true;
			}
			val = 0;
			return false;
		}

		public bool GetValue(string name, out float val) {
			IBBValue out_val = new BBFloat();

			if (GetValue(name, out out_val)) {
				val = ((BBFloat)out_val).val;
				return true;
			}
			val = 0.0f;
			return false;
		}

		public bool GetValue(string name, out string val) {
			IBBValue out_val = new BBString();

			if (GetValue(name, out out_val)) {
				val = ((BBString)out_val).val;
				return true;
			}
			// A missing string yields string.Empty, but a stored null string still comes back as
			// null.
			val = string.Empty;
			return false;
		}

        public bool GetValue(string name, out GameObject val) {
            IBBValue out_val = new BBString();

            if (GetValue(name, out out_val)) {
                // Throws if the stored value is not a BBGameObject.
                val = ((BBGameObject)out_val).val;
                return true;
            }
            val = null;
            return false;
        }
    }

	/// <summary>
	/// Place holder for int values for blackboard
	/// </summary>
    public struct BBInt : IBBValue{
        public int val;
        public BBInt(int val) {
            this.val = val;
        }
    }

	/// <summary>
	/// Place holder for float values for blackboard
	/// </summary>
    public struct BBFloat : IBBValue {
		public float val;
		public BBFloat(float val) {
			this.val = val;
		}
	}

	/// <summary>
	/// Place holder for bool values for blackboard
	/// </summary>
	public struct BBBool : IBBValue {
		public bool val;
		public BBBool(bool val) {
			this.val = val;
		}
	}

    public struct BBString : IBBValue {
        public string val;
        public BBString(string val) {
            this.val = val;
        }
    }
    #endregion

    //Makes a controller for the module to communicate through
	//I currently have this as protected for the time being it shouldn't be protected
	protected NPC_ModuleController myController;

	//reference to blackboard for modules that extend NPC_Module
	protected BlackBoard blackboard;

	/// <summary>
	/// Requires an NPC_ModuleController on the same GameObject. The blackboard is a field
	/// initializer there, so it exists even if the controller's Awake has not run yet. Every module
	/// on that controller shares this one blackboard.
	/// </summary>
	private void Awake() {
		myController = GetComponent<NPC_ModuleController>();
		blackboard = myController.blackboard;

        // Every handler is subscribed, including the empty virtual defaults, so a subclass only
        // needs to override the ones it uses.
        myController.Subscribe(ReceiveReviveData);

		myController.Subscribe(ReceiveChatData);
		myController.Subscribe(ReceiveMoveData);
		myController.Subscribe(ReceiveSelfPreservationDataData);
		myController.Subscribe(ReceivePowerData);

        myController.Subscribe(ReceiveHealthData);
        myController.Subscribe(ReceiveArmData);
        myController.Subscribe(ReceiveAmmoData);

        // Runs last, so subclass setup can already use the blackboard and the subscriptions.
        ModuleAwake();
	}

	/// <summary>
	/// This awake function will need to be implemented by the actual module that is 
	/// inheriting from NPC_Module
	/// </summary>
	protected virtual void ModuleAwake() {

	}

    /// <summary>
    /// Publishing runs every subscriber immediately, including this module's own handler, so a
    /// module receives its own messages.
    /// </summary>
    protected void SendData(NPC_ModuleController.ReviveMessage message) {
        myController.Publish(message);
    }

	protected void SendData(NPC_ModuleController.ChatMessage message) {
        // Only allows chat messages to be sent by server
        if (NetworkManagerBehavior.myPlayerNetworking.isServer) {
            myController.Publish(message);
        }
	}

	protected void SendData(NPC_ModuleController.MoveMessage message) {
		myController.Publish(message);
	}

	protected void SendData(NPC_ModuleController.SelfPreservation message) {
		myController.Publish(message);
	}

	protected void SendData(NPC_ModuleController.PowerMessage message) {
		myController.Publish(message);
	}

	protected void SendData(NPC_ModuleController.HealthMessage message) {
		myController.Publish(message);
	}

	protected void SendData(NPC_ModuleController.ArmMessage message) {
		myController.Publish(message);
	}
	
	protected void SendData(NPC_ModuleController.AmmoMessage message) {
		myController.Publish(message);
	}

    protected virtual void ReceiveReviveData(NPC_ModuleController.ReviveMessage message) {

    }

    protected virtual void ReceiveChatData(NPC_ModuleController.ChatMessage message) {

	}

	protected virtual void ReceiveMoveData(NPC_ModuleController.MoveMessage message) {

	}

	protected virtual void ReceiveSelfPreservationDataData(NPC_ModuleController.SelfPreservation message) {

	}

	protected virtual void ReceivePowerData(NPC_ModuleController.PowerMessage message) {

	}

	protected virtual void ReceiveHealthData(NPC_ModuleController.HealthMessage message) {

	}

	protected virtual void ReceiveArmData(NPC_ModuleController.ArmMessage message) {

	}
	
	protected virtual void ReceiveAmmoData(NPC_ModuleController.AmmoMessage message) {
		
	}

    ///------------------------------------------------------------------------
    /// <summary>
    /// Version of uNet in this file
    /// </summary>
    private void UNetVersion() { }

    ///------------------------------------------------------------------------
    /// <summary>
    /// Serializes an instance of the NPC_Module class
    /// </summary>
    /// 
    /// <returns> Returns false always as these variables are never dirty </returns>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
        // Nothing is written and the object is never marked dirty, so this behaviour sends no
        // state over the network.
        return false;
    }

    ///------------------------------------------------------------------------
    /// <summary>
    /// Deserializes an instance of the NPC_Module class
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState) {
        // Currently dont require any aspects from this class
    }
}
