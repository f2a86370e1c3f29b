/// <summary>
/// Contract for objects notified when the main scene changes.
/// </summary>
public interface IMainSceneChange
{
    void MainSceneChange();
}
