/// <summary>
/// Empty marker interface for module messages.
/// </summary>
public interface ModuleMessage {
}
