/// <summary>
/// Sets port forwarding from the options before the base helper's Awake runs.
/// </summary>
public class TeldavikNATHelper : NATTraversal.NATHelper
{
    public override void Awake()
    {
        portForwardingEnabled = !OptionsData.disableAutomaticPortForwarding;
        base.Awake();
    }
}
