public interface ModuleMessage {
}
