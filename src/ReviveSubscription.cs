/// <summary>
/// Callback type that takes an NPC_ModuleController.ReviveMessage and returns nothing.
/// </summary>
public delegate void ReviveSubscription(NPC_ModuleController.ReviveMessage input);
