namespace Script.Main.Phase
{
	/// <summary>
	/// The Main scene's only phase: the scene's work is done by its buttons and sliders, so a frame
	/// has nothing to do.
	/// </summary>
	public class MainPhase : IPhase
	{
		public void Update()
		{
		}
	}
}
