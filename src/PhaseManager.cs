/// <summary>
/// Holds the current phase and forwards the frame's Update to it.
/// </summary>
public class PhaseManager
{
	IPhase m_phase;

	public void CngPhase(IPhase phase)
	{
		m_phase = phase;
	}

	public void Update()
	{
		m_phase.Update();
	}
}

public interface IPhase
{
	void Update();
}
