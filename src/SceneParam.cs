/// <summary>
/// Parameters that SceneBase creates fresh on start; each subclass names its scene.
/// </summary>
public abstract class SceneParam
{
	public abstract string SceneName { get; }
}
