/// <summary>
/// Delegate type for handlers that receive an NPC module move message.
/// </summary>
public delegate void MoveSubscription(NPC_ModuleController.MoveMessage input);
